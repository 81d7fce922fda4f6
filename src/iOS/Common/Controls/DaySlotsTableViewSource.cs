/*
 * Shows one day's delivery slots, picked by daySlotIndex, in a table with a morning section and an
 * afternoon section. Slot data and the current selection come from an IDaySlotProvider. Taps on
 * available slots and scroll or drag events are passed back to it. Section numbers and DaySection
 * values are cast back and forth, so section 0 is matched to DaySection.Morning and section 1 to
 * DaySection.Afternoon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
using UIKit;
using Grocery.Resources;

namespace Grocery.iOS
{
    public class DaySlotsTableViewSource : UITableViewSource
    {
        /// <summary>
        /// Callbacks the provider must implement. SelectedSlotIndexForDayIndex returning -1 means
        /// no slot is selected, which is how GetCell reads it.
        /// </summary>
        public interface IDaySlotProvider
        {
            void SlotSelected(int dayIndex, DaySection section, int slotIndex);

            int SelectedSlotIndexForDayIndex(int dayIndex, out DaySection daySection);

            bool SlotsAvailableForIndex(int dayIndex);

            void HandleTableViewScrolled();

            void HandleTableViewDraggingStarted();

            IEnumerable<Slot> MorningSlotsForIndex(int dayIndex);

            IEnumerable<Slot> AfternoonSlotsForIndex(int dayIndex);
        }

        private const string SlotTableViewCellId = "SlotTableViewCellId";

        /// <summary>
        /// Fixed at construction. Every provider call asks about this one day.
        /// </summary>
        private int daySlotIndex;

        private IDaySlotProvider daySlotProvider;

        /// <summary>
        /// Built in the constructor and indexed by section number, so entry 0 is morning and entry
        /// 1 is afternoon.
        /// </summary>
        private List<UIView> headerViews = new List<UIView>();

        public DaySlotsTableViewSource(IDaySlotProvider daySlotProvider, int daySlotIndex)
        {
            this.daySlotProvider = daySlotProvider;

            this.daySlotIndex = daySlotIndex;

            TableViewHeaderView morningHeaderView = new TableViewHeaderView(GroceryResources.Avocado_Morning_Header);
            morningHeaderView.Initialise();
            headerViews.Add(morningHeaderView);

            TableViewHeaderView afternoonHeaderView = new TableViewHeaderView(GroceryResources.Avocado_Afternoon_Header);
            afternoonHeaderView.Initialise();
            headerViews.Add(afternoonHeaderView);

        }

        /// <summary>
        /// Adds the two headers only for slots of exactly one hour or when SlotTypesUnsupported is
        /// set. A 9:00–10:00 slot gives TotalHours 1 and gets headers, while a 9:00–11:00 slot
        /// gives 2 and leaves headerViews empty.
        /// </summary>
        public DaySlotsTableViewSource(IDaySlotProvider daySlotProvider, int daySlotIndex, Slot slot)
        {
            this.daySlotProvider = daySlotProvider;

            this.daySlotIndex = daySlotIndex;

            TimeSpan ts = slot.EndTime.Subtract(slot.StartTime);
            if (ts.TotalHours == 1 || GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SlotTypesUnsupported))
            {
                TableViewHeaderView morningHeaderView = new TableViewHeaderView(GroceryResources.Avocado_Morning_Header);
                morningHeaderView.Initialise();
                headerViews.Add(morningHeaderView);

                TableViewHeaderView afternoonHeaderView = new TableViewHeaderView(GroceryResources.Avocado_Afternoon_Header);
                afternoonHeaderView.Initialise();
                headerViews.Add(afternoonHeaderView);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                daySlotProvider = null;
                if (headerViews != null)
                {
                    headerViews.Clear();
                    headerViews = null;
                }
            }
        }

        /// <summary>
        /// ElementAt walks the provider's sequence to the requested position. Any section other
        /// than morning or afternoon returns null.
        /// </summary>
        private Slot SlotForSectionWithIndex(DaySection section, int slotIndex)
        {
            Slot slot = null;

            if (section == DaySection.Morning)
            {
                slot = daySlotProvider.MorningSlotsForIndex(daySlotIndex).ElementAt(slotIndex);
            }
            else if (section == DaySection.Afternoon)
            {
                slot = daySlotProvider.AfternoonSlotsForIndex(daySlotIndex).ElementAt(slotIndex);
            }

            return slot;
        }

        #region Override Methods

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // The "as" cast yields null when the dequeued cell is not a SlotTableViewCell, and a
            // fresh cell is then created.
            SlotTableViewCell cell = tableView.DequeueReusableCell (SlotTableViewCellId) as SlotTableViewCell;

            if (cell == null)
            {
                cell = SlotTableViewCell.Create ();
            }

            Slot slot = SlotForSectionWithIndex((DaySection)indexPath.Section, indexPath.Row);
            if (slot != null)
            {
                DaySection selectedSection;
                // The provider returns the selected slot's index and, through the out parameter,
                // its section.
                int selectedSlotIndex = daySlotProvider.SelectedSlotIndexForDayIndex(daySlotIndex, out selectedSection);

                // Method mutates cell, so one isn't returned
                if (slot.cheapestSlot)
                {
                    // One of the two is always called, so a reused cell loses any highlighting
                    // left from a previous slot.
                    cell.HighlightCheapestSlot();
                }
                else
                {
                    cell.Initialise();
                }

                // A cell is marked selected only when a slot is selected and both section and row
                // match. For example, afternoon index 2 marks only row 2 of section 1.
                cell.Update(slot, (selectedSlotIndex != -1) && (indexPath.Section == (int)selectedSection) && (selectedSlotIndex == indexPath.Row));
            }

            return cell;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            if (section == 0)
            {
                // A null sequence counts as zero rows. The provider is asked twice, once for the
                // null check and once for the count.
                if (daySlotProvider.MorningSlotsForIndex(daySlotIndex) != null)
                {
                    return daySlotProvider.MorningSlotsForIndex(daySlotIndex).Count();
                }
            }
            else if (section == 1)
            {
                if (daySlotProvider.AfternoonSlotsForIndex(daySlotIndex) != null)
                {
                    return daySlotProvider.AfternoonSlotsForIndex(daySlotIndex).Count();
                }
            }

            return 0;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            // No available slots gives zero sections, so the table shows neither rows nor headers.
            if (daySlotProvider.SlotsAvailableForIndex(daySlotIndex))
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }
    
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            Slot slot = SlotForSectionWithIndex((DaySection)indexPath.Section, indexPath.Row);
            // Only available slots reach the provider. The index path is still returned, so the
            // row can be selected visually either way.
            if (slot != null && slot.Available)
            {
                daySlotProvider.SlotSelected(daySlotIndex, (DaySection)indexPath.Section, indexPath.Row);
            }

            return indexPath;
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            return headerViews[(int)section];
        }

        /// <summary>
        /// Every header is given the first header's height. With no headers the height is 0.
        /// </summary>
        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            if (headerViews.Count > 0)
            {
                return headerViews[0].Frame.Height;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Export binds the override to the UIScrollViewDelegate selector, so scroll callbacks
        /// arrive through this table source.
        /// </summary>
        [Foundation.Export("scrollViewDidScroll:")]
        public override void Scrolled(UIKit.UIScrollView scrollView)
        {
            daySlotProvider.HandleTableViewScrolled();
        }

        [Foundation.Export("scrollViewWillBeginDragging:")]
        public override void DraggingStarted(UIKit.UIScrollView scrollView)
        {
            daySlotProvider.HandleTableViewDraggingStarted();
        }

        #endregion
    }
}
