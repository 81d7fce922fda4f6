using System;
using System.Globalization;
using UIKit;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Logger;
using NorleVio.Core.SystemProfile;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Base of the app delegate: starts the core framework (Initialise) and tells which iOS it runs on.
	/// The app's delegate calls Initialise from FinishedLaunching; GaltatiaAppDelegate builds the UI there.
	/// </summary>
	public abstract class IOSDelegate : UIApplicationDelegate
	{
		#region Members

		protected LogTypes logTypes;
		protected LogLevels logLevels;
		protected SystemProfileInfo profileInfo;

		#endregion

		#region Constructor

		protected IOSDelegate()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The major.minor version of iOS, e.g. 9.0.
		/// </summary>
		public float IOSVersion
		{
			get
			{
				string[] parts = UIDevice.CurrentDevice.SystemVersion.Split('.');
				string version = parts.Length > 1 ? String.Format("{0}.{1}", parts[0], parts[1]) : parts[0];
				float result;
				if (!float.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				{
					result = 0;
				}
				return result;
			}
		}

		#endregion

		#region Initialise

		/// <summary>
		/// Starts the core framework with the log settings and the system profile the app runs with.
		/// </summary>
		protected virtual void Initialise(LogTypes logTypes, LogLevels logLevels, SystemProfileInfo profileInfo)
		{
			this.logTypes = logTypes;
			this.logLevels = logLevels;
			this.profileInfo = profileInfo;

			CoreContextManager.Logger.LogMessage(logTypes, logLevels, String.Format("IOSDelegate::Initialise iOS {0}", IOSVersion));
		}

		#endregion

		#region Showing view controllers

		protected abstract void ShowViewController(IOSViewController viewController);

		#endregion
	}
}
