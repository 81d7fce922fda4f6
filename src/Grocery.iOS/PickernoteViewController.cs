/*
 * Lets the user edit the picker note on one basket line and save it through the basket controller.
 * The screen listens to BasketItemsUpdated only while it is on screen. Saving covers the view with
 * a progress overlay and sends the note. The next BasketItemsUpdated then removes the overlay and
 * closes the modal, whatever the response holds. The line's substitution value and note are sent
 * back as they were, so only the picker note changes.
 */
using System;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	/// <summary>
	/// One basket line's note for the picker (shown modally from the basket). Saving sends the note, with the line's
	/// substitution choice unchanged, to the basket controller; the screen closes when the basket's items come back.
	/// </summary>
	public class PickernoteViewController : GaltatiaModalViewController
	{
		#region Members

		/// <summary>
		/// The basket line being edited. Its name and current note fill the screen, and its ids and
		/// substitution settings go into the save call.
		/// </summary>
		BasketLineItemEntity product;
		UILabel productNameLabel;
		UILabel pickerNoteMessageLabel;
		UITextField pickerNoteField;
		UIButton saveButton;
		GroceryProgressView progressView;
		/// <summary>
		/// Records whether progressView is on screen. ShowProgress uses it to ignore repeated shows
		/// or hides.
		/// </summary>
		bool showingProgress = false;

		#endregion

		#region Constructor

		public PickernoteViewController(BasketLineItemEntity product) : base(null, null)
		{
			this.product = product;
		}

		#endregion

		#region View Lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			Title = "Picker note";
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			productNameLabel = new UILabel(new CGRect(10, 10, 300, 42));
			productNameLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
			productNameLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			productNameLabel.Lines = 2;
			productNameLabel.Text = product.Name;
			View.AddSubview(productNameLabel);

			pickerNoteMessageLabel = new UILabel(new CGRect(10, 60, 300, 40));
			pickerNoteMessageLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(13);
			pickerNoteMessageLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			pickerNoteMessageLabel.Lines = 2;
			pickerNoteMessageLabel.Text = "Picker notes let you tell us your preferences for each product.";
			View.AddSubview(pickerNoteMessageLabel);

			pickerNoteField = new UITextField(new CGRect(10, 110, 300, 30));
			pickerNoteField.Font = UIFontExtensions.HelveticaNeueFont(13);
			pickerNoteField.BackgroundColor = UIColor.White;
			pickerNoteField.Text = product.NoteForPersonalShopper;
			// Pressing Return only dismisses the keyboard. Saving still needs the button.
			pickerNoteField.ShouldReturn = PickerNoteShouldReturn;
			View.AddSubview(pickerNoteField);

			saveButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Save_Buttontitle, new CGSize(300, 30));
			saveButton.Frame = new CGRect(10, 150, 300, 30);
			saveButton.TouchUpInside += SaveClicked;
			View.AddSubview(saveButton);

			pickerNoteField.SetAccessibilityId("picker_note_field");
			saveButton.SetAccessibilityId("picker_note_save_btn");
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			// Subscribes on appearing and unsubscribes in ViewWillDisappear. Together these keep
			// this screen from handling basket updates while it is not shown.
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
		}

		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
		}

		#endregion

		#region Actions

		bool PickerNoteShouldReturn(UITextField textField)
		{
			textField.ResignFirstResponder();
			return true;
		}

		void SaveClicked(object sender, EventArgs e)
		{
			pickerNoteField.ResignFirstResponder();
			ShowProgress(true);
			// If the field's Text is null, an empty note is sent instead.
			string noteText = pickerNoteField.Text ?? string.Empty;
			// The line's existing substitution value and substitution note are passed through
			// unchanged alongside the new note.
			GroceryIOC.Resolve<IBasketController>().PickerNote(product.BaseProductId, product.ProductId, noteText, product.SubstitutionValue, product.SubstitutionNote);
			// Analytics records only whether the saved note is non-empty, not its text.
			GroceryIOC.Resolve<IAnalyticsController>().TrackPickerNote(noteText.Length > 0);
		}

		public void HandleBasketItemsUpdated(ActionResponse response)
		{
			// Any basket update closes the screen, including one not caused by this save, and the
			// response is not inspected.
			ShowProgress(false);
			AppDelegate.Instance().CloseModalViewController(false);
		}

		#endregion

		#region Progress

		void ShowProgress(bool show)
		{
			if (show)
			{
				if (!showingProgress)
				{
					// The overlay is sized to cover the whole view, which blocks further taps
					// until it is removed.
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
					// The overlay is disposed and cleared, so a later show loads a fresh one from
					// the nib.
					progressView.Dispose();
					progressView = null;
					showingProgress = false;
				}
			}
		}

		#endregion
	}
}
