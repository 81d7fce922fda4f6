/*
 * Lets the user enter a postcode, look up the addresses for it through a provider, and open a
 * detail screen with the result. ViewDidLoad styles the outlets and hooks the text field's return
 * key and editing events. On iPad, ViewWillLayoutSubviews adds a search button. PerformSearch
 * upper-cases and validates the text, then SendListAddressByPostCodeRequest creates a provider,
 * subscribes to its events and starts an update. ProvideUpdated pushes the detail screen on
 * success, ProvideUpdateError shows an alert, and both unsubscribe afterwards. A flag tracks
 * whether handlers are attached, so adding and removing them stay paired.
 */
using System;

using Foundation;
using UIKit;

using Galtatia.iOS;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Galtatia.Common.Providers;
using NorleVio.Grocery.RestResults.Tactical;
using NorleVio.Grocery.ValueObjects;
using Grocery.Common;
using CoreGraphics;
using Grocery.Resources;
using NorleVio.Core.ActionVOs;

namespace Grocery.iOS
{
	/// <summary>
	/// Registers the class under this name with the Objective-C runtime, so the nib can connect the
	/// outlets below.
	/// </summary>
	[Register("AddNewAddressViewController")]
	public class AddNewAddressViewController : GroceryViewController
	{

		#region Constants

		/// <summary>
		/// The constructor uses these for the iPad popover size, 442 by 200 points.
		/// </summary>
		public const int iPadWidth = 442;
		public const int iPadHeight = 200;
		/// <summary>
		/// These label and text field values are used only for the iPhone layout in ViewDidLoad.
		/// </summary>
		public const float InstructionLabelX = 10f;
		public const float InstructionLabelY = 5f;
		public const float InstructionLabelHeight = 40f;
		public const float InstructionLabelWidth = 250f;
		public const float SearchPostcodeTextFieldHeight = 30f;
		public const float SearchPostcodeTextFieldY = 56f;
		public const float SearchPostcodeTextFieldWidth = 300f;

		#endregion

		#region Fields

		ListAddressesByPostcodeProvider addressesByPostcodeProvider;
		/// <summary>
		/// Records whether the handlers are attached to the current provider.
		/// AddSearchAddressByPostCodeEventHandlers uses it to skip a subscribe or unsubscribe that
		/// would repeat the current state.
		/// </summary>
		bool addressesByPostcodeEventHandlersAdded;
		ListAddressesByPostcodeResult addressesByPostcodeResult;
		INewAddressAddedDelegate newAddressAddedDelegate;
		UIButton searchButton;
		UIImageView line;
		int errorStatusCode = 0;

		#endregion

		#region Instantiation

		/// <summary>
		/// The delegate is not used here. It is handed on to AddNewAddressDetailViewController in
		/// ProvideUpdated.
		/// </summary>
		public AddNewAddressViewController(INewAddressAddedDelegate addressAddedDelegate) : base("AddNewAddressViewController", null, false, false, false, false, false)
		{
			newAddressAddedDelegate = addressAddedDelegate;

			SetPreferedPopoverSize(new CGSize(iPadWidth, iPadHeight));
		}

		#endregion

		#region View Lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			Title = GroceryResources.Add_New_Address_title;

			// As iphone needs additional layout changes, we need to check and handle seperately
			if(!iOSUtils.IsiPad)
			{
                instructionLabel.Frame = new CGRect(InstructionLabelX, InstructionLabelY, InstructionLabelWidth, InstructionLabelHeight);
                if(line==null)
                {
                    // The divider sits 5 points below the label. With the label at y 5 and height
                    // 40, its bottom is 45, so the line is drawn at y 50, 1 point high, across the
                    // full view width.
                    line=new UIImageView(new CGRect(0,instructionLabel.Frame.Bottom+5,View.Frame.Width,1));
                }
                line.Image = UIImage.FromBundle("Images/BookASlot/divider_line.png");
                searchPostcodeTextField.Frame = new CGRect(InstructionLabelX, SearchPostcodeTextFieldY, SearchPostcodeTextFieldWidth, SearchPostcodeTextFieldHeight);

                View.AddSubview(line);
			}

