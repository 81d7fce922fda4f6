/*
 * Draws a bottom bar that holds one action button and, in amend mode, a "Making changes:" label
 * plus a text layer with the deadline for changes. Initialise must run first, because it creates
 * the button and resolves the slot controller that later calls use. In amend mode the view
 * subscribes to the controller's ChosenSlotUpdated event, and each update with a booked slot
 * rebuilds the deadline layer through UpdateMessage. Dispose removes that subscription and the
 * layer. ResizeFrameOnSlotSelction slides the bar onto or off the bottom of its superview.
 */
using System;
using System.Drawing;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using CoreGraphics;
using Grocery.Common;
using Grocery.Resources;
using CoreText;
using System.Globalization;
using CoreAnimation;

namespace Grocery.iOS
{
    /// <summary>
    /// Register exposes the class to Objective-C under this name, so a xib or storyboard can create
    /// it through the IntPtr constructor.
    /// </summary>
    [Register ("BottomBannerView")]
    public class BottomBannerView : UIView
    {
		#region Constructors

        // This constructor is required if the view is loaded from a xib or storyboard.
        // Do not put any initialization here, use AwakeFromNib() instead.
        public BottomBannerView(IntPtr handle) : base (handle)
        {
        }

		#endregion

		#region Fields

		/// <summary>
		/// Null until Initialise runs. ButtonFrame is the only member that checks for that.
		/// </summary>
		private UIButton bannerButton;

		/// <summary>
		/// In amend mode the button sits below the 30-point label row. It spans y 30 to 70 (40
		/// high) inside the 82-point view, leaving 12 points below it.
		/// </summary>
		private readonly CGPoint amendButtonPosition = new CGPoint(12,30);
        private const float AmendFontSize = 14f;
        /// <summary>
        /// 82 = 30 for the label row + 40 for the button + 12 bottom margin.
        /// </summary>
        private const float AmendViewHeight = 82f;

        /// <summary>
        /// The label ends at x 126 (11 + 115), and the message frame starts at x 127, directly to
        /// its right.
        /// </summary>
        private readonly CGRect amendLabelFrame = new CGRect(11, 0, 115, 30);

        /// <summary>
        /// Height is 14 + 6 = 20 points, room for one line of 14-point text. The right edge is 127
        /// + 193 = 320.
        /// </summary>
        private readonly CGRect amendMessageFrame = new CGRect (127, 7, 193, AmendFontSize + 6);

        private UILabel amendLabel;
		private CATextLayer amendMessageTextLayer;
        private bool amendMode;
        /// <summary>
        /// Tracks whether HandleChosenSlotUpdated is attached, so repeated subscribe or unsubscribe
        /// requests do nothing and the handler is never attached twice.
        /// </summary>
        private bool chosenSlotEventHandlersAdded;
        private ISlotController slotController;

        /// <summary>
        /// In amend mode, 12 + 296 + 12 = 320, so the button has equal margins on both sides.
        /// </summary>
        private readonly CGSize buttonSize = new CGSize(296, 40);

		#endregion


        /// <summary>
        /// Needs Initialise to have run, since bannerButton is null before that.
        /// </summary>
        public void SetBannerButtonAccessibilityID(string accessibilityid){
			bannerButton.SetAccessibilityId (accessibilityid);
		}

