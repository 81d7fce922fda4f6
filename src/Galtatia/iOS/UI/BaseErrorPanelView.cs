using System;
using UIKit;
using Foundation;
namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Base for error panels made by IErrorPanelFactory. Subclasses come from a nib, which is why
	/// the native handle constructor is needed.
	/// </summary>
	public abstract class BaseErrorPanelView : UIView
	{
		/// <summary>
		/// Called with the native handle when the view is instantiated from a nib.
		/// </summary>
		public BaseErrorPanelView (IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Sets the Message label to the specified text.
		/// </summary>
		/// <param name="message">String used for updating the Message Label.</param>
		public abstract void Initialise (string message);

		/// <summary>
		/// Updates the Message label text.
		/// </summary>
		/// <param name="message">String to be used for updating the Message Label.</param>
		public abstract void UpdateMessage (string message);

		/// <summary>
		/// Sets the ErrorPanel animated transition.
		/// </summary>
		/// <param name="animated">Sets the ErrorPanel's animation. If true, the ErrorPanel will animate. If false, the ErrorPanel will not animate. Set to false by default.</param>
		public abstract void LayoutString (bool animated = false);
	}
}
