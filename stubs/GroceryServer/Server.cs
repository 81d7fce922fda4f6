// Part of the working replacement of the grocery back end: the web host, the routing of actions to their rules, the sessions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	/// <summary>
	/// Answers one action: the session of the caller and the JSON body it posted.
	/// </summary>
	public delegate DataCmdResponseVO ActionHandler(Session session, String body);

	/// <summary>
	/// The rule of one action, given the command's parameters as the app sent them.
	/// </summary>
	public delegate DataCmdResponseVO ActionRule<TParam>(Session session, TParam param);

	/// <summary>
	/// Status codes the app reacts to that have no name in its own code.
	/// </summary>
	public static class Status
	{
		public const int Success = 0;
		public const int NoSlotTypes = 2150;
		public const int SignInNeeded = 2200;
		public const int AddressNotFound = 2225;
		public const int EmptyList = 2230;
		public const int PostcodeNotFound = 2240;
		public const int ClubcardRejected = 2275;
		public const int AmendNotSaved = 2325;
		public const int AmendSessionOver = 2330;
		public const int BuyListEmpty = 2415;
	}

	/// <summary>
	/// Makes the replies that carry only a status.
	/// </summary>
	public static class Reply
	{
		public static T WithStatus<T>(int statusCode, String message) where T : DataCmdResponseVO, new()
		{
			T response = new T();
			response.StatusCode = statusCode;
			response.StatusInfo = message;
			response.Message = message;
			return response;
		}

		public static T SignInNeeded<T>() where T : DataCmdResponseVO, new()
		{
			return WithStatus<T>(Status.SignInNeeded, "Please sign in to continue.");
		}

		public static T InvalidInput<T>(String message) where T : DataCmdResponseVO, new()
		{
			return WithStatus<T>(ActionResponse.InputValidationFailed, message);
		}
	}

	/// <summary>
	/// Entry point: `dotnet run --project stubs/GroceryServer -- --urls http://127.0.0.1:5080`.
	/// </summary>
	public static class Program
	{
		const String DefaultUrl = "http://127.0.0.1:5080";

		public static void Main(String[] args)
		{
			String url = DefaultUrl;
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--urls")
				{
					url = args[i + 1];
				}
			}

			using (Server server = Server.Start(url))
			{
				Console.WriteLine(String.Format("Grocery server listening on {0}", server.BaseUrl));
				server.WaitForShutdown();
			}
		}
	}

	/// <summary>
	/// The grocery back end: POST /ActionName with the command's parameters as JSON; the reply is the response VO as JSON
	/// with "ResponseType" naming its class. Each start has fresh state from SeedData.json.
	/// </summary>
	public class Server : IDisposable
	{
		#region Constants

		const String SeedFileName = "SeedData.json";
		const String SessionCookie = "GrocerySession";
		const String ResponseTypeField = "ResponseType";

		#endregion

		#region Fields

		readonly WebApplication app;
		readonly State state;
		readonly Dictionary<String, ActionHandler> handlers = new Dictionary<String, ActionHandler>();

		#endregion

		#region Properties

		/// <summary>
		/// Where the server listens, e.g. http://127.0.0.1:5080 (the port bound when started on port 0).
		/// </summary>
		public String BaseUrl { get; private set; }

		#endregion

		#region Start and stop

		Server(WebApplication app, State state)
		{
			this.app = app;
			this.state = state;

			new IdentityRules(state).Register(this);
			new RangeRules(state).Register(this);
			new BasketRules(state).Register(this);
			new SlotRules(state).Register(this);
			new AddressRules(state).Register(this);
			new OrderRules(state).Register(this);
			new FavouritesRules(state).Register(this);
			new OfferRules(state).Register(this);
			new ShoppingListRules(state).Register(this);
			new CheckoutRules(state).Register(this);
			new DashboardRules(state).Register(this);
			new ClubcardRules(state).Register(this);
		}

		/// <summary>
		/// Starts a server on the url (http://127.0.0.1:0 takes a free port) with state fresh from the seed file.
		/// </summary>
		public static Server Start(String url)
		{
			State state = State.Load(SeedFilePath());

			// No watching of settings files: each server would hold an inotify instance, and a test run starts many.
			WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory, Args = new[] { "--hostBuilder:reloadConfigOnChange=false" } });
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls(url);
			WebApplication app = builder.Build();

			Server server = new Server(app, state);
			app.MapPost("/{action}", server.HandleRequest);
			app.StartAsync().Wait();
			server.BaseUrl = app.Urls.First().TrimEnd('/');
			return server;
		}

		public void WaitForShutdown()
		{
			app.WaitForShutdown();
		}

		public void Stop()
		{
			app.StopAsync().Wait();
		}

		public void Dispose()
		{
			Stop();
			((IDisposable)app).Dispose();
		}

		static String SeedFilePath()
		{
			String path = Path.Combine(AppContext.BaseDirectory, SeedFileName);
			if (!File.Exists(path))
			{
				path = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), SeedFileName);
			}
			return path;
		}

		#endregion

		#region Routing

		/// <summary>
		/// Adds the rule of an action: the body is read into TParam with the app's own (Newtonsoft) defaults.
		/// </summary>
		public void Register<TParam>(String actionName, ActionRule<TParam> rule)
		{
			handlers[actionName] = (session, body) => rule(session, JsonConvert.DeserializeObject<TParam>(String.IsNullOrWhiteSpace(body) ? "{}" : body));
		}

		async Task HandleRequest(HttpContext context)
		{
			String actionName = (String)context.Request.RouteValues["action"];
			ActionHandler handler;
			if (!handlers.TryGetValue(actionName, out handler))
			{
				context.Response.StatusCode = StatusCodes.Status404NotFound;
				return;
			}

			String body;
			using (StreamReader reader = new StreamReader(context.Request.Body))
			{
				body = await reader.ReadToEndAsync();
			}

			DataCmdResponseVO response;
			try
			{
				lock (state)
				{
					Session session = SessionFor(context);
					try
					{
						response = handler(session, body);
					}
					catch (JsonException ex)
					{
						response = Reply.InvalidInput<DataCmdResponseVO>(ex.Message);
					}
					RememberSession(context, session);
					response.GMTServerDatetime = state.Now;
					ProductListCmdResponse productList = response as ProductListCmdResponse;
					if (productList != null && productList.ProductList == null)
					{
						productList.ProductList = new List<ProductEntity>();
					}
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(String.Format("{0} failed: {1}", actionName, ex));
				context.Response.StatusCode = StatusCodes.Status500InternalServerError;
				return;
			}

			JObject json = JObject.FromObject(response);
			json[ResponseTypeField] = response.GetType().Name;
			context.Response.ContentType = "application/json; charset=utf-8";
			await context.Response.WriteAsync(json.ToString(Formatting.None));
		}

		Session SessionFor(HttpContext context)
		{
			Session session = state.SessionWithId(context.Request.Cookies[SessionCookie]);
			if (session == null)
			{
				session = state.NewSession();
			}
			return session;
		}

		/// <summary>
		/// A new session gets its cookie only once it holds something (a sign-in, a basket line): the app's first
		/// commands go out together without a cookie, and a late answer to one of them must not replace the cookie of
		/// the session that signed in meanwhile.
		/// </summary>
		void RememberSession(HttpContext context, Session session)
		{
			if (session.Id != context.Request.Cookies[SessionCookie] && (session.SignedIn || session.AnonymousBasket.Lines.Count > 0))
			{
				context.Response.Cookies.Append(SessionCookie, session.Id, new CookieOptions { Path = "/", HttpOnly = true });
			}
		}

		#endregion
	}
}
