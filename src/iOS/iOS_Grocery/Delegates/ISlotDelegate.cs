/*
 * Splits a day into morning and afternoon sections, and receives day selections and a list of
 * integers used for the month label.
 */
using System.Collections.Generic;

namespace Grocery.iOS
{
    public enum DaySection
    {
        Morning,
        Afternoon
    }

    public interface ISlotDelegate
    {
        void DaySelectedWithIndex(int dayIndex);
        void UpdateMonthLabel( List<int> list );
    }
}
