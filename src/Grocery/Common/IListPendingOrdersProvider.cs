/*
 * Adds separate sequences of previous and pending orders to an entity-list provider over previous
 * orders.
 */
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using System.Collections.Generic;

namespace Grocery.Common
{
    public interface IListPendingOrdersProvider: IEntityListProvider<PreviousOrderEntity>
    {
        IEnumerable<PreviousOrderEntity> PreviousOrders();

        IEnumerable<PendingOrderEntity> PendingOrders();
    }
}
