/*
 * Declares an address-changed callback, and a delivery-address list source with a count, row
 * selection, a click-and-collect check and a scroll notice.
 */
using System.Collections.Generic;

using Grocery.Common;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
    public interface IAddressDidChangedDelegate
    {
        void AddressChanged();
    }
    public interface IListDeliveryAddressDelegate
    {
        List<DeliveryAddressEntity> DeliveryAddressList();
        int DeliveryAddressListCount();
        void SelectedIndexpath(int row);
        bool IsClickAndCollectChangeAddress();
        void Scrolled();
    }
}
