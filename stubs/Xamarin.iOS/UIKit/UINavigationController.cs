// Stand-in for iOS: UIKit's navigation controller, a real stack of controllers whose top view fills its view, with its bar.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UINavigationController", true)]
	public class UINavigationController : UIViewController
	{
		const float BarTop = 20;
		const float BarHeight = 44;

		readonly List<UIViewController> stack = new List<UIViewController>();
		UINavigationBar navigationBar;
		bool navigationBarHidden;

		#region Constructors

		public UINavigationController()
		{
		}

		public UINavigationController(UIViewController rootViewController)
		{
			PushViewController(rootViewController, false);
		}

		#endregion

		#region Stack

		public virtual UIViewController[] ViewControllers
		{
			get { return stack.ToArray(); }
			set { SetViewControllers(value, false); }
		}

		public virtual UIViewController TopViewController
		{
			get { return stack.Count == 0 ? null : stack[stack.Count - 1]; }
		}

		public virtual void PushViewController(UIViewController viewController, bool animated)
		{
			// A null controller, or one already on the stack, is ignored here, while UIKit throws
			// when a controller is pushed a second time.
			if (viewController == null || stack.Contains(viewController))
			{
				return;
			}
			UIViewController old = TopViewController;
			AddChildViewController(viewController);
			stack.Add(viewController);
			ShowTop(old, animated);
			viewController.DidMoveToParentViewController(this);
		}

		public virtual UIViewController PopViewController(bool animated)
		{
			if (stack.Count < 2)
			{
				return null;
			}
			UIViewController popped = TopViewController;
			popped.WillMoveToParentViewController(null);
			stack.RemoveAt(stack.Count - 1);
			ShowTop(popped, animated);
			popped.RemoveFromParentViewController();
			return popped;
		}

		public virtual UIViewController[] PopToViewController(UIViewController viewController, bool animated)
		{
			int index = stack.IndexOf(viewController);
			if (index < 0)
			{
				return null;
			}
			return PopTo(index, animated);
		}

		UIViewController[] PopTo(int index, bool animated)
		{
			UIViewController old = TopViewController;
			List<UIViewController> popped = stack.GetRange(index + 1, stack.Count - index - 1);
			foreach (UIViewController controller in popped)
			{
				controller.WillMoveToParentViewController(null);
			}
			stack.RemoveRange(index + 1, popped.Count);
			ShowTop(old, animated);
			foreach (UIViewController controller in popped)
			{
				controller.RemoveFromParentViewController();
			}
			return popped.ToArray();
		}

		public virtual void SetViewControllers(UIViewController[] controllers, bool animated)
		{
			UIViewController old = TopViewController;
			List<UIViewController> next = new List<UIViewController>(controllers ?? new UIViewController[0]);
			List<UIViewController> removed = stack.FindAll(c => !next.Contains(c));
			foreach (UIViewController controller in removed)
			{
				controller.WillMoveToParentViewController(null);
			}
			stack.Clear();
			foreach (UIViewController controller in next)
			{
				if (!ReferenceEquals(controller.ParentViewController, this))
				{
					AddChildViewController(controller);
				}
				stack.Add(controller);
			}
			// As on iOS, the children are the new stack at once: the new top loads its view without the old ones beside it.
			foreach (UIViewController controller in removed)
			{
				controller.RemoveFromParentViewController();
			}
			ShowTop(old, animated);
			foreach (UIViewController controller in next)
			{
				controller.DidMoveToParentViewController(this);
			}
		}

		/// <summary>Puts the top controller's view in place of the old top's, when this controller's view is loaded.</summary>
		void ShowTop(UIViewController old, bool animated)
		{
			if (!IsViewLoaded)
			{
				return;
			}
			UIViewController top = TopViewController;
			if (ReferenceEquals(top, old) && (top == null || ReferenceEquals(top.View.Superview, View)))
			{
				return;
			}
			WithAnimated(animated, () =>
			{
				if (top != null)
				{
					UIView topView = top.View;
					topView.Frame = ContentFrame();
					View.InsertSubviewBelow(topView, NavigationBar);
				}
				if (old != null && old.IsViewLoaded && ReferenceEquals(old.View.Superview, View) && !ReferenceEquals(old, top))
				{
					old.View.RemoveFromSuperview();
				}
			});
			// A controller pushed from the appear calls of the one being shown (e.g. a scanner pushed from its
			// ViewWillAppear) has taken the top meanwhile: as on iOS, only the new top's view stays.
			if (top != null && !ReferenceEquals(TopViewController, top) && top.IsViewLoaded && ReferenceEquals(top.View.Superview, View))
			{
				top.View.RemoveFromSuperview();
			}
		}

		CGRect ContentFrame()
		{
			CGRect bounds = View.Bounds;
			return new CGRect(0, 0, bounds.Width, bounds.Height);
		}

		#endregion

		#region View and bar

		public override void LoadView()
		{
			base.LoadView();
			if (!IsViewLoaded)
			{
				View = new UIView(UIScreen.MainScreen.Bounds);
			}
			View.AddSubview(NavigationBar);
			UIViewController top = TopViewController;
			if (top != null)
			{
				top.View.Frame = ContentFrame();
				View.InsertSubviewBelow(top.View, NavigationBar);
			}
		}

		public virtual UINavigationBar NavigationBar
		{
			get
			{
				if (navigationBar == null)
				{
					// The bar's frame is fixed here at 20 points down, 44 high and the screen's
					// width, while UIKit lays the bar out itself.
					navigationBar = new UINavigationBar(new CGRect(0, BarTop, UIScreen.MainScreen.Bounds.Width, BarHeight));
				}
				return navigationBar;
			}
		}

		public virtual bool NavigationBarHidden
		{
			get { return navigationBarHidden; }
			set { SetNavigationBarHidden(value, false); }
		}

		public virtual void SetNavigationBarHidden(bool hidden, bool animated)
		{
			// The animated flag is ignored here, so the bar always hides or shows at once.
			navigationBarHidden = hidden;
			NavigationBar.Hidden = hidden;
		}

		#endregion
	}

	[Register("UINavigationBar", true)]
	public class UINavigationBar : UIView
	{
		readonly Dictionary<UIBarMetrics, UIImage> backgroundImages = new Dictionary<UIBarMetrics, UIImage>();

		public UINavigationBar(CGRect frame) : base(frame)
		{
		}

		public UINavigationBar(IntPtr handle) : base(handle)
		{
		}

		public virtual UIStringAttributes TitleTextAttributes { get; set; }

		public virtual bool Translucent { get; set; }

		public virtual UIColor BarTintColor { get; set; }

		public virtual void SetBackgroundImage(UIImage backgroundImage, UIBarMetrics barMetrics)
		{
			backgroundImages[barMetrics] = backgroundImage;
		}
	}

	[Register("UINavigationItem", true)]
	public class UINavigationItem : NSObject
	{
		UIBarButtonItem[] leftItems = new UIBarButtonItem[0];
		UIBarButtonItem[] rightItems = new UIBarButtonItem[0];

		public UINavigationItem(string title)
		{
			Title = title;
		}

		public virtual string Title { get; set; }

		public virtual UIView TitleView { get; set; }

		public virtual bool HidesBackButton { get; set; }

		public virtual UIBarButtonItem LeftBarButtonItem
		{
			get { return leftItems.Length == 0 ? null : leftItems[0]; }
			set { leftItems = value == null ? new UIBarButtonItem[0] : new UIBarButtonItem[] { value }; }
		}

		public virtual UIBarButtonItem RightBarButtonItem
		{
			get { return rightItems.Length == 0 ? null : rightItems[0]; }
			set { rightItems = value == null ? new UIBarButtonItem[0] : new UIBarButtonItem[] { value }; }
		}

		public virtual UIBarButtonItem[] LeftBarButtonItems
		{
			get { return leftItems; }
			set { leftItems = value ?? new UIBarButtonItem[0]; }
		}

		public virtual UIBarButtonItem[] RightBarButtonItems
		{
			get { return rightItems; }
			set { rightItems = value ?? new UIBarButtonItem[0]; }
		}

		public virtual void SetRightBarButtonItem(UIBarButtonItem item, bool animated)
		{
			RightBarButtonItem = item;
		}

		public virtual void SetLeftBarButtonItems(UIBarButtonItem[] items, bool animated)
		{
			LeftBarButtonItems = items;
		}

		public virtual void SetRightBarButtonItems(UIBarButtonItem[] items, bool animated)
		{
			RightBarButtonItems = items;
		}
	}

	[Register("UIBarItem", true)]
	public class UIBarItem : NSObject
	{
		public UIBarItem()
		{
		}

		/// <summary>
		/// Enabled starts false here, and a UITabBarItem keeps that, while in UIKit bar items start
		/// enabled.
		/// </summary>
		public virtual bool Enabled { get; set; }
	}

	[Register("UIBarButtonItem", true)]
	public class UIBarButtonItem : UIBarItem
	{
		#region Constructors

		public UIBarButtonItem()
		{
			Enabled = true;
		}

		public UIBarButtonItem(UIBarButtonSystemItem systemItem) : this()
		{
			SystemItem = systemItem;
		}

		public UIBarButtonItem(UIView customView) : this()
		{
			CustomView = customView;
		}

		#endregion

		public UIBarButtonSystemItem SystemItem { get; private set; }

		public virtual UIView CustomView { get; set; }

		public virtual nfloat Width { get; set; }
	}

	[Register("UITabBarItem", true)]
	public class UITabBarItem : UIBarItem
	{
	}
}
