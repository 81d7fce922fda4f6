/*
 * A UIScrollView subclass whose constructor takes a day count but stores nothing.
 */
using CoreGraphics;
using UIKit;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
	public class CalendarScrollView : UIScrollView
	{
		public CalendarScrollView (int totalDays)
		{
		}
	}
}
