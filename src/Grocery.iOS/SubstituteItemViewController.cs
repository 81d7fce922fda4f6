/*
 * Lets the user set whether one basket line may be substituted and sends the choice through the
 * basket controller. Two buttons show the current choice: Don't substitute is selected when the
 * line's value is NoSubstitutions, and Substitute is selected for any other value. A tap covers
 * the view with a progress overlay, sends the chosen option with the line's existing picker note,
 * and records the choice for analytics. The next BasketItemsUpdated, which the screen listens to
 * only while shown, removes the overlay and closes the modal.
 */
using System;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	/// <summary>
	/// One basket line's substitution choice (shown modally from the basket): substitute it if it is out of stock,
	/// or not. The choice goes to the basket controller; the screen closes when the basket's items come back.
	/// </summary>
	public class SubstituteItemViewController : GaltatiaModalViewController
	{
		#region Members

		/// <summary>
		/// The basket line being changed. It supplies the name, the current substitution value used
		/// to select a button, the ids, and the picker note that is sent back unchanged.
		/// </summary>
		BasketLineItemEntity product;
		UILabel productNameLabel;
		UILabel substituteMessageLabel;
		UIButton substituteButton;
		UIButton dontSubstituteButton;
		GroceryProgressView progressView;
		/// <summary>
		/// Records whether progressView is on screen. It makes repeated show or hide calls do
		/// nothing.
		/// </summary>
		bool showingProgress = false;

		#endregion

		#region Constructor

		public SubstituteItemViewController(BasketLineItemEntity product) : base(null, null)
		{
			this.product = product;
		}

		#endregion

		#region View Lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			Title = GroceryResources.Substitute_View_Title;
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			productNameLabel = new UILabel(new CGRect(10, 10, 300, 42));
			productNameLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
			productNameLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			productNameLabel.Lines = 2;
			productNameLabel.Text = product.Name;
			View.AddSubview(productNameLabel);

			substituteMessageLabel = new UILabel(new CGRect(10, 60, 300, 60));
			substituteMessageLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(13);
			substituteMessageLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			substituteMessageLabel.Lines = 3;
			substituteMessageLabel.Text = GroceryResources.Substitution_HelpMessage1 + GroceryResources.Substitution_HelpMessage2 + GroceryResources.Substitution_HelpMessage3;
			View.AddSubview(substituteMessageLabel);

			substituteButton = GaltatiaButtonExtensions.GaltatiaGreyButton("Substitute", new CGSize(145, 30));
			substituteButton.Frame = new CGRect(10, 130, 145, 30);
			// Exactly one of the two buttons is selected. For example, a value of None selects
			// Substitute, and NoSubstitutions selects Don't substitute.
			substituteButton.Selected = product.SubstitutionValue != SubstitutionOption.NoSubstitutions;
			substituteButton.TouchUpInside += SubstituteClicked;
			View.AddSubview(substituteButton);

			dontSubstituteButton = GaltatiaButtonExtensions.GaltatiaGreyButton("Don't substitute", new CGSize(145, 30));
			dontSubstituteButton.Frame = new CGRect(165, 130, 145, 30);
			dontSubstituteButton.Selected = product.SubstitutionValue == SubstitutionOption.NoSubstitutions;
			dontSubstituteButton.TouchUpInside += DontSubstituteClicked;
			View.AddSubview(dontSubstituteButton);

			substituteButton.SetAccessibilityId("substitute_btn");
			dontSubstituteButton.SetAccessibilityId("dont_substitute_btn");
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			// The handler is attached on appearing and detached in ViewWillDisappear, so updates
			// arriving while the screen is hidden do not close it.
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
		}

		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
		}

		#endregion

		#region Actions

		void SubstituteClicked(object sender, EventArgs e)
		{
			// The Substitute button sends SubstitutionOption.None. By the test in ViewDidLoad, any
			// value other than NoSubstitutions counts as substituting.
			SendSubstitution(SubstitutionOption.None);
			GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteOne(true);
		}

		void DontSubstituteClicked(object sender, EventArgs e)
		{
			SendSubstitution(SubstitutionOption.NoSubstitutions);
			// Analytics gets false for the Don't substitute choice and true for the Substitute
			// choice.
			GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteOne(false);
		}

		void SendSubstitution(SubstitutionOption substitutionOption)
		{
			ShowProgress(true);
			// Passes the line's picker note back unchanged, so only the substitution setting
			// changes.
			GroceryIOC.Resolve<IBasketController>().Substitute(product.BaseProductId, product.ProductId, substitutionOption, product.NoteForPersonalShopper);
		}

		public void HandleBasketItemsUpdated(ActionResponse response)
		{
			// Any basket update closes the screen, and the response is not inspected.
			ShowProgress(false);
			AppDelegate.Instance().CloseModalViewController(false);
		}

		#endregion

		#region Progress

		/// <summary>
		/// Shows or hides one full-view progress overlay, using showingProgress so that a second
		/// show does not stack another overlay. Hiding disposes the overlay, and the next show
		/// loads a new one from the nib.
		/// </summary>
		void ShowProgress(bool show)
		{
			if (show)
			{
				if (!showingProgress)
				{
					progressView = (GroceryProgressView)UIViewExtensions.LoadViewFromNib("GroceryProgressView", null);
					progressView.Frame = new CGRect(0, 0, View.Frame.Width, View.Frame.Height);
					progressView.Initialise(string.Empty, string.Empty, false);
					View.AddSubview(progressView);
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
					progressView.Dispose();
					progressView = null;
					showingProgress = false;
				}
			}
		}

		#endregion
	}
}