        /// <summary>
        /// Creates the button with the given title, wires the caller's handler to TouchUpInside,
        /// then lays out either the amend-mode bar or a plain bar with the button centred.
        /// </summary>
        public void Initialise(string buttonTitle, EventHandler buttonPressedHandler, bool amendMode = false)
        {
            slotController = GroceryIOC.Resolve<ISlotController>();
            this.amendMode = amendMode;
            bannerButton = GaltatiaButtonExtensions.GaltatiaBlueButton(buttonTitle, buttonSize);
            bannerButton.TouchUpInside += buttonPressedHandler;
			bannerButton.Font = UIFontExtensions.HelveticaNeueBoldFont (18);
            AddSubview(bannerButton);
			// Sets a default identifier; SetBannerButtonAccessibilityID can replace it later.
			bannerButton.SetAccessibilityId("continue_btn");


            if (this.amendMode)
            {
                // Grows the view to 82 points while keeping its origin and width. The next line
                // reads this new height.
                Frame = new CGRect(Frame.Location, new CGSize(Frame.Width, AmendViewHeight));
                // The background starts one point above the view and is one point taller. The
                // resizable image keeps its top 3 points unstretched while the rest stretches to
                // the new height.
                backgroundImageView.Frame = new CGRect(0, -1, Frame.Width, Frame.Height + 1);
                backgroundImageView.Image = UIImage.FromBundle("Images/Amend_mode/amend_mode_1_line.png").CreateResizableImage(new UIEdgeInsets(3,0,0,0));

                // Keeps the button's size and moves only its origin.
                bannerButton.Frame = new CGRect(amendButtonPosition.X, amendButtonPosition.Y, bannerButton.Frame.Width, bannerButton.Frame.Height);

                amendLabel = new UILabel(amendLabelFrame);

                amendLabel = new UILabel (amendLabelFrame);

                amendLabel.Text = "Making changes:";

                amendLabel.BackgroundColor = UIColor.Clear;

                amendLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(AmendFontSize);

                amendLabel.TextColor = UIColorExtensions.GaltatiaRed();

                amendLabel.TextAlignment = UITextAlignment.Left;

                AddSubview(amendLabel);

                // Subscribes before asking for a refresh, so the ChosenSlotUpdated raised by
                // RefreshChosenSlot reaches HandleChosenSlotUpdated and draws the message.
                AddChosenSlotEventHandlers(true);

                // A booked slot gets its message now. Otherwise a signed-in user's chosen slot is
                // refreshed, and the message appears once the update reports a booked slot.
                if (slotController.IsSlotBooked())
                {
                    UpdateMessage();
                }
                else
                {
                    if (GroceryIOC.Resolve<IGroceryController>().SignedIn())
                    {
                        slotController.RefreshChosenSlot();
                    }
                }

            }
            else
            {
                bannerButton.Center = Center;
                // The button stretches or shrinks with the bar's width.
                bannerButton.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
            }

        }

        /// <summary>
        /// Repeats the amend-mode layout from Initialise whatever amendMode holds, so Initialise
        /// must have run first. The subscription step is guarded by chosenSlotEventHandlersAdded,
        /// so repeating it adds no second handler.
        /// </summary>
        public void RedrawBottombar ()
        {
            Frame = new CGRect(Frame.Location, new CGSize(Frame.Width, AmendViewHeight));
            backgroundImageView.Frame = new CGRect(0, -1, Frame.Width, Frame.Height + 1);
            backgroundImageView.Image = UIImage.FromBundle("Images/Amend_mode/amend_mode_1_line.png").CreateResizableImage(new UIEdgeInsets(3,0,0,0));
            
            bannerButton.Frame = new CGRect(amendButtonPosition.X, amendButtonPosition.Y, bannerButton.Frame.Width, bannerButton.Frame.Height);

            amendLabel = new UILabel(amendLabelFrame);

            amendLabel = new UILabel (amendLabelFrame);

            amendLabel.Text = "Making changes:";

            amendLabel.BackgroundColor = UIColor.Clear;

            amendLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(AmendFontSize);

            amendLabel.TextColor = UIColorExtensions.GaltatiaRed();

            amendLabel.TextAlignment = UITextAlignment.Left;

            AddSubview(amendLabel);

            AddChosenSlotEventHandlers(true);
            

            if (slotController.IsSlotBooked())
            {
                UpdateMessage();
            }
            else
            {
                if (GroceryIOC.Resolve<IGroceryController>().SignedIn())
                {
                    slotController.RefreshChosenSlot();
                }
            }
            
        }

        public void EnableButton(bool enableButton)
        {
            // Writes Enabled only when the requested state differs from the current one.
            if (bannerButton.Enabled != enableButton)
            {
                bannerButton.Enabled = enableButton;
            }
        }

        public void UpdateMessage()
		{
			// Removes the previous layer so repeated updates do not stack text layers.
			if (amendMessageTextLayer != null) {
				
				amendMessageTextLayer.RemoveFromSuperLayer();
                amendMessageTextLayer = null;
			}

                amendMessageTextLayer = new CATextLayer();
                amendMessageTextLayer.Frame = amendMessageFrame;
                amendMessageTextLayer.ZPosition = 0;
                // A CATextLayer renders at scale 1 by default, so matching the screen scale keeps
                // the text sharp on high-density displays.
                amendMessageTextLayer.ContentsScale = UIScreen.MainScreen.Scale;

                // Four runs: 1 and 3 use the regular font, 2 and 4 the bold font, and all four are
                // dark grey.
                CTStringAttributes text1Formatting = new CTStringAttributes ();
                text1Formatting.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(AmendFontSize).Name, AmendFontSize);
                text1Formatting.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