            instructionLabel.Font = UIFontExtensions.HelveticaFont(13f);
            instructionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            View.BringSubviewToFront(instructionLabel);
			instructionLabel.Text = GroceryResources.Add_New_Address_Instruction;

            // The 32 point margin leaves room for the search icon, which is centred at x 16.
            searchPostcodeTextField.LeftMargin = 32f;
			searchPostcodeTextField.Placeholder = GroceryResources.Add_New_Address_SearchTextField_namespace;
            // Pressing the return key runs the same search as the iPad button.
            searchPostcodeTextField.ShouldReturn += TextFieldShouldReturn;
			searchPostcodeTextField.ReturnKeyType = UIReturnKeyType.Search;
			searchPostcodeTextField.ClearButtonMode = UITextFieldViewMode.WhileEditing;

            // Setting up left image with grey color
			var searchIconView = new UIImageView(UIImage.FromBundle("Images/Search/header_search_icon_grey.png"));

			searchPostcodeTextField.AddSubview(searchIconView);
			// Centres the icon vertically using the field's current frame. For the 30 point iPhone
			// field that gives y 15.
			searchIconView.Center = new CGPoint(16, searchPostcodeTextField.Frame.Height / 2);

			AddAccessibilityIDs();

			// Typing clears any validation error left by a previous search.
			searchPostcodeTextField.EditingChanged += HandleEditingChanged;
		}

		void AddAccessibilityIDs()
		{
			searchPostcodeTextField.SetAccessibilityId("search_by_postcode");
			View.SetAccessibilityId("Add_New_Address_Home_Accessibility_id");
		}

		void HandleEditingChanged(object sender, EventArgs e)
		{
			searchPostcodeTextField.hideError();
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
		
			GroceryIOC.Resolve<IAnalyticsController>(null).TrackPageName("Add New Address", false);
		}

