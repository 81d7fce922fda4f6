// Stand-in for iOS: UIKit's gesture recognizers, keeping their targets, state and settings (no touches are read);
// a recognised gesture (State set to Recognized, as the host does at the end of a tap) sends the targets' actions.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public delegate bool UITouchEventArgs(UIGestureRecognizer recognizer, UITouch touch);

	[Register("UIGestureRecognizer", true)]
	public class UIGestureRecognizer : NSObject
	{
		readonly List<Action> actions = new List<Action>();

		#region Constructors

		public UIGestureRecognizer()
		{
			Enabled = true;
		}

		#endregion

		#region Targets

		public virtual void AddTarget(Action action)
		{
			actions.Add(action);
		}

		public virtual void AddTarget(NSObject target, Selector action)
		{
			actions.Add(() => Selector.Invoke(target, action, this));
		}

		#endregion

		#region State

		UIGestureRecognizerState state;

		/// <summary>As in UIKit, a recognizer whose state becomes Recognized (the touch that ends a tap) sends its
		/// targets their action messages, when it is enabled and on a view.</summary>
		public virtual UIGestureRecognizerState State
		{
			get { return state; }
			set
			{
				state = value;
				if (value == UIGestureRecognizerState.Recognized && Enabled && View != null)
				{
					foreach (Action action in actions.ToArray())
					{
						action();
					}
				}
			}
		}

		public virtual UIView View { get; internal set; }

		public virtual bool Enabled { get; set; }

		#endregion

		#region Delegate

		public UITouchEventArgs ShouldReceiveTouch { get; set; }

		#endregion
	}

	[Register("UITapGestureRecognizer", true)]
	public class UITapGestureRecognizer : UIGestureRecognizer
	{
		public UITapGestureRecognizer()
		{
			NumberOfTapsRequired = 1;
		}

		public UITapGestureRecognizer(Action action) : this()
		{
			AddTarget(action);
		}

		public virtual nint NumberOfTapsRequired { get; set; }
	}

	[Register("UIPanGestureRecognizer", true)]
	public class UIPanGestureRecognizer : UIGestureRecognizer
	{
		CGPoint translation;

		public UIPanGestureRecognizer()
		{
		}

		public virtual CGPoint TranslationInView(UIView view)
		{
			return translation;
		}
	}

	[Register("UISwipeGestureRecognizer", true)]
	public class UISwipeGestureRecognizer : UIGestureRecognizer
	{
		public UISwipeGestureRecognizer()
		{
			Direction = UISwipeGestureRecognizerDirection.Right;
		}

		public virtual UISwipeGestureRecognizerDirection Direction { get; set; }
	}

	[Register("UILongPressGestureRecognizer", true)]
	public class UILongPressGestureRecognizer : UIGestureRecognizer
	{
		public UILongPressGestureRecognizer()
		{
		}
	}
}
