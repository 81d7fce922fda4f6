/*
 * A modal view controller loaded from its own nib that only sets the title "Modal Test" once the
 * view has loaded.
 */
using MonoTouch.Dialog;
using Foundation;
using UIKit;

using NorleVio.Core.Common.CoreContext;
using NorleVio.IOS.Core.Presentations;
using Grocery.Common;
using CoreGraphics;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register("GroceryModalTestViewController")]
	public class GroceryModalTestViewController : GaltatiaModalViewController
	{
		
		/// <summary>
		/// The nib name goes to the base with a null bundle.
		/// </summary>
		public GroceryModalTestViewController () : base ("GroceryModalTestViewController", null)
		{
		}
		
		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			Title = "Modal Test";
        }
		private void ReleaseDesignerOutlets()
		{
		}
	}
}
