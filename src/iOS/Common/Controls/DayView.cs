/*
 * Builds a 36 by 55 day tile: the day name at the top, the date number below it, and a transparent
 * button over the whole tile. Taps report the tile's index to its IDayViewDelegate. The
 * constructor only stores values, so Initialise must run before SetSelected, which uses the date
 * label. Selection turns the date white and places a red circle image behind it.
 */
using System.Drawing;
using Grocery.Common;
using Galtatia.iOS.UI;
using UIKit;
using CoreGraphics;

namespace Grocery.iOS
{
    public class DayView : UIView
    {
        public interface IDayViewDelegate
        {
            void DaySelected(int dayIndex);
        }

        /// <summary>
        /// The label heights equal these font sizes.
        /// </summary>
        private const float DayNameFontSize = 11;
        private const float DayDateFontSize = 19;

        /// <summary>
        /// The date label spans y 23 to 42 (23 + 19) inside the 55-point tile.
        /// </summary>
        private const float DayDateOffset = 23;

        private readonly static CGSize DayViewSize = new CGSize(36, 55);

        private IDayViewDelegate dayViewDelegate;

        private string dayName;
        private int dayDate;
        private int dayIndex;

        private UIButton dayButton;
        private UILabel dayDateLabel;
        private UIImageView selectedImageView;

        /// <summary>
        /// The location sets the frame origin, and every tile shares DayViewSize.
        /// </summary>
        public DayView(IDayViewDelegate dayViewDelegate, int dayIndex, string dayName, int dayDate, CGPoint location) : base(new CGRect(location, DayViewSize))
        {
            this.dayViewDelegate = dayViewDelegate; this.dayIndex = dayIndex; this.dayName = dayName; this.dayDate = dayDate;
        }

        /// <summary>
        /// The day name label is not kept in a field and stays a plain subview when the tile is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                dayViewDelegate = null;
                if (dayButton != null)
                {
                    dayButton.RemoveFromSuperview();
                    dayButton.Dispose();
                    dayButton = null;
                }
                if (dayDateLabel != null)
                {
                    dayDateLabel.RemoveFromSuperview();
                    dayDateLabel.Dispose();
                    dayDateLabel = null;
                }
                if (selectedImageView != null)
                {
                    selectedImageView.RemoveFromSuperview();
                    selectedImageView.Dispose();
                    selectedImageView = null;
                }
            }
        }

        public void Initialise()
        {
            UILabel dayNameLabel = new UILabel(new CGRect(0, 0, DayViewSize.Width, DayNameFontSize));
            dayNameLabel.Text = dayName;
            dayNameLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(DayNameFontSize);
            dayNameLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            dayNameLabel.TextAlignment = UITextAlignment.Center;
            dayNameLabel.SetAccessibilityId("slot_day");
            AddSubview(dayNameLabel);

            dayDateLabel = new UILabel(new CGRect(0, DayDateOffset, DayViewSize.Width, DayDateFontSize));
            dayDateLabel.Text = dayDate.ToString();
            dayDateLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(DayDateFontSize);
            dayDateLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            dayDateLabel.TextAlignment = UITextAlignment.Center;
            dayDateLabel.BackgroundColor = UIColor.Clear;
            dayDateLabel.SetAccessibilityId("slot_date");
            AddSubview(dayDateLabel);

            // Added last so it sits above both labels, and sized to Bounds so a tap anywhere on
            // the tile hits it.
            dayButton = new UIButton(UIButtonType.Custom);
            dayButton.SetTitle(string.Empty, UIControlState.Normal);
            dayButton.BackgroundColor = UIColor.Clear;
            dayButton.Frame = Bounds;
            // Joins name and date with no separator, for example "MON" and "7" give "MON7".
            dayButton.AccessibilityLabel = dayNameLabel.Text + dayDateLabel.Text;
            dayButton.TouchUpInside += HandlePressed;
            AddSubview(dayButton);
        }

        public void SetSelected(bool selected)
        {
            if (selected)
            {
                dayDateLabel.TextColor = UIColor.White;
            }
            else
            {
                dayDateLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            }

            ShowSelectedImageView(selected);
        }

        /// <summary>
        /// The circle is created when first needed, centred on the date label, and inserted at
        /// index 0 so it draws behind the labels. Hiding it drops the instance, so the next show
        /// creates a new one.
        /// </summary>
        private void ShowSelectedImageView(bool show)
        {
            if (show)
            {
                if (selectedImageView == null)
                {
                    selectedImageView = new UIImageView(UIImage.FromBundle("Images/BookASlot/red_circle.png"));
                }
                selectedImageView.Center = dayDateLabel.Center;
                InsertSubview(selectedImageView, 0);
            }
            else
            {
                if (selectedImageView != null)
                {
                    selectedImageView.RemoveFromSuperview();
                    selectedImageView = null;
                }
            }
        }

        private void HandlePressed(object sender, System.EventArgs e)
        {
            // Reports this tile's index, which was fixed at construction.
            dayViewDelegate.DaySelected(dayIndex);
        }
    }
}
