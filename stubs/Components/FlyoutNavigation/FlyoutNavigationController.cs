// Stand-in for the FlyoutNavigation component: only a `using` names it, so this one type makes the namespace exist.
using System;
using UIKit;

namespace FlyoutNavigation
{
	public class FlyoutNavigationController : UIViewController
	{
	}
}