                CTStringAttributes text2Formatting = new CTStringAttributes ();
                text2Formatting.Font = new CTFont(UIFontExtensions.HelveticaNeueBoldFont(AmendFontSize).Name, AmendFontSize);
                text2Formatting.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

                CTStringAttributes text3Formatting = new CTStringAttributes ();
                text3Formatting.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(AmendFontSize).Name, AmendFontSize);
                text3Formatting.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

                CTStringAttributes text4Formatting = new CTStringAttributes ();
                text4Formatting.Font = new CTFont(UIFontExtensions.HelveticaNeueBoldFont(AmendFontSize).Name, AmendFontSize);
                text4Formatting.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;


                NSMutableAttributedString text1 = new NSMutableAttributedString (GroceryResources.SaveBy + " ", text1Formatting);
                // "H:mm" gives a 24-hour time without a leading zero, for example 21:30 or 9:05.
                NSMutableAttributedString text2 = new NSMutableAttributedString ( slotController.AmendModechangeBeforeDate().ToString("H:mm", CultureInfo.CurrentCulture), text2Formatting);
                NSMutableAttributedString text3 = new NSMutableAttributedString (" " + GroceryResources.OrderDeliveryInformationDelimeter + " ", text3Formatting);
                NSMutableAttributedString text4 = new NSMutableAttributedString (slotController.AmendModechangeBeforeDate().ToString("ddd d MMM", CultureInfo.CurrentCulture), text4Formatting);
                // Joins the runs into text1 in order: SaveBy, a space, the bold time, the spaced
                // delimiter, then the bold day and date.
                text1.Append (text2);
           		text1.Append (text3);
           	    text1.Append (text4);

                amendMessageTextLayer.AttributedString = text1;

                this.Layer.AddSublayer(amendMessageTextLayer);
        }

        public void UpdateTitle(string title)
        {
            bannerButton.SetTitle(title, UIControlState.Normal);
        }

        [Outlet("backgroundImageView")]
        UIImageView backgroundImageView { get; set; }

        /// <summary>
        /// Disposes the xib-connected background view and clears the outlet reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (backgroundImageView != null) {
                backgroundImageView.Dispose();
                backgroundImageView = null;
            }
        }

        public void UpdateButtonFrame(CGRect buttonFrame)
        {
            bannerButton.Frame = buttonFrame;
        }

        /// <summary>
        /// Returns CGRect.Empty when Initialise has not yet created the button.
        /// </summary>
        public CGRect ButtonFrame()
        {
            if (bannerButton != null)
            {
                return bannerButton.Frame;
            }
            else return CGRect.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes while slotController is still set. When no handler is attached, the
                // call does nothing and does not touch the controller.
                AddChosenSlotEventHandlers(false);

				if (amendMessageTextLayer != null) {
					amendMessageTextLayer.RemoveFromSuperLayer();
					amendMessageTextLayer.Dispose();
                    amendMessageTextLayer = null;
				}

                slotController = null;
            }
            base.Dispose(disposing);
        }

        private void AddChosenSlotEventHandlers(bool addEventHandlers)
        {
            // Acts only when the requested state differs from the flag, so calls with true or
            // false can be repeated.
            if (chosenSlotEventHandlersAdded != addEventHandlers)
            {
                if (addEventHandlers)
                {
                    // Changed during amend mode
                    slotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
                }
                else
                {
                    slotController.ChosenSlotUpdated -= HandleChosenSlotUpdated;
                }
                chosenSlotEventHandlersAdded = addEventHandlers;
            }
        }

        /// <summary>
        /// Ignores the response. An update without a booked slot leaves any existing message
        /// unchanged.
        /// </summary>
        void HandleChosenSlotUpdated(NorleVio.Core.ActionVOs.ActionResponse response)
        {
            if (slotController.IsSlotBooked())
            {
                UpdateMessage();
            }
        }

        /// <summary>
        /// Moves only the y position and needs a Superview. For example, with a superview 568 high
        /// and this view 82 high, a selected slot puts y at 486 (bottom-aligned), and no slot puts
        /// y at 568, just below the visible area.
        /// </summary>
        public void ResizeFrameOnSlotSelction(bool slotSelected)
        {
            var frame = Frame;
            if(slotSelected)
            {
                frame.Y = (Superview.Frame.Height - Frame.Height);
            }
            else
            {
                frame.Y = Superview.Frame.Height;
            }
            Frame = frame;
        }
    }
}
