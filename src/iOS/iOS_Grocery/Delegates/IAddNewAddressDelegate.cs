/*
 * Drives an add-address form: it builds the new address, reacts to field selection and errors on
 * registration cells, shows address and property-type lists, tracks the picked item and sends the
 * result.
 */
using System.Collections.Generic;

using Grocery.Common;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public interface IAddNewAddressDelegate
    {
        NewAddress GetNewAddressDetail();
        void TextFieldSelected(ValidatedRegistrationCell cell);
        void ResignGracefully();
        void ShowChooseAddressList();
        void ShowChoosePropertyTypeList();
        void DidSelectItemIndex(int itemIndex);
        List<TextValueEntity> GetItemList();
        TextValueEntity SelectedItem();
        void SendAddNewAddress();
        void ItemSelected(ValidatedRegistrationCell cell);
        void ShowErrorPanel(ValidatedRegistrationCell cell);
        void HideErrorPanel();
        AddNewAddressDetailViewController.InputScreenType GetInputType();
    }
}
