/*
 * Receives a buy-list menu selection, identified by its name.
 */
namespace Grocery.iOS
{
    public interface IBuyListMenuDelegate
    {
        void BuyListMenuSelected(string menuName);
    }
}
