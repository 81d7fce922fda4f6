/*
 * Declares a class whose only member is a parameterless constructor that does nothing.
 */
namespace Grocery.iOS
{
    public class ClubcardTitleTableSource
    {
        public ClubcardTitleTableSource()
        {
        }
    }
}
