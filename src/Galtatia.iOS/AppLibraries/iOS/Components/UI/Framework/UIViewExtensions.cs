/*
 * Adds UIView helpers that load views from nibs, remove subviews, snapshot a view into an image
 * and set accessibility values through a direct Objective-C message send.
 */
using System;
using System.Runtime.InteropServices;
using ObjCRuntime;
using Foundation;
using UIKit;
using System.Collections.Generic;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public static class UIViewExtensions
	{

		/// <summary>
		/// Binds objc_msgSend with one object argument so a selector can be sent to any native
		/// handle.
		/// </summary>
		[DllImport ("/usr/lib/libobjc.dylib", EntryPoint="objc_msgSend")]
		static extern IntPtr objc_msgSend (IntPtr ptr, IntPtr sel, IntPtr symbol);

		public static UIView LoadViewFromNib(string nibName, UIView parent)
		{
			// The parent is passed as the nib owner, and the first top-level object is returned,
			// or null if it is not a UIView.
			NSArray nibCollection = NSBundle.MainBundle.LoadNib (nibName, parent, null);
			UIView view = Runtime.GetNSObject(nibCollection.ValueAt(0)) as UIView;

			return view;
		}

		public static UIView LoadViewFromNib(this UIView view, string nibName)
		{
			return LoadViewFromNib(nibName, view);
		}

		/// <summary>
		/// The receiving view is not used; only the parent is passed on as owner.
		/// </summary>
		public static UIView LoadViewFromNib(this UIView view, string nibName, UIView parent)
		{
			return LoadViewFromNib(nibName, parent);
		}

		public static void RemoveAllSubViews(this UIView view)
		{
			// Subviews is read again on every pass, so repeatedly removing index 0 empties the
			// view.
			while(view.Subviews.Length > 0)
			{	
				view.Subviews [0].RemoveFromSuperview ();
			}
		}

		public static void RemoveAllSubViews(this UIView view, Type className)
		{
			List<UIView> viewsToRemove = new List<UIView> ();
			for(int i=0;i<view.Subviews.Length;i++)
			{
				// Matches the exact type only, so subclasses of className are kept. Matches are
				// collected first so that removal does not change the array being scanned.
				if (view.Subviews [i].GetType () == className) {
					viewsToRemove.Add (view.Subviews[i]);
				}
			}
			while(viewsToRemove.Count > 0)
			{	
				viewsToRemove [0].RemoveFromSuperview ();
				viewsToRemove.RemoveAt (0);
			}
		}

		public static UIImage CreateImageFromView(this UIView viewToCapture)
		{
			// Begin a context the size of the view
			UIGraphics.BeginImageContext(viewToCapture.Bounds.Size);

			// Draw the view into the image context
			viewToCapture.Layer.RenderInContext(UIGraphics.GetCurrentContext());

			// Create a UIImage object out of the context
			UIImage grabImage = UIGraphics.GetImageFromCurrentImageContext();
			
			UIGraphics.EndImageContext();
			return grabImage;
		}

		public static void SetAccessibilityId(this UIView view, string accessibilityId) {
			NSObject obj = view as NSObject;
			NSString nsAccessibilityId = new NSString (accessibilityId);
			// Sets accessibilityIdentifier by sending the selector directly, then disposes the
			// temporary NSString.
			objc_msgSend (obj.Handle, Selector.GetHandle ("setAccessibilityIdentifier:"), nsAccessibilityId.Handle);
			nsAccessibilityId.Dispose ();
		}

		public static void SetAccessibilityId(this UITabBarItem view, string accessibilityId) {
			NSObject obj = view as NSObject;
			NSString nsAccessibilityId = new NSString (accessibilityId);
			// For tab bar items this sets accessibilityLabel, not the identifier.
			objc_msgSend (obj.Handle, Selector.GetHandle ("setAccessibilityLabel:"), nsAccessibilityId.Handle);
			nsAccessibilityId.Dispose ();
		}
	}

}
