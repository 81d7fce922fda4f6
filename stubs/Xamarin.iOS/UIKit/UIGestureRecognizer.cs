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

		public UIGestureRecognizer(Action action) : this()
		{
			AddTarget(action);
		}

		public UIGestureRecognizer(NSObject target, Selector action) : this()
		{
			AddTarget(target, action);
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

		public virtual CGPoint LocationInView(UIView view)
		{
			return CGPoint.Empty;
		}

		#endregion

		#region Delegate

		public virtual UIGestureRecognizerDelegate Delegate { get; set; }

		public UITouchEventArgs ShouldReceiveTouch { get; set; }

		#endregion
	}

	[Register("UIGestureRecognizerDelegate", true)]
	[Model]
	public class UIGestureRecognizerDelegate : NSObject
	{
		public UIGestureRecognizerDelegate()
		{
		}

		public virtual bool ShouldReceiveTouch(UIGestureRecognizer recognizer, UITouch touch)
		{
			return true;
		}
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

		public UITapGestureRecognizer(NSObject target, Selector action) : this()
		{
			AddTarget(target, action);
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

		public UIPanGestureRecognizer(Action action) : this()
		{
			AddTarget(action);
		}

		public UIPanGestureRecognizer(NSObject target, Selector action) : this()
		{
			AddTarget(target, action);
		}

		public virtual CGPoint TranslationInView(UIView view)
		{
			return translation;
		}

		public virtual void SetTranslation(CGPoint translation, UIView view)
		{
			this.translation = translation;
		}
	}

	[Register("UISwipeGestureRecognizer", true)]
	public class UISwipeGestureRecognizer : UIGestureRecognizer
	{
		public UISwipeGestureRecognizer()
		{
			Direction = UISwipeGestureRecognizerDirection.Right;
		}

		public UISwipeGestureRecognizer(Action action) : this()
		{
			AddTarget(action);
		}

		public UISwipeGestureRecognizer(NSObject target, Selector action) : this()
		{
			AddTarget(target, action);
		}

		public virtual UISwipeGestureRecognizerDirection Direction { get; set; }
	}

	[Register("UILongPressGestureRecognizer", true)]
	public class UILongPressGestureRecognizer : UIGestureRecognizer
	{
		public UILongPressGestureRecognizer()
		{
		}

		public UILongPressGestureRecognizer(Action action) : this()
		{
			AddTarget(action);
		}

		public UILongPressGestureRecognizer(NSObject target, Selector action) : this()
		{
			AddTarget(target, action);
		}
	}
}
