/*
 * Sends each command to the back end and returns its reply on the main loop. ExecuteCommand
 * numbers a request, records the number in pendingRequests and starts Send on a pool task. Send
 * posts the parameter VO, turns the reply or any caught failure into a DataCmdResponseVO, and
 * queues Deliver on the main loop. Deliver calls the callback only if the number is still pending,
 * so CancelCommand just removes it. All requests share one HttpClient and its cookie container,
 * which carries the session until ClearCookies expires it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using Galtatia.Common.Managers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Core.Logger;

namespace NorleVio.Core.Controller
{
	/// <summary>
	/// Sends commands to the back end: each ActionRequest is POSTed as JSON to ApiBaseUrl/ActionName on a worker
	/// thread, and its callback gets the reply on the main loop.
	/// </summary>
	public class Controller : IController
	{
		#region Constants

		const String ApiBaseUrlSetting = "ApiBaseUrl";
		/// <summary>
		/// This field of the reply JSON names the response class to build. It is matched against
		/// short class names, not full names.
		/// </summary>
		const String ResponseTypeField = "ResponseType";
		const int RequestTimeoutSeconds = 30;

		#endregion

		#region Fields

		private static Controller instance;
		private static object syncRoot = new Object();

		readonly CookieContainer cookies;
		readonly HttpClient httpClient;
		readonly NSObject mainLoop = new NSObject();
		/// <summary>
		/// Holds ids that have been sent but not yet delivered or cancelled. It is locked on every
		/// access because ExecuteCommand, CancelCommand and Deliver run on different threads.
		/// </summary>
		readonly HashSet<int> pendingRequests = new HashSet<int>();
		Dictionary<String, Type> responseTypes;
		int lastRequestId;

		#endregion

		#region Constructor

		private Controller()
		{
			cookies = new CookieContainer();
			HttpClientHandler handler = new HttpClientHandler();
			handler.CookieContainer = cookies;
			handler.UseCookies = true;
			httpClient = new HttpClient(handler);
			// A request with no reply after 30 seconds fails with TaskCanceledException, which
			// StatusCodeForException maps to RequestTimeOut (1003).
			httpClient.Timeout = TimeSpan.FromSeconds(RequestTimeoutSeconds);
		}

		public static Controller Instance()
		{
			if (instance == null)
			{
				lock (syncRoot)
				{
					if (instance == null)
					{
						instance = new Controller();
					}
				}
			}
			return instance;
		}

		#endregion

		#region IController

		/// <summary>
		/// Sends the request and returns its id at once; the request's callback is called on the main loop.
		/// </summary>
		public int ExecuteCommand(ActionRequest request)
		{
			int requestId = Interlocked.Increment(ref lastRequestId);
			// The id is added before the task starts, so even a reply that comes back at once
			// finds it pending.
			lock (pendingRequests)
			{
				pendingRequests.Add(requestId);
			}
			Task.Run(() => Send(requestId, request));
			return requestId;
		}

		/// <summary>
		/// Drops the reply of the request: its callback is not called.
		/// </summary>
		public void CancelCommand(int requestId)
		{
			lock (pendingRequests)
			{
				pendingRequests.Remove(requestId);
			}
		}

		#endregion

		#region Session

		/// <summary>
		/// Forgets the back end's session cookies (sign-out).
		/// </summary>
		public void ClearCookies()
		{
			// Expired cookies are no longer sent, so later requests go out without the old
			// session.
			foreach (Cookie cookie in cookies.GetAllCookies())
			{
				cookie.Expired = true;
			}
		}

		#endregion

		#region Transport

		void Send(int requestId, ActionRequest request)
		{
			DataCmdResponseVO responseVO;
			// Trailing slashes are trimmed from the base, so a base of "host/api/" with action
			// "EmptyBasket" gives "host/api/EmptyBasket".
			String url = String.Format("{0}/{1}", ConfigManager.Instance().GetCustomSettingString(ApiBaseUrlSetting).TrimEnd('/'), request.ActionName);
			try
			{
				String body = JsonConvert.SerializeObject(request.ParamVO);
				CoreContextManager.Logger.LogMessage(LogTypes.WS, LogLevels.Debug, String.Format("Request {0}: POST {1}", requestId, url));
				using (StringContent content = new StringContent(body, Encoding.UTF8, "application/json"))
				using (HttpResponseMessage reply = httpClient.PostAsync(url, content).Result)
				{
					String replyBody = reply.Content.ReadAsStringAsync().Result;
					CoreContextManager.Logger.LogMessage(LogTypes.WS, LogLevels.Debug, String.Format("Response {0}: {1}", requestId, (int)reply.StatusCode));
					if (reply.IsSuccessStatusCode)
					{
						responseVO = ReadResponse(replyBody);
					}
					else
					{
						// A non-2xx status is not parsed as a response VO; its reason phrase
						// becomes StatusInfo, with code 1004.
						responseVO = ErrorResponse(ActionResponse.ServiceCurrentlyUnavailable, reply.ReasonPhrase);
					}
				}
			}
			catch (Exception ex)
			{
				// .Result wraps failures in AggregateException; flattening it lets the mapping see
				// the real cause, e.g. a TaskCanceledException on timeout.
				Exception error = ex is AggregateException ? ((AggregateException)ex).Flatten().InnerExceptions[0] : ex;
				responseVO = ErrorResponse(StatusCodeForException(error), error.Message);
				CoreContextManager.Logger.LogMessage(LogTypes.WS, LogLevels.Error, String.Format("Request {0} to {1} failed: {2}", requestId, url, error.Message));
			}

			ActionResponse response = new ActionResponse(request.ActionName, request.ParamVO, requestId, responseVO);
			mainLoop.BeginInvokeOnMainThread(() => Deliver(request, response));
		}

		void Deliver(ActionRequest request, ActionResponse response)
		{
			lock (pendingRequests)
			{
				// Remove both checks and consumes the id, so a reply is delivered at most once and
				// a cancelled one is dropped.
				if (!pendingRequests.Remove(response.RequestId))
				{
					return;
				}
			}
			if (request.Callback != null)
			{
				request.Callback(response);
			}
		}

		static int StatusCodeForException(Exception error)
		{
			if (error is TaskCanceledException || error is TimeoutException)
			{
				return ActionResponse.RequestTimeOut;
			}
			// ResponseEnded is tested before the general HttpRequestException case, which would
			// otherwise map it to 1001 instead of 1002.
			if (error is HttpRequestException && ((HttpRequestException)error).HttpRequestError == HttpRequestError.ResponseEnded)
			{
				return ActionResponse.NetworkConnectionLost;
			}
			if (error is HttpRequestException || error is System.Net.Sockets.SocketException)
			{
				return ActionResponse.NoNetworkConnectivity;
			}
			if (error is System.IO.IOException)
			{
				return ActionResponse.NetworkConnectionLost;
			}
			return ActionResponse.ServiceCurrentlyUnavailable;
		}

		static DataCmdResponseVO ErrorResponse(int statusCode, String statusInfo)
		{
			DataCmdResponseVO responseVO = new DataCmdResponseVO();
			responseVO.StatusCode = statusCode;
			responseVO.StatusInfo = statusInfo;
			return responseVO;
		}

		#endregion

		#region Response types

		/// <summary>
		/// Reads the reply into the response VO class its ResponseType field names (DataCmdResponseVO when unknown).
		/// </summary>
		DataCmdResponseVO ReadResponse(String replyBody)
		{
			JObject json = JObject.Parse(replyBody);
			String typeName = (String)json[ResponseTypeField];
			Type responseType = ResponseTypeNamed(typeName);
			// ToObject fills only the properties present in the JSON; fields missing from the
			// reply keep their defaults.
			return (DataCmdResponseVO)json.ToObject(responseType);
		}

		Type ResponseTypeNamed(String typeName)
		{
			if (String.IsNullOrEmpty(typeName))
			{
				return typeof(DataCmdResponseVO);
			}
			lock (syncRoot)
			{
				// The table is rebuilt whenever a name is missing from it, so a name that is never
				// found costs a full assembly scan on each reply.
				if (responseTypes == null || !responseTypes.ContainsKey(typeName))
				{
					responseTypes = FindResponseTypes();
				}
				Type responseType;
				if (responseTypes.TryGetValue(typeName, out responseType))
				{
					return responseType;
				}
			}
			CoreContextManager.Logger.LogMessage(LogTypes.WS, LogLevels.Error, String.Format("Unknown response type {0}", typeName));
			return typeof(DataCmdResponseVO);
		}

		static Dictionary<String, Type> FindResponseTypes()
		{
			// The response VOs are the app's own, compiled beside the base class.
			Dictionary<String, Type> types = new Dictionary<String, Type>();
			foreach (Type type in typeof(DataCmdResponseVO).Assembly.GetTypes())
			{
				// Only the first class with a given short name is kept. Two response classes
				// sharing a name in different namespaces resolve to whichever one GetTypes lists
				// first.
				if (typeof(DataCmdResponseVO).IsAssignableFrom(type) && !type.IsAbstract && !types.ContainsKey(type.Name))
				{
					types.Add(type.Name, type);
				}
			}
			return types;
		}

		#endregion
	}
}
