/*
 * Supplies address entries as text-value pairs and receives the selected row.
 */
using System.Collections.Generic;

using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
    public interface IHouseNameListDelegate
    {
        List<TextValueEntity> DeliveryAddressList();
        void SelectedIndexpath(int row);
    }
}
