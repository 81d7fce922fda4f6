/*
 * Sends a new delivery address to the server through the GroceryManagerAddNewDeliveryAddress
 * command and holds the returned result as its entity. Either constructor copies the address
 * fields into private strings, and CreateDataCmdParam passes them to the command parameter. A
 * status of 0 stores the result and notifies listeners, any other status sets Error, and a null
 * response is ignored.
 */
using System.Collections.Generic;

using NorleVio.Core;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.ActionVOs;

using NorleVio.Grocery.Entity.Tactical;





using NorleVio.Grocery.RestResults.Tactical;

using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;

using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class AddNewDeliveryAddressProvider : EntityProvider<AddNewDeliveryAddressResult>
    {
        const string CommandName = "GroceryManagerAddNewDeliveryAddress";

        /// <summary>
        /// Fields start empty, so a null dictionary or address still yields a command built from
        /// empty strings rather than nulls.
        /// </summary>
        string daytimeNumber = string.Empty;
        string eveningNumber = string.Empty;
        string houseName = string.Empty;
        string mobileNumber = string.Empty;
        string nickname = string.Empty;
        string postcode = string.Empty;
        string propertyType = string.Empty;

        /// <summary>
        /// DaytimeNumber, EveningNumber, HouseName, Nickname, Postcode, PropertyType and
        /// MobileNumber must all be keys in the dictionary, since the indexer throws
        /// KeyNotFoundException for a missing key. A null MobileNumber value keeps the empty
        /// default.
        /// </summary>
        public AddNewDeliveryAddressProvider(Dictionary<string, string> dict)
        {
            if (dict != null)
            {
                daytimeNumber = dict["DaytimeNumber"];
                eveningNumber = dict["EveningNumber"];
                houseName = dict["HouseName"];
                nickname = dict["Nickname"];
                postcode = dict["Postcode"];
                propertyType = dict["PropertyType"];

                if (dict["MobileNumber"] != null)
                {
                    mobileNumber = dict["MobileNumber"];
                }
            }
        }

        /// <summary>
        /// House name and property type are read from the Value of the selected items, so both
        /// selections must be set. A null or empty mobile number keeps the empty default.
        /// </summary>
        public AddNewDeliveryAddressProvider(NewAddress address)
        {
            if (address != null)
            {
                daytimeNumber = address.DayTimeNumber;
                eveningNumber = address.EveningNumber;
                houseName = address.SelectedHouseName.Value;
                nickname = address.Nickname;
                postcode = address.Postcode;
                propertyType = address.SelectedPropertyType.Value;

                if (!string.IsNullOrEmpty(address.MobileNumber))
                {
                    mobileNumber = address.MobileNumber;
                }
            }
        }

        /// <summary>
        /// The mobile number is passed only when present. An empty one picks the six-argument
        /// constructor; otherwise the seven-argument one is used, with mobileNumber last.
        /// </summary>
        protected override DataCmdParamVO CreateDataCmdParam()
        {
            if (string.IsNullOrEmpty(mobileNumber))
            {
                return new AddNewDeliveryAddressCmdParamVO(postcode, nickname, houseName, propertyType, daytimeNumber, eveningNumber);
            }
            else
            {
                return new AddNewDeliveryAddressCmdParamVO(postcode, nickname, houseName, propertyType, daytimeNumber, eveningNumber, mobileNumber);
            }
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == 0)
                {
                    state = ProviderState.Idle;
                    AddNewDeliveryAddressCmdResponse cmdResponse = response.ResponseVO as AddNewDeliveryAddressCmdResponse;
                    this.entity = cmdResponse.AddNewDeliveryAddressApiResult;
                    OnProviderUpdated(response);

                }
                else
                {
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }
            }
        }
    }
}
