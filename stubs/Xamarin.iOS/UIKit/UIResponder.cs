// Stand-in for iOS: UIKit's responder chain root, with first-responder tracking, and the touch and event objects.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIResponder : NSObject
	{
		static UIResponder firstResponder;

		public UIResponder()
		{
		}

		public UIResponder(IntPtr handle) : base(handle)
		{
		}

		#region First responder

		/// <summary>The responder that holds the keyboard focus now, or null.</summary>
		internal static UIResponder CurrentFirstResponder
		{
			get { return firstResponder; }
		}

		public virtual bool CanBecomeFirstResponder
		{
			get { return false; }
		}

		public virtual bool IsFirstResponder
		{
			get { return ReferenceEquals(firstResponder, this); }
		}

		public virtual bool BecomeFirstResponder()
		{
			if (IsFirstResponder)
			{
				return true;
			}
			if (!CanBecomeFirstResponder)
			{
				return false;
			}
			if (firstResponder != null && !firstResponder.ResignFirstResponder())
			{
				return false;
			}
			firstResponder = this;
			return true;
		}

		public virtual bool ResignFirstResponder()
		{
			if (IsFirstResponder)
			{
				firstResponder = null;
			}
			return true;
		}

		#endregion

		#region Touches

		/// <summary>
		/// The empty body here drops the touches, whereas UIKit's default implementation passes
		/// them on to the next responder in the chain.
		/// </summary>
		public virtual void TouchesBegan(NSSet touches, UIEvent evt)
		{
		}

		#endregion
	}

	public class UIEvent : NSObject
	{
	}

	public class UITouch : NSObject
	{
		CGPoint location;

		public UIView View { get; internal set; }

		public CGPoint LocationInView(UIView view)
		{
			if (View == null || view == null || ReferenceEquals(view, View))
			{
				return location;
			}
			return View.ConvertPointToView(location, view);
		}
	}
}
