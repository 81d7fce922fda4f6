/*
 * Shows a horizontal 320 by 55 strip of DayView tiles, one per DaySlots entry, placed 51 points
 * apart. It keeps the selected day scrolled into view and passes taps to
 * ISlotDelegate.DaySelectedWithIndex. On each scroll it sends the indices of visible days to
 * UpdateMonthLabel. Initialise must run before selection or scrolling has any effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
using UIKit;
using CoreGraphics;

namespace Grocery.iOS
{
    public class DaysScrollView : UIScrollView, DayView.IDayViewDelegate
    {
        private readonly static CGSize DaysScrollViewSize = new CGSize(320, 55);
        private const float DayViewSpacing = 15;
        /// <summary>
        /// The step from one tile to the next: a 36-point tile plus the 15-point DayViewSpacing
        /// gives 51.
        /// </summary>
        private const float DayViewOffset = 51;

        private List<DayView> dayViews;
        private ISlotDelegate slotDelegate;

        public DaysScrollView(ISlotDelegate slotDelegate, CGPoint location) : base(new CGRect(location, DaysScrollViewSize))
        {
            this.slotDelegate = slotDelegate;
        }

        /// <summary>
        /// Marks one tile selected and the rest unselected, and scrolls only when the selected tile
        /// is partly outside the visible range. An index outside the list leaves every tile
        /// unselected and does not scroll.
        /// </summary>
        public void SetDayViewSelected(int dayIndex)
        {
            if (dayViews != null)
            {
                for (int i = 0; i < dayViews.Count; i++)
                {
                    dayViews[i].SetSelected(i == dayIndex);

                    if (i == dayIndex)
                    {
                        // Selected day

                        // Set the scroll content offset to ensure that it is within view
                        nfloat dayViewMinEdge = dayIndex * DayViewOffset;
                        // Example with width 320: index 7 spans 357 to 408.
                        nfloat dayViewMaxEdge = dayViewMinEdge + DayViewOffset;

                        bool offsetToChange = false;

                        // Last index always changes
                        if (dayViewMaxEdge > ContentOffset.X + Frame.Width)
                        {
                            // Day view beyond maximum of scroll view
                            offsetToChange = true;
                            // Aligns the tile's right edge with the view's right edge. At offset
                            // 0, 408 > 320, so the offset becomes 357 - (320 - 51) = 88, and 88 +
                            // 320 = 408.
                            dayViewMinEdge -= Frame.Width - DayViewOffset;
                        }
                        else if (dayViewMinEdge < ContentOffset.X)
                        {
                            // Day view beyond minimum of scroll view
                            offsetToChange = true;
                        }

                        // Off the left side, for example index 1 (edge 51) at offset 100, the
                        // tile's left edge becomes the new offset.
                        if (offsetToChange)
                        {
                            SetContentOffset(new CGPoint(dayViewMinEdge, 0), true);
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Count() and ElementAt enumerate the sequence on each call. Each tile gets an upper-case
        /// abbreviated day name for the current culture and the day-of-month number.
        /// </summary>
        public void Initialise(IEnumerable<DaySlots> slots, int initialDayIndex)
        {
            dayViews = new List<DayView>(slots.Count());

            for (int i = 0; i < slots.Count(); i++)
            {
                DaySlots daySlots = slots.ElementAt(i);

                DayView view = new DayView(this, i, daySlots.DayDate.ToString("ddd").ToUpper(), daySlots.DayDate.Day, new CGPoint(DayViewOffset * i, 0));
                AddSubview(view);
                view.Initialise();
                dayViews.Add(view);
            }

            AlwaysBounceVertical = false;
            ShowsHorizontalScrollIndicator = false;
            // Leaves out the gap after the last tile. For example, 14 days give 14 × 51 - 15 =
            // 699.
            ContentSize = new CGSize(dayViews.Count * DayViewOffset - DayViewSpacing, Frame.Height);

            nfloat initialDayEdge = initialDayIndex * DayViewOffset;
            // Clamps the offset so no empty space shows past the last day. For example, 14 days
            // with index 13 give 663, which is greater than 699 - 320 = 379, so the offset becomes
            // 379.
            if (initialDayEdge > ContentSize.Width - Frame.Width)
            {
                initialDayEdge = ContentSize.Width - Frame.Width;
            }
            ContentOffset = new CGPoint(initialDayEdge, 0);

            SetDayViewSelected(initialDayIndex);

            // Subscribed after the initial offset is set, so setup does not trigger a scroll
            // report.
            Scrolled += HandleScrolled;
        }

        public void HandleScrolled (object sender, System.EventArgs e)
        {
            List<int> activeMonths = new List<int>();
            if (dayViews != null)
            {
                for (int i = 0; i < dayViews.Count; i++)
                {
                    DayView d = dayViews[i];
                    // The test area is the visible region minus half a tile (18 points) on the
                    // right. At offset 0 it spans 0 to 302, so day 5 (255 to 291) counts and day 6
                    // (306 to 342) does not.
                    CGRect r = new CGRect(ContentOffset.X, ContentOffset.Y, Bounds.Size.Width - d.Frame.Width / 2, Bounds.Size.Height);
                    if (r.IntersectsWith(d.Frame))
                    {
                        activeMonths.Add(i);
                    }
                }
            }
            slotDelegate.UpdateMonthLabel(activeMonths);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                slotDelegate = null;
                if (dayViews != null)
                {
                    // Removes and disposes the tiles from last to first, then drops the list.
                    for (int i = dayViews.Count - 1; i >= 0; i --)
                    {
                        DayView d = dayViews[i];
                        d.RemoveFromSuperview();
                        d.Dispose();
                    }
                    dayViews = null;
                }
            }
        }

        #region DayView.IDayViewDelegate

        /// <summary>
        /// Updates the strip's own selection and scroll position before telling the slot delegate.
        /// </summary>
        public void DaySelected(int dayIndex)
        {
            SetDayViewSelected(dayIndex);
            slotDelegate.DaySelectedWithIndex(dayIndex);
        }

        #endregion
    }
}
