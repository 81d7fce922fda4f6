// Stand-in for iOS: Foundation's URL responses and the shared URL cache. No page is fetched here, so the
// cache holds only what is stored in it.
using System;
using System.Collections.Generic;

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
		public NSCachedUrlResponse(NSUrlResponse response)
		{
			Response = response;
		}

		public NSUrlResponse Response { get; private set; }
	}

	public class NSUrlCache : NSObject
	{
		static readonly NSUrlCache sharedCache = new NSUrlCache();

		readonly object sync = new object();
		readonly Dictionary<string, NSCachedUrlResponse> responses = new Dictionary<string, NSCachedUrlResponse>();

		public static NSUrlCache SharedCache
		{
			get { return sharedCache; }
		}

		public NSCachedUrlResponse CachedResponseForRequest(NSUrlRequest request)
		{
			if (request == null || request.Url == null)
			{
				return null;
			}
			lock (sync)
			{
				NSCachedUrlResponse response;
				return responses.TryGetValue(request.Url.AbsoluteString, out response) ? response : null;
			}
		}

		public void StoreCachedResponse(NSCachedUrlResponse cachedResponse, NSUrlRequest forRequest)
		{
			lock (sync)
			{
				responses[forRequest.Url.AbsoluteString] = cachedResponse;
			}
		}

		public void RemoveAllCachedResponses()
		{
			lock (sync)
			{
				responses.Clear();
			}
		}
	}
}
