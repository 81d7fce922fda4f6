/*
 * Supplies ranges to a super-department table and receives the selected index.
 */
using System.Collections.Generic;

using NorleVio.Grocery.RestResults.Tactical;

namespace Grocery.iOS
{
    public interface ISuperDepartmentTableViewSourceDelegate
    {
        List<RangeBase> RangeList();
        void RangeSelected(int index);
    }
}
