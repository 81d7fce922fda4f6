// Stand-in for iOS: Foundation's URL and URL request.
using System;

namespace Foundation
{
	public class NSUrl : NSObject
	{
		readonly string absoluteString;
		readonly Uri uri;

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

		public string Scheme
		{
			get { return uri == null ? null : uri.Scheme; }
		}

		public string Host
		{
			get { return uri == null ? null : uri.Host; }
		}

		public string Path
		{
			get { return uri == null ? null : Uri.UnescapeDataString(uri.AbsolutePath); }
		}

		public string Query
		{
			get { return uri == null || uri.Query.Length == 0 ? null : uri.Query.Substring(1); }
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

		public static NSUrlRequest FromUrl(NSUrl url)
		{
			return new NSUrlRequest(url);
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
