/*
 * Supplies a list of ranges to a department table and receives the selected index.
 */
using System.Collections.Generic;

using NorleVio.Grocery.RestResults.Tactical;

namespace Grocery.iOS
{
    public interface IDepartmentTableViewSourceDelegate
    {
        List<RangeBase> RangeList();
        void RangeSelected(int index);
    }
}
