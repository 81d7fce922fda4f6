/*
 * Binds a header bar loaded from an interface file: a search button with a label, plus a scan
 * button behind a separator bar. It wires these to handlers supplied by the caller. The
 * one-argument Initialise only styles the label and hooks up search. The two-argument form also
 * hides scan and separator when no camera is present and sizes the search button to fit.
 * ResizeSubView narrows the controls from a 160-point base and slides scan and separator left by
 * the same amount.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using NorleVio.IOS.Core;
using Grocery.Resources;


namespace Grocery.iOS
{
	/// <summary>
	/// Exposes the class to Objective-C under this name so the interface file can create it and
	/// fill its outlets.
	/// </summary>
	[Register("SearchHeaderBarView")]
	public class SearchHeaderBarView : UIView
	{
		[Outlet]
		UIButton scanButton { get; set; }

		[Outlet]
		UIButton searchButton { get; set; }

		[Outlet]
		UIImageView searchHeaderBarBG { get; set; }

		[Outlet]
		UILabel searchLabel { get; set; }

		[Outlet]
		UIImageView separatorBar { get; set; }

		/// <summary>
		/// Used by the runtime when the view is created from the interface file.
		/// </summary>
		public SearchHeaderBarView (IntPtr handle) : base (handle)
		{
		}

        public void Initialise(EventHandler searchButtonPressed)
		{
            searchLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
			searchLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
            searchLabel.Text = GroceryResources.AVOCADO_HEADER_SEARCH_LABEL;

            searchButton.TouchUpInside += searchButtonPressed;
		}

        public void Initialise(EventHandler searchButtonPressed, EventHandler scanButtonPressed)
		{
            // Label styling and search wiring run first, then the scan-specific layout follows.
            Initialise(searchButtonPressed);

			if(!DeviceUtility.IsCameraAvailable())
			{
				scanButton.Hidden = true;
				separatorBar.Hidden = true;

				// Without a camera, the search button takes the full 160-point width left free by
				// the hidden scan button.
				searchButton.Frame = new CoreGraphics.CGRect(searchButton.Frame.X, searchButton.Frame.Y, 160, searchButton.Frame.Height);
			}
			else
			{
				scanButton.Hidden = false;
				separatorBar.Hidden = false;

				// With a camera, the search button is 120 points wide, leaving room for the
				// separator and scan button beside it.
				searchButton.Frame = new CoreGraphics.CGRect(searchButton.Frame.X, searchButton.Frame.Y, 120, searchButton.Frame.Height);
			}

			// Attached even when the scan button is hidden.
			scanButton.TouchUpInside += scanButtonPressed;

			AddAccessibilityIDs();
		}

		public void ResizeSubView(nfloat reducedWidth)
		{
			// Widths come from a 160-point base, so a reducedWidth of 20 gives 140 points. This
			// replaces the search-button width set in Initialise.
			searchHeaderBarBG.Frame = new CoreGraphics.CGRect(searchHeaderBarBG.Frame.X, searchHeaderBarBG.Frame.Y, 160 - reducedWidth, searchHeaderBarBG.Frame.Height);
			searchButton.Frame = new CoreGraphics.CGRect(searchButton.Frame.X, searchButton.Frame.Y, 160 - reducedWidth, searchButton.Frame.Height);
			searchLabel.Frame = new CoreGraphics.CGRect(searchLabel.Frame.X, searchLabel.Frame.Y, 160 - reducedWidth, searchLabel.Frame.Height);

			// Separator and scan button keep their 5-point gap while moving left by reducedWidth,
			// e.g. 20 puts them at x 101 and 106.
			separatorBar.Frame = new CoreGraphics.CGRect(121 - reducedWidth, separatorBar.Frame.Y, separatorBar.Frame.Width, separatorBar.Frame.Height);
			scanButton.Frame = new CoreGraphics.CGRect((126) - reducedWidth, scanButton.Frame.Y, scanButton.Frame.Width, scanButton.Frame.Height);
		}

        void AddAccessibilityIDs()
        {
            searchButton.SetAccessibilityId("SearcEditText");
            scanButton.SetAccessibilityId("scan_btn");
        }

		void ReleaseDesignerOutlets()
		{
			// Each outlet is disposed only if set and then nulled, so a second call does nothing
			// more.
			if (searchHeaderBarBG != null)
			{
				searchHeaderBarBG.Dispose();
				searchHeaderBarBG = null;
			}

			if (scanButton != null)
			{
				scanButton.Dispose();
				scanButton = null;
			}

			if (searchButton != null)
			{
				searchButton.Dispose();
				searchButton = null;
			}

			if (searchLabel != null)
			{
				searchLabel.Dispose();
				searchLabel = null;
			}

			if (separatorBar != null)
			{
				separatorBar.Dispose();
				separatorBar = null;
			}
		}
	}
}
