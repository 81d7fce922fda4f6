/*
 * Splits order-table callbacks: cells raise cancel and amend by index path, while the table
 * delegate repeats those and adds previous and pending orders, navigation to their product lists,
 * and scrolling.
 */
using System;
using System.Collections.Generic;

using NorleVio.Grocery.Entity.Tactical;

using Foundation;
using CoreGraphics;

namespace Grocery.iOS
{
    public interface IMyOrdersCellDelegate
    {
        void CancelOrder(NSIndexPath index);
        void AmendOrder(NSIndexPath index);
    }
    public interface IMyOrdersTableViewSourceDelegate
    {
        List<PreviousOrderEntity> GetPreviousOrders();
        List<PendingOrderEntity> GetPendingOrders();
        void PushPreviousOrderPlp(int index);
        void PushPendingOrderPlp(int index);

        void CancelOrder(NSIndexPath index);
        void AmendOrder(NSIndexPath index);
        void Scrolled(nfloat lastOffset, nfloat newOffset);
    }
}
