/*
 * Supplies a list of ranges to an aisle table and receives the selected index.
 */
using System.Collections.Generic;

using NorleVio.Grocery.RestResults.Tactical;

namespace Grocery.iOS
{
    public interface IAisleTableViewSourceDelegate
    {
        List<RangeBase> RangeList();
        void RangeSelected(int index);
    }
}
