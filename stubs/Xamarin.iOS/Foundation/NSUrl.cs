// Stand-in for iOS: Foundation's URL and URL request.
using System;

namespace Foundation
{
	public class NSUrl : NSObject
	{
		readonly string absoluteString;
		readonly Uri uri;

		/// <summary>
		/// Keeps any string, even one that is not a URL, whereas on iOS a string NSURL cannot parse
		/// makes this constructor throw.
		/// </summary>
		public NSUrl(string urlString)
		{
			if (urlString == null)
			{
				throw new ArgumentNullException("urlString");
			}
			absoluteString = urlString;
			Uri.TryCreate(urlString, UriKind.Absolute, out uri);
		}

		public static NSUrl FromString(string s)
		{
			if (s == null)
			{
				return null;
			}
			Uri parsed;
			if (!Uri.TryCreate(s, UriKind.RelativeOrAbsolute, out parsed))
			{
				return null;
			}
			return new NSUrl(s);
		}

		#region Parts

		public string AbsoluteString
		{
			get { return absoluteString; }
		}

		#endregion

		public override string ToString()
		{
			return absoluteString;
		}
	}

	public class NSUrlRequest : NSObject
	{
		readonly NSUrl url;

		public NSUrlRequest(NSUrl url)
		{
			this.url = url;
		}

		public NSUrl Url
		{
			get { return url; }
		}

		public override string ToString()
		{
			return url == null ? String.Empty : url.ToString();
		}
	}
}
