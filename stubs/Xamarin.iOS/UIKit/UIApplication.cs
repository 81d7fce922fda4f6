// Stand-in for iOS: the application object, its delegate and the main entry that runs the main loop, plus the window,
// screen and device (an iPhone with a 320x568 screen running iOS 9.0).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UIApplication", true)]
	public class UIApplication : UIResponder
	{
		static UIApplication shared = new UIApplication();
		readonly List<NSUrl> openedUrls = new List<NSUrl>();

		public static UIApplication SharedApplication
		{
			get { return shared; }
		}

		#region Main

		/// <summary>Creates the delegate registered under delegateClassName, calls FinishedLaunching, then runs the
		/// main loop on the calling thread until Terminate is called.</summary>
		public static void Main(string[] args, string principalClassName, string delegateClassName)
		{
			shared = new UIApplication();
			Type type = FindRegisteredType(delegateClassName, Assembly.GetCallingAssembly());
			if (type == null)
			{
				throw new InvalidOperationException(String.Format("No class is registered as '{0}'", delegateClassName));
			}
			UIApplicationDelegate appDelegate = (UIApplicationDelegate)Activator.CreateInstance(type);
			shared.Delegate = appDelegate;
			NSRunLoop.Main.Enqueue(() =>
			{
				if (!appDelegate.FinishedLaunching(shared, null))
				{
					return;
				}
				appDelegate.OnActivated(shared);
			});
			NSRunLoop.Main.Run();
		}

		/// <summary>The class of the loaded assemblies registered under the name (or with that .NET name).</summary>
		internal static Type FindRegisteredType(string name, params Assembly[] first)
		{
			List<Assembly> assemblies = new List<Assembly>();
			assemblies.AddRange(first.Where(a => a != null));
			if (Assembly.GetEntryAssembly() != null)
			{
				assemblies.Add(Assembly.GetEntryAssembly());
			}
			assemblies.AddRange(System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(UIApplication).Assembly).Assemblies);
			Type byName = null;
			foreach (Assembly assembly in assemblies.Distinct())
			{
				if (assembly.IsDynamic)
				{
					continue;
				}
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types.Where(t => t != null).ToArray();
				}
				foreach (Type type in types)
				{
					RegisterAttribute register = (RegisterAttribute)type.GetCustomAttribute(typeof(RegisterAttribute), false);
					if (register != null && register.Name == name)
					{
						return type;
					}
					if (byName == null && (type.Name == name || type.FullName == name))
					{
						byName = type;
					}
				}
			}
			return byName;
		}

		/// <summary>Ends the app: stops the main loop that Main runs.</summary>
		public void Terminate()
		{
			if (Delegate != null)
			{
				Delegate.WillTerminate(this);
			}
			NSRunLoop.Main.Stop();
		}

		#endregion

		public virtual UIApplicationDelegate Delegate { get; set; }

		public virtual UIWindow KeyWindow { get; internal set; }

		#region URLs

		/// <summary>The URLs the app asked to open (in another app), oldest first.</summary>
		public List<NSUrl> OpenedUrls
		{
			get { return openedUrls; }
		}

		public virtual bool OpenUrl(NSUrl url)
		{
			openedUrls.Add(url);
			return true;
		}

		public virtual bool CanOpenUrl(NSUrl url)
		{
			return true;
		}

		#endregion

		#region Status bar and indicators

		public virtual bool NetworkActivityIndicatorVisible { get; set; }

		public virtual bool StatusBarHidden { get; set; }

		public virtual CGRect StatusBarFrame
		{
			get { return StatusBarHidden ? CGRect.Empty : new CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, 20); }
		}

		#endregion
	}

	[Register("UIApplicationDelegate", true)]
	[Model]
	public class UIApplicationDelegate : NSObject
	{
		public UIApplicationDelegate()
		{
		}

		public virtual UIWindow Window { get; set; }

		public virtual bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
		{
			return true;
		}

		public virtual void OnActivated(UIApplication application)
		{
		}

		public virtual void WillTerminate(UIApplication application)
		{
		}
	}

	[Register("UIWindow", true)]
	public class UIWindow : UIView
	{
		UIViewController rootViewController;
		bool shown;

		public UIWindow(CGRect frame) : base(frame)
		{
		}

		public UIWindow(IntPtr handle) : base(handle)
		{
		}

		/// <summary>Whether MakeKeyAndVisible has put the window on screen.</summary>
		internal bool IsShown
		{
			get { return shown && !Hidden; }
		}

		public virtual UIViewController RootViewController
		{
			get { return rootViewController; }
			set
			{
				UIViewController old = rootViewController;
				rootViewController = value;
				if (!shown)
				{
					return;
				}
				if (value != null)
				{
					InstallRootView();
				}
				if (old != null && !ReferenceEquals(old, value) && old.IsViewLoaded && ReferenceEquals(old.View.Superview, this))
				{
					old.View.RemoveFromSuperview();
				}
			}
		}

		void InstallRootView()
		{
			UIView rootView = rootViewController.View;
			if (!ReferenceEquals(rootView.Superview, this))
			{
				rootView.Frame = Bounds;
				InsertSubview(rootView, 0);
			}
		}

		/// <summary>Shows the window: loads the root view controller's view and brings its appear calls.</summary>
		public virtual void MakeKeyAndVisible()
		{
			UIApplication.SharedApplication.KeyWindow = this;
			Hidden = false;
			if (shown)
			{
				return;
			}
			shown = true;
			if (rootViewController != null)
			{
				InstallRootView();
			}
			List<UIViewController> controllers = ControllersInTree();
			UIViewController.SendAppear(controllers, true);
			UIViewController.SendAppear(controllers, false);
		}
	}

	[Register("UIScreen", true)]
	public class UIScreen : NSObject
	{
		static readonly UIScreen main = new UIScreen();

		public UIScreen()
		{
			Brightness = 0.5f;
		}

		public static UIScreen MainScreen
		{
			get { return main; }
		}

		public virtual CGRect Bounds
		{
			get { return new CGRect(0, 0, 320, 568); }
		}

		public virtual nfloat Scale
		{
			get { return 2; }
		}

		public virtual nfloat Brightness { get; set; }
	}

	[Register("UIDevice", true)]
	public class UIDevice : NSObject
	{
		static readonly UIDevice current = new UIDevice();

		public static UIDevice CurrentDevice
		{
			get { return current; }
		}

		public virtual UIUserInterfaceIdiom UserInterfaceIdiom
		{
			get { return UIUserInterfaceIdiom.Phone; }
		}

		public virtual string SystemVersion
		{
			get { return "9.0"; }
		}

		/// <summary>The hardware's model: an iPhone, unless GROCERY_DeviceModel names another (the iPhone app runs on an iPad too).</summary>
		public virtual string Model
		{
			get { return Environment.GetEnvironmentVariable("GROCERY_DeviceModel") ?? "iPhone"; }
		}
	}
}
