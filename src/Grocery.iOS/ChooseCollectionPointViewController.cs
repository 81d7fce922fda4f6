/*
 * Lets the user pick a collection point by postcode. SendListCollectionPointRequest builds a
 * ListCollectionPointsProvider, either parameterless for the default address or with a typed
 * postcode. It attaches this controller's updated, error and updating handlers and calls Update. A
 * usable response gives the table a fresh source, which reads CollectionPointList and calls
 * PushCollectionSlots on selection; empty results and most errors hide the table behind an
 * empty-state view. The collectionPointEventHandlersAdded flag keeps the subscriptions matched to
 * whichever provider is current, including on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;

using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;
using Grocery.Common;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using NorleVio.Grocery;

namespace Grocery.iOS
{
	public partial class ChooseCollectionPointViewController : GroceryViewController , IChooseCollectionPointSourceDelegate , IAddressDidChangedDelegate {
		/// <summary>
		/// Filled only by CollectionPointList; PushCollectionSlots indexes into this cached copy,
		/// so the row index must come from the list last returned there.
		/// </summary>
		List<CollectionPointEntity> collectionPoints;
		ListCollectionPointsProvider collectionPointProvider;
		/// <summary>
		/// Starts as the default delivery address postcode and changes only on a non-empty search
		/// or an address change; it is passed on with every selection.
		/// </summary>
		public string PostCode;
		const string BookSlotEmptyImagePath = "Images/PLP/book_a_slot_empty_icon.png";
		EmptyStateView emptyStateView;
		/// <summary>
		/// When set, a selection is reported back through it and this controller pops itself
		/// instead of opening the slot screen.
		/// </summary>
		ICollectionPointsDelegate collectionPointsDelegate;

		/// <summary>
		/// Records whether the handlers are attached to the current provider, so they are never
		/// added twice or removed when absent.
		/// </summary>
		private bool collectionPointEventHandlersAdded = false;
		
		public ChooseCollectionPointViewController () : base ("ChooseCollectionPointViewController", null)
		{
			PostCode = GroceryIOC.Resolve<IAddressController>().DefaultDeliveryAddress().Postcode;
		}
		
		public ChooseCollectionPointViewController (ICollectionPointsDelegate collectionPointsDelegate) : base ("ChooseCollectionPointViewController", null)
		{
			PostCode = GroceryIOC.Resolve<IAddressController>().DefaultDeliveryAddress().Postcode;
			this.collectionPointsDelegate = collectionPointsDelegate;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// do cleanup here
				AddCollectionPointEventHandlers(false);
			}
			base.Dispose(disposing);
		}

		public override bool ShouldAllowLHNDrag()
		{
			if (AppDelegate.Instance().IsBasketShown())
			{
				return false;
			}
			if (groceryController.IsInAmendOrderMode())
			{
				return false;
			}

			return base.ShouldAllowLHNDrag();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
            
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
			collectionPointList.BackgroundColor = UIColor.Clear;
			// A zero-size footer view stops UITableView drawing separator lines under the last
			// real row.
			collectionPointList.TableFooterView = new UIView(new CGRect(0, 0, 0, 0));
			View.UserInteractionEnabled = true;
			var shadowOption = new NSShadow ();
			shadowOption.ShadowColor = UIColor.White;
			shadowOption.ShadowOffset = new CGSize (0, 0);
			UIStringAttributes titleAttributes = new UIStringAttributes {
				ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour (), Shadow = shadowOption, Font = UIFontExtensions.GaltatiaBoldFont (23f)
			};
			NavigationController.NavigationBar.TitleTextAttributes = titleAttributes;
			Title = GroceryResources.Avocado_Click_and_Collect_Title;
            
			chooseAdressButton.SetTitle (GroceryResources.Avocado_Choose_Address_Button_Title, UIControlState.Normal);
			chooseAdressButton.SetTitleColor (UIColorExtensions.GaltatiaBlue (), UIControlState.Normal);
			chooseAdressButton.TouchUpInside += HandleChooseAddressClick;
			
			postcodeTextField.Text = PostCode;
			postcodeTextField.BorderStyle = UITextBorderStyle.None;
			postcodeTextField.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			postcodeTextField.ShouldReturn += TextFieldShouldReturn;
			postcodeTextField.ReturnKeyType = UIReturnKeyType.Search;
			postcodeTextField.AutocorrectionType = UITextAutocorrectionType.No;
			postcodeTextField.ClearButtonMode = UITextFieldViewMode.WhileEditing;
			
			// Passing an empty string makes SendListCollectionPointRequest use the parameterless
			// provider instead of a typed postcode.
			SendListCollectionPointRequest(string.Empty);

			AddAccessibilityIDs();

			// With the search bar hidden, the table moves up 46 points and grows by 46, so its
			// bottom edge stays put: Y 100 and height 400 become Y 54 and height 446, still ending
			// at 500.
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption (ApplicationOption.HideChangeAddress))
			{
				postcodeSearchBarBGImageView.Hidden = true;
				postcodeSearchBarBG.Hidden = true;
				searchIcon.Hidden = true;
				postcodeTextField.Hidden = true;
				chooseAdressButton.Hidden = true;
				CGRect oldFrame = collectionPointList.Frame;
				collectionPointList.Frame = new CGRect(oldFrame.X, oldFrame.Y - 46, oldFrame.Width, 
				                                       oldFrame.Height + 46);
			}
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Collection points");
		}

		public override void TouchesBegan (NSSet touches, UIEvent evt)
		{
			base.TouchesBegan (touches, evt);
			// A touch that reaches this view dismisses the postcode keyboard.
			var touch = touches.AnyObject as UITouch;
			if (null != touch)
			{
				postcodeTextField.ResignFirstResponder ();
			}
		}
		
		public void HandleChooseAddressClick(object sender, EventArgs e)
		{
			if (postcodeTextField.IsFirstResponder)
			{
				postcodeTextField.ResignFirstResponder ();
			}
			
			ListDeliveryAddressViewController addressViewController = new ListDeliveryAddressViewController (this, true);
			NavigationController.PushViewController (addressViewController, true);
		}

		public bool TextFieldShouldReturn (UITextField textField)
		{
			textField.ResignFirstResponder ();
			// Upper-casing and trimming come before the length check, so " ab1 2cd " is searched
			// as "AB1 2CD" and all-space input shows the error instead.
			textField.Text = textField.Text.ToUpper ().Trim ();

			if (textField.Text.Length > 0 && textField.Text != string.Empty)
			{
				PostCode = textField.Text;
				SendListCollectionPointRequest(textField.Text);
			}
			else
			{
				GaltatiaAppDelegate.Instance().ShowError(GroceryResources.Error, "Please enter a valid postcode");
			}
			return true;
		}

		/// <summary>
		/// Handlers come off the old provider before the field is replaced; otherwise the old
		/// provider would still call this controller and the flag would no longer match the new
		/// one.
		/// </summary>
		public void SendListCollectionPointRequest(string postcode)
		{
			ShowProgress(true);
			RemoveErrorState();

			if (collectionPointProvider != null)
			{
				AddCollectionPointEventHandlers(false);
			}

			if (postcode.Equals(string.Empty))
			{
				collectionPointProvider = new ListCollectionPointsProvider();
			}
			else
			{
				collectionPointProvider = new ListCollectionPointsProvider(postcode);
			}

			AddCollectionPointEventHandlers(true);

			collectionPointProvider.Update(true);
		}

		/// <summary>
		/// Only a success status with SuccessResponse data and at least one point shows the table.
		/// Zero points or other data statuses show the empty state. A non-success status only hides
		/// the progress indicator here.
		/// </summary>
		public void HandleCollectionPointResponse(ActionResponse response)
		{
			ShowProgress (false);
			if (response.ResponseVO.StatusCode == ResponseStatus.Success)
			{
				if (response.ResponseVO.DataStatus == NorleVio.Core.DataCmdResponseVOs.DataStatus.SuccessResponse)
				{
					ListCollectionPointsCmdResponse collectionPointsResponse = response.ResponseVO as ListCollectionPointsCmdResponse;

					if(collectionPointsResponse.CollectionPointList.Count() == 0)
					{
						this.ShowErrorStatus();
					}
					else{

					    collectionPointList.Hidden = false;
					    RemoveErrorState();

					    // The new source receives this controller, which implements
					    // IChooseCollectionPointSourceDelegate, and reloading the table makes it
					    // read the current list.
					    collectionPointList.Source = new ChooseCollectionPointsTableViewSource(this);
					    collectionPointList.ReloadData();
					}
				}
				else
				{
					this.ShowErrorStatus();
				}
			}
		}

		public void ShowErrorStatus()
		{
			collectionPointList.Hidden = true;
			ShowErrorState();
		}

		/// <summary>
		/// Three statuses get an OK/Retry alert and keep the table as is until the user chooses.
		/// The no-nearby status goes straight to the empty state. Any other status shows an OK
		/// alert and then the empty state.
		/// </summary>
		public void HandleCollectionPointError(ActionResponse response)
		{
			ShowProgress (false);
			if (response.ResponseVO.StatusCode == ResponseStatus.CollectionPointsInvalidSellingStoreError ||
				response.ResponseVO.StatusCode == ResponseStatus.CollectingPointsDetectAddressingFailed ||
				response.ResponseVO.StatusCode == ResponseStatus.CollectingPointsParkCorelationProductionFailed) 
			{
				AppDelegate.Instance().ShowOkRetryAlert (response, ApiErrorContext.ListCollectionPoints,
					ApplicationContext.ChooseCollectionPoint, HandleListCollectionPointErrorAlert);
			}
			else if( response.ResponseVO.StatusCode == ResponseStatus.ListCollectionPointsNoCollectionPointInNearByLocation)
			{
				collectionPointList.Hidden = true;
				ShowErrorState();
			}
			else 
			{
				AppDelegate.Instance().ShowOkAlert (response, ApiErrorContext.ListCollectionPoints,
					ApplicationContext.ChooseCollectionPoint, null);

				HandleErrorState();
			}
		}

		/// <summary>
		/// Copies the provider's current entities into collectionPoints and dismisses the keyboard
		/// first, so the list is refreshed whenever the source asks for it.
		/// </summary>
		public List<CollectionPointEntity> CollectionPointList()
		{
			if (postcodeTextField.IsFirstResponder)
			{
				postcodeTextField.ResignFirstResponder ();
			}

			collectionPoints = collectionPointProvider.EntityList ().ToList ();
			return collectionPoints;
		}

		public void PushCollectionSlots(int index)
		{
			if (postcodeTextField.IsFirstResponder)
			{
				postcodeTextField.ResignFirstResponder ();
			}

			if (collectionPointsDelegate != null)
			{
				// The delegate receives the raw PageNumber string, not the parsed value used
				// below.
				collectionPointsDelegate.CollectionPointChanged (PostCode, collectionPoints [index].VirtualStoreID, collectionPoints [index].PageNumber);
				NavigationController.PopViewController (true);
			}
			else
			{
				// PageNumber falls back to 0 when empty or not an integer, so "3" gives 3 and
				// "abc" gives 0.
				int pageNumber = 0;
				
				if (!string.IsNullOrEmpty (collectionPoints [index].PageNumber))
				{
					int pNum;
					bool parsed = int.TryParse (collectionPoints [index].PageNumber, out pNum);
					if (parsed)
					{
						pageNumber = pNum;
					}
				}

				ChooseDeliverySlotViewController viewController = 
					new ChooseDeliverySlotViewController(SlotType.CollectAndReturn, 
					collectionPoints [index].VirtualStoreID, PostCode, pageNumber);

				NavigationController.PushViewController (viewController, true);
			}
		}

		/// <summary>
		/// Reloads the default postcode, shows it, and re-requests with an empty string so the
		/// provider uses the default address. It then notifies the app delegate and any collection
		/// points delegate.
		/// </summary>
		public void AddressChanged()
		{
			PostCode = GroceryIOC.Resolve<IAddressController>().DefaultDeliveryAddress().Postcode;
			postcodeTextField.Text = PostCode;
			SendListCollectionPointRequest (string.Empty);
			AppDelegate.Instance ().AddressChanged ();
			if (collectionPointsDelegate != null)
			{
				collectionPointsDelegate.AddressChanged ();
			}
		}
		#region Add Remove Event Handlers
		/// <summary>
		/// Acts only when a provider exists and the requested state differs from the flag, so
		/// repeated add or remove calls are ignored.
		/// </summary>
		void AddCollectionPointEventHandlers(bool addEventHandlers)
		{
			if (collectionPointProvider != null && collectionPointEventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
					collectionPointProvider.ProviderUpdated += HandleCollectionPointResponse;
					collectionPointProvider.ProviderUpdateError += HandleCollectionPointError;
					collectionPointProvider.ProviderUpdating += HandleCollectionPointUpdating;
				}
				else
				{
					collectionPointProvider.ProviderUpdated -= HandleCollectionPointResponse;
					collectionPointProvider.ProviderUpdateError -= HandleCollectionPointError;
					collectionPointProvider.ProviderUpdating -= HandleCollectionPointUpdating;
				}
				
				collectionPointEventHandlersAdded = addEventHandlers;
			}
		}
		#endregion
				
		void HandleCollectionPointUpdating()
		{
			ShowProgress (true);
		}
				
		#region Empty state view methods

		public void ShowErrorState()
		{
			// A 320 by 170 panel centred vertically, so a view height of 568 gives Y = 284 - 85 =
			// 199.
			CGRect newFrame = new CGRect (0, View.Frame.Height / 2 - 85, 320, 170);
			emptyStateView = UIViewExtensions.LoadViewFromNib ("EmptyStateView", View) as EmptyStateView;
			emptyStateView.Initialise (UIImage.FromBundle (BookSlotEmptyImagePath),
			                           GroceryResources.Avocado_Points_Error_Title,
			                           GroceryResources.Avocado_Points_Error_Message, false, newFrame);
			View.AddSubview (emptyStateView);
		}

		/// <summary>
		/// Only detaches the view; emptyStateView keeps pointing at it, and ShowErrorState loads a
		/// new one each time.
		/// </summary>
		public void RemoveErrorState()
		{
			if (emptyStateView != null)
			{
				emptyStateView.RemoveFromSuperview ();
			}
		}
		#endregion

				 
		// Error alert handler method.
		private void HandleListCollectionPointErrorAlert(object sender, UIButtonEventArgs e)
		{
			// Retry reuses the same provider, whose handlers stay attached, so its result arrives
			// through HandleCollectionPointResponse or HandleCollectionPointError again.
			if (e.ButtonIndex == 1)
			{
				// Retry
				collectionPointProvider.Update (true);
			}
			else
			{
				// Cancel button selected.
				HandleErrorState ();
			}
		}

		/// <summary>
		/// Same steps as ShowErrorStatus, used after error alerts.
		/// </summary>
		private void HandleErrorState()
		{
			collectionPointList.Hidden = true;
			ShowErrorState ();
		}

		/// <summary>
		/// Sets fixed accessibility identifiers on the search field, the address button and the
		/// root view so they can be found by those names.
		/// </summary>
		private void AddAccessibilityIDs()
		{
			postcodeTextField.SetAccessibilityId("search_by_postcode");
			chooseAdressButton.SetAccessibilityId("choose_address");
			View.SetAccessibilityId("List_Collection_Points_Home_Accessibility_id");
		}
	}
}
