/*
 * Collects the details of a new delivery address, starting from a postcode lookup result, and
 * submits them. The table source is built once on the first layout pass and is given this
 * controller. ShowChooseAddressList and ShowChoosePropertyTypeList set typeOfInputScreen before
 * pushing a picker that is also given this controller. GetItemList, SelectedItem and
 * DidSelectItemIndex then answer for house names or property types according to that mode.
 * SendAddNewAddress builds a fresh provider, attaches its events and starts the request. Success
 * sets the default delivery address and tells the delegate, while failure shows an alert that may
 * resend.
 */
using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.RestResults.Tactical;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using UIKit;

namespace Grocery.iOS
{
	[Register ("AddNewAddressDetailViewController")]
	public class AddNewAddressDetailViewController : GroceryViewController, IAddNewAddressDelegate
	{
		/// <summary>
		/// This is the active picker mode. The branches below treat any value other than
		/// AddressSelection as property type.
		/// </summary>
		public enum InputScreenType
		{
			None,
			AddressSelection,
			PropertyTypeSelection
		}

		/// <summary>
		/// These observer tokens come from the keyboard subscriptions, which are made only on
		/// phones. They are kept so ViewDidDisappear can remove them.
		/// </summary>
		NSObject keyboardClose;
		NSObject keyboardOpen;
		/// <summary>
		/// Records whether the handlers are attached to addAddressProvider, so
		/// AddNewAddressEventHandlers never adds or removes them twice.
		/// </summary>
		private bool addNewAddressEventHandlers = false;
		private InputScreenType typeOfInputScreen = InputScreenType.None;
		
		public const int iPadWidth = 442;
		public const int iPadHeight = 644;
		
		private AddNewDeliveryAddressProvider addAddressProvider;
		private NewAddress newAddress;
		private int errorStatusCode;
		private NewAddressDetailTableSource tableSource;
		/// <summary>
		/// The table frame captured on the first layout pass. While it is still empty, the table
		/// source has not been created.
		/// </summary>
		private CGRect originalSize;
		private ErrorPanelView errorPanel;
		private INewAddressAddedDelegate newAddressAddedDelegate;
		/// <summary>
		/// ResignGracefully restores originalSize only while this is true, and it clears the flag
		/// when it does.
		/// </summary>
		private bool bNotAOriginalTableFrameSize;

		public AddNewAddressDetailViewController (ListAddressesByPostcodeResult postcodeResult,  INewAddressAddedDelegate addressAddedDelegate) : base ("AddNewAddressDetailViewController", null, false, false, false, false, false)
		{
			// This single model is what GetNewAddressDetail returns and what the picker selection
			// methods update.
			this.newAddress = new NewAddress(postcodeResult);
			this.newAddressAddedDelegate = addressAddedDelegate;
			this.bNotAOriginalTableFrameSize = false;
			
			SetPreferedPopoverSize(new CGSize(iPadWidth, iPadHeight));
		}
		
		#region Methods
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			Title = GroceryResources.Add_New_Address_title;

			AddAccessibilityIDs ();			
		}

