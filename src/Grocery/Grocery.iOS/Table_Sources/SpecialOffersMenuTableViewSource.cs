using System;
using UIKit;
using Foundation;
using NorleVio.Grocery.Entity.Tation;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.Entity.Strategic;

using Galtatia.iOS.UI;
using NorleVio.Core.Common;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
/// <summary>
/// Special offers menu table view source.
/// </summary>
public class SpecialOffersMenuTableViewSource :  UITableViewSource
{		
	/// <summary>
	/// The delegate supplies the row count, the menu entity for each row and the selection
	/// callback, so this source keeps no list of its own.
	/// </summary>
	private ISpecialOffersTableView tableViewDelegate;
	private MenuCellHeader headerView;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Grocery.iOS.SpecialOffersMenuTableViewSource"/> class.
	/// </summary>
	/// <param name='theDelegate'>
	/// The delegate.
	/// </param>		
	public SpecialOffersMenuTableViewSource (ISpecialOffersTableView theDelegate) : base()
	{
		tableViewDelegate = theDelegate;
	}	
	
	
	/// <summary>
	/// The header is removed from its superview before it is disposed, and only when disposing is
	/// true, because managed objects must not be touched from the finalizer.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (headerView != null)
			{
				headerView.RemoveFromSuperview();
				headerView.Dispose();
				headerView = null;
			}	
		}
		
		base.Dispose(disposing);
	}
	
	/// <summary>
	/// Numbers the of sections.
	/// </summary>
	/// <returns>
	/// The of sections.
	/// </returns>
	/// <param name='tableView'>
	/// Table view.
	/// </param>
	public override nint NumberOfSections (UITableView tableView)
	{
		return 1; 
	}
	
	/// <summary>
	/// Rowses the in section.
	/// </summary>
	/// <returns>
	/// The in section.
	/// </returns>
	/// <param name='tableview'>
	/// Tableview.
	/// </param>
	/// <param name='section'>
	/// Section.
	/// </param>
	public override nint RowsInSection (UITableView tableview, nint section)
	{
		// The count is read again on every reload and must match the indexes GetCell later passes
		// to SpecialOfferMenuWithIndex.
		return tableViewDelegate.SpecialOfferMenuCount(); 
	}
	
	/// <summary>
	/// Gets the cell.
	/// </summary>
	/// <returns>
	/// The cell.
	/// </returns>
	/// <param name='tableView'>
	/// Table view.
	/// </param>
	/// <param name='indexPath'>
	/// Index path.
	/// </param>
	public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
	{
		SpecialOffersListCell cell = tableView.DequeueReusableCell("SpecialOffersListCell") as SpecialOffersListCell;
		// InitialiseCell runs only for cells newly loaded from the nib; reused cells skip it and
		// only get UpdateCell for their new row.
		if (cell == null)
		{
			cell = tableView.LoadViewFromNib("SpecialOffersListCell") as SpecialOffersListCell;
			cell.InitialiseCell();
		}
	
		ListSpecialOffersMenuEntity offerMenu = tableViewDelegate.SpecialOfferMenuWithIndex(indexPath.Row);
		
	    cell.UpdateCell(offerMenu.Name, "Images/Icons/icon_offers.png");
			
		
		return cell;
	}
		
	/// <summary>
	/// Gets the height for row.
	/// </summary>
	/// <returns>
	/// The height for row.
	/// </returns>
	/// <param name='tableView'>
	/// Table view.
	/// </param>
	/// <param name='indexPath'>
	/// Index path.
	/// </param>
	public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
	{
		return SpecialOffersListCell.CellHeight;
	}
	
	/// <summary>
	/// Rows the selected.
	/// </summary>
	/// <param name='tableView'>
	/// Table view.
	/// </param>
	/// <param name='indexPath'>
	/// Index path.
	/// </param>		
	public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
	{
		// Selection is reported before the row highlights; returning the same indexPath lets UIKit
		// go on with the selection.
		tableViewDelegate.SpecialOfferMenuSelectedWithIndex(indexPath.Row);		
		return indexPath;
	}
	
	public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
	{
		// On iPhone the tapped row is deselected at once; on iPad it stays highlighted.
		if (!iOSUtils.IsiPad)
		{
			tableView.DeselectRow(indexPath, true);
		}		
	}

}
}
