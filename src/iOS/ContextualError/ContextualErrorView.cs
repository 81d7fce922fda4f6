/*
 * Error panel with an icon, a message and a retry button, configured once through Initialise. The
 * icon size selects one of three bundled images, and a missing message or button title falls back
 * to resource strings. The given handler is attached to the button's TouchUpInside. The button is
 * created in code with a fixed frame and added on top of the nib outlets.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using Galtatia.iOS.UI;
using NorleVio.Core.UI.iOS;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register("ContextualErrorView")]
    public class ContextualErrorView : UIView
    {
        private UIButton retryButton;
        /// <summary>
        /// Only the size is used when creating the button; the origin (309, 358) is applied
        /// afterwards with flexible margins.
        /// </summary>
        private readonly CGRect retryButtonFrame = new CGRect(309, 358, 151, 40);
        private string defaultButtonTitle = GroceryResources.Try_Again;
        private string defaultLabelText = GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
        private const string errorIconSmallImagePath = "Images/Icons/icon_error.png";
        private const string errorIconMediumImagePath = "Images/Icons/error_icon_grey_medium.png";
        private const string errorIconLargeImagePath = "Images/Icons/error_icon_large.png";
        private bool initialised = false;

        public ContextualErrorView(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Calls after the first do nothing, so the first call's icon, text, title and handler stay
        /// in place.
        /// </summary>
        public void Initialise(ErrorIconSize sizeOfErrorIcon, EventHandler buttonEventHandler = null,
            string buttonTitle = null, string labelText = null) 
        {
            if (!initialised)
            {
                // Large is also the result for any enum value the switch does not match.
                string errorIconImagePath = errorIconLargeImagePath;

                switch (sizeOfErrorIcon)
                {
                    case ErrorIconSize.Small:
                        errorIconImagePath = errorIconSmallImagePath;
                        break;
                    case ErrorIconSize.Medium:
                        errorIconImagePath = errorIconMediumImagePath;
                        break;
                    case ErrorIconSize.Large:
                        errorIconImagePath = errorIconLargeImagePath;
                        break;
                }

                this.errorIconImageView.Image = UIImage.FromBundle(errorIconImagePath);
                this.errorTextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(17.0F);
                this.errorTextLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
                // Only null falls back to the default text; an empty string is shown as empty.
                if (labelText != null)
                {
                    this.errorTextLabel.Text = labelText;
                }
                else
                {
                    this.errorTextLabel.Text = this.defaultLabelText;
                }

                this.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
                // Likewise, only a null title selects the default "try again" resource.
                if (buttonTitle != null) {
                    this.retryButton = GaltatiaButtonExtensions.GaltatiaBlueButton(buttonTitle, retryButtonFrame.Size);
                }
                else
                {
                    this.retryButton = GaltatiaButtonExtensions.GaltatiaBlueButton(this.defaultButtonTitle, retryButtonFrame.Size);
                }

                this.retryButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19.0f);
                this.retryButton.TouchUpInside += buttonEventHandler;
                // Flexible left and right margins keep the button's width and share any width
                // change between both sides. The flexible bottom margin keeps its distance from
                // the top.
                this.retryButton.AutoresizingMask = UIViewAutoresizing.FlexibleBottomMargin | UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin;
                this.retryButton.Frame = this.retryButtonFrame;
                AddSubview(retryButton);
                this.initialised = true;
            }
        }

        #region Outlets

        [Outlet]
        private UIImageView errorIconImageView { get; set; }

        [Outlet]
        private UILabel errorTextLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears its reference.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (errorIconImageView != null)
            {
                errorIconImageView.Dispose();
                errorIconImageView = null;
            }

            if (errorTextLabel != null)
            {
                errorTextLabel.Dispose();
                errorTextLabel = null;
            }
        }

        #endregion
    }
}
