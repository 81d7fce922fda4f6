/*
 * Shows the user's loyalty card, with points and value, a generated CODE128 barcode or a fixed
 * privilege-card image, and buttons to change the card or open the mobile site. ViewDidLoad styles
 * the designer outlets, adds the app-view strip and, on iPad, shifts the layout and adds a close
 * button. ViewWillAppear calls UpdateData, which lays out the screen for the card type. On the
 * first appearance of a non-temporary card it also subscribes to the points provider and starts an
 * update. The provider's events show progress or an error, or rerun UpdateData. Screen brightness
 * is raised while the view is visible and restored when it goes, and provider handlers are
 * detached on dispose.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using NorleVio.Core.ActionVOs;
using Grocery.Common;

using Galtatia.iOS.UI;
using Galtatia.Common.Providers;
using Galtatia.Common.Barcode;
using Galtatia.iOS.Utils;
using CoreAnimation;
using CoreGraphics;
using CoreText;
using Galtatia.iOS.UI.Extensions;
using Grocery.iOS.PopOver;

namespace Grocery.iOS
{
	/// <summary>
	/// Also acts as the delegate for the registration screen pushed by the change button.
	/// </summary>
	[Register ("ClubcardViewController")]
	public class ClubcardViewController : GroceryViewController, IClubcardRegistrationDelegate
	{
		const float ClubcardViewOffset = 38;
		/// <summary>
		/// Comes from the constructor argument and is cleared after the first provider update, so
		/// later appearances only redraw from the stored data.
		/// </summary>
		bool updateOnAppear;
		private BarcodeView barcodeView;
		/// <summary>
		/// Assigned only in ViewWillAppear, so until then AddClubcardEventHandlers does nothing.
		/// </summary>
		private ClubcardPointProvider clubcardProvider;
		// Clubcard data.
		private ClubcardData clubcardData;
		/// <summary>
		/// Tracks whether the three provider handlers are attached, so they are never attached or
		/// removed twice.
		/// </summary>
		private bool clubcardHandlersAdded = false;
		const String KGaltatiaClubcardLink = "http://m.loyalty.example/clubcard";
		/// <summary>
		/// Holds the styled privilege message drawn inside changeLabel's layer; null when no such
		/// layer is attached.
		/// </summary>
		private CATextLayer textLayer;
		private ClubcardAppView cardAppView;
		/// <summary>
		/// Brightness read in ViewDidAppear and written back in ViewWillDisappear.
		/// </summary>
		private nfloat deviceBrightness = 0.0f;

		public ClubcardViewController(bool update=true)
			: base("ClubcardViewController", null, false, false, false, false, false)
		{
			updateOnAppear = update;
			textLayer = null;
			// Read once here; every later UpdateData call lays out from this same object.
			clubcardData = groceryController.Clubcard ();

			if (iOSUtils.IsiPad) {
				this.SetPreferedPopoverSize (new CGSize (420, 435));
				// Privileged cards need a taller popover, 474 points instead of 435, to fit their
				// longer change message.
				if (clubcardData.TypeOfClubCard == ClubcardData.ClubCardType.Privileged) {
					this.SetPreferedPopoverSize (new CGSize (420, 474));
				}
			}

		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			this.View.SetAccessibilityId ("clubcard_home_accessibility_id");
			// Title.
			Title = Grocery.Resources.GroceryResources.LHN_CLUBCARD_POINTS;

			valueTextLabel.Text = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_VALUE_MESSAGE;
			valueTextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
			valueTextLabel.TextColor = UIColor.White;

			pointsTextLabel.Text = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_POINTS_MESSAGE;
			pointsTextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
			pointsTextLabel.TextColor = UIColor.White;

			pointsLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			pointsLabel.TextColor = UIColor.White;

			valueLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			valueLabel.TextColor = UIColor.White;

			changeLabel.Text = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_CHANGE_MESSAGE;
			changeLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
			changeLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

			changeButton.SetTitle (Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_CHANGE_BUTTON_TITLE, UIControlState.Normal);
			changeButton.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
			changeButton.SetTitleColor (UIColorExtensions.GaltatiaBlue (), UIControlState.Normal);
			changeButton.SetTitleColor (UIColorExtensions.GaltatiaDarkGrey (), UIControlState.Highlighted);
			changeButton.TouchUpInside += HandleChangePressed;

			goToClubCardSiteButton.SetTitle (Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_MOBILE_SITE_LAUNCH_TITLE, UIControlState.Normal);
			goToClubCardSiteButton.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
			goToClubCardSiteButton.SetTitleColor (UIColorExtensions.GaltatiaBlue (), UIControlState.Normal);
			goToClubCardSiteButton.SetTitleColor (UIColorExtensions.GaltatiaDarkGrey (), UIControlState.Highlighted);
			goToClubCardSiteButton.TouchUpInside += GoToClubcardMobileSite;

			// Add the AppView
			cardAppView = (ClubcardAppView)this.LoadViewFromNib ("ClubcardAppView", View);
			// Keeps the nib's width but pins the strip near the top at a fixed height of 60.
			cardAppView.Frame = new CGRect (15, 18, cardAppView.Frame.Width, 60);
			this.View.AddSubview (cardAppView);
			cardAppView.Initialise ();

			//UPdate layout for ipad
			if (iOSUtils.IsiPad) {
					// Runs once per load because SetupiPadLayout moves frames relative to their
					// current positions, so a second call would shift them again.
					SetupModalNavButton ();
					SetupiPadLayout ();
				
				//Update header to show customer name 
				if (groceryController.CustomerName () != "") {
					// Greets the customer by name only when a name is known; otherwise the points
					// title set earlier stays.
					Title = string.Format ("{0} {1}", Grocery.Resources.GroceryResources.CLUBCARD_SALUTATION, groceryController.CustomerName ());
				}
			}


			AddAccessibilityIDs();
		}

		/// <summary>
		/// Moves each nib control right by 50 (60 for the change label) and down a few points,
		/// widening the change label to fit the wider iPad popover. The card strip and card image
		/// sit slightly higher for privileged cards, matching their taller popover.
		/// </summary>
		private void SetupiPadLayout ()
		{
			if (clubcardData.TypeOfClubCard == ClubcardData.ClubCardType.Privileged) {
				cardAppView.Frame = new CGRect (19, 25, 382, 60);
				clubcardImageView.Frame = new CGRect (clubcardImageView.Frame.X+50, clubcardImageView.Frame.Y+4, clubcardImageView.Frame.Width, clubcardImageView.Frame.Height);
			} else {
				cardAppView.Frame = new CGRect (19, 27, 382, 60);
				clubcardImageView.Frame = new CGRect (clubcardImageView.Frame.X+50, clubcardImageView.Frame.Y+6, clubcardImageView.Frame.Width, clubcardImageView.Frame.Height);
			}



			barcodeImageView.Frame = new CGRect (barcodeImageView.Frame.X + 50, barcodeImageView.Frame.Y + 6, barcodeImageView.Frame.Width, barcodeImageView.Frame.Height);
			barcodeNumberLabel.Frame = new CGRect (barcodeNumberLabel.Frame.X + 50, barcodeNumberLabel.Frame.Y + 6 - 1, barcodeNumberLabel.Frame.Width, barcodeNumberLabel.Frame.Height);
			barcodeNumberLabel.Font = UIFontExtensions.GaltatiaBoldFont (16);

			pointsTextLabel.Frame = new CGRect (pointsTextLabel.Frame.X + 50, pointsTextLabel.Frame.Y + 6, pointsTextLabel.Frame.Width, pointsTextLabel.Frame.Height);
			pointsLabel.Frame = new CGRect (pointsLabel.Frame.X + 50, pointsLabel.Frame.Y + 6, pointsLabel.Frame.Width, pointsLabel.Frame.Height);
			valueTextLabel.Frame = new CGRect (valueTextLabel.Frame.X + 50, valueTextLabel.Frame.Y + 6, valueTextLabel.Frame.Width, valueTextLabel.Frame.Height);
			valueLabel.Frame = new CGRect (valueLabel.Frame.X + 50, valueLabel.Frame.Y + 6, valueLabel.Frame.Width, valueLabel.Frame.Height);
			changeLabel.Frame = new CGRect (changeLabel.Frame.X + 60, changeLabel.Frame.Y + 10, changeLabel.Frame.Width+80, changeLabel.Frame.Height);
			
		}
		/// <summary>
		/// Its relative offsets are safe on every refresh only because UpdateData resets the change
		/// label and button to absolute frames just before calling it.
		/// </summary>
		private void SetupiPadPrivilegeCardLayout()
		{
			if (iOSUtils.IsiPad)
			{

				changeLabel.Frame = new CGRect (changeLabel.Frame.X + 15, changeLabel.Frame.Y + 5, changeLabel.Frame.Width + 110, changeLabel.Frame.Height);
				changeButton.Frame = new CGRect (changeButton.Frame.X + 15, changeButton.Frame.Y + 2, changeButton.Frame.Width, changeButton.Frame.Height);
				goToClubCardSiteButton.Hidden = true;
			}
		}

		private void GoToClubcardMobileSite(object sender, EventArgs e)
		{
			// Opens the loyalty site outside the app.
			UIApplication.SharedApplication.OpenUrl (new NSUrl(KGaltatiaClubcardLink));
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName("Clubcard Home",false);

			// Redraws on every appearance, before any provider update is started.
			UpdateData ();

			// Temporary cards never contact the provider; their points and value are shown as
			// "N/A".
			if (updateOnAppear && clubcardData.TypeOfClubCard != ClubcardData.ClubCardType.Temporary) {
				updateOnAppear = false;
				clubcardProvider = groceryController.ClubcardPointsProvider ();
				AddClubcardEventHandlers (true);
				clubcardProvider.Update (true);

			} 

		}

		public override bool ShouldShowAmendBar ()
		{
			return false;
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			deviceBrightness = UIScreen.MainScreen.Brightness;
			// Brightens the screen to at least 0.75, which helps scanners read the barcode. For
			// example, 0.4 becomes 0.75 and is put back on disappear, while 0.9 is left unchanged.
			if(UIScreen.MainScreen.Brightness < 0.75f)
			{
				UIScreen.MainScreen.Brightness = 0.75f;
			}
		}

		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
			// Restores whatever level was saved on appearing.
			UIScreen.MainScreen.Brightness = deviceBrightness;
		}



		/// <summary>
		/// Removes and disposes any earlier barcode view first, so repeated refreshes never stack
		/// several barcodes.
		/// </summary>
		private void CreateBarcodeView ()
		{
			if (barcodeView != null) {
				barcodeView.RemoveFromSuperview ();
				barcodeView.Dispose ();
				barcodeView = null;
			}
			// Create the bar codes using the barcode library.
			barcodeView = new BarcodeView(BaseBarcode.GetMachineReadableClubCardNumber(clubcardData.ClubcardNumber), BarcodeType.CODE128);
			// Draws over the placeholder image, 5 points lower and 20 points shorter, inside
			// clubcardView.
			barcodeView.Frame = new CGRect(barcodeImageView.Frame.X, barcodeImageView.Frame.Y+5, barcodeImageView.Frame.Width, barcodeImageView.Frame.Height-20);
			clubcardView.AddSubview (barcodeView);
		}


		/// <summary>
		/// Adds or removes all three handlers together, and only when the requested state differs
		/// from the current one. Calling it with true twice attaches once.
		/// </summary>
		private void AddClubcardEventHandlers(bool addHandlers)
		{
			if (clubcardProvider != null && addHandlers != clubcardHandlersAdded) {
				if (addHandlers) {
					// Add the clubcard update eventers.
					clubcardProvider.ProviderUpdated += HandleClubcardProviderUpdated;
					clubcardProvider.ProviderUpdateError += HandleClubcardProviderUpdateError;
					clubcardProvider.ProviderUpdating += HandleClubcardProviderUpdating;
				} else {
					// Remove the clubcard update eventers.
					clubcardProvider.ProviderUpdated -= HandleClubcardProviderUpdated;
					clubcardProvider.ProviderUpdateError -= HandleClubcardProviderUpdateError;
					clubcardProvider.ProviderUpdating -= HandleClubcardProviderUpdating;
				}
				clubcardHandlersAdded = addHandlers;
			}
		}

		private void HandleClubcardProviderUpdated (ActionResponse response)
		{
			// Hides the progress indicator started by HandleClubcardProviderUpdating before
			// redrawing.
			AppDelegate.Instance().ShowProgress(false, null, null);
			UpdateData ();
		}

		private void HandleClubcardProviderUpdateError (ActionResponse response)
		{
			AppDelegate.Instance().ShowProgress(false, null, null);
			// Shows the status text from the failed response.
			AppDelegate.Instance().ShowError(Grocery.Resources.GroceryResources.Error,response.ResponseVO.StatusInfo);
		}

		private void HandleClubcardProviderUpdating()
		{
			AppDelegate.Instance().ShowProgress(true, String.Empty, String.Empty);
		}

		/// <summary>
		/// Lays out the card area for the card type. Privileged cards show a static image with a
		/// styled message and no barcode. Other cards show a generated barcode and its number, and
		/// temporary ones get "N/A" values.
		/// </summary>
		private void UpdateData ()
		{
			clubcardView.Frame = new CGRect (new CGPoint (0, 119), clubcardView.Frame.Size);

			// Drops any message layer from a previous call so layers do not pile up on
			// changeLabel.
			if (textLayer != null) {
				textLayer.RemoveFromSuperLayer ();
				textLayer = null;
			}

			if (clubcardData.TypeOfClubCard == ClubcardData.ClubCardType.Privileged) {
				barcodeImageView.Image = UIImage.FromBundle ("Images/Clubcard/privilege_card.png");
				barcodeNumberLabel.Hidden = true;
				if (barcodeView != null) {
					barcodeView.RemoveFromSuperview ();
					barcodeView.Dispose ();
					barcodeView = null;
				}

				// Absolute frames put the taller privileged message and its buttons lower than the
				// standard layout.
				changeLabel.Frame = new CGRect(9f, 196f, 302f, 80f);
				changeButton.Frame = new CGRect(9f, 274f, 140f, 20f);
				goToClubCardSiteButton.Frame = new CGRect(9f, 301f, 200f, 20f);

				if (iOSUtils.IsiPad) {
					SetupiPadPrivilegeCardLayout ();
				}

			

				// Cleared so the label's own text does not show under the attributed text drawn in
				// its layer.
				changeLabel.Text = string.Empty;

				string str1 = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE;
				string str2 = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE_NO;
				// Splits the message around the embedded highlighted part. For example, with "Use
				// 99 here" and "99", startIndex is 4, the head is "Use ", the tail starts at 6
				// with length 11 − 6 = 5, giving " here".
				int startIndex = str1.IndexOf (str2, 0);
				string str1a = str1.Substring (0, startIndex);

				int startIndex1 = startIndex + str2.Length;
				int length1 = str1.Length - startIndex1;
				string str1c = str1.Substring (startIndex1, length1);

				if (textLayer != null) {
					textLayer.RemoveFromSuperLayer ();
					textLayer = null;
				}

				// The layer frame matches the message area, wider on iPad (380 versus 302) to
				// match the wider change label.
				textLayer = new CATextLayer ();
				textLayer.Frame = new CGRect (0, 0, 302f, 80f);
				if (iOSUtils.IsiPad) {
					textLayer.Frame = new CGRect (0, 0, 380f, 80f);
				}

				UIFont font = UIFont.FromName ("HelveticaNeue", 14f);
				textLayer.ZPosition = 0;
				// Matches the screen scale so text renders sharply on Retina displays.
				textLayer.ContentsScale = UIScreen.MainScreen.Scale;
				CTStringAttributes attribs = new CTStringAttributes () {
					Font = new CTFont(font.FamilyName, 14f),
					ForegroundColor = new CGColor (0.2f,0.2f,0.2f,1f)
				};

				CTStringAttributes attribsNo = new CTStringAttributes () {
					Font = new CTFont("HelveticaNeue-Bold", 14f),
					ForegroundColor = new CGColor (0.0f,0.3255f,0.6235f,1f)
				};

				CTStringAttributes attribsWith = new CTStringAttributes () {
					Font = new CTFont(font.FamilyName, 14f),
					ForegroundColor = new CGColor (0.2f,0.2f,0.2f,1f)
				};

				NSMutableAttributedString str = new NSMutableAttributedString (str1a,attribs);
				NSMutableAttributedString strNo = new NSMutableAttributedString (str2,attribsNo);
				NSMutableAttributedString strWith = new NSMutableAttributedString (str1c,attribsWith);


				// Head, highlighted part in bold with its own colour, then tail, joined into one
				// wrapped string.
				str.Append (strNo);
				str.Append (strWith);
				textLayer.AttributedString = str; 
				textLayer.Wrapped = true;



				// Have to add the layer or it would draw over the subviews.
				changeLabel.Layer.AddSublayer (textLayer);

				// Privileged points always get the points suffix, unlike the "!" case below.
				pointsLabel.Text = clubcardData.ClubcardPoints + " " + Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_POINTS_TEXT;
				valueLabel.Text = clubcardData.ClubcardValue;

			} else {
				CreateBarcodeView ();

				if (iOSUtils.IsiPad) {

					// Groups the number as 6-4-4-rest on iPad. An 18-character number gives
					// further = 4, so the groups are 6, 4, 4, 4.
					int further = clubcardData.ClubcardNumber.Length - 14;

					barcodeNumberLabel.Text =  String.Format("{0} {1} {2} {3}",clubcardData.ClubcardNumber.Substring(0, 6),
						clubcardData.ClubcardNumber.Substring(6, 4),
						clubcardData.ClubcardNumber.Substring(10, 4), 
						clubcardData.ClubcardNumber.Substring(14, further));
				} else {
					
					barcodeNumberLabel.Text = clubcardData.ClubcardNumber;
				}
				barcodeNumberLabel.Hidden = false;
				barcodeImageView.Image = UIImage.FromBundle ("Images/Clubcard/Barcode.png");
				// The standard message is shorter than the privileged one, so these frames sit
				// higher than the privileged ones.
				changeLabel.Frame = new CGRect(9f, 193f, 302f, 37f);
				changeButton.Frame = new CGRect(9f, 239f, 140f, 20f);
				goToClubCardSiteButton.Frame = new CGRect(9f, 266f, 200f, 20f);

				if (iOSUtils.IsiPad) {
					// iPad overrides the phone frames, and clubcardView sits 2 points higher than
					// the 119 set at the top.
					clubcardView.Frame = new CGRect (new CGPoint (0, 117), clubcardView.Frame.Size);
					changeLabel.Frame = new CGRect (22, 192, 362, 37);
					changeButton.Frame = new CGRect (22, 227, 140, 20);
					goToClubCardSiteButton.Hidden = true;
				}


				if (clubcardData.TypeOfClubCard == ClubcardData.ClubCardType.Temporary) {
					pointsLabel.Text = "N/A";
					valueLabel.Text = "N/A";
					changeLabel.Text = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_CHANGE_TEMPORARY_MESSAGE;

				} else {
					string pointText =  clubcardData.ClubcardPoints;
					// A points value of "!" is shown bare, without the points suffix.
					if (pointText != "!") {
						pointText = pointText + " " + Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_POINTS_TEXT;
					}
						
					pointsLabel.Text = pointText;
					valueLabel.Text = clubcardData.ClubcardValue;
					changeLabel.Text = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_CHANGE_MESSAGE;
		
				}
			}
		}

		/// <summary>
		/// Pushes the registration screen with this controller as its delegate; this needs a
		/// navigation controller.
		/// </summary>
		private void HandleChangePressed (object sender, EventArgs e)
		{
			ClubcardRegistrationViewController registerClubcard = new ClubcardRegistrationViewController (this);
			NavigationController.PushViewController (registerClubcard, true);
		}

		#region IClubcardRegistrationDelegate

		public void ClubCardUpdatedSucessfully ()
		{
			
		}
		/// <summary>
		/// Replaces the existing close button with an image button sized to its image; tapping it
		/// closes the modal controller.
		/// </summary>
		private void SetupModalNavButton()
		{
			// Setup the close button.
			closeNavButton.RemoveFromSuperview ();
			closeNavButton = null;
			closeNavButton = new UIButton (UIButtonType.Custom);
			UIImage navButton = UIImage.FromBundle (DefaultNavigationCloseButtonImage);
			closeNavButton.Frame = new CGRect(0, 0, navButton.Size.Width, navButton.Size.Height);
			closeNavButton.BackgroundColor = UIColor.Red;
			closeNavButton.SetImage (navButton, UIControlState.Normal);
			closeNavButton.BackgroundColor = UIColor.Clear;
			closeNavButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
			closeNavButton.TouchUpInside += (object sender, EventArgs e) => {  
				GaltatiaAppDelegate.Instance().CloseModalViewController(false);
			};
			SetLeftButton(closeNavButton);
		}
		#endregion

		/// <summary>
		/// Detaches the provider handlers so the provider no longer calls into a disposed
		/// controller.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				AddClubcardEventHandlers (false);
			}

			base.Dispose (disposing);
		}

		private void AddAccessibilityIDs()
		{

			this.changeButton.SetAccessibilityId ("change_card_btn");
			this.goToClubCardSiteButton.SetAccessibilityId ("cc_mobile_site");
			this.valueLabel.SetAccessibilityId ("cc_value_lb");
			this.pointsLabel.SetAccessibilityId ("cc_points_lb");

		}

		[Outlet]
		UIImageView barcodeImageView { get; set; }

		[Outlet]
		UILabel barcodeNumberLabel { get; set; }

		[Outlet]
		UIButton changeButton { get; set; }

		[Outlet]
		UILabel changeLabel { get; set; }

		[Outlet]
		UIImageView clubcardImageView { get; set; }

		[Outlet]
		UIView clubcardView { get; set; }

		[Outlet]
		UIButton goToClubCardSiteButton { get; set; }

		[Outlet]
		UILabel pointsLabel { get; set; }

		[Outlet]
		UILabel pointsTextLabel { get; set; }

		[Outlet]
		UILabel titleLabel { get; set; }

		[Outlet]
		UILabel valueLabel { get; set; }

		[Outlet]
		UILabel valueTextLabel { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null. The null checks make a repeat call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (clubcardImageView != null) {
				clubcardImageView.Dispose ();
				clubcardImageView = null;
			}

			if (barcodeImageView != null) {
				barcodeImageView.Dispose ();
				barcodeImageView = null;
			}

			if (barcodeNumberLabel != null) {
				barcodeNumberLabel.Dispose ();
				barcodeNumberLabel = null;
			}

			if (changeButton != null) {
				changeButton.Dispose ();
				changeButton = null;
			}

			if (changeLabel != null) {
				changeLabel.Dispose ();
				changeLabel = null;
			}

			if (clubcardView != null) {
				clubcardView.Dispose ();
				clubcardView = null;
			}

			if (goToClubCardSiteButton != null) {
				goToClubCardSiteButton.Dispose ();
				goToClubCardSiteButton = null;
			}

			if (pointsLabel != null) {
				pointsLabel.Dispose ();
				pointsLabel = null;
			}

			if (pointsTextLabel != null) {
				pointsTextLabel.Dispose ();
				pointsTextLabel = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (valueLabel != null) {
				valueLabel.Dispose ();
				valueLabel = null;
			}

			if (valueTextLabel != null) {
				valueTextLabel.Dispose ();
				valueTextLabel = null;
			}
		}
	}
}
