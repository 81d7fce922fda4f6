// Stand-in for iOS: UIKit's view controller: lazy view loading (from its nib when it has a nib name), the appear and
// disappear calls, child controllers and modal presentation.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UIViewController", true)]
	public class UIViewController : UIResponder
	{
		enum AppearState
		{
			Disappeared,
			Appearing,
			Appeared,
			Disappearing
		}

		static bool transitionAnimated;

		readonly List<UIViewController> children = new List<UIViewController>();
		UIView view;
		AppearState appearState;
		UINavigationItem navigationItem;
		string title;

		/// <summary>The view that this controller's presentation took off the window, put back on dismissal.</summary>
		UIView coveredView;

		#region Constructors

		public UIViewController()
		{
		}

		public UIViewController(string nibName, NSBundle bundle)
		{
			NibName = nibName;
			NibBundle = bundle ?? NSBundle.MainBundle;
		}

		#endregion

		#region View

		public string NibName { get; private set; }

		public NSBundle NibBundle { get; private set; }

		public virtual UIView View
		{
			get
			{
				if (view == null)
				{
					LoadView();
					if (view == null)
					{
						View = new UIView(UIScreen.MainScreen.Bounds);
					}
					ViewDidLoad();
				}
				return view;
			}
			set
			{
				if (view != null && ReferenceEquals(view.viewController, this))
				{
					view.viewController = null;
				}
				view = value;
				if (value != null)
				{
					value.viewController = this;
				}
			}
		}

		public virtual bool IsViewLoaded
		{
			get { return view != null; }
		}

		public virtual void LoadView()
		{
			NSBundle bundle = NibBundle ?? NSBundle.MainBundle;
			string nibName = NibName;
			if (nibName == null)
			{
				// As iOS does without a nib name: the nib named after the class, without "Controller" first.
				string className = GetType().Name;
				string shortName = className.EndsWith("Controller") ? className.Substring(0, className.Length - "Controller".Length) : null;
				if (shortName != null && bundle.PathForResource(shortName, "xib") != null)
				{
					nibName = shortName;
				}
				else if (bundle.PathForResource(className, "xib") != null)
				{
					nibName = className;
				}
			}
			if (nibName != null)
			{
				bundle.LoadNib(nibName, this, null);
			}
		}

		public virtual void ViewDidLoad()
		{
		}

		public virtual void ViewWillAppear(bool animated)
		{
		}

		public virtual void ViewDidAppear(bool animated)
		{
		}

		public virtual void ViewWillDisappear(bool animated)
		{
		}

		public virtual void ViewDidDisappear(bool animated)
		{
		}

		public virtual void ViewWillLayoutSubviews()
		{
		}

		public virtual void ViewDidLayoutSubviews()
		{
		}

		public virtual void ViewDidUnload()
		{
		}

		public virtual void DidReceiveMemoryWarning()
		{
		}

		#endregion

		#region Appear and disappear calls

		/// <summary>Calls the appear pair's first (will) or second (did) half on controllers whose views go on screen.</summary>
		internal static void SendAppear(List<UIViewController> controllers, bool will)
		{
			foreach (UIViewController controller in controllers)
			{
				if (will && (controller.appearState == AppearState.Disappeared || controller.appearState == AppearState.Disappearing))
				{
					controller.appearState = AppearState.Appearing;
					controller.ViewWillAppear(transitionAnimated);
				}
				else if (!will && controller.appearState == AppearState.Appearing)
				{
					controller.appearState = AppearState.Appeared;
					if (controller.view != null)
					{
						controller.view.SetNeedsLayout();
						controller.view.LayoutIfNeeded();
					}
					controller.ViewDidAppear(transitionAnimated);
				}
			}
		}

		/// <summary>Calls the disappear pair's first (will) or second (did) half on controllers whose views leave the screen.</summary>
		internal static void SendDisappear(List<UIViewController> controllers, bool will)
		{
			foreach (UIViewController controller in controllers)
			{
				if (will && (controller.appearState == AppearState.Appeared || controller.appearState == AppearState.Appearing))
				{
					controller.appearState = AppearState.Disappearing;
					controller.ViewWillDisappear(transitionAnimated);
				}
				else if (!will && controller.appearState == AppearState.Disappearing)
				{
					controller.appearState = AppearState.Disappeared;
					controller.ViewDidDisappear(transitionAnimated);
				}
			}
		}

		/// <summary>Runs a view change with the animated flag its appear calls report.</summary>
		internal static void WithAnimated(bool animated, Action change)
		{
			bool saved = transitionAnimated;
			transitionAnimated = animated;
			try
			{
				change();
			}
			finally
			{
				transitionAnimated = saved;
			}
		}

		#endregion

		#region Title and navigation

		public virtual string Title
		{
			get { return title; }
			set
			{
				title = value;
				NavigationItem.Title = value;
			}
		}

		public virtual UINavigationItem NavigationItem
		{
			get
			{
				if (navigationItem == null)
				{
					navigationItem = new UINavigationItem(title);
				}
				return navigationItem;
			}
		}

		public virtual UINavigationController NavigationController
		{
			get
			{
				for (UIViewController parent = ParentViewController; parent != null; parent = parent.ParentViewController)
				{
					UINavigationController navigation = parent as UINavigationController;
					if (navigation != null)
					{
						return navigation;
					}
				}
				return null;
			}
		}

		#endregion

		#region Layout options

		/// <summary>
		/// Defaults to None in this stub, while UIKit defaults to All.
		/// </summary>
		public virtual UIRectEdge EdgesForExtendedLayout { get; set; }

		public virtual CGSize PreferredContentSize { get; set; }

		/// <summary>
		/// Always Portrait in this stub, while UIKit reports the interface's current orientation.
		/// </summary>
		public virtual UIInterfaceOrientation InterfaceOrientation
		{
			get { return UIInterfaceOrientation.Portrait; }
		}

		public virtual bool ShouldAutorotate()
		{
			return true;
		}

		public virtual bool ShouldAutorotateToInterfaceOrientation(UIInterfaceOrientation toInterfaceOrientation)
		{
			return toInterfaceOrientation == UIInterfaceOrientation.Portrait;
		}

		/// <summary>
		/// Always portrait only in this stub, while UIKit's default allows all orientations but
		/// upside down on iPhone and all of them on iPad.
		/// </summary>
		public virtual UIInterfaceOrientationMask GetSupportedInterfaceOrientations()
		{
			return UIInterfaceOrientationMask.Portrait;
		}

		public virtual void WillAnimateRotation(UIInterfaceOrientation toInterfaceOrientation, double duration)
		{
		}

		public virtual void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
		{
		}

		#endregion

		#region Child view controllers

		public virtual UIViewController ParentViewController { get; private set; }

		public virtual UIViewController[] ChildViewControllers
		{
			get { return children.ToArray(); }
		}

		public virtual void AddChildViewController(UIViewController childController)
		{
			if (childController == null || ReferenceEquals(childController.ParentViewController, this))
			{
				return;
			}
			if (childController.ParentViewController != null)
			{
				childController.RemoveFromParentViewController();
			}
			childController.WillMoveToParentViewController(this);
			children.Add(childController);
			childController.ParentViewController = this;
		}

		public virtual void RemoveFromParentViewController()
		{
			UIViewController parent = ParentViewController;
			if (parent == null)
			{
				return;
			}
			parent.children.Remove(this);
			ParentViewController = null;
			DidMoveToParentViewController(null);
		}

		public virtual void WillMoveToParentViewController(UIViewController parent)
		{
		}

		public virtual void DidMoveToParentViewController(UIViewController parent)
		{
		}

		#endregion

		#region Presentation

		public virtual UIViewController PresentedViewController { get; private set; }

		public virtual UIViewController PresentingViewController { get; private set; }

		public virtual UIModalPresentationStyle ModalPresentationStyle { get; set; }

		/// <summary>
		/// The presented view always fills the window whatever ModalPresentationStyle is, and the
		/// completion handler runs before this method returns, while UIKit runs it once the
		/// presentation has finished and gives form and page sheets a smaller frame on large
		/// screens.
		/// </summary>
		public virtual void PresentViewController(UIViewController viewControllerToPresent, bool animated, Action completionHandler)
		{
			if (PresentedViewController != null)
			{
				Console.Error.WriteLine(String.Format("Warning: attempt to present {0} on {1} which is already presenting {2}", viewControllerToPresent, this, PresentedViewController));
				return;
			}
			PresentedViewController = viewControllerToPresent;
			viewControllerToPresent.PresentingViewController = this;
			UIViewController context = this;
			while (context.ParentViewController != null)
			{
				context = context.ParentViewController;
			}
			UIWindow window = context.view == null ? null : context.view.Superview as UIWindow;
			if (window != null)
			{
				WithAnimated(animated, () =>
				{
					UIView presented = viewControllerToPresent.View;
					presented.Frame = window.Bounds;
					viewControllerToPresent.coveredView = context.view;
					window.AddSubview(presented);
					context.view.RemoveFromSuperview();
				});
			}
			if (completionHandler != null)
			{
				completionHandler();
			}
		}

		/// <summary>
		/// The completion handler runs before this method returns in this stub, while UIKit runs it
		/// after the dismissal has finished.
		/// </summary>
		public virtual void DismissViewController(bool animated, Action completionHandler)
		{
			UIViewController presented = PresentedViewController;
			if (presented == null)
			{
				if (PresentingViewController != null)
				{
					PresentingViewController.DismissViewController(animated, completionHandler);
				}
				else if (completionHandler != null)
				{
					completionHandler();
				}
				return;
			}
			if (presented.PresentedViewController != null)
			{
				presented.DismissViewController(false, null);
			}
			WithAnimated(animated, () =>
			{
				UIView presentedView = presented.view;
				UIView covered = presented.coveredView;
				presented.coveredView = null;
				if (presentedView != null && presentedView.Superview != null)
				{
					UIView window = presentedView.Superview;
					if (covered != null && covered.Superview == null)
					{
						window.InsertSubviewBelow(covered, presentedView);
					}
					presentedView.RemoveFromSuperview();
				}
			});
			PresentedViewController = null;
			presented.PresentingViewController = null;
			if (completionHandler != null)
			{
				completionHandler();
			}
		}

		#endregion
	}

	public enum UIModalPresentationStyle : long
	{
		FullScreen = 0,
		PageSheet,
		FormSheet
	}
}
