using System;
using UIKit;

namespace Galtatia.iOS.Utils
{
	/// <summary>
	/// The model of device the app runs on, for analytics.
	/// </summary>
	public class IOSDeviceHardware
	{
		public enum IOSHardware
		{
			Unknown,
			iPhone4,
			iPhone5,
			iPhone6,
			iPhone6Plus,
			iPod,
			iPad
		}

		/// <summary>
		/// The device's model, told from its idiom, its model name and its screen's height.
		/// </summary>
		public static IOSHardware Version
		{
			get
			{
				UIDevice device = UIDevice.CurrentDevice;
				if (device.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
				{
					return IOSHardware.iPad;
				}
				if (device.Model != null && device.Model.StartsWith("iPod", StringComparison.Ordinal))
				{
					return IOSHardware.iPod;
				}

				nfloat height = UIScreen.MainScreen.Bounds.Height;
				if (height >= 736)
				{
					return IOSHardware.iPhone6Plus;
				}
				if (height >= 667)
				{
					return IOSHardware.iPhone6;
				}
				if (height >= 568)
				{
					return IOSHardware.iPhone5;
				}
				if (height >= 480)
				{
					return IOSHardware.iPhone4;
				}
				return IOSHardware.Unknown;
			}
		}
	}
}
