/*
 * A small cell that shows the app's CFBundleVersion from the main bundle, prefixed with "v", in
 * 8-point dark grey on a clear background; selection is turned off in the constructor.
 */
using System;
using Foundation;
using UIKit;

namespace Galtatia.iOS.UI
{
	[Register ("VersionCell")]
	public class VersionCell : UITableViewCell
	{
		public static int CellHeight = 20;
		
		public VersionCell (nint handle) : base (handle)
		{
			SelectionStyle = UITableViewCellSelectionStyle.None;
		}
		
		/// <summary>
		/// Inits the cell.
		/// </summary>
		public void InitCell()
		{
			this.BackgroundColor = UIColor.Clear;
			versionText.Font = UIFontExtensions.HelveticaFont(8);
			versionText.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			// A bundle version of 1.2 shows as "v1.2". If the key is absent, concatenating null
			// leaves just "v".
			versionText.Text = "v"+ NSBundle.MainBundle.InfoDictionary.ObjectForKey(new NSString("CFBundleVersion"));
		}

		[Outlet]
		UILabel versionText { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			if (versionText != null) {
				versionText.Dispose ();
				versionText = null;
			}
		}
	}
}
