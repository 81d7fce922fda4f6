using System.Collections.Generic;

using NorleVio.Grocery.RestResults.Tactical;

namespace Grocery.iOS
{
    //Interface declration for shared data source between the shop andfor the shop view for iPad/iPhone
    public interface IShopViewDelegate
    {
        /// <summary>
        /// Returns the hierarchy level as an int; RangeList() and RangeSelected() work on that
        /// level.
        /// </summary>
        int GetShopHierarchy();
        void RangeSelected(int index);
        List<RangeBase> RangeList();
        void ShopAllCategories();
        void SuperDeparmtentPressed();
        bool IsUpdating();
    }
}
