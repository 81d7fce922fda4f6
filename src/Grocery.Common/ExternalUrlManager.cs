using System;

namespace Grocery.Common
{
	/// <summary>
	/// Tells the web views which links leave the app: any link that is not a web page of the Galtatia sites the app
	/// shows itself (mail, phone and App Store links included) opens in another app.
	/// </summary>
	public static class ExternalUrlManager
	{
		#region Constants

		static readonly string[] InAppHosts = new string[] { "galtatia.example", "stores.example", "opinionlab.com" };

		#endregion

		public static bool ShouldShowUrlExternally(string url)
		{
			if (String.IsNullOrEmpty(url) || url.StartsWith("about:", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return false;
			}
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
			{
				return true;
			}

			string host = uri.Host.ToLowerInvariant();
			foreach (string inAppHost in InAppHosts)
			{
				if (host == inAppHost || host.EndsWith("." + inAppHost, StringComparison.Ordinal))
				{
					return false;
				}
			}
			return true;
		}
	}
}
