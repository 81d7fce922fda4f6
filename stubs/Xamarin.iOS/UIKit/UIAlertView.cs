// Stand-in for iOS: UIKit's alert view. Show makes it the visible alert (UIAlertView.VisibleAlert);
// DismissWithClickedButtonIndex answers it as a tap on that button would: it raises Clicked and Dismissed (and calls
// the delegate's Clicked and Dismissed) and takes it off.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIButtonEventArgs : EventArgs
	{
		public UIButtonEventArgs(nint buttonIndex)
		{
			ButtonIndex = buttonIndex;
		}

		public nint ButtonIndex { get; set; }
	}

	[Register("UIAlertViewDelegate", true)]
	[Model]
	public class UIAlertViewDelegate : NSObject
	{
		public virtual void Clicked(UIAlertView alertview, nint buttonIndex)
		{
		}

		public virtual void Dismissed(UIAlertView alertView, nint buttonIndex)
		{
		}
	}

	[Register("UIAlertView", true)]
	public class UIAlertView : UIView
	{
		static readonly List<UIAlertView> shown = new List<UIAlertView>();

		readonly List<string> buttons = new List<string>();

		#region Constructors

		public UIAlertView()
		{
			CancelButtonIndex = -1;
		}

		public UIAlertView(string title, string message, UIAlertViewDelegate del, string cancelButtonTitle, params string[] otherButtons)
		{
			Title = title;
			Message = message;
			Delegate = del;
			CancelButtonIndex = -1;
			if (cancelButtonTitle != null)
			{
				CancelButtonIndex = AddButton(cancelButtonTitle);
			}
			if (otherButtons != null)
			{
				foreach (string button in otherButtons)
				{
					if (button != null)
					{
						AddButton(button);
					}
				}
			}
		}

		#endregion

		#region Content

		public virtual string Title { get; set; }

		public virtual string Message { get; set; }

		public virtual UIAlertViewDelegate Delegate { get; set; }

		public virtual nint AddButton(string title)
		{
			buttons.Add(title);
			return buttons.Count - 1;
		}

		public virtual nint ButtonCount
		{
			get { return buttons.Count; }
		}

		public virtual string ButtonTitle(nint index)
		{
			return index >= 0 && index < buttons.Count ? buttons[(int)index] : null;
		}

		public virtual nint CancelButtonIndex { get; set; }

		#endregion

		#region Showing and answering

		/// <summary>The alert on screen now (the latest shown and not dismissed), or null.</summary>
		public static UIAlertView VisibleAlert
		{
			get
			{
				lock (shown)
				{
					return shown.Count == 0 ? null : shown[shown.Count - 1];
				}
			}
		}

		public event EventHandler<UIButtonEventArgs> Clicked;

		public event EventHandler<UIButtonEventArgs> Dismissed;

		public virtual void Show()
		{
			lock (shown)
			{
				if (shown.Contains(this))
				{
					return;
				}
				shown.Add(this);
			}
		}

		public virtual void DismissWithClickedButtonIndex(nint index, bool animated)
		{
			lock (shown)
			{
				if (!shown.Remove(this))
				{
					return;
				}
			}
			UIButtonEventArgs args = new UIButtonEventArgs(index);
			// Clicked is sent here as well, as for a tap, before Dismissed, whereas UIKit's
			// DismissWithClickedButtonIndex on its own sends only the dismiss messages and never
			// clickedButtonAtIndex.
			if (Delegate != null)
			{
				Delegate.Clicked(this, index);
			}
			EventHandler<UIButtonEventArgs> clicked = Clicked;
			if (clicked != null)
			{
				clicked(this, args);
			}
			if (Delegate != null)
			{
				Delegate.Dismissed(this, index);
			}
			EventHandler<UIButtonEventArgs> dismissed = Dismissed;
			if (dismissed != null)
			{
				dismissed(this, args);
			}
		}

		#endregion
	}
}
