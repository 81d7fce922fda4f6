// Stand-in for iOS: Foundation's URL responses and the shared URL cache. No page is fetched here, so the cache holds nothing.
using System;

namespace Foundation
{
	public class NSUrlResponse : NSObject
	{
		public NSUrlResponse(NSUrl url, string mimetype, nint expectedContentLength, string textEncodingName)
		{
			Url = url;
			MimeType = mimetype;
		}

		public NSUrl Url { get; private set; }
		public string MimeType { get; private set; }
	}

	public class NSHttpUrlResponse : NSUrlResponse
	{
		public NSHttpUrlResponse(NSUrl url, nint statusCode, string httpVersion, NSDictionary headerFields)
			: base(url, null, -1, null)
		{
			StatusCode = statusCode;
		}

		public nint StatusCode { get; private set; }
	}

	public class NSCachedUrlResponse : NSObject
	{
		public NSUrlResponse Response { get; private set; }
	}

	public class NSUrlCache : NSObject
	{
		static readonly NSUrlCache sharedCache = new NSUrlCache();

		public static NSUrlCache SharedCache
		{
			get { return sharedCache; }
		}

		public NSCachedUrlResponse CachedResponseForRequest(NSUrlRequest request)
		{
			return null;
		}
	}
}
