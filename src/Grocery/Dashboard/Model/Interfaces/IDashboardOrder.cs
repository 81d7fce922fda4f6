/*
 * Read-only view of an order for the dashboard: booking window, order number, delivery details,
 * slot expiry, checkout and amend flags, slot type and a basket summary.
 */
using System;

using NorleVio.Grocery;

namespace Grocery.Dashboard.Model
{
    public interface IDashboardOrder
    {
        DateTime BookingTimeStart { get; }

        string OrderNumber { get; }

        DateTime BookingTimeEnd { get; }

        string BookingTimeDescription { get; }

        string DeliveryInformation { get; }

        string DeliveryNickname { get; }

        string DeliveryPostcode { get; }

        /// <summary>
        /// Nullable, so an implementation can report that there is no expiry time at all.
        /// </summary>
        DateTime? SlotExpiryTime { get; }

        string SlotExpiryTimeString { get; }

        bool IsCheckedOut { get; }

        bool IsInAmendMode { get; }

        SlotType SlotType { get; }

        IDashboardBasketSummary BasketSummary { get; }
    }
}
