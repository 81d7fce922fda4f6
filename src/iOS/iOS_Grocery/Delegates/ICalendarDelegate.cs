/*
 * Lets a calendar ask whether slots exist for a given day index.
 */
namespace Grocery.iOS
{
    public interface ICalenderDelegate
    {
        bool SlotsAvailableForDayIndex(int dayIndex);
    }
}
