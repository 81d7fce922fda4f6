/*
 * Supplies previous and pending orders to a table, opens the product list of a previous order, and
 * reports the state of the pending-order provider.
 */
using System.Collections.Generic;

using Galtatia.Common.Providers;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
    public interface IPreviousOrderTableViewDelegate
    {
        List<PreviousOrderEntity> GetPreviousOrders();
        List<PendingOrderEntity> GetPendingOrders();
        void PushPreviousOrderPlp(int index);
        ProviderState PendingOrderProviderState();
    }
}
