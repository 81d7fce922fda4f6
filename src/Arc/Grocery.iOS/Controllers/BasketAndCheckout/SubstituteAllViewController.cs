/*
 * A modal screen that asks whether to substitute all basket items or none. ViewDidLoad builds a
 * three-part help message, with the middle part in bold, and adds two buttons in code. Each button
 * shows a progress overlay, asks the basket controller to apply the choice and records it in
 * analytics. The screen listens for BasketItemsUpdated only between ViewDidAppear and
 * ViewWillDisappear, and that event hides the overlay and closes the modal.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.DataManager;
using NorleVio.Grocery.DataContainer;
 

using NorleVio.Grocery.AssociatedProductsVOs;
using Grocery.Common;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataEnums;
using CoreGraphics;
namespace Grocery.iOS
{
	public partial class SubstituteAllViewController : GaltatiaModalViewController
	{
        /// <summary>
        /// Tracks whether progressView is on screen, so ShowProgress treats a repeated show or hide
        /// as a no-op.
        /// </summary>
        private bool showingProgress = false;
        private UIButton substituteButton;
        private UIButton notsubstituteButton;
        private GroceryProgressView progressView;

        public SubstituteAllViewController () : base ("SubstituteAllViewController", null)
		{
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}


		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			this.Title = GroceryResources.Substitute_View_Title;
            substituteAllTitle.Text = GroceryResources.Substitution_Title;

            var style = new NSMutableParagraphStyle();
            style.LineSpacing =2f;
            style.MaximumLineHeight = 14f;

            // All three resource strings share font size, colour, line spacing and -0.1 kerning,
            // and only the middle one is bold. Appending them in order gives one attributed
            // string.
            var orderStatusMessage = new NSMutableAttributedString(GroceryResources.Substitution_HelpMessage1, UIFontExtensions.HelveticaNeueRegularFont(13.0f), UIColorExtensions.GaltatiaDarkGrey(), null, null, style, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0.0f, NSUnderlineStyle.None);
            var orderNumberBold = new NSMutableAttributedString(GroceryResources.Substitution_HelpMessage2, UIFontExtensions.HelveticaNeueBoldFont(13.0f), UIColorExtensions.GaltatiaDarkGrey(), null, null, style, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0.0f, NSUnderlineStyle.None);
            var orderStatusMessage2 = new NSMutableAttributedString(GroceryResources.Substitution_HelpMessage3, UIFontExtensions.HelveticaNeueRegularFont(13.0f), UIColorExtensions.GaltatiaDarkGrey(), null, null, style, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0.0f, NSUnderlineStyle.None);
            orderStatusMessage.Append(orderNumberBold);
            orderStatusMessage.Append(orderStatusMessage2);

            substituteAllMessage.AttributedText = orderStatusMessage;
			substituteButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.Avocado_iPad_SubstituteAll_ButtonTitle, new CGSize(160, 29));
			substituteButton.TouchUpInside += SubstituteAllClicked;
			substituteButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
			// The fixed frames put both buttons side by side at y 166: the first spans x 10 to
			// 172, the second x 179 to 310.
			substituteButton.Frame = new CGRect (10, 166, 162, 30);
            this.View.AddSubview(substituteButton);

			notsubstituteButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.Avocado_iPad_SubstituteNone_ButtonTitle, new CGSize(160, 29));
			notsubstituteButton.TouchUpInside += DonotSubstituteClciked;
			notsubstituteButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
			notsubstituteButton.Frame = new CGRect (179, 166, 131, 30);
            this.View.AddSubview(notsubstituteButton);

		}

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            // Pairs with the subscription in ViewDidAppear, so the handler does not run after this
            // screen has gone.
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
        }


        /// <summary>
        /// Any basket update received while the screen is visible, whatever the response, ends the
        /// wait and closes the modal without animation.
        /// </summary>
        public void HandleBasketItemsUpdated(ActionResponse response)
        { 
           ShowProgress(false);
           AppDelegate.Instance().CloseModalViewController(false);
        }

        #region IBActions
        void DonotSubstituteClciked(object sender, EventArgs e)
        {
            ShowProgress(true);
            IBasketController ctrl = GroceryIOC.Resolve<IBasketController>();
            ctrl.SubstituteAll(BasketSubstitutionOption.DontSubstitute); 
			GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteAll (false);
        }

        void SubstituteAllClicked(object sender, EventArgs e)
        {
            ShowProgress(true);
            IBasketController ctrl = GroceryIOC.Resolve<IBasketController>();
            ctrl.SubstituteAll(BasketSubstitutionOption.Substitute);
			GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteAll (true);
        }

        #endregion
        public void ShowProgress(bool show)
        {
			if (show)
			{
				if (!showingProgress)
				{
					progressView = (GroceryProgressView)UIViewExtensions.LoadViewFromNib ("GroceryProgressView", null);
					// The overlay starts at the top of the view and is taller by the navigation
					// bar's height. Because this reads NavigationController, the screen must sit
					// inside a navigation controller when progress is shown.
					CGRect newFrame = new CGRect(this.View.Frame.Left,0, this.View.Frame.Width,this.View.Frame.Height+ this.NavigationController.NavigationBar.Frame.Height);
					progressView.Frame = newFrame;
					progressView.Initialise(string.Empty, string.Empty, false);
					this.View.AddSubview(progressView);
					progressView.ShowProgress(true);
					showingProgress = true;
				}
			}
			else
			{
				if (showingProgress)
				{
					progressView.ShowProgress(false);
					progressView.RemoveFromSuperview();
					// The overlay is disposed and the field cleared, so the next show loads a
					// fresh one from the nib.
					progressView.Dispose();
					progressView = null;
					showingProgress = false;
				}
			}
        }
    }
}