		void AddAccessibilityIDs ()
		{
			View.SetAccessibilityId ("Add_New_Address_Detail_Home_Accessibility_id");
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			// Reloads on every appearance so that a choice made in a pushed picker shows. On the
			// first appearance tableSource is still null because layout has not yet run, so
			// validation is skipped.
			addressDetailTable.ReloadData ();
			if(tableSource != null)
			{
				tableSource.ValidateFields ();
			}
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			View.BackgroundColor = UIColor.White;
			addressDetailTable.BackgroundColor = UIColor.Clear;
			
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Add New Address Detail", false);
			
			// Only non-iPad devices register the observers, and ViewDidDisappear removes them
			// under the same check, so each appearance adds one pair and each disappearance
			// removes it.
			if (!iOSUtils.IsiPad) 
			{
				keyboardClose = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.WillHideNotification, (NSNotification a) => {
					addressDetailTable.ContentInset = new UIEdgeInsets (0, 0, 0, 0);
					addressDetailTable.SetContentOffset (new CGPoint (0, 0), true);
				});
				
				keyboardOpen = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.DidShowNotification, (NSNotification a) => {
					// A bottom inset of 250 lets the lower fields scroll above the keyboard. The
					// hide handler resets the inset to zero and scrolls back to the top.
					addressDetailTable.ContentInset = new UIEdgeInsets (0, 0, 250, 0);
				});
			}
			
		}
		
		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
			if (!iOSUtils.IsiPad) 
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardClose);
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardOpen);
			}
		}

		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();

			// originalSize is empty only before the first layout, so the source is created once,
			// using the laid-out view width minus 30, e.g. 375 - 30 = 345.
			if (originalSize.IsEmpty) 
			{
				originalSize = addressDetailTable.Frame;
				// initialise the main source here due to aspects of the UILayout
				tableSource = new NewAddressDetailTableSource (this, View.Frame.Width - 30);
				addressDetailTable.Source = tableSource;
			}
		}
		
		public NewAddress GetNewAddressDetail ()
		{
			return newAddress;
		}
		
		public void TextFieldSelected (ValidatedRegistrationCell cell)
		{
			if (!iOSUtils.IsiPad) 
			{
				// Scrolls so that the cell sits 60 points below the top of the table. For example,
				// a cell at y = 400 gives an offset of 340.
				CGPoint newOffset = new CGPoint (0, cell.Frame.Y - 60);
				addressDetailTable.SetContentOffset (newOffset, true);
			}
		}
		
		public void ResignGracefully ()
		{
			if (!iOSUtils.IsiPad) 
			{
				// Puts back the frame saved on first layout, then scrolls to the end: the offset
				// is content height minus frame height, e.g. 900 - 500 = 400.
				if (this.bNotAOriginalTableFrameSize) 
				{
					this.bNotAOriginalTableFrameSize = false;
					addressDetailTable.Frame = originalSize;
					CGPoint newOffset = addressDetailTable.ContentOffset;
					newOffset.Y = addressDetailTable.ContentSize.Height - addressDetailTable.Frame.Height;
					addressDetailTable.SetContentOffset (newOffset, true);
				}
			}
		}

		public void ShowChooseAddressList ()
		{
			// Set before the push so the list methods below answer with house names.
			this.typeOfInputScreen = InputScreenType.AddressSelection;

			HouseNameListViewController viewController = new HouseNameListViewController (this);
			NavigationController.PushViewController (viewController, true);
		}

		public void ShowChoosePropertyTypeList ()
		{
			this.typeOfInputScreen = InputScreenType.PropertyTypeSelection;
			
			HouseNameListViewController viewController = new HouseNameListViewController (this);
			NavigationController.PushViewController (viewController, true);
		}

		public List<TextValueEntity> GetItemList ()
		{
			if (typeOfInputScreen == InputScreenType.AddressSelection) 
			{
				return newAddress.HouseNameList;
			} 
			
			return newAddress.PropertyTypeList;
		}

		public TextValueEntity SelectedItem ()
		{
			if (typeOfInputScreen == InputScreenType.AddressSelection) 
			{
				return newAddress.SelectedHouseName;
			} 
			
			return newAddress.SelectedPropertyType;
		}
		
		public void DidSelectItemIndex (int itemIndex)
		{
			if (this.typeOfInputScreen == InputScreenType.AddressSelection) 
			{
				// itemIndex refers to the list that GetItemList returned for this same mode.
				newAddress.SelectedHouseName = newAddress.HouseNameList[itemIndex];
			} 
			else 
			{
				newAddress.SelectedPropertyType = newAddress.PropertyTypeList[itemIndex];
			}

			// After storing the choice, this revalidates and reloads so the cell shows it, resets
			// the mode to None, and pops back to this controller.
			NewAddressDetailTableSource tableSource = addressDetailTable.Source as NewAddressDetailTableSource;
			tableSource.ValidateFields ();
			addressDetailTable.ReloadData ();
			typeOfInputScreen = InputScreenType.None;
			NavigationController.PopToViewController (this, true);
		}
		
		public void SendAddNewAddress ()
		{
			// Detaches the handlers from the earlier provider before it is replaced, so its events
			// no longer reach this controller.
			if (addAddressProvider != null)
			{
				AddNewAddressEventHandlers (false);
			}
			
			addAddressProvider = new AddNewDeliveryAddressProvider (newAddress);
			AddNewAddressEventHandlers (true);
			// Starts the request. The ProviderUpdating, ProviderUpdated and ProviderUpdateError
			// handlers below drive the progress indicator and the result.
			addAddressProvider.Update (true);
		}
		
		public void ItemSelected (ValidatedRegistrationCell cell)
		{
		}
		
		public void HideErrorPanel ()
		{
			if (errorPanel != null) 
			{
				errorPanel.RemoveFromSuperview ();
				errorPanel = null;
			}
		}

		/// <summary>
		/// At most one panel exists at a time. It is centred across the cell and placed 31 points
		/// below the cell's top, e.g. cell 345 wide and panel 300 gives x = 22.5. It is added to
		/// the table so it scrolls with the rows.
		/// </summary>
		public void ShowErrorPanel (ValidatedRegistrationCell cell)
		{
			HideErrorPanel ();
			
			errorPanel = new ErrorPanelView (cell.TextField.DefaultError, (int)cell.TextField.Frame.Width); 
			CGPoint errorOrigin = new CGPoint ((cell.Frame.Width - errorPanel.Frame.Width) / 2, cell.Frame.Y + 31);
			errorPanel.Frame = new CGRect (errorOrigin.X, errorOrigin.Y, errorPanel.Frame.Width, errorPanel.Frame.Height);
			addressDetailTable.AddSubview (errorPanel);
		}

		public InputScreenType GetInputType ()
		{
			return this.typeOfInputScreen;
		}

		#endregion
		
		#region NewLocationProvider event handling
		
		private void AddNewAddressEventHandlers (bool addEventHandlers)
		{
			// Has no effect without a provider or when the requested state already holds, so
			// repeated calls change nothing.
			if (addAddressProvider != null && addNewAddressEventHandlers != addEventHandlers) 
			{
				if (addEventHandlers) 
				{
					addAddressProvider.ProviderUpdating += HandleProviderUpdating;
					addAddressProvider.ProviderUpdated += HandleProviderUpdated;
					addAddressProvider.ProviderUpdateError += HandleProviderUpdateError;
				} 
				else 
				{
					addAddressProvider.ProviderUpdating -= HandleProviderUpdating;
					addAddressProvider.ProviderUpdated -= HandleProviderUpdated;
					addAddressProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}
				
				addNewAddressEventHandlers = addEventHandlers;
			}
		}
		
		private void HandleProviderUpdating ()
		{
			ShowProgress (true, false);
		}
		
		private void HandleProviderUpdated (ActionResponse response)
		{
			ShowProgress (false, false);
			// The response is read as an AddNewDeliveryAddressCmdResponse. Its nickname, postcode
			// and click-and-collect flag become the default delivery address, then app state is
			// reset and the delegate is notified.
			AddNewDeliveryAddressCmdResponse responseVO = response.ResponseVO as AddNewDeliveryAddressCmdResponse;
			
			IAddressController controller = GroceryIOC.Resolve<IAddressController> ();
			controller.SetDefaultDeliveryAddress (responseVO.AddNewDeliveryAddressApiResult.Nickname, responseVO.AddNewDeliveryAddressApiResult.Postcode, responseVO.AddNewDeliveryAddressApiResult.ClickAndCollectAvailable);
            controller.ResetAppStateOnChangeAddress ();
			newAddressAddedDelegate.NewAddresAdded ();
		}
		
		private void HandleProviderUpdateError (ActionResponse response)
		{
			ShowProgress (false, false);
			errorStatusCode = response.ResponseVO.StatusCode;

			// These three codes get an OK/Retry alert whose button handler can resend. The other
			// listed codes, and any other code, get an OK-only alert.
			switch (errorStatusCode)
			{
				case 2250 :
				case 2255 :
				case 2260 :
				{
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.AddNewDeliveryAddress, ApplicationContext.AddNewAddress, HandleAlertButton);

				}
					break;
				case 2200 :
				case 2225 :
				case 2240 :
				{
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AddNewDeliveryAddress, ApplicationContext.AddNewAddress , null);
				}
					break;
				default:
				{
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AddNewDeliveryAddress, ApplicationContext.AddNewAddress , null);
				}
					break;
			}            			
		}
		
		#endregion
		
		#region Cleanup
		
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Provider events are detached before the table outlet is released.
				AddNewAddressEventHandlers (false);
				ReleaseDesignerOutlets();
			}
			
			base.Dispose (disposing);
		}
		
	    #endregion

        void HandleAlertButton (object sender, UIButtonEventArgs e)
        {
			// Only button index 1 resends, which builds a new provider. Any other button does
			// nothing.
			if(e.ButtonIndex == 1)
			{
				SendAddNewAddress();
			}
        }

		[Outlet]
		private UITableView addressDetailTable { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (addressDetailTable != null) 
			{
				addressDetailTable.Dispose ();
				addressDetailTable = null;
			}
		}
	}
}
