/*
 * Keeps one shared default delivery address for the app and lets it be fetched, set locally or
 * changed on the server. A fetch sends the AddressManagerDefaultDeliveryAddress command, and
 * HandleCommandResponse copies the result into a new entity before notifying listeners.
 * ChangeAddress runs a single reused ChangeAddressProvider and forwards its updating and error
 * events as this provider's own. When that change succeeds, the basket is refreshed and the
 * default address is fetched again. SetDefaultDeliveryAddress replaces the entity without sending
 * any command and re-announces the last successful response.
 */
using NorleVio.Core;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;

using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class AddressManager : EntityProvider<DefaultDeliveryAddressEntity>, IAddressController
    {
        const string CommandName = "AddressManagerDefaultDeliveryAddress";

        /// <summary>
        /// Volatile so that a thread reading Instance outside the lock sees the reference only once
        /// another thread has published it.
        /// </summary>
        private static volatile AddressManager instance;
		private static object syncRoot = new object();

        private ChangeAddressProvider changeAddress;

		private AddressManager() 
		{
		}

		/// <summary>
		/// Double-checked locking: the outer null test skips the lock once the instance exists. The
		/// test inside the lock stops two threads that both saw null from each creating an
		/// instance.
		/// </summary>
		public static AddressManager Instance
		{
			get 
			{
				if (instance == null) 
				{
					lock (syncRoot) 
					{
						if (instance == null) 
						{
							instance = new AddressManager();
						}
					}
				}
				return instance;
			}
		}

        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new DefaultDeliveryAddressCmdParamVO();
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        /// <summary>
        /// A null response is ignored and leaves state and entity as they were. On status 0 the
        /// response is kept in updateResponse so SetDefaultDeliveryAddress can re-announce it
        /// later, and a fresh entity is built from the result fields. Any other status sets Error
        /// and raises the error event.
        /// </summary>
        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == 0)
                {
                    state = ProviderState.Idle;
                    updateResponse = response;
                    DefaultDeliveryAddressCmdResponse cmdResponse = response.ResponseVO as DefaultDeliveryAddressCmdResponse;

                    DefaultDeliveryAddressEntity defaultDeliveryaddress = new DefaultDeliveryAddressEntity();

                    defaultDeliveryaddress.ClickAndCollectAvailable = cmdResponse.Result.ClickAndCollectAvailable;
                    defaultDeliveryaddress.IsClickAndCollect = cmdResponse.Result.IsClickAndCollect;
                    defaultDeliveryaddress.Nickname = cmdResponse.Result.Nickname;
                    defaultDeliveryaddress.Postcode = cmdResponse.Result.Postcode;
                    defaultDeliveryaddress.VirtualStoreID = cmdResponse.Result.VirtualStoreID;

                    this.entity = defaultDeliveryaddress;
                    OnProviderUpdated(response);

                }
                else
                {
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }
            }
        }


        #region IAddressController implementation
        public DefaultDeliveryAddressEntity DefaultDeliveryAddress( )
        {
            return entity;
        }

        public IEntityProvider<DefaultDeliveryAddressEntity> AddressProvider ()
        {
            return this;
        }
        /// <summary>
        /// Changes only the local entity and sends no command. IsClickAndCollect is forced to false
        /// and VirtualStoreID is cleared. Listeners receive the last successful response stored by
        /// HandleCommandResponse, not a new one.
        /// </summary>
        public void SetDefaultDeliveryAddress(string nickName, string postCode, string clickAndCollectAvailable)
        {
            DefaultDeliveryAddressEntity defaultDeliveryaddress = new DefaultDeliveryAddressEntity();
            defaultDeliveryaddress.ClickAndCollectAvailable = clickAndCollectAvailable;
            defaultDeliveryaddress.IsClickAndCollect = false;
            defaultDeliveryaddress.Nickname = nickName;
            defaultDeliveryaddress.Postcode = postCode;            
            defaultDeliveryaddress.VirtualStoreID = "";

            this.entity = defaultDeliveryaddress;
            this.OnProviderUpdated(updateResponse);
        }

        public void ResetAppStateOnChangeAddress ()
        {
            // AppState changes should be managed here (if required)
            GroceryIOC.Resolve<IBasketController> ().RefreshBasketItems ();
        }

        /// <summary>
        /// The first call creates the change provider and subscribes to it once; later calls only
        /// swap its AddrestId, so handlers are never attached twice. A request starts only when the
        /// provider is not already Updating, so a call made mid-update changes the id without
        /// starting another request.
        /// </summary>
        public void ChangeAddress (string addressId)
        {
            if (this.changeAddress == null) 
            {
                this.changeAddress = new ChangeAddressProvider (addressId);
                this.changeAddress.ProviderUpdated += HandleProviderUpdated;
                this.changeAddress.ProviderUpdateError += HandleProviderUpdateError;
                this.changeAddress.ProviderUpdating += HandleProviderUpdating;
            }
            else 
            {
                this.changeAddress.AddrestId = addressId;
            }

            if (this.changeAddress.State () != ProviderState.Updating) 
            {
                this.changeAddress.Update (true);
            }
        }
        void HandleProviderUpdating ()
        {
            state = ProviderState.Updating;
            OnProviderUpdating ();
        }

        void HandleProviderUpdateError (NorleVio.Core.ActionVOs.ActionResponse response)
        {
            state = ProviderState.Error;
            OnProviderUpdateError (response);
        }

        /// <summary>
        /// On status 0 the basket is refreshed first and then the default address is fetched again
        /// with Update(true). Any other status leaves state as it is and raises no event here.
        /// </summary>
        void HandleProviderUpdated (NorleVio.Core.ActionVOs.ActionResponse response)
        {
            if (response.ResponseVO.StatusCode == 0) {
                state = ProviderState.Idle;
                ResetAppStateOnChangeAddress ();
                Update (true);
            }
        }
        #endregion
    }
}
