/*
 * Drives the app's sign-in, registration and sign-out screens end to end, each scenario in a fresh
 * copy of the app through Isolated.Run. Each Fact only passes a static scenario method to
 * Isolated.Run, which finds the method of the same name in a newly loaded copy of this assembly
 * and invokes it, so scenarios must stay static and parameterless. Inside a scenario, views and
 * controllers are read through app.Read or app.WaitFor and touched through app.Do, Tap or Type.
 * The helpers at the end find the dashboard, the modal on top and the side menu's user cell, and
 * fill fields as a user would.
 */
using System;
using System.IO;
using System.Linq;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.iOS;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// Signing in, registering and signing out, as the user does them from the dashboard and the side menu.
	/// </summary>
	public class IdentityTests
	{
		#region Sign in

		/// <summary>
		/// Isolated.Run looks this method up by the class's full name and the method's name in the
		/// reloaded assembly and calls it with no target, so renaming it or making it an instance
		/// method breaks the lookup.
		/// </summary>
		[Fact]
		public void SigningInFromTheDashboardGreetsJaneThereAndInTheMenu() { Isolated.Run(SigningInFromTheDashboardGreetsJaneThereAndInTheMenuScenario); }

		static void SigningInFromTheDashboardGreetsJaneThereAndInTheMenuScenario()
		{
			// The using block disposes the launched app when the scenario ends, even when an
			// assertion throws.
			using (var app = App.LaunchAgain())
			{
				var dashboard = Dashboard(app);
				// A guest sees the welcome card as a child of the dashboard; WaitFor repeats the
				// read until the card exists, so it may appear after the dashboard does.
				var welcome = app.WaitFor(() => dashboard.ChildViewControllers.OfType<DashboardGuestWelcomeController>().FirstOrDefault(), "the guest welcome card");
				// No basket before sign-in; the wait at the end checks that one arrives
				// afterwards.
				Assert.Null(app.Read(() => GroceryIOC.Resolve<IBasketController>().Basket()));
				app.Tap(app.Read(() => Button(welcome.View, "Sign in")));

				// Modal waits until the modal navigation controller's top screen is a
				// SignInViewController, so the fields below are read only once it is up.
				var signIn = Modal<SignInViewController>(app);
				app.Type(app.Read(() => App.Outlet<UITextField>(signIn, "emailAddress")), "jane.doe@example.com");
				app.Type(app.Read(() => App.Outlet<UITextField>(signIn, "password")), "Groceries1");
				app.Tap(app.Read(() => App.Outlet<UIButton>(signIn, "signInButton")));

				// The modal navigation controller being cleared marks the end of the sign-in; only
				// then is the dashboard's text checked.
				app.WaitFor(() => AppDelegate.Instance().ModalNavController == null, "the sign-in to close");
				app.WaitFor(() => App.Texts(dashboard.View).Contains("Hello Jane"), "the dashboard's greeting");
				// After sign-in the guest card is gone from the dashboard's children.
				Assert.False(app.Read(() => dashboard.ChildViewControllers.OfType<DashboardGuestWelcomeController>().Any()));

				var menu = Menu(app);
				Assert.False(app.Read(() => App.Outlet<UIView>(menu, "loggedInView").Hidden));
				Assert.Equal("Hello Jane", app.Read(() => App.Outlet<UILabel>(menu, "customerWelcome").Text));
				// The basket is waited for rather than asserted, because it can arrive after the
				// greeting.
				app.WaitFor(() => GroceryIOC.Resolve<IBasketController>().Basket() != null, "the basket");
			}
		}

		[Fact]
		public void SigningInFromTheMenuLoadsSamsBasket() { Isolated.Run(SigningInFromTheMenuLoadsSamsBasketScenario); }

		static void SigningInFromTheMenuLoadsSamsBasketScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var menu = OpenMenu(app);
				// Signed out, the sign-in button lives in loggedOutView; Button matches only
				// buttons not hidden themselves.
				app.Tap(app.Read(() => Button(App.Outlet<UIView>(menu, "loggedOutView"), "Sign in")));

				var signIn = Modal<SignInViewController>(app);
				app.Type(app.Read(() => App.Outlet<UITextField>(signIn, "emailAddress")), "sam.green@example.com");
				app.Type(app.Read(() => App.Outlet<UITextField>(signIn, "password")), "Groceries2");
				app.Tap(app.Read(() => App.Outlet<UIButton>(signIn, "signInButton")));

				app.WaitFor(() => AppDelegate.Instance().ModalNavController == null, "the sign-in to close");
				app.WaitFor(() => App.Outlet<UILabel>(menu, "customerWelcome").Text == "Hello Sam", "the menu's greeting");
				// Sam's account holds two items; the count is awaited because the basket loads
				// after the greeting.
				app.WaitFor(() => GroceryIOC.Resolve<IBasketController>().BasketItems().Count() == 2, "Sam's basket");
				Assert.Contains(app.Read(() => GroceryIOC.Resolve<IBasketController>().BasketItems().Select(i => i.Name).ToList()), n => n.Contains("Baked Beans"));
			}
		}

		[Fact]
		public void AWrongPasswordShowsTheServersMessageAndKeepsTheSignInOpen() { Isolated.Run(AWrongPasswordShowsTheServersMessageAndKeepsTheSignInOpenScenario); }

		static void AWrongPasswordShowsTheServersMessageAndKeepsTheSignInOpenScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				// ShowLogin opens the sign-in directly on the main loop; the Dashboard call before
				// it waits for the launch to reach the dashboard.
				app.Do(() => LoginUIManager.Instance.ShowLogin());
				var signIn = Modal<SignInViewController>(app);
				app.Type(app.Read(() => App.Outlet<UITextField>(signIn, "emailAddress")), "jane.doe@example.com");
				app.Type(app.Read(() => App.Outlet<UITextField>(signIn, "password")), "Groceries9");
				app.Tap(app.Read(() => App.Outlet<UIButton>(signIn, "signInButton")));

				// VisibleAlert is null until the alert shows, so WaitFor returns it once it
				// appears.
				var alert = app.WaitFor(() => UIAlertView.VisibleAlert, "the error alert");
				Assert.Equal("Sorry, your email address or password is not recognised.", app.Read(() => alert.Message));
				app.Answer("OK");

				// The same instance is still on top: the refused sign-in neither closes nor
				// replaces the screen.
				Assert.Same(signIn, app.Read(() => AppDelegate.Instance().ModalNavController.TopViewController));
				Assert.True(app.Read(() => App.Outlet<UITextField>(signIn, "password").Enabled));
				Assert.False(app.Read(() => GroceryIOC.Resolve<IGroceryController>().SignedIn()));
			}
		}

		[Fact]
		public void AnEmptyPasswordIsRefusedBeforeAnythingIsSent() { Isolated.Run(AnEmptyPasswordIsRefusedBeforeAnythingIsSentScenario); }

		static void AnEmptyPasswordIsRefusedBeforeAnythingIsSentScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				app.Do(() => LoginUIManager.Instance.ShowLogin());
				var signIn = Modal<SignInViewController>(app);
				app.Type(app.Read(() => App.Outlet<UITextField>(signIn, "emailAddress")), "jane.doe@example.com");
				// The password is left empty, so the tap meets the field's own check.
				app.Tap(app.Read(() => App.Outlet<UIButton>(signIn, "signInButton")));

				var password = app.Read(() => App.Outlet<ValidatedTextField>(signIn, "password"));
				// HasError on the ValidatedTextField shows the empty password was refused on the
				// device.
				Assert.True(app.Read(() => password.HasError));
				Assert.True(app.Read(() => password.Enabled));
				Assert.True(app.Read(() => App.Outlet<UIButton>(signIn, "signInButton").UserInteractionEnabled));
				// An absence cannot be waited for, so a fixed 300 ms gives any request sent after
				// all time to raise an alert before app.Alert is checked.
				System.Threading.Thread.Sleep(300);
				Assert.Null(app.Alert);
				Assert.False(app.Read(() => GroceryIOC.Resolve<IGroceryController>().SignedIn()));
			}
		}

		#endregion

		#region Register

		[Fact]
		public void ANewCustomerRegistersInTwoStepsThenSignsIn() { Isolated.Run(ANewCustomerRegistersInTwoStepsThenSignsInScenario); }

		static void ANewCustomerRegistersInTwoStepsThenSignsInScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var dashboard = Dashboard(app);
				var welcome = app.WaitFor(() => dashboard.ChildViewControllers.OfType<DashboardGuestWelcomeController>().FirstOrDefault(), "the guest welcome card");
				app.Tap(app.Read(() => Button(welcome.View, "Register")));

				var first = Modal<RegistrationViewController>(app);
				Enter(app, first, "emailAddress", "alex.new@example.com");
				Enter(app, first, "confirmEmail", "alex.new@example.com");
				Enter(app, first, "postcode", "SW1A 1AA");
				Enter(app, first, "clubcard", "634004123456789017");
				// Button returns null while no visible Next button exists, so WaitFor waits until
				// it is shown.
				var next = app.WaitFor(() => Button(first.View, "Next"), "the Next button");
				Assert.True(app.Read(() => next.Enabled));
				app.Tap(next);

				var second = Modal<RegistrationStep2ViewController>(app);
				var form = app.Read(() => App.Outlet<UITableView>(second, "formTableView"));
				// The postcode entered on the first page comes back with its town on the second
				// page's form.
				Assert.Contains("SW1A 1AA, London", app.Read(() => App.Texts(form).ToList()));

				// The title picker opens from the TitleShowCell's button; its list is the table in
				// the form's tree whose Source is a TitleTableSource.
				app.Tap(app.Read(() => App.Outlet<UIButton>(App.Tree(form).OfType<TitleShowCell>().First(), "titleButton")));
				var titles = app.WaitFor(() => App.Tree(form).OfType<UITableView>().FirstOrDefault(t => t.Source is TitleTableSource), "the title list");
				// Row 0 of section 0 picks the first title; RowSelected is called on the source
				// directly, as a tap on the row would.
				app.Do(() => titles.Source.RowSelected(titles, NSIndexPath.FromRowSection(0, 0)));

				// Entries are matched to these fields by position, so the cells' order in the view
				// tree decides where each value goes; for example fields[6] and fields[7] both
				// take Shopping1.
				var fields = app.Read(() => App.Tree(form).OfType<ValidatedRegistrationCell>().Select(c => c.TextField).ToList());
				string[] entries = { "Alex", "New", "Home", "07700 900123", "020 7946 0002", "020 7946 0003", "Shopping1", "Shopping1" };
				for (int i = 0; i < entries.Length; i++)
				{
					Enter(app, fields[i], entries[i]);
				}

				// Row 1 of section 2 opens the address chooser; this index is tied to the form's
				// layout.
				app.Do(() => form.Source.RowSelected(form, NSIndexPath.FromRowSection(1, 2)));
				var addresses = app.WaitFor(() => AppDelegate.Instance().ModalNavController.TopViewController as AddressChooseController, "the address list");
				var addressList = app.Read(() => App.Outlet<UITableView>(addresses, "addressListView"));
				// Choosing the first address should return to the form, which the next wait
				// checks.
				app.Do(() => addressList.Source.RowSelected(addressList, NSIndexPath.FromRowSection(0, 0)));
				app.WaitFor(() => AppDelegate.Instance().ModalNavController.TopViewController == second, "back to the form");
				Assert.Contains("1 Palace Road", app.Read(() => App.Texts(form).ToList()));

				// The terms are accepted before Register is read and asserted enabled.
				app.Tap(app.Read(() => Button(form, "I accept the terms and conditions")));
				var register = app.Read(() => Button(form, "Register"));
				Assert.True(app.Read(() => register.Enabled));
				app.Tap(register);

				app.WaitFor(() => AppDelegate.Instance().ModalNavController == null, "the registration to close");
				Assert.Null(app.Alert);

				// Signing in with the new email and password, then waiting for "Hello Alex", shows
				// the registered account can be used.
				app.SignIn("alex.new@example.com", "Shopping1");
				app.WaitFor(() => App.Texts(dashboard.View).Contains("Hello Alex"), "the new customer's greeting");
			}
		}

		[Fact]
		public void AMismatchedConfirmEmailIsShownAndKeepsNextDisabled() { Isolated.Run(AMismatchedConfirmEmailIsShownAndKeepsNextDisabledScenario); }

		static void AMismatchedConfirmEmailIsShownAndKeepsNextDisabledScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				// ShowRegistration opens the first page directly, skipping the welcome card.
				app.Do(() => LoginUIManager.Instance.ShowRegistration());
				var first = Modal<RegistrationViewController>(app);
				Enter(app, first, "emailAddress", "alex.new@example.com");
				Enter(app, first, "postcode", "SW1A 1AA");
				Enter(app, first, "clubcard", "634004123456789017");
				// Entered last, with the other fields valid, so the mismatch is the only thing
				// keeping Next disabled.
				Enter(app, first, "confirmEmail", "alex.other@example.com");

				Assert.Contains("The email addresses do not match", app.Read(() => App.Texts(first.View).ToList()));
				Assert.False(app.Read(() => Button(first.View, "Next").Enabled));
			}
		}

		[Fact]
		public void AnUnknownPostcodeShowsTheServersMessageOnTheFirstPage() { Isolated.Run(AnUnknownPostcodeShowsTheServersMessageOnTheFirstPageScenario); }

		static void AnUnknownPostcodeShowsTheServersMessageOnTheFirstPageScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				app.Do(() => LoginUIManager.Instance.ShowRegistration());
				var first = Modal<RegistrationViewController>(app);
				Enter(app, first, "emailAddress", "alex.new@example.com");
				Enter(app, first, "confirmEmail", "alex.new@example.com");
				Enter(app, first, "postcode", "ZZ9 9ZZ");
				// Tapping noClubcardButton replaces the clubcard entry, so only the unknown
				// postcode can be wrong when Next is tapped.
				app.Tap(app.Read(() => App.Outlet<UIButton>(first, "noClubcardButton")));
				app.Tap(app.Read(() => Button(first.View, "Next")));

				var alert = app.WaitFor(() => UIAlertView.VisibleAlert, "the error alert");
				Assert.Equal("Sorry, we could not find this postcode.", app.Read(() => alert.Message));
				app.Answer("OK");
				// After the alert the first page is still on top, so the customer can correct the
				// postcode.
				Assert.Same(first, app.Read(() => AppDelegate.Instance().ModalNavController.TopViewController));
			}
		}

		[Fact]
		public void ScanningAClubcardFillsItsNumberIn() { Isolated.Run(ScanningAClubcardFillsItsNumberInScenario); }

		static void ScanningAClubcardFillsItsNumberInScenario()
		{
			// The picture is written and GROCERY_ScannerImage is set before LaunchAgain, so the
			// launched app can see the variable.
			string picture = App.BarcodePicture(ZXing.BarcodeFormat.CODE_128, "634004123456789017");
			Environment.SetEnvironmentVariable("GROCERY_ScannerImage", picture);
			// The finally clears the process-wide variable and deletes the file even when the
			// scenario fails, so later scenarios do not pick up this picture.
			try
			{
				using (var app = App.LaunchAgain())
				{
					Dashboard(app);
					app.Do(() => LoginUIManager.Instance.ShowRegistration());
					var first = Modal<RegistrationViewController>(app);
					app.Tap(app.Read(() => App.Outlet<UIButton>(first, "cameraButton")));
					// The scanner is first seen on top; the first page then returns on top without
					// any tap, once the picture is read.
					app.WaitFor(() => AppDelegate.Instance().ModalNavController.TopViewController is ScanClubcardViewController, "the scanner");

					app.WaitFor(() => AppDelegate.Instance().ModalNavController.TopViewController == first, "back from the scanner");
					// The scanned number fills the clubcard field exactly as encoded.
					Assert.Equal("634004123456789017", app.Read(() => App.Outlet<UITextField>(first, "clubcard").Text));
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("GROCERY_ScannerImage", null);
				File.Delete(picture);
			}
		}

		[Fact]
		public void CustomerServicesCallsTheNumberTapped() { Isolated.Run(CustomerServicesCallsTheNumberTappedScenario); }

		static void CustomerServicesCallsTheNumberTappedScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				app.Do(() => LoginUIManager.Instance.ShowRegistration());
				var first = Modal<RegistrationViewController>(app);
				app.Tap(app.Read(() => App.Outlet<UIButton>(first, "customerServicesButton")));

				var services = app.WaitFor(() => AppDelegate.Instance().ModalNavController.TopViewController as CustomerServicesViewController, "customer services");
				var mobile = app.Read(() => App.Outlet<UIButton>(services, "mobileButton"));
				// The title is read before the tap so the dialled URL can be compared with what
				// the customer saw.
				string number = app.Read(() => mobile.TitleLabel.Text);
				app.Tap(mobile);

				// OpenedUrls records the URLs the app opened; the last one comes from this tap.
				string dialled = app.Read(() => UIApplication.SharedApplication.OpenedUrls.Last().AbsoluteString);
				// Only digits and '+' are kept from the title: "+44 20 7946 0000" would give
				// "tel:+442079460000".
				Assert.Equal("tel:" + new string(number.Where(c => Char.IsDigit(c) || c == '+').ToArray()), dialled);
			}
		}

		#endregion

		#region Sign out

		[Fact]
		public void SigningOutFromTheMenuEmptiesTheBasketAndWelcomesAGuest() { Isolated.Run(SigningOutFromTheMenuEmptiesTheBasketAndWelcomesAGuestScenario); }

		static void SigningOutFromTheMenuEmptiesTheBasketAndWelcomesAGuestScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var dashboard = Dashboard(app);
				// Basket and slot details are awaited before signing out, so their emptiness
				// afterwards shows the sign-out cleared them.
				app.SignIn("sam.green@example.com", "Groceries2");
				app.WaitFor(() => GroceryIOC.Resolve<IBasketController>().BasketItems().Count() == 2, "Sam's basket");
				app.WaitFor(() => GroceryIOC.Resolve<ISlotController>().ChosenSlotDetails() != null, "Sam's slot details");

				var menu = OpenMenu(app);
				app.Tap(app.Read(() => Button(App.Outlet<UIView>(menu, "loggedInView"), "Sign out")));
				app.WaitFor(() => UIAlertView.VisibleAlert, "the sign-out question");
				// Answering "Sign out" confirms; the checks below follow the confirmed path.
				app.Answer("Sign out");

				app.WaitFor(() => !GroceryIOC.Resolve<IGroceryController>().SignedIn(), "the sign-out");
				app.WaitFor(() => !GroceryIOC.Resolve<IBasketController>().BasketItems().Any(), "the basket to empty");
				// The chosen slot details are cleared along with the basket.
				Assert.Null(app.Read(() => GroceryIOC.Resolve<ISlotController>().ChosenSlotDetails()));
				app.WaitFor(() => !App.Outlet<UIView>(menu, "loggedOutView").Hidden, "the menu signed out");
				Assert.True(app.Read(() => App.Outlet<UIView>(menu, "loggedInView").Hidden));
				// The dashboard is found again rather than reusing the one read at launch, since
				// the test does not rely on it being the same instance.
				var home = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				app.WaitFor(() => home.ChildViewControllers.OfType<DashboardGuestWelcomeController>().Any(), "the guest welcome card");
				Assert.DoesNotContain("Hello Sam", app.Read(() => App.Texts(home.View).ToList()));
				// The menu is reopened so its texts are read as shown after sign-out.
				menu = OpenMenu(app);
				Assert.DoesNotContain("Hello Sam", app.Read(() => App.Texts(menu).ToList()));
			}
		}

		[Fact]
		public void CancellingTheSignOutKeepsTheCustomerSignedIn() { Isolated.Run(CancellingTheSignOutKeepsTheCustomerSignedInScenario); }

		static void CancellingTheSignOutKeepsTheCustomerSignedInScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var dashboard = Dashboard(app);
				// The no-argument SignIn is expected to sign in as Jane, as the greeting asserted
				// below shows.
				app.SignIn();

				var menu = OpenMenu(app);
				app.Tap(app.Read(() => Button(App.Outlet<UIView>(menu, "loggedInView"), "Sign out")));
				app.WaitFor(() => UIAlertView.VisibleAlert, "the sign-out question");
				app.Answer("Cancel");

				// As with the empty password, a fixed wait lets any sign-out started by mistake
				// take effect before the checks.
				System.Threading.Thread.Sleep(300);
				Assert.True(app.Read(() => GroceryIOC.Resolve<IGroceryController>().SignedIn()));
				Assert.False(app.Read(() => App.Outlet<UIView>(menu, "loggedInView").Hidden));
				Assert.Contains("Hello Jane", app.Read(() => App.Texts(dashboard.View).ToList()));
			}
		}

		#endregion

		#region Helpers

		static DashboardiPhoneContainerViewController Dashboard(App app)
		{
			// Null while the top screen is another type, so WaitFor keeps trying until the
			// dashboard is on top.
			return app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
		}

		static T Modal<T>(App app) where T : UIViewController
		{
			// Null while no modal is shown or its top screen is another type; the type's name
			// labels the timeout.
			return app.WaitFor(() => AppDelegate.Instance().ModalNavController == null ? null : AppDelegate.Instance().ModalNavController.TopViewController as T, typeof(T).Name);
		}

		/// <summary>Opens the side menu with the navigation bar's menu button and gives its user cell.</summary>
		internal static UserCell OpenMenu(App app)
		{
			// The top screen is read once, before the tap changes anything.
			var top = app.Top;
			// The menu button is the first UIButton among the left bar items' custom views.
			app.Tap(app.Read(() => top.NavigationItem.LeftBarButtonItems.Select(i => i.CustomView).OfType<UIButton>().First()));
			UserCell menu = Menu(app);
			// Waits until the cell's superview is fully opaque, Alpha 1, so later taps land on a
			// shown menu.
			app.WaitFor(() => menu.Superview.Alpha == 1, "the side menu");
			return menu;
		}

		static UserCell Menu(App app)
		{
			// The user cell is searched for in the container view's tree whether or not the menu
			// is open.
			return app.Read(() => App.Tree(AppDelegate.Instance().GroceryContainerViewController.View).OfType<UserCell>().First());
		}

		/// <summary>The visible button of that title.</summary>
		internal static UIButton Button(UIView root, string title)
		{
			// Only each button's own Hidden flag is checked, not its ancestors'; null when no
			// button matches.
			return App.Tree(root).OfType<UIButton>().FirstOrDefault(b => !b.Hidden && b.Title(UIControlState.Normal) == title);
		}

		/// <summary>Taps into the field, types, and leaves it, as the user does.</summary>
		static void Enter(App app, UITextField field, string text)
		{
			// Resigning first responder after typing ends the editing, which the confirm-email
			// mismatch check relies on.
			app.Do(() => field.BecomeFirstResponder());
			app.Type(field, text);
			app.Do(() => field.ResignFirstResponder());
		}

		static void Enter(App app, UIViewController screen, string outlet, string text)
		{
			// The outlet is read on the main loop, then filled like any other field.
			Enter(app, app.Read(() => App.Outlet<UITextField>(screen, outlet)), text);
		}
		#endregion
	}
}
