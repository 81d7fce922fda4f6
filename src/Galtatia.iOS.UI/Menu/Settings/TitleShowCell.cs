/*
 * A registration cell with one button that shows the user's chosen title.
 * InitialiseCellWithDelegate stores the delegate and wires the button. UpdateCell sets the button
 * text. A tap asks ITitleDelegate to show the title list.
 */
using System;
using UIKit;
using Foundation;
using Galtatia.Common;

namespace Galtatia.iOS.UI
{
	public partial class TitleShowCell : UITableViewCell
	{
		public static readonly UINib Nib = UINib.FromName ("TitleShowCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("TitleShowCell");
		public const int CellHeight = 53;
		ITitleDelegate titleDelegate;

		public TitleShowCell (IntPtr handle) : base (handle)
		{

		}

		public void InitialiseCellWithDelegate(ITitleDelegate cellDelegate)
		{
			titleDelegate = cellDelegate;
			// Adding the handler with += means each call adds another handler, so this should run
			// only once per cell.
			titleButton.TouchUpInside += ShowTitleListView;
			titleButton.SetTitleColor (UIColorExtensions.GaltatiaBlue(), UIControlState.Normal);
			titleButton.Font = UIFontExtensions.HelveticaNeueFont(16f);
			titleButton.SetAccessibilityId ("userprefix");

			BackgroundColor = UIColor.Clear;
		}

		public void UpdateCell(string cellTitle)
		{
			titleButton.SetTitle(cellTitle, UIControlState.Normal);

		}

		void ShowTitleListView(object sender, EventArgs e)
		{
			titleDelegate.ShowTitleList();
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews ();
			// The content view is set to 320 wide at the origin after base layout, the same as in
			// TermsAndConditionCell.
			ContentView.Frame = new CoreGraphics.CGRect(0, 0, 320, Frame.Height);
		}
	}
}
