using Galtatia.Common.Providers;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    /// <summary>
    /// Adds two members on top of the ShoppingListEntity list inherited from IEntityListProvider.
    /// </summary>
    public interface IShoppingListsController : IEntityListProvider<ShoppingListEntity>
    {
        //Return if the view more option should be displayed, and if the XMas list cell has been tapped
        bool ShowViewMore();

        //Return the previous XMas list id
        string PreviousXmasListID();
    }
}
