// Stand-in for iOS: UIKit's scroll view (its content offset is its bounds' origin) and its delegate. Changing the
// content offset raises Scrolled.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UIScrollView", true)]
	public class UIScrollView : UIView
	{
		#region Constructors

		public UIScrollView()
		{
			Initialize();
		}

		public UIScrollView(CGRect frame) : base(frame)
		{
			Initialize();
		}

		public UIScrollView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		void Initialize()
		{
			ScrollEnabled = true;
			ShowsHorizontalScrollIndicator = true;
			ZoomScale = 1;
		}

		#endregion

		#region Content

		public virtual CGPoint ContentOffset
		{
			get { return BoundsOrigin; }
			set
			{
				if (value == BoundsOrigin)
				{
					return;
				}
				BoundsOrigin = value;
				OnScrolled();
			}
		}

		public virtual CGSize ContentSize { get; set; }

		public virtual UIEdgeInsets ContentInset { get; set; }

		public virtual void SetContentOffset(CGPoint contentOffset, bool animated)
		{
			// The animated flag is ignored, so the offset jumps at once and Scrolled is raised a
			// single time, where UIKit animates and reports each step.
			ContentOffset = contentOffset;
		}

		public virtual void ScrollRectToVisible(CGRect rect, bool animated)
		{
			CGRect bounds = Bounds;
			nfloat x = bounds.X;
			nfloat y = bounds.Y;
			if (rect.Bottom > bounds.Bottom)
			{
				y = rect.Bottom - bounds.Height;
			}
			if (rect.Top < y)
			{
				y = rect.Top;
			}
			if (rect.Right > bounds.Right)
			{
				x = rect.Right - bounds.Width;
			}
			if (rect.Left < x)
			{
				x = rect.Left;
			}
			SetContentOffset(new CGPoint(x, y), animated);
		}

		public virtual void FlashScrollIndicators()
		{
		}

		#endregion

		#region Options

		public virtual bool ScrollEnabled { get; set; }

		public virtual bool PagingEnabled { get; set; }

		public virtual bool AlwaysBounceVertical { get; set; }

		public virtual bool ShowsHorizontalScrollIndicator { get; set; }

		public virtual nfloat ZoomScale { get; set; }

		public virtual void SetZoomScale(nfloat scale, bool animated)
		{
			// The scale is stored unclamped here, while UIKit keeps it between the minimum and
			// maximum zoom scales.
			ZoomScale = scale;
		}

		#endregion

		#region Delegate and events

		public virtual UIScrollViewDelegate Delegate { get; set; }

		/// <summary>The object told of scrolling: the delegate (a table's or collection's source).</summary>
		internal virtual UIScrollViewDelegate ScrollDelegate
		{
			get { return Delegate; }
		}

		public event EventHandler Scrolled;

		public event EventHandler DraggingStarted;

		void OnScrolled()
		{
			UIScrollViewDelegate scrollDelegate = ScrollDelegate;
			if (scrollDelegate != null)
			{
				scrollDelegate.Scrolled(this);
			}
			EventHandler handler = Scrolled;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		#endregion
	}

	[Register("UIScrollViewDelegate", true)]
	[Model]
	public class UIScrollViewDelegate : NSObject
	{
		public UIScrollViewDelegate()
		{
		}

		public virtual void Scrolled(UIScrollView scrollView)
		{
		}

		public virtual void DraggingStarted(UIScrollView scrollView)
		{
		}
	}
}
