/*
 * Two table sources drive a department list and an aisle list. Each reads its rows from its
 * delegate's RangeList and reports the tapped row to RangeSelected. The list is fetched again on
 * every call rather than cached, so a reload always reflects the delegate's current list. Only the
 * row index is used, so each table behaves as a single section.
 */
using System;
using MonoTouch.Dialog;
using UIKit;
using Foundation;
using NorleVio.Grocery.Entity.Template;

namespace Grocery.iOS
{
	public class DepartmentTableViewSource : UITableViewSource
	{
		/// <summary>
		/// Supplies the rows and receives the selected index; held for the lifetime of the source.
		/// </summary>
		private IDepartmentTableViewSourceDelegate theSourceDelegate;
		
		public DepartmentTableViewSource (IDepartmentTableViewSourceDelegate sourceDelegate)
		{
			theSourceDelegate = sourceDelegate;
		}
		
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// The identifier must match the one used when creating a cell below, or dequeued cells
			// never come back for reuse.
			var cell = tableView.DequeueReusableCell ("DepartmentCell");
			
			if (cell == null) {
			   cell = new UITableViewCell (UITableViewCellStyle.Default, "DepartmentCell");
			}
			
			// The row index maps straight onto the list position; for example, row 2 shows the
			// third entry.
			var rangeEntity = theSourceDelegate.RangeList ()[indexPath.Row];
			// Entries are read as DepartmentEntity to get the display name.
			string name = (rangeEntity as DepartmentEntity).Name;
			cell.TextLabel.Text = name;
			return cell;
		}
		
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			// A null list is reported as zero rows.
			if (theSourceDelegate.RangeList () != null) {
				return theSourceDelegate.RangeList ().Count;
			} else {
				return 0;
			}
		}
		
		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			// The delegate hears of the tap before selection happens. Returning the same path lets
			// the selection go ahead, and RowSelected then clears the highlight.
			theSourceDelegate.RangeSelected (indexPath.Row);
			return indexPath;
		}
		
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// Deselecting with animation keeps the tapped row from staying highlighted.
			tableView.DeselectRow (indexPath, true);
		}
	}
	
	/// <summary>
	/// Follows the same pattern as the department source, but for aisles and with its own cell
	/// identifier.
	/// </summary>
	public class AisleTableViewSource : UITableViewSource
	{
		private IAisleTableViewSourceDelegate theSourceDelegate;
		
		public AisleTableViewSource (IAisleTableViewSourceDelegate sourceDelegate)
		{
			theSourceDelegate = sourceDelegate;
		}
		
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			var cell = tableView.DequeueReusableCell ("AisleCell");
			
			if (cell == null) {
				cell = new UITableViewCell (UITableViewCellStyle.Default, "AisleCell");
			}
			
			var rangeEntity = theSourceDelegate.RangeList ()[indexPath.Row];
			// Entries are read as AisleEntity to get the display name.
			string name = (rangeEntity as AisleEntity).Name;
			cell.TextLabel.Text = name;
			return cell;
		}
		
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			if (theSourceDelegate.RangeList () != null) {
				return theSourceDelegate.RangeList ().Count;
			} else {
				return 0;
			}
		}
		
		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			theSourceDelegate.RangeSelected (indexPath.Row);
			return indexPath;
		}
		
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			tableView.DeselectRow (indexPath, true);
		}
	}
}
