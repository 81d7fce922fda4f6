// Stand-in for iOS: UIKit's control base, whose events are raised from SendActionForControlEvents, and the plain
// controls (segmented control, page control).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	[Register("UIControl", true)]
	public class UIControl : UIView
	{
		class Target
		{
			public UIControlEvent Events;
			public EventHandler Handler;
			public NSObject Receiver;
			public Selector Action;
		}

		readonly List<Target> targets = new List<Target>();
		bool enabled = true;
		bool selected;
		bool highlighted;

		#region Constructors

		public UIControl()
		{
		}

		public UIControl(CGRect frame) : base(frame)
		{
		}

		public UIControl(IntPtr handle) : base(handle)
		{
		}

		#endregion

		#region State

		public virtual bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				StateChanged();
			}
		}

		public virtual bool Selected
		{
			get { return selected; }
			set
			{
				selected = value;
				StateChanged();
			}
		}

		public virtual UIControlState State
		{
			get
			{
				UIControlState state = UIControlState.Normal;
				if (highlighted)
				{
					state |= UIControlState.Highlighted;
				}
				if (!enabled)
				{
					state |= UIControlState.Disabled;
				}
				if (selected)
				{
					state |= UIControlState.Selected;
				}
				return state;
			}
		}

		/// <summary>Called when Enabled, Selected or Highlighted change (a button shows that state's title).</summary>
		internal virtual void StateChanged()
		{
		}

		public virtual UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }

		public virtual UIControlContentVerticalAlignment VerticalAlignment { get; set; }

		#endregion

		#region Targets and events

		public void AddTarget(EventHandler notification, UIControlEvent events)
		{
			targets.Add(new Target { Events = events, Handler = notification });
		}

		public void RemoveTarget(EventHandler notification, UIControlEvent events)
		{
			targets.RemoveAll(t => t.Handler == notification && t.Events == events);
		}

		public virtual void AddTarget(NSObject target, Selector sel, UIControlEvent events)
		{
			targets.Add(new Target { Events = events, Receiver = target, Action = sel });
		}

		/// <summary>Raises the events: calls every target registered for any of them, in the order added.</summary>
		public virtual void SendActionForControlEvents(UIControlEvent events)
		{
			foreach (Target target in targets.ToArray())
			{
				if ((target.Events & events) == 0)
				{
					continue;
				}
				if (target.Handler != null)
				{
					target.Handler(this, EventArgs.Empty);
				}
				else if (target.Receiver != null)
				{
					Selector.Invoke(target.Receiver, target.Action, this);
				}
			}
		}

		public event EventHandler TouchUpInside
		{
			add { AddTarget(value, UIControlEvent.TouchUpInside); }
			remove { RemoveTarget(value, UIControlEvent.TouchUpInside); }
		}

		public event EventHandler ValueChanged
		{
			add { AddTarget(value, UIControlEvent.ValueChanged); }
			remove { RemoveTarget(value, UIControlEvent.ValueChanged); }
		}

		public event EventHandler EditingDidBegin
		{
			add { AddTarget(value, UIControlEvent.EditingDidBegin); }
			remove { RemoveTarget(value, UIControlEvent.EditingDidBegin); }
		}

		public event EventHandler EditingChanged
		{
			add { AddTarget(value, UIControlEvent.EditingChanged); }
			remove { RemoveTarget(value, UIControlEvent.EditingChanged); }
		}

		public event EventHandler EditingDidEnd
		{
			add { AddTarget(value, UIControlEvent.EditingDidEnd); }
			remove { RemoveTarget(value, UIControlEvent.EditingDidEnd); }
		}

		#endregion
	}

	[Register("UISegmentedControl", true)]
	public class UISegmentedControl : UIControl
	{
		readonly List<object> segments = new List<object>();
		nint selectedSegment = -1;

		#region Constructors

		public UISegmentedControl()
		{
		}

		public UISegmentedControl(IntPtr handle) : base(handle)
		{
		}

		#endregion

		#region Segments

		public virtual nint NumberOfSegments
		{
			get { return segments.Count; }
		}

		/// <summary>The selected segment's index, -1 for none. Setting it in code raises nothing (as on iOS).</summary>
		public virtual nint SelectedSegment
		{
			get { return selectedSegment; }
			set { selectedSegment = value; }
		}

		public virtual void InsertSegment(string title, nint pos, bool animated)
		{
			segments.Insert((int)Math.Max(0, Math.Min((long)pos, segments.Count)), title);
		}

		public virtual void RemoveAllSegments()
		{
			segments.Clear();
			selectedSegment = -1;
		}

		public virtual void SetTitle(string title, nint segment)
		{
			segments[(int)segment] = title;
		}

		#endregion

		#region Appearance

		/// <summary>
		/// The three appearance setters do nothing here, while UIKit keeps the image or text
		/// attributes for the given state.
		/// </summary>
		public virtual void SetBackgroundImage(UIImage backgroundImage, UIControlState state, UIBarMetrics barMetrics)
		{
		}

		public virtual void SetDividerImage(UIImage dividerImage, UIControlState leftState, UIControlState rightState, UIBarMetrics barMetrics)
		{
		}

		public virtual void SetTitleTextAttributes(UITextAttributes attributes, UIControlState state)
		{
		}

		#endregion
	}

	[Register("UIPageControl", true)]
	public class UIPageControl : UIControl
	{
		public UIPageControl(CGRect frame) : base(frame)
		{
		}

		public UIPageControl(IntPtr handle) : base(handle)
		{
		}

		public virtual nint Pages { get; set; }

		/// <summary>
		/// Any value is kept here, while UIKit pins CurrentPage between 0 and Pages minus 1.
		/// </summary>
		public virtual nint CurrentPage { get; set; }
	}
}
