extern alias server;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;
using UIKit;
using Grocery.iOS;
using Grocery.Common;

namespace Grocery.Tests
{
	/// <summary>
	/// The app as a user meets it: the back end's replacement on a free port, then the app started from Application.Main
	/// on a thread of its own (the stand-in host runs its main loop there). Runs inside an Isolated scenario.
	/// </summary>
	public sealed class App : OnMainLoop, IDisposable
	{
		readonly server::GroceryServer.Server backEnd;
		readonly Thread mainThread;

		App(string home)
		{
			backEnd = server::GroceryServer.Server.Start("http://127.0.0.1:0");
			Environment.SetEnvironmentVariable("GROCERY_ApiBaseUrl", backEnd.BaseUrl);
			Environment.SetEnvironmentVariable("GROCERY_HOME", home);

			MethodInfo main = typeof(Application).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			mainThread = new Thread(() => main.Invoke(null, new object[] { new string[0] }));
			mainThread.IsBackground = true;
			mainThread.Start();
			WaitFor(() => AppDelegate.Instance() != null && AppDelegate.Instance().Window != null);
		}

		/// <summary>A first launch: a new home folder, nothing remembered.</summary>
		public static App Launch()
		{
			return new App(Directory.CreateTempSubdirectory("grocery-home").FullName);
		}

		/// <summary>The user's settings as a launch after the first leaves them: the language chosen and the guide seen.</summary>
		public static App LaunchAgain()
		{
			string home = Directory.CreateTempSubdirectory("grocery-home").FullName;
			Environment.SetEnvironmentVariable("GROCERY_HOME", home);
			NSUserDefaults.StandardUserDefaults.SetBool(true, "Language_selected");
			NSUserDefaults.StandardUserDefaults.SetBool(true, "ONBOARDING_APP_LAUNCH_FIRST_TIME");
			NSUserDefaults.StandardUserDefaults.Synchronize();
			return new App(home);
		}

		#region Reading the screen

		public UINavigationController Navigation
		{
			get { return Read(() => AppDelegate.Instance().NavController); }
		}

		public UIViewController Top
		{
			get { return Read(() => AppDelegate.Instance().NavController.TopViewController); }
		}

		public UIAlertView Alert
		{
			get { return Read(() => UIAlertView.VisibleAlert); }
		}

		public static IEnumerable<UIView> Tree(UIView root)
		{
			yield return root;
			foreach (UIView child in root.Subviews)
			{
				foreach (UIView view in Tree(child))
				{
					yield return view;
				}
			}
		}

		/// <summary>The texts a user sees: of labels neither hidden nor transparent, nor lying in a view that is.</summary>
		public static IEnumerable<string> Texts(UIView root)
		{
			return Tree(root).OfType<UILabel>().Where(l => Shown(l) && !String.IsNullOrEmpty(l.Text)).Select(l => l.Text);
		}

		public static bool Shown(UIView view)
		{
			for (; view != null; view = view.Superview)
			{
				if (view.Hidden || view.Alpha <= 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The view a screen's [Outlet] of that name holds, as its nib connected it.</summary>
		public static T Outlet<T>(object owner, string name) where T : class
		{
			PropertyInfo outlet = owner.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return (T)outlet.GetValue(owner);
		}

		/// <summary>Types into a field as the keyboard would: its delegate is asked and EditingChanged is raised.</summary>
		public void Type(UITextField field, string text)
		{
			Do(() =>
			{
				field.Text = String.Empty;
				field.InsertText(text);
			});
		}

		/// <summary>Stops the back end: the app's next commands find nobody listening.</summary>
		public void StopBackEnd()
		{
			backEnd.Stop();
		}

		/// <summary>Waits for the splash to end, as the user does before touching the screen.</summary>
		public void WaitForSplash()
		{
			WaitFor(() => !AppDelegate.Instance().GroceryContainerViewController.ChildViewControllers.OfType<LoadingViewController>().Any(), "the splash to end");
		}

		/// <summary>Signs in through the sign-in screen, as the user does from the menu or the dashboard.</summary>
		public void SignIn(string email = "jane.doe@example.com", string password = "Groceries1")
		{
			WaitForSplash();
			Do(() => LoginUIManager.Instance.ShowLogin());
			var signIn = WaitFor(() => AppDelegate.Instance().ModalNavController == null ? null : AppDelegate.Instance().ModalNavController.TopViewController as Galtatia.iOS.UI.SignInViewController, "the sign-in screen");
			Type(Read(() => Outlet<UITextField>(signIn, "emailAddress")), email);
			Type(Read(() => Outlet<UITextField>(signIn, "password")), password);
			Tap(Read(() => Outlet<UIButton>(signIn, "signInButton")));
			WaitFor(() => GroceryIOC.Resolve<Grocery.Common.IGroceryController>().SignedIn(), "the sign-in");
		}

		/// <summary>Taps a table row as a finger would: the source may redirect or refuse it, the table marks it selected.</summary>
		public void TapRow(UITableView table, NSIndexPath indexPath)
		{
			Do(() =>
			{
				NSIndexPath row = table.Source.WillSelectRow(table, indexPath);
				if (row != null)
				{
					table.SelectRow(row, false, UITableViewScrollPosition.None);
					table.Source.RowSelected(table, row);
				}
			});
		}

		public void TapRow(UITableView table, int section, int row)
		{
			TapRow(table, NSIndexPath.FromRowSection(row, section));
		}

		/// <summary>Taps a row of the side menu.</summary>
		public void TapMenuRow(int section, int row)
		{
			TapRow(SideMenu(), section, row);
		}

		/// <summary>The side menu's table.</summary>
		public UITableView SideMenu()
		{
			return Read(() => Tree(AppDelegate.Instance().Window).OfType<UITableView>().First(t => t.Source == AppDelegate.Instance().SideMenuSource()));
		}

		/// <summary>Taps a control as a finger would.</summary>
		public void Tap(UIControl control)
		{
			Do(() => control.SendActionForControlEvents(UIControlEvent.TouchUpInside));
		}

		/// <summary>Answers the visible alert with the button of that title.</summary>
		public void Answer(string buttonTitle)
		{
			Do(() =>
			{
				UIAlertView alert = UIAlertView.VisibleAlert;
				for (int i = 0; i < alert.ButtonCount; i++)
				{
					if (alert.ButtonTitle(i) == buttonTitle)
					{
						alert.DismissWithClickedButtonIndex(i, false);
						return;
					}
				}
				throw new InvalidOperationException(String.Format("No button {0} on the alert", buttonTitle));
			});
		}

		#endregion

		public void Dispose()
		{
			Do(() => UIApplication.SharedApplication.Terminate());
			mainThread.Join(Patience);
			backEnd.Dispose();
		}
	}
}
