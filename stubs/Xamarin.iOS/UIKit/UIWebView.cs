// Stand-in for iOS: UIKit's web view. No page is fetched or drawn: LoadRequest records the request, asks
// ShouldStartLoad, then raises LoadStarted and LoadFinished (on the main loop, after the call returns, as on iOS);
// the loaded requests make the back history.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public delegate bool UIWebLoaderControl(UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType);

	public class UIWebErrorArgs : EventArgs
	{
		public NSError Error { get; set; }
	}

	[Register("UIWebView", true)]
	public class UIWebView : UIView
	{
		readonly List<NSUrlRequest> history = new List<NSUrlRequest>();
		UIScrollView scrollView;

		#region Constructors

		public UIWebView()
		{
		}

		public UIWebView(CGRect frame) : base(frame)
		{
		}

		public UIWebView(IntPtr handle) : base(handle)
		{
		}

		#endregion

		#region Loading

		public virtual NSUrlRequest Request { get; private set; }

		/// <summary>The last HTML given to LoadHtmlString.</summary>
		public string Html { get; private set; }

		public virtual bool IsLoading { get; private set; }

		public UIWebLoaderControl ShouldStartLoad { get; set; }

		public event EventHandler LoadStarted;

		public event EventHandler LoadFinished;

		/// <summary>
		/// This stub never raises LoadError, unlike iOS, where a load that fails raises it.
		/// </summary>
		public event EventHandler<UIWebErrorArgs> LoadError;

		public virtual void LoadRequest(NSUrlRequest r)
		{
			Load(r, UIWebViewNavigationType.Other, true);
		}

		public virtual void LoadHtmlString(string s, NSUrl baseUrl)
		{
			Html = s;
			Load(baseUrl == null ? null : new NSUrlRequest(baseUrl), UIWebViewNavigationType.Other, false);
		}

		void Load(NSUrlRequest request, UIWebViewNavigationType navigationType, bool remember)
		{
			Action load = () =>
			{
				UIWebLoaderControl should = ShouldStartLoad;
				if (request != null && should != null && !should(this, request, navigationType))
				{
					return;
				}
				Request = request;
				if (remember && request != null)
				{
					history.Add(request);
				}
				IsLoading = true;
				EventHandler started = LoadStarted;
				if (started != null)
				{
					started(this, EventArgs.Empty);
				}
				IsLoading = false;
				EventHandler finished = LoadFinished;
				if (finished != null)
				{
					finished(this, EventArgs.Empty);
				}
			};
			if (NSRunLoop.Main.IsRunning)
			{
				NSRunLoop.Main.Enqueue(load);
			}
			else
			{
				load();
			}
		}

		public virtual bool CanGoBack
		{
			get { return history.Count > 1; }
		}

		public virtual void GoBack()
		{
			if (history.Count > 1)
			{
				history.RemoveAt(history.Count - 1);
				Load(history[history.Count - 1], UIWebViewNavigationType.BackForward, false);
			}
		}

		/// <summary>
		/// This stub runs no script and always returns an empty string, unlike iOS, which runs the
		/// script in the loaded page and returns its result as a string.
		/// </summary>
		public virtual string EvaluateJavascript(string script)
		{
			return String.Empty;
		}

		#endregion

		#region Options

		public virtual bool ScalesPageToFit { get; set; }

		public virtual UIScrollView ScrollView
		{
			get
			{
				if (scrollView == null)
				{
					scrollView = new UIScrollView(Bounds);
					AddSubview(scrollView);
				}
				return scrollView;
			}
		}

		#endregion
	}
}