		public override void ViewWillLayoutSubviews()
		{
			base.ViewWillLayoutSubviews();

			// Runs on every layout pass, not only the first.
			searchPostcodeTextField.setup();

			if(iOSUtils.IsiPad){
				// Layout can run many times, so the null check ensures the button is created and
				// added only once.
				if (searchButton == null) 
				{
					// Adding Search Button
					nfloat buttonX = searchPostcodeTextField.Frame.X + searchPostcodeTextField.Frame.Width + 19;
					nfloat widthValue = View.Frame.Width - buttonX - 15;
					searchButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.AVOCADO_HEADER_SEARCH_LABEL, 
						new CGSize(widthValue, 38));
					searchButton.Frame = new CGRect(buttonX, searchPostcodeTextField.Frame.Y, 
						searchButton.Frame.Width, searchButton.Frame.Height);
					searchButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19f);

					searchButton.SetAccessibilityId("postcode_search_btn");

					searchButton.TouchUpInside += (sender, e) => PerformSearch();
					View.AddSubview(searchButton);
				}
			}
			else{
				searchPostcodeTextField.Font = UIFontExtensions.HelveticaNeueRegularFont(14f);
			}
		}

		#endregion

		#region Search

		public void PerformSearch()
		{
			searchPostcodeTextField.ResignFirstResponder();
			// The text is upper-cased before validation, so both the validator and the request see
			// the same text.
			searchPostcodeTextField.Text = searchPostcodeTextField.Text.ToUpper();

			if (searchPostcodeTextField.ValidateField())
			{
				searchPostcodeTextField.hideError();
				
				SendListAddressByPostCodeRequest(searchPostcodeTextField.Text);
			}
			else
			{
				searchPostcodeTextField.ShowError();
			}
		}

		public bool TextFieldShouldReturn(UITextField textField)
		{
			this.PerformSearch();
			// PerformSearch has already run by this point. Returning true lets the text field
			// finish handling the return key.
			return true;
		}

		#endregion

		#region Dispose


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches the provider events before the outlets they use are released.
				AddSearchAddressByPostCodeEventHandlers(false);

				// Release any properties that are loaded in code rather than from a nib or storyboard here.
				ReleaseDesignerOutlets();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Search

		void SendListAddressByPostCodeRequest(string postCode)
		{

			// Each search gets a new provider, and the field now points to it.
			addressesByPostcodeProvider = new ListAddressesByPostcodeProvider(postCode);

			// Subscribes before calling Update, so the updating, updated and error events are
			// caught.
			AddSearchAddressByPostCodeEventHandlers(true);

			// If the provider already reports Updating, only the progress indicator is shown and
			// no second update is started.
			if (addressesByPostcodeProvider.State() == ProviderState.Updating) 
			{
				ProvideUpdating();
			} else 
			{
				addressesByPostcodeProvider.Update(false);
			}
		}


		void AddSearchAddressByPostCodeEventHandlers (bool addEventHandlers)
		{
			// Does nothing when there is no provider or the handlers are already in the requested
			// state.
			if ((addressesByPostcodeProvider != null) && (addressesByPostcodeEventHandlersAdded != addEventHandlers))
			{
				if (addEventHandlers) 
				{
					addressesByPostcodeProvider.ProviderUpdating += ProvideUpdating;
					addressesByPostcodeProvider.ProviderUpdated += ProvideUpdated;
					addressesByPostcodeProvider.ProviderUpdateError += ProvideUpdateError;
				}
				else 
				{
                    addressesByPostcodeProvider.ProviderUpdating -= ProvideUpdating;
					addressesByPostcodeProvider.ProviderUpdated -= ProvideUpdated;
					addressesByPostcodeProvider.ProviderUpdateError -= ProvideUpdateError;
				}

                addressesByPostcodeEventHandlersAdded = addEventHandlers;
			}
		}

		void ProvideUpdating ()
		{
			ShowProgress (true, true);
		}


        void ProvideUpdated(ActionResponse response)
        {
            ShowProgress(false, false);

            // checking no error
            if (response.ResponseVO.StatusCode == 0)
            {
                // retrieving addresses
                addressesByPostcodeResult = addressesByPostcodeProvider.Entity();

                // passing control to AddNewAddressDetailViewController
                var addNewAddressDetailVC = new AddNewAddressDetailViewController(addressesByPostcodeResult,
                                                                                  this.newAddressAddedDelegate);
                this.NavigationController.PushViewController(addNewAddressDetailVC, true);

            }

            // Unsubscribes after every result, so the next search can subscribe again.
            AddSearchAddressByPostCodeEventHandlers(false);
        }


		void ProvideUpdateError (ActionResponse response)
		{
            ShowProgress(false, false);

            this.errorStatusCode = response.ResponseVO.StatusCode;

            // Codes 2250, 2255 and 2260 get an OK/Retry alert that can resend the request. All
            // other codes, listed or not, get an OK-only alert.
            switch (errorStatusCode) 
            {
                case 2250:
                case 2255:
                case 2260:

                    AppDelegate.Instance().ShowOkRetryAlert(response, 
                                                        ApiErrorContext.ListAddressesByPostCode, 
                                                        ApplicationContext.AddNewAddress, 
                                                        HandleAlertButton);

                    break;
                case 2200:
                case 2240:
                case 2320:
                case 2335:

                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListAddressesByPostCode, ApplicationContext.AddNewAddress, null);
                    break;

                default:

                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListAddressesByPostCode, ApplicationContext.AddNewAddress, null);
                    break;
            }

			AddSearchAddressByPostCodeEventHandlers(false);
		}

        void HandleAlertButton(object sender, UIButtonEventArgs e)
        {
            // Button index 1 resends the request with the field's current text, without validating
            // it again.
            if (e.ButtonIndex == 1)
            {
                SendListAddressByPostCodeRequest(searchPostcodeTextField.Text);
            }
        }

		#endregion

		#region Outlets

		[Outlet]
		UIImageView backgroundImageView { get; set; }

		[Outlet]
		UILabel instructionLabel { get; set; }

		[Outlet]
		PostcodeValidatedTextField searchPostcodeTextField { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null. The null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (backgroundImageView != null)
			{
				backgroundImageView.Dispose();
				backgroundImageView = null;
			}

			if (instructionLabel != null)
			{
				instructionLabel.Dispose();
				instructionLabel = null;
			}

			if (searchPostcodeTextField != null)
			{
				searchPostcodeTextField.Dispose();
				searchPostcodeTextField = null;
			}
		}

		#endregion
	}
}
