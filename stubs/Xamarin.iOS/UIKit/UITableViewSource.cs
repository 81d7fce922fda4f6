// Stand-in for iOS: UIKit's table source (data source and delegate in one), asked by UITableView when it loads.
using System;
using Foundation;

namespace UIKit
{
	[Register("UITableViewSource", true)]
	[Model]
	public class UITableViewSource : UIScrollViewDelegate
	{
		public UITableViewSource()
		{
		}

		#region Data

		public virtual nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}

		/// <summary>
		/// Here a source that does not override this gets no rows. In Xamarin.iOS, RowsInSection
		/// and GetCell are abstract and must be overridden.
		/// </summary>
		public virtual nint RowsInSection(UITableView tableview, nint section)
		{
			return 0;
		}

		public virtual UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			return null;
		}

		#endregion

		#region Layout

		public virtual nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return tableView.RowHeight;
		}

		public virtual nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			return tableView.SectionHeaderHeight;
		}

		public virtual UIView GetViewForHeader(UITableView tableView, nint section)
		{
			return null;
		}

		public virtual void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
		{
		}

		#endregion

		#region Selection and editing

		public virtual NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
		{
			return indexPath;
		}

		public virtual void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
		}

		public virtual void RowDeselected(UITableView tableView, NSIndexPath indexPath)
		{
		}

		public virtual UITableViewCellEditingStyle EditingStyleForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return UITableViewCellEditingStyle.Delete;
		}

		#endregion
	}
}
