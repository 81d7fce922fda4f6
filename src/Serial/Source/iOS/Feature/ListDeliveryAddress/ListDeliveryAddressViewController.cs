/*
 * Lists the user's delivery addresses and switches the default address to the one the user picks.
 * On first appearance it subscribes to ListDeliveryAddressesProvider events and starts a fetch. On
 * success it installs a table source that calls back into this controller. A picked address starts
 * a ChangeAddressProvider. When that succeeds, the default address is stored, app state is reset,
 * the delegate is told and the view closes. The add-address row instead pushes
 * AddNewAddressViewController, which reports back through NewAddresAdded. The two flag fields keep
 * each provider's handlers from being attached twice, and handlers are detached after each result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using UIKit;
using Galtatia.Common;
using Galtatia.Common.Logging;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.DataCmdResponseVOs;

namespace Grocery.iOS
{
	public partial class ListDeliveryAddressViewController : GroceryViewController, IListDeliveryAddressDelegate, INewAddressAddedDelegate
	{
		/// <summary>
		/// These are the starting popover size on iPad. UpdateListAddressUI later replaces the
		/// height to fit the list.
		/// </summary>
		public const int iPadWidth = 442;
		public const int iPadHeight = 260;

		/// <summary>
		/// Nickname and postcode of the address being switched to. They are held from
		/// SelectedIndexpath until ChangeAddressUpdated stores them as the default.
		/// </summary>
		private string nickName;
		private string postCode;
		private string clickAndCollectAvailable;
		/// <summary>
		/// A new instance is created for each selection that has an AddressID.
		/// </summary>
		private ChangeAddressProvider changeAddressProvide;

		/// <summary>
		/// Makes ViewWillAppear subscribe and fetch only once, not each time the view reappears.
		/// </summary>
		private bool firstLoad = true;
		private ListDeliveryAddressesProvider deliveryAddressProvider;
		private IAddressDidChangedDelegate addressDidChangedDelegate;
		private int errorStatusCodeForListDeliveryAdddress;
		private int errorStatusCodeForChangeDeliveryAdddress;
		private UIImageView line;
		/// <summary>
		/// Kept so the Retry button of a failed change can repeat the same selection.
		/// </summary>
		private int selectedRow;
		/// <summary>
		/// The two flags record whether handlers are attached, which makes attach and detach calls
		/// idempotent.
		/// </summary>
		private bool deliveryAddressEventHandlersAdded = false;
		private bool changeAddressEventHandlersAdded = false;
		private bool isClickAndCollectChangeAddress = false;

		public ListDeliveryAddressViewController(IAddressDidChangedDelegate addressChangedDelegate = null, bool clickAndCollect = false) : base("ListDeliveryAddressViewController", null, false, false, false, false,false)
		{
			this.addressDidChangedDelegate = addressChangedDelegate;
			this.isClickAndCollectChangeAddress = clickAndCollect;
			this.SetPreferedPopoverSize(new CGSize(iPadWidth,iPadHeight));
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			if (iOSUtils.IsiPad)
			{
                SetupModalNavButton();
			}
			else
			{
				instructionLabel.Frame = new CGRect(15, 15, 294, 45);
			}

			this.Title = GroceryResources.CHOOSE_AN_ADDRESS;
			listDeliveryAddressTableView.BackgroundColor = UIColor.Clear;
            // An empty footer stops the table drawing separators below the last row.
            listDeliveryAddressTableView.TableFooterView = new UIView(new CGRect(0, 0, 0, 0));

			instructionLabel.Font = UIFontExtensions.HelveticaFont(13);
			instructionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			this.View.BringSubviewToFront (instructionLabel);

			instructionLabel.Text = GroceryResources.LIST_DELIVERY_ADDRESS_INSTRUCTION;

			// Events are attached later, in ViewWillAppear, which runs after this.
			deliveryAddressProvider = new ListDeliveryAddressesProvider();
			AddAccessibilityIDs ();
		}

		void AddAccessibilityIDs ()
		{
			this.View.SetAccessibilityId ("List_Delivery_Address_home_accessibility_id");
		}

		private void SetupModalNavButton()
		{
			this.DefaultModalCloseButton.RemoveFromSuperview();
			DefaultModalCloseButton = null;

			DefaultModalCloseButton = new UIButton (UIButtonType.Custom);

			UIImage closeButtonImage = UIImage.FromBundle(DefaultNavigationCloseButtonImage);

			DefaultModalCloseButton.Frame = new CoreGraphics.CGRect (0, 0, closeButtonImage.Size.Width, closeButtonImage.Size.Height);
			DefaultModalCloseButton.BackgroundColor = UIColor.Red;
			DefaultModalCloseButton.SetImage(closeButtonImage, UIControlState.Normal);
			DefaultModalCloseButton.BackgroundColor = UIColor.Clear;
			DefaultModalCloseButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;


			DefaultModalCloseButton.TouchUpInside += (sender, e) =>
			{
				GaltatiaAppDelegate.Instance().CloseModalViewController(false);
			};

			this.SetLeftButton(DefaultModalCloseButton);
		}

		public override bool ShouldAllowLHNDrag ()
		{
			if(iOSUtils.IsiPad)
			{
				return false;
			}
			return base.ShouldAllowLHNDrag ();
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			if(firstLoad)
			{
				firstLoad = false;
                Initialise();
                // If a fetch is already running, the progress indicator is shown and the pending
                // events are awaited instead of starting a second request.
                if(deliveryAddressProvider.State() == Galtatia.Common.Providers.ProviderState.Updating)
                {
                    this.AddressUpdating();
                }
                else
                {
                    deliveryAddressProvider.Update(false);
                }
			}
		}

		public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();
			if(line == null)
			{
				// The line sits one point above the table's top edge and is created once.
				// Re-adding it on later layouts moves the existing view to the front.
				line = new UIImageView(new CGRect(0, listDeliveryAddressTableView.Frame.Y - 1, this.View.Frame.Width, 1));
			}
			if (iOSUtils.IsiPad)
			{
				line.Image = UIImage.FromBundle("Images/iPad/Backgrounds/top_shadow_line.png").CreateResizableImage (new UIEdgeInsets (0, 0, 0, 0));
				// On iPad the line starts hidden and is faded in by Scrolled.
				line.Alpha = 0;
			}
			else
			{
				line.Image = UIImage.FromBundle("Images/BookASlot/divider_line.png");
			}
			this.View.Add(line);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Choose an address", false);
		}

		public void InitializeDelegate(IAddressDidChangedDelegate addressChangedDelegate)
		{
			this.addressDidChangedDelegate = addressChangedDelegate;
		}

		public int DeliveryAddressListCount()
		{
			return deliveryAddressProvider.Count();
		}

		/// <summary>
		/// On iPad the line shows at alpha 0.6 once content is scrolled below the top, and hides at
		/// offset 0 or less.
		/// </summary>
		public void Scrolled()
		{
			if(iOSUtils.IsiPad)
			{
				if(listDeliveryAddressTableView.ContentOffset.Y <= 0)
				{
					UIView.Animate(0.2, () => {
						line.Alpha = 0;
					});
				}
				else
				{
					UIView.Animate(0.2, () => {
						line.Alpha = (nfloat)0.6;
					});
				}
			}
		}

		public void SelectedIndexpath(int row)
		{
			selectedRow = row;
			// The add-address row exists only outside click-and-collect mode. There, row == count
			// means that row was tapped.
			if (!this.isClickAndCollectChangeAddress && row == this.DeliveryAddressListCount())
			{
				//NEW ADDRESS ADDED
				AddNewAddressViewController newAddressViewController = new AddNewAddressViewController(this);
				this.NavigationController.PushViewController(newAddressViewController, true);
			}
			else
			{
				if(!string.IsNullOrEmpty(DeliveryAddressList()[row].AddressID))
				{
					//Change Address required
					changeAddressProvide = new ChangeAddressProvider(DeliveryAddressList()[row].AddressID);
					// Handlers are attached before Update, so a result that arrives at once is
					// still handled.
					this.AddChangeDeliveryAddressEventHandlers(true);
					nickName = DeliveryAddressList()[row].Nickname;
					postCode = DeliveryAddressList()[row].Postcode;
					if (changeAddressProvide.State() == ProviderState.Updating)
					{
						this.ChangeAddressUpdating();
					}
					else
					{
						changeAddressProvide.Update(false);
					}
				}
				else
				{
					// An entry without an AddressID only redraws the table, undoing the highlight
					// RowSelected applied.
					listDeliveryAddressTableView.ReloadData();
				}
			}
		}

		public bool IsClickAndCollectChangeAddress()
		{
			return isClickAndCollectChangeAddress;
		}

		/// <summary>
		/// Builds a new list from the provider on every call, so repeated calls in a loop re-read
		/// the provider each time.
		/// </summary>
		public List<DeliveryAddressEntity> DeliveryAddressList()
		{
			List<DeliveryAddressEntity> list = deliveryAddressProvider.EntityList().ToList();
			return list;
		}

		/// <summary>
		/// Without a delegate nothing is notified and the view stays open.
		/// </summary>
		public void NewAddresAdded()
		{
			if (this.addressDidChangedDelegate != null)
			{
				this.addressDidChangedDelegate.AddressChanged();
				this.CloseView();
			}
		}

		private void CloseView()
		{
			if (iOSUtils.IsiPad)
			{
				AppDelegate.Instance().CloseModalViewController(false);
			}
			else
			{
				this.NavigationController.PopToViewController(this.addressDidChangedDelegate as ChooseDeliverySlotViewController,true);
			}
		}

		/// <summary>
		/// Detaches both providers and disposes the table source and then the table.
		/// ReleaseDesignerOutlets then finds the table already null and only disposes the label.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				this.AddDeliveryAddressEventHandlers(false);
				this.AddChangeDeliveryAddressEventHandlers(false);
				if(this.listDeliveryAddressTableView != null)
				{
					if(this.listDeliveryAddressTableView.Source != null)
					{
						this.listDeliveryAddressTableView.Source.Dispose();
						this.listDeliveryAddressTableView.Source = null;
					}
					this.listDeliveryAddressTableView.Dispose();
					this.listDeliveryAddressTableView = null;
				}
				ReleaseDesignerOutlets ();
			}
			base.Dispose(disposing);
		}

		private void Initialise()
		{
			this.AddDeliveryAddressEventHandlers(true);
		}

		/// <summary>
		/// If no change was ever started, the flag is false, so the detach call from Dispose
		/// returns without touching the null provider.
		/// </summary>
		private void AddChangeDeliveryAddressEventHandlers(bool addEventHandlers)
		{
			if(changeAddressEventHandlersAdded != addEventHandlers)
			{
				if(addEventHandlers)
				{
					changeAddressProvide.ProviderUpdated += this.ChangeAddressUpdated;
					changeAddressProvide.ProviderUpdateError += this.ChangeAddressError;
					changeAddressProvide.ProviderUpdating += this.ChangeAddressUpdating;
				}
				else
				{
					changeAddressProvide.ProviderUpdated -= this.ChangeAddressUpdated;
					changeAddressProvide.ProviderUpdateError -= this.ChangeAddressError;
					changeAddressProvide.ProviderUpdating -= this.ChangeAddressUpdating;
				}
				changeAddressEventHandlersAdded = addEventHandlers;
			}
		}

		private void AddDeliveryAddressEventHandlers(bool addEventHandlers)
		{
			// The null check covers Dispose running before ViewDidLoad created the provider.
			if(deliveryAddressProvider!= null && deliveryAddressEventHandlersAdded != addEventHandlers)
			{
                if (addEventHandlers)
                {
                    deliveryAddressProvider.ProviderUpdating += this.AddressUpdating;
                    deliveryAddressProvider.ProviderUpdated += this.AddressUpdated;
                    deliveryAddressProvider.ProviderUpdateError += this.AddressErrorUpdate;
                }
				else
				{
					deliveryAddressProvider.ProviderUpdating -= this.AddressUpdating;
					deliveryAddressProvider.ProviderUpdated -= this.AddressUpdated;
					deliveryAddressProvider.ProviderUpdateError -= this.AddressErrorUpdate;
				}
				deliveryAddressEventHandlersAdded = addEventHandlers;
			}
		}

		private void ChangeAddressUpdated(ActionResponse response)
		{
            // ClickAndCollectAvailable from the response is stored with the chosen nickname and
            // postcode as the new default.
            ChangeDeliveryAddressCmdResponse responseVO = response.ResponseVO as ChangeDeliveryAddressCmdResponse;
		    clickAndCollectAvailable = responseVO.ClickAndCollectAvailable;
			IAddressController controller = GroceryIOC.Resolve<IAddressController>();
			controller.SetDefaultDeliveryAddress(nickName, postCode, clickAndCollectAvailable);
			controller.ResetAppStateOnChangeAddress();
			// Handlers are detached before closing, so a later selection attaches them freshly to
			// its own provider.
			this.AddChangeDeliveryAddressEventHandlers(false);
			this.ShowProgress(false);
			if(addressDidChangedDelegate != null)
			{
				addressDidChangedDelegate.AddressChanged();
			}
			// On iPad the whole modal is dismissed. On phone only this controller is popped.
			if (iOSUtils.IsiPad)
			{
				AppDelegate.Instance().CloseModalViewController(false);
			}
			else
			{
				this.NavigationController.PopViewController(true);
			}
		}

		private void ChangeAddressError(ActionResponse response)
		{
			this.AddChangeDeliveryAddressEventHandlers(false);
			this.ShowProgress(false);
			// Reloading restores the cell styling changed by the tap, since the selection did not
			// take effect.
			listDeliveryAddressTableView.ReloadData();
			errorStatusCodeForChangeDeliveryAdddress = response.ResponseVO.StatusCode;
			// Codes 2250, 2255 and 2260 get an alert with Retry. Every other code gets a plain OK
			// alert. The view stays open in both cases.
			switch (errorStatusCodeForChangeDeliveryAdddress)
			{
				case 2250:
				case 2255:
				case 2260:
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ChangeDeliveryAddress, ApplicationContext.ChooseAddress, this.HandleAlertForChangeAddess);
					break;
				case 2200:
				case 2225:
				case 2310:
				case 2315:
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeDeliveryAddress, ApplicationContext.ChooseAddress);
					break;
				default:
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeDeliveryAddress, ApplicationContext.ChooseAddress);
					break;
			}
		}

		private void HandleAlertForChangeAddess(object sender, UIButtonEventArgs e)
		{
			int buttonIndex = (int)e.ButtonIndex;
			// Retry option selected, try again
			if(buttonIndex == 1)
			{
				// Repeats the whole selection with a new provider for the same row.
				SelectedIndexpath(selectedRow);
			}
		}

		private void ChangeAddressUpdating()
		{
			this.ShowFullScreenProgress(true, null, null);
		}

		private void AddressUpdating()
		{
			// The list fetch uses ShowProgress, while an address change uses the full-screen
			// overlay.
			this.ShowProgress(true, true);
		}

		private void AddressUpdated(ActionResponse response)
		{
			this.ShowProgress(false);
			// Only status 0 builds the list. Either way the handlers are detached, so a later
			// fetch needs them attached again.
			if(response.ResponseVO.StatusCode == 0)
			{
				this.UpdateListAddressUI();
			}
			this.AddDeliveryAddressEventHandlers(false);
		}

		private void AddressErrorUpdate(ActionResponse response)
		{
			// Retry codes keep the view open. Code 2225 and all other codes close it after the
			// alert is shown.
			bool closeView = false;
			this.ShowProgress(false);
			errorStatusCodeForListDeliveryAdddress = response.ResponseVO.StatusCode;
			switch (errorStatusCodeForListDeliveryAdddress)
			{
				case 2250:
				case 2255:
				case 2260:
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListDeliveryAddresses, ApplicationContext.ChooseAddress, this.HandleAlertButton);
					break;
				case 2225:
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListDeliveryAddresses, ApplicationContext.ChooseAddress);
					closeView = true;
					break;
				default:
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListDeliveryAddresses, ApplicationContext.ChooseAddress);
					closeView = true;
					break;
			}
			this.AddDeliveryAddressEventHandlers(false);
			if (closeView)
			{
				this.CloseView();
			}
		}

		private void HandleAlertButton(object sender, UIButtonEventArgs e)
		{
			int buttonIndex = (int)e.ButtonIndex;
			// Retry option selected, try again
			if(buttonIndex == 1)
			{
				// Re-attaches the handlers that AddressErrorUpdate removed before fetching again.
				// Any button other than Retry closes the view.
				AddDeliveryAddressEventHandlers(true);
                if(deliveryAddressProvider.State() == Galtatia.Common.Providers.ProviderState.Updating)
                {
                    this.AddressUpdating();
                }
                else
                {
                    deliveryAddressProvider.Update(false);
                }
			}
			else
			{
				CloseView();
			}
		}

		private void UpdateListAddressUI()
		{
            // The table has no source until the first successful fetch, so it shows no rows before
            // then.
            listDeliveryAddressTableView.Source = new ListDeliveryAddressTableViewSource(this);
            listDeliveryAddressTableView.ReloadData();
            // Finds the index of the current default address by nickname. A later match overwrites
            // an earlier one, and if none matches row 0 is used.
            int selectedNickNameRows = 0;
            string currentAddressNickName = GroceryIOC.Resolve<IAddressController>().DefaultDeliveryAddress().Nickname;

            foreach (DeliveryAddressEntity deliveryAddressEntity in DeliveryAddressList())
            {
                if (deliveryAddressEntity.Nickname == currentAddressNickName)
                {
                    selectedNickNameRows = DeliveryAddressList().IndexOf(deliveryAddressEntity);
                }
            }
			if(iOSUtils.IsiPad)
			{
				nfloat newHeight = 0;
				UIView parent = AppDelegate.Instance().ModalNavController.View;
                // For example, a content height of 500 with the table at y 60 gives 500 + 60 + 44
                // = 604, which is under the 644 cap and is used as is.
                newHeight = listDeliveryAddressTableView.ContentSize.Height + listDeliveryAddressTableView.Frame.Y + 44;
				if(newHeight > 644)
				{
					newHeight = 644;
				}
				UIView.Animate(0.2, 0, UIViewAnimationOptions.CurveEaseInOut, () => {
					parent.Frame = new CoreGraphics.CGRect(parent.Frame.X,parent.Frame.Y,parent.Frame.Width,newHeight);
				},
					() => { 
				});
				this.SetPreferedPopoverSize(new CGSize(iPadWidth,newHeight));

			}
			// ScrollToRow needs at least one row. Outside click-and-collect mode the add-address
			// row always exists, while in click-and-collect mode at least one address is needed.
			if (!this.isClickAndCollectChangeAddress || DeliveryAddressList().Count > 0)
			{
				listDeliveryAddressTableView.ScrollToRow(NSIndexPath.FromRowSection( selectedNickNameRows, 0), UITableViewScrollPosition.None, true);
			}
		}
	}
}
