// Stand-in for iOS: UIKit's view, keeping its tree, geometry and state; no drawing. Adding a view to a shown window,
// or taking it off, brings the appear or disappear calls of the view controllers whose views move with it.
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UIView", true)]
	public class UIView : UIResponder
	{
		readonly List<UIView> subviews = new List<UIView>();
		readonly List<UIGestureRecognizer> gestureRecognizers = new List<UIGestureRecognizer>();
		UIView superview;
		CGRect frame;
		CGPoint boundsOrigin;
		CALayer layer;
		CGAffineTransform transform = CGAffineTransform.MakeIdentity();
		bool needsLayout;
		bool layoutPosted;

		/// <summary>The view controller whose View this is, if any.</summary>
		internal UIViewController viewController;

		#region Constructors

		public UIView()
		{
			Initialize();
		}

		public UIView(CGRect frame)
		{
			Initialize();
			this.frame = frame;
		}

		public UIView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		void Initialize()
		{
			Alpha = 1;
			UserInteractionEnabled = true;
			AutosizesSubviews = true;
			Opaque = true;
		}

		#endregion

		#region Geometry

		public virtual CGRect Frame
		{
			get { return frame; }
			set
			{
				bool resized = value.Size != frame.Size;
				frame = value;
				if (layer != null)
				{
					layer.Frame = value;
				}
				if (resized)
				{
					SetNeedsLayout();
				}
			}
		}

		public virtual CGRect Bounds
		{
			get { return new CGRect(boundsOrigin, frame.Size); }
			set
			{
				boundsOrigin = value.Location;
				CGPoint center = Center;
				Frame = new CGRect(center.X - value.Width / 2, center.Y - value.Height / 2, value.Width, value.Height);
			}
		}

		public virtual CGPoint Center
		{
			get { return new CGPoint(frame.X + frame.Width / 2, frame.Y + frame.Height / 2); }
			set { Frame = new CGRect(value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height); }
		}

		/// <summary>The bounds' origin alone (a scroll view's content offset).</summary>
		internal CGPoint BoundsOrigin
		{
			get { return boundsOrigin; }
			set { boundsOrigin = value; }
		}

		/// <summary>
		/// Only stored in this stub: Frame, drawing and point conversion ignore it, unlike UIKit,
		/// where a transform changes the frame and how the view is drawn.
		/// </summary>
		public virtual CGAffineTransform Transform
		{
			get { return transform; }
			set { transform = value; }
		}

		/// <summary>
		/// Stored but never applied in this stub: resizing a view leaves its subviews' frames as
		/// they were, while UIKit resizes them by this mask when AutosizesSubviews is true.
		/// </summary>
		public virtual UIViewAutoresizing AutoresizingMask { get; set; }

		public virtual bool AutosizesSubviews { get; set; }

		public virtual UIViewContentMode ContentMode { get; set; }

		public virtual CGSize SizeThatFits(CGSize size)
		{
			return Bounds.Size;
		}

		public virtual void SizeToFit()
		{
			CGSize size = SizeThatFits(Bounds.Size);
			Frame = new CGRect(frame.X, frame.Y, size.Width, size.Height);
		}

		#endregion

		#region Appearance

		public virtual bool Hidden { get; set; }

		public virtual nfloat Alpha { get; set; }

		public virtual bool Opaque { get; set; }

		public virtual bool ClipsToBounds { get; set; }

		public virtual UIColor BackgroundColor { get; set; }

		public virtual UIColor TintColor { get; set; }

		public virtual nint Tag { get; set; }

		public virtual bool UserInteractionEnabled { get; set; }

		public virtual CALayer Layer
		{
			get
			{
				if (layer == null)
				{
					layer = new CALayer();
					layer.Frame = frame;
				}
				return layer;
			}
		}

		#endregion

		#region Accessibility

		public virtual string AccessibilityLabel { get; set; }

		public virtual bool IsAccessibilityElement { get; set; }

		#endregion

		#region Hierarchy

		public virtual UIView[] Subviews
		{
			get { return subviews.ToArray(); }
		}

		public virtual UIView Superview
		{
			get { return superview; }
		}

		public virtual UIWindow Window
		{
			get
			{
				UIView view = this;
				while (view != null && !(view is UIWindow))
				{
					view = view.superview;
				}
				return (UIWindow)view;
			}
		}

		/// <summary>Whether the view is in a window that has been made visible.</summary>
		internal bool IsOnScreen
		{
			get
			{
				UIWindow window = Window;
				return window != null && window.IsShown;
			}
		}

		public virtual void AddSubview(UIView view)
		{
			Insert(view, subviews.Count);
		}

		public void Add(UIView view)
		{
			AddSubview(view);
		}

		public void AddSubviews(params UIView[] views)
		{
			if (views == null)
			{
				return;
			}
			foreach (UIView view in views)
			{
				AddSubview(view);
			}
		}

		public virtual void InsertSubview(UIView view, nint atIndex)
		{
			Insert(view, (int)atIndex);
		}

		public virtual void InsertSubviewBelow(UIView view, UIView siblingSubview)
		{
			int index = subviews.IndexOf(siblingSubview);
			Insert(view, index < 0 ? 0 : index);
		}

		public virtual void InsertSubviewAbove(UIView view, UIView siblingSubview)
		{
			int index = subviews.IndexOf(siblingSubview);
			Insert(view, index < 0 ? subviews.Count : index + 1);
		}

		public virtual void BringSubviewToFront(UIView view)
		{
			if (subviews.Remove(view))
			{
				subviews.Add(view);
			}
		}

		public virtual void SendSubviewToBack(UIView view)
		{
			if (subviews.Remove(view))
			{
				subviews.Insert(0, view);
			}
		}

		public virtual void RemoveFromSuperview()
		{
			if (superview == null)
			{
				return;
			}
			bool shown = IsOnScreen;
			List<UIViewController> controllers = shown ? ControllersInTree() : null;
			if (shown)
			{
				UIViewController.SendDisappear(controllers, true);
			}
			superview.subviews.Remove(this);
			superview = null;
			if (shown)
			{
				UIViewController.SendDisappear(controllers, false);
			}
		}

		void Insert(UIView view, int index)
		{
			// Adding a view to itself is silently ignored in this stub; UIKit throws for it.
			if (view == null || ReferenceEquals(view, this))
			{
				return;
			}
			if (ReferenceEquals(view.superview, this))
			{
				subviews.Remove(view);
				subviews.Insert(Math.Max(0, Math.Min(index, subviews.Count)), view);
				return;
			}
			bool wasShown = view.IsOnScreen;
			bool willShow = IsOnScreen;
			List<UIViewController> controllers = wasShown != willShow ? view.ControllersInTree() : null;
			if (controllers != null)
			{
				if (willShow)
				{
					UIViewController.SendAppear(controllers, true);
				}
				else
				{
					UIViewController.SendDisappear(controllers, true);
				}
			}
			if (view.superview != null)
			{
				view.superview.subviews.Remove(view);
			}
			subviews.Insert(Math.Max(0, Math.Min(index, subviews.Count)), view);
			view.superview = this;
			if (controllers != null)
			{
				if (willShow)
				{
					UIViewController.SendAppear(controllers, false);
				}
				else
				{
					UIViewController.SendDisappear(controllers, false);
				}
			}
			view.SetNeedsLayout();
		}

		/// <summary>The view controllers whose views are in this view's tree, outermost first.</summary>
		internal List<UIViewController> ControllersInTree()
		{
			List<UIViewController> found = new List<UIViewController>();
			CollectControllers(found);
			return found;
		}

		void CollectControllers(List<UIViewController> found)
		{
			if (viewController != null)
			{
				found.Add(viewController);
			}
			foreach (UIView view in subviews.ToArray())
			{
				view.CollectControllers(found);
			}
		}

		public virtual bool IsDescendantOfView(UIView view)
		{
			for (UIView v = this; v != null; v = v.superview)
			{
				if (ReferenceEquals(v, view))
				{
					return true;
				}
			}
			return false;
		}

		public virtual UIView ViewWithTag(nint tag)
		{
			if (Tag == tag)
			{
				return this;
			}
			foreach (UIView view in subviews)
			{
				UIView found = view.ViewWithTag(tag);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public virtual void AwakeFromNib()
		{
		}

		/// <summary>
		/// The force argument is ignored in this stub and the responder's own answer is returned,
		/// while UIKit with force true makes it resign even if it would refuse.
		/// </summary>
		public virtual bool EndEditing(bool force)
		{
			UIView responder = UIResponder.CurrentFirstResponder as UIView;
			if (responder != null && responder.IsDescendantOfView(this))
			{
				return responder.ResignFirstResponder();
			}
			return true;
		}

		#endregion

		#region Layout

		public virtual void SetNeedsLayout()
		{
			needsLayout = true;
			if (!layoutPosted && NSRunLoop.Main.IsRunning)
			{
				layoutPosted = true;
				NSRunLoop.Main.Enqueue(() =>
				{
					layoutPosted = false;
					LayoutIfNeeded();
				});
			}
		}

		public virtual void LayoutIfNeeded()
		{
			if (needsLayout)
			{
				needsLayout = false;
				if (viewController != null)
				{
					viewController.ViewWillLayoutSubviews();
				}
				LayoutSubviews();
				if (viewController != null)
				{
					viewController.ViewDidLayoutSubviews();
				}
			}
			foreach (UIView view in subviews.ToArray())
			{
				view.LayoutIfNeeded();
			}
		}

		public virtual void LayoutSubviews()
		{
		}

		#endregion

		#region Coordinates

		CGPoint OriginInWindow()
		{
			nfloat x = 0;
			nfloat y = 0;
			for (UIView v = this; v != null; v = v.superview)
			{
				x += v.frame.X - v.boundsOrigin.X;
				y += v.frame.Y - v.boundsOrigin.Y;
			}
			if (this is UIWindow == false)
			{
				UIWindow window = Window;
				if (window != null)
				{
					x -= window.frame.X;
					y -= window.frame.Y;
				}
			}
			return new CGPoint(x, y);
		}

		/// <summary>
		/// Only frame and bounds origins are summed in this stub; UIKit also applies the views'
		/// transforms when converting.
		/// </summary>
		public virtual CGPoint ConvertPointToView(CGPoint point, UIView toView)
		{
			CGPoint from = OriginInWindow();
			CGPoint to = toView == null ? CGPoint.Empty : toView.OriginInWindow();
			return new CGPoint(point.X + from.X - to.X, point.Y + from.Y - to.Y);
		}

		public virtual CGPoint ConvertPointFromView(CGPoint point, UIView fromView)
		{
			if (fromView == null)
			{
				CGPoint origin = OriginInWindow();
				return new CGPoint(point.X - origin.X, point.Y - origin.Y);
			}
			return fromView.ConvertPointToView(point, this);
		}

		public virtual CGRect ConvertRectFromView(CGRect rect, UIView fromView)
		{
			return new CGRect(ConvertPointFromView(rect.Location, fromView), rect.Size);
		}

		#endregion

		#region Gesture recognizers

		public virtual UIGestureRecognizer[] GestureRecognizers
		{
			get { return gestureRecognizers.ToArray(); }
		}

		public virtual void AddGestureRecognizer(UIGestureRecognizer gestureRecognizer)
		{
			if (gestureRecognizer != null && !gestureRecognizers.Contains(gestureRecognizer))
			{
				gestureRecognizers.Add(gestureRecognizer);
				gestureRecognizer.View = this;
			}
		}

		public virtual void RemoveGestureRecognizer(UIGestureRecognizer gestureRecognizer)
		{
			if (gestureRecognizers.Remove(gestureRecognizer))
			{
				gestureRecognizer.View = null;
			}
		}

		#endregion

		#region Animations (the changes are applied at once; as iOS, the completion runs later on the main loop, once the animation's time has passed)

		public static void Animate(double duration, Action animation)
		{
			animation();
		}

		public static void Animate(double duration, Action animation, Action completion)
		{
			Animate(duration, 0, UIViewAnimationOptions.TransitionNone, animation, completion);
		}

		/// <summary>
		/// The options are ignored in this stub, so curve and repeat settings have no effect,
		/// unlike UIKit.
		/// </summary>
		public static void Animate(double duration, double delay, UIViewAnimationOptions options, Action animation, Action completion)
		{
			if (animation != null)
			{
				animation();
			}
			if (completion != null)
			{
				NSRunLoop.Main.Post(completion, delay + duration);
			}
		}

		/// <summary>
		/// The given view is ignored in this stub, and no transition is shown on it as UIKit would.
		/// </summary>
		public static void Transition(UIView withView, double duration, UIViewAnimationOptions options, Action animation, Action completion)
		{
			Animate(duration, 0, options, animation, completion);
		}

		/// <summary>
		/// This and the next three methods do nothing in this stub, so property changes made
		/// between them take effect at once, with no duration or curve, unlike UIKit.
		/// </summary>
		public static void BeginAnimations(string animationID)
		{
		}

		public static void CommitAnimations()
		{
		}

		public static void SetAnimationDuration(double duration)
		{
		}

		public static void SetAnimationCurve(UIViewAnimationCurve curve)
		{
		}

		#endregion
	}
}
