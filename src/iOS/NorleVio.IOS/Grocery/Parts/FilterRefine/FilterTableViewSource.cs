using System;
using NorleVio.Grocery.VOs.App;

using NorleVio.IOS.Core.Logging;
using Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
using UIKit;

namespace Grocery.iOS
{
	/// <summary>
	/// Filter Cell Source. This component is to render and interact with the 
	/// Filter component in Mobile App
	/// </summary>
	public class FilterTableViewSource : UITableViewSource
	{
		#region Fields

		/// <summary>
		/// Row height in points for applicable filters.
		/// </summary>
		private const float AvailableHeight = 44;

		private const string FilterCellId = "FilterCellId";

		private readonly IFilterTableViewSource sourceDelegate;

		#endregion

		/// <summary>
		/// Initializes a new instance of the Filter Cell Source
		/// </summary>
		/// <param name="sourceDelegate">UIViewController as Source Delegate</param>
		public FilterTableViewSource(IFilterTableViewSource sourceDelegate)
		{
			this.sourceDelegate = sourceDelegate;
		}

		#region UITableViewSource Delegate

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			// Always three rows, so the delegate must answer for indexes 0 to 2.
			return 3;
		}

		// Dequeue returns null when no reusable cell exists yet,
		// in which case the cell is loaded from its nib.
		public override UITableViewCell GetCell(UITableView tableView,NSIndexPath indexPath)
		{
			FilterOptionCell cell = tableView.DequeueReusableCell(FilterCellId) as FilterOptionCell;

			if (cell == null)
			{
				cell = UIViewExtensions.LoadViewFromNib("FilterOptionCell", tableView) as FilterOptionCell;
				// Rows for filters that are not applicable get zero height; clipping keeps their
				// content from drawing over neighbouring rows.
				cell.ClipsToBounds = true;
			}

			cell.SetAccessibilityId("title");
			cell.UpdateCell(indexPath.Row);
			return cell;
		}

		/// <summary>
		/// Toggles the filter of the row that is about to be selected
		/// </summary>
		/// <param name="tableView">Table View</param>
		/// <param name="indexPath">Index of the Cell to be selected</param>
		/// <returns>Index Path</returns>
		public override NSIndexPath WillSelectRow(UITableView tableView,NSIndexPath indexPath)
		{
			// Toggled before the selection happens; returning the same path lets the selection go
			// ahead.
			sourceDelegate.ToggleIndex(indexPath.Row);

			return indexPath;
        }

		/// <summary>
		/// When using the Refine options we don't want a variable height for the cells
		/// we want to keep the page as compact as possible. A Cell whose filter is
		/// applicable gets the AvailableHeight, any other Cell gets a height of zero.
		/// </summary>
		/// <param name="tableView">UITable View</param>
		/// <param name="indexPath">Index Path of the Cell</param>
		/// <returns>Height of the Cell</returns>
		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			FilterAvailability availability = this.sourceDelegate.FilterAvailabilityForIndex(indexPath.Row);

			if (availability.Applicable)
			{
				return AvailableHeight;
			}
			else
			{
				return 0;
			}
		}

		#endregion	
		
		/// <summary>
		/// Filter Table View Source Delegate contract definition
		/// The ViewController uses this to interact with the Table 
		/// View Source. Requesting state and issuing instructions
		/// to change
		/// </summary>
		public interface IFilterTableViewSource
		{
			/// <summary>
			/// Return the Cell State (Selected / Unselected)
			/// </summary>
			/// <param name="index">Index to request State for</param>
			/// <returns>Boolean True for State Selected else False</returns>
			bool FilterSelectedForIndex(int index);

			/// <summary>
			/// Returns the Availability for the given Index
			/// </summary>
			/// <param name="index">Index for the Cell</param>
			/// <returns>Availability of the Filter</returns>
			FilterAvailability FilterAvailabilityForIndex(int index);

			/// <summary>
			/// Method called when Cell has been Toggled - an indication
			/// to run forward with refining the requests
			/// </summary>
			/// <param name="index">Index for the cell</param>
			void ToggleIndex(int index);

			string TitleForIndex(int index);
		}
	}		
}
