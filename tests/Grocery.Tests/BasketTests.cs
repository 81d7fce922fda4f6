/*
 * Exercises the grocery app's basket, delivery slots, addresses and checkout through its screens.
 * Each fact hands a static scenario to Isolated.Run, which launches an App, signs in, seeds the
 * basket through the basket controller's multi-add, then taps, types and checks labels, rows and
 * alerts. Screens and controls are found by walking view trees with App.Tree and reading named
 * outlets with App.Outlet. Reads go through app.Read, changes through app.Do, and steps that
 * depend on loading go through app.WaitFor with a description. The helpers chain: SignInWith calls
 * PutInBasket, BookHomeDelivery calls BookAndContinue, which calls BookFirstAvailableSlot, and
 * CheckOut runs OpenCheckoutPage then ConfirmCheckout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Foundation;
using Grocery.iOS;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;
using NorleVio.Grocery.Entity.Tactical;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// The basket (its lines, totals, substitutions and notes), slot booking, delivery addresses and checkout.
	/// </summary>
	public class BasketTests
	{
		/// <summary>
		/// Product ids passed as ProductEntity.ProductId. The totals asserted below imply their
		/// prices: two baked beans show £1.70 (85p each), and six colas show £6.00 (£1.00 each).
		/// </summary>
		const string BakedBeans = "250001127";
		const string Cola = "250001176";
		const string Apples = "250001001";

		#region Basket

		[Fact]
		public void TheBasketButtonOpensTheBasketWithItsLinesAndTotals() { Isolated.Run(TheBasketButtonOpensTheBasketWithItsLinesAndTotalsScenario); }

		/// <summary>
		/// Reaches the basket through the dashboard's basket bar rather than ShowBasket. The bar
		/// sits in the custom view of the last right bar button item, and its button is the
		/// basketButton outlet.
		/// </summary>
		static void TheBasketButtonOpensTheBasketWithItsLinesAndTotalsScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2);
				var dashboard = app.Top;
				BasketBarView bar = app.WaitFor(() => App.Tree(dashboard.NavigationItem.RightBarButtonItems.Last().CustomView).OfType<BasketBarView>().FirstOrDefault(), "the basket bar");
				app.Tap(app.Read(() => App.Outlet<UIButton>(bar, "basketButton")));

				BasketViewController basket = app.WaitFor(() => ShownBasket(app), "the basket");
				// Two tins at 85p give £1.70 with nothing saved, since the multi-buy needs three.
				app.WaitFor(() => Summary(app, basket) == "2 items £1.70 £0.00 saved", "the basket's totals");
				Assert.Contains("Example Baked Beans In Tomato Sauce 420G", app.Read(() => App.Texts(basket.BasketListView()).ToList()));
			}
		}

		[Fact]
		public void AddingAndRemovingInTheBasketUpdatesTheTotalsAndTheMultiBuySaving() { Isolated.Run(AddingAndRemovingInTheBasketUpdatesTheTotalsAndTheMultiBuySavingScenario); }

		static void AddingAndRemovingInTheBasketUpdatesTheTotalsAndTheMultiBuySavingScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2);
				BasketViewController basket = OpenBasket(app);

				// Row 0 of the last section is the baked beans line. A third tin meets the
				// three-for-£2.00 offer: 3 × 85p = £2.55, charged £2.00, so £0.55 is saved.
				// Removing one returns to the first totals.
				app.Tap(LineButton(app, basket, 0, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM));
				app.WaitFor(() => Summary(app, basket) == "3 items £2.00 £0.55 saved", "the multi-buy saving");

				app.Tap(LineButton(app, basket, 0, GroceryResources.AVOCADO_ACCESSIBILITY_REMOVE_ITEM));
				app.WaitFor(() => Summary(app, basket) == "2 items £1.70 £0.00 saved", "the totals after the removal");
			}
		}

		[Fact]
		public void EmptyingTheBasketShowsItEmpty() { Isolated.Run(EmptyingTheBasketShowsItEmptyScenario); }

		static void EmptyingTheBasketShowsItEmptyScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2);
				BasketViewController basket = OpenBasket(app);
				// The surcharge text is taken from the SurchargeViewCell and must appear exactly
				// once in the basket view, so the final DoesNotContain proves the emptied basket
				// dropped that one row.
				string surcharge = app.WaitFor(() => App.Tree(basket.BasketListView()).OfType<SurchargeViewCell>().Select(c => App.Outlet<UILabel>(c, "surchargeMessage").Text).FirstOrDefault(), "the surcharge message");
				Assert.Single(app.Read(() => App.Texts(basket.View).Where(t => t == surcharge).ToList()));

				app.Tap(Button(app, basket.View, GroceryResources.Avocado_Empty_basket));
				// Emptying asks first; app.Answer picks the alert button titled Empty, and only
				// after that do the empty-state text and zero totals appear.
				app.WaitFor(() => app.Alert != null && app.Alert.Message == GroceryResources.Avocado_EmptyBasket_Message, "the question");
				app.Answer(GroceryResources.Avocado_Empty);

				app.WaitFor(() => App.Texts(basket.View).Contains(GroceryResources.Avocado_Your_Basket_Is_Empty), "the empty basket");
				app.WaitFor(() => Summary(app, basket) == "0 items £0.00 £0.00 saved", "the empty totals");
				Assert.DoesNotContain(surcharge, app.Read(() => App.Texts(basket.View).ToList()));
			}
		}

		[Fact]
		public void OnAFirstLaunchTheBasketOpenedAThirdTimeAfterSigningOutShowsItEmpty() { Isolated.Run(OnAFirstLaunchTheBasketOpenedAThirdTimeAfterSigningOutShowsItEmptyScenario); }

		static void OnAFirstLaunchTheBasketOpenedAThirdTimeAfterSigningOutShowsItEmptyScenario()
		{
			// a first launch: the home screen, signed in, leaves the substitution guide to show on the third opening
			using (var app = App.Launch())
			{
				app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				app.SignIn("sam.green@example.com", "Groceries2");
				// The account signed in here brings two basket lines with it, so the wait makes
				// sure they have arrived before the basket is opened.
				app.WaitFor(() => GroceryIOC.Resolve<IBasketController>().BasketItems().Count() == 2, "Sam's basket");
				// Two openings and closings through ShowBasket(true) and ShowBasket(false) use up
				// the first two openings. Each opening waits in OpenBasket for visible lines. The
				// third opening comes after SignOut.
				for (int i = 0; i < 2; i++)
				{
					OpenBasket(app);
					app.Do(() => AppDelegate.Instance().ShowBasket(false));
				}
				SignOut(app);

				app.Do(() => AppDelegate.Instance().ShowBasket(true));
				BasketViewController basket = app.WaitFor(() => ShownBasket(app), "the basket");
				app.WaitFor(() => App.Texts(basket.View).Contains(GroceryResources.Avocado_Your_Basket_Is_Empty), "the empty basket");
				// An alpha of 1 on the basket's navigation view shows the third opening fully
				// visible, with the basket empty because the sign-out cleared it.
				Assert.Equal(1, app.Read(() => (double)basket.NavigationController.View.Alpha));
			}
		}

		[Fact]
		public void TheGridShowsTheSameLines() { Isolated.Run(TheGridShowsTheSameLinesScenario); }

		static void TheGridShowsTheSameLinesScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2, Cola, 1);
				BasketViewController basket = OpenBasket(app);
				// The grid toggle is the first button inside the custom view of the basket's last
				// right bar button item.
				UIButton toggle = app.Read(() => App.Tree(basket.NavigationItem.RightBarButtonItems.Last().CustomView).OfType<UIButton>().First());
				app.Tap(toggle);

				UICollectionView grid = app.Read(() => App.Outlet<UICollectionView>(basket, "basketGridCollectionView"));
				// The grid is an outlet that exists before the toggle. After the tap it must be
				// fully opaque and hold one tile per line, two here. The quantity texts are sorted
				// so tile order does not matter.
				Assert.Equal(1, app.Read(() => grid.Alpha));
				app.WaitFor(() => grid.VisibleCells.Length == 2, "the lines in the grid");
				// a tile shows its quantity when there are more than one
				Assert.Equal(new[] { "", "2" }, app.Read(() => grid.VisibleCells.Select(c => App.Outlet<UILabel>(c, "quantityLabel")).Select(q => q.Hidden ? "" : q.Text).OrderBy(t => t).ToArray()));
			}
		}

		[Fact]
		public void TheBasketStopsAddingAtTheProductsLimit() { Isolated.Run(TheBasketStopsAddingAtTheProductsLimitScenario); }

		static void TheBasketStopsAddingAtTheProductsLimitScenario()
		{
			using (var app = App.LaunchAgain())
			{
				// Five colas plus one from the line's add button reach six items at £1.00 each,
				// £6.00. This is the limit asserted here, after which the add button is disabled.
				SignInWith(app, Cola, 5);
				BasketViewController basket = OpenBasket(app);
				app.Tap(LineButton(app, basket, 0, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM));

				app.WaitFor(() => Summary(app, basket) == "6 items £6.00 £0.00 saved", "the sixth cola");
				app.WaitFor(() => !LineButton(app, basket, 0, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM).Enabled, "the add button to stop");
			}
		}

		[Fact]
		public void SubstituteAllSetsEveryLineAndOneLineCanBeSetAlone() { Isolated.Run(SubstituteAllSetsEveryLineAndOneLineCanBeSetAloneScenario); }

		static void SubstituteAllSetsEveryLineAndOneLineCanBeSetAloneScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2, Cola, 1);
				BasketViewController basket = OpenBasket(app);

				app.Tap(Button(app, basket.View, GroceryResources.BasketChangeAllSubstitution));
				var all = app.WaitFor(() => Modal(app) as SubstituteAllViewController, "substitute all");
				app.Tap(Button(app, all.View, GroceryResources.Avocado_iPad_SubstituteNone_ButtonTitle));
				app.WaitFor(() => Modal(app) == null, "substitute all to close");

				app.Tap(LineButton(app, basket, 1, "Sub"));
				var one = app.WaitFor(() => Modal(app) as SubstituteItemViewController, "substitute one");
				Assert.True(app.Read(() => Button(app, one.View, "Don't substitute").Selected));
				app.Tap(Button(app, one.View, "Substitute"));
				app.WaitFor(() => Modal(app) == null, "substitute one to close");

				app.Tap(LineButton(app, basket, 1, "Sub"));
				one = app.WaitFor(() => Modal(app) as SubstituteItemViewController, "substitute one again");
				Assert.True(app.Read(() => Button(app, one.View, "Substitute").Selected));
				app.Do(() => AppDelegate.Instance().CloseModalViewController(false));
				app.Tap(LineButton(app, basket, 0, "Sub"));
				one = app.WaitFor(() => Modal(app) as SubstituteItemViewController, "the other line's choice");
				Assert.True(app.Read(() => Button(app, one.View, "Don't substitute").Selected));
			}
		}

		[Fact]
		public void APickerNoteIsKeptOnItsLine() { Isolated.Run(APickerNoteIsKeptOnItsLineScenario); }

		static void APickerNoteIsKeptOnItsLineScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2);
				BasketViewController basket = OpenBasket(app);

				// The note is saved with Save and reopened from the same line, whose text field
				// must show the saved text.
				app.Tap(LineButton(app, basket, 0, "Note"));
				var note = app.WaitFor(() => Modal(app) as PickernoteViewController, "the picker note");
				app.Type(app.Read(() => App.Tree(note.View).OfType<UITextField>().First()), "Low sugar please");
				app.Tap(Button(app, note.View, GroceryResources.Save_Buttontitle));
				app.WaitFor(() => Modal(app) == null, "the note to close");

				app.Tap(LineButton(app, basket, 0, "Note"));
				note = app.WaitFor(() => Modal(app) as PickernoteViewController, "the picker note again");
				Assert.Equal("Low sugar please", app.Read(() => App.Tree(note.View).OfType<UITextField>().First().Text));
			}
		}

		[Fact]
		public void TheSurchargeMessageOpensItsExplanation() { Isolated.Run(TheSurchargeMessageOpensItsExplanationScenario); }

		static void TheSurchargeMessageOpensItsExplanationScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2);
				BasketViewController basket = OpenBasket(app);
				UITableView table = app.Read(() => basket.BasketListView());
				// With a surcharge, the table has two sections: the surcharge row at section 0,
				// row 0, and the lines after it. LineButton relies on this order by taking the
				// last section.
				app.WaitFor(() => table.NumberOfSections() == 2, "the surcharge row");
				SurchargeViewCell cell = app.Read(() => (SurchargeViewCell)table.CellAt(NSIndexPath.FromRowSection(0, 0)));
				app.Tap(app.Read(() => App.Tree(cell).OfType<UIButton>().First()));

				var info = app.WaitFor(() => basket.NavigationController.TopViewController as SurchargeInformationViewController, "the surcharge's explanation");
				var texts = app.Read(() => App.Texts(info.View).ToList());
				// The figures follow from two baked beans: the £25.00 threshold − £1.70 total =
				// £23.30 still to spend to avoid the £4.00 charge.
				Assert.Contains("A £4.00 charge applies to orders under £25.00.", texts);
				Assert.Contains("Spend £23.30 more to avoid the charge.", texts);
			}
		}

		#endregion

		#region Slots

		[Fact]
		public void ADeliverySlotBookedFromTheBasketShowsOnTheBasket() { Isolated.Run(ADeliverySlotBookedFromTheBasketShowsOnTheBasketScenario); }

		static void ADeliverySlotBookedFromTheBasketShowsOnTheBasketScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, BakedBeans, 2);
				BasketViewController basket = OpenBasket(app);
				// The slot summary view stays on the basket, so the same object is read again
				// after booking to see the chosen slot.
				ChosenSlotSummaryView slotSummary = app.Read(() => App.Tree(basket.View).OfType<ChosenSlotSummaryView>().First());
				app.Tap(app.Read(() => App.Outlet<UIButton>(slotSummary, "slotButton")));

				var deliveryType = app.WaitFor(() => basket.NavigationController.TopViewController as ChoseDeliveryTypeViewController, "the delivery types");
				Settled(app, deliveryType);
				app.Tap(app.Read(() => App.Outlet<UIButton>(deliveryType, "homeDeliveryButton")));
				var slots = app.WaitFor(() => basket.NavigationController.TopViewController as ChooseDeliverySlotViewController, "the delivery slots");
				Settled(app, slots);
				UITableView firstDay = app.WaitFor(() => CurrentSlotTable(slots), "the first day's slots");

				// four weeks of days; the second week's days load when one is tapped
				DayView[] days = app.Read(() => App.Tree(slots.View).OfType<DaysScrollView>().First().Subviews.OfType<DayView>().ToArray());
				Assert.Equal(28, days.Length);
				// Index 9 falls in the second week. The check after booking expects the day number
				// of DateTime.Today.AddDays(9), so index 0 is today. The wait compares table
				// instances because the new day shows in a different table.
				app.Tap(app.Read(() => App.Tree(days[9]).OfType<UIButton>().First()));
				app.WaitFor(() => CurrentSlotTable(slots) != null && CurrentSlotTable(slots) != firstDay, "the tenth day's slots");
				string time = BookAndContinue(app, basket.NavigationController, slots);

				app.WaitFor(() => basket.NavigationController.TopViewController == basket, "the basket again");
				// A slot row shows "HH:mm - HH:mm" while the summary shows ShortTime's form. So a
				// 14:00 - 15:00 booking is looked for as "2:00pm - 3:00pm".
				app.WaitFor(() => App.Texts(slotSummary).Contains(ShortTime(time)), "the chosen slot's time on the basket");
				var texts = app.Read(() => App.Texts(slotSummary).ToList());
				Assert.Contains(DateTime.Today.AddDays(9).Day.ToString(), texts);
				Assert.Contains("Home, SW1A 1AA", texts);
			}
		}

		[Fact]
		public void FourHourSlotsListByDayAndBook() { Isolated.Run(FourHourSlotsListByDayAndBookScenario); }

		static void FourHourSlotsListByDayAndBookScenario()
		{
			using (var app = App.LaunchAgain())
			{
				ChooseDeliverySlotViewController slots = OpenDeliverySlots(app);
				UITableView oneHour = app.Read(() => CurrentSlotTable(slots));
				// The visible GrocerySegmentedControl picks the slot length. After segment 1 is
				// set in code, SendActionForControlEvents delivers the ValueChanged a user's tap
				// would send.
				GrocerySegmentedControl hours = app.Read(() => App.Tree(slots.View).OfType<GrocerySegmentedControl>().Single(c => !c.Hidden));
				app.Do(() =>
				{
					hours.SelectedSegment = 1;
					hours.SendActionForControlEvents(UIControlEvent.ValueChanged);
				});
				app.WaitFor(() => CurrentSlotTable(slots) != null && CurrentSlotTable(slots) != oneHour, "the 4-hour slots");

				DayView[] days = app.Read(() => App.Tree(slots.View).OfType<DayView>().ToArray());
				// Booking is done on the second day shown, index 1.
				app.Tap(app.Read(() => App.Tree(days[1]).OfType<UIButton>().First()));
				string time = BookAndContinue(app, app.Navigation, slots);

				// A slot such as "08:00 - 12:00" splits on " - " into 08:00 and 12:00, whose
				// difference must be exactly four hours.
				TimeSpan[] ends = time.Split(" - ").Select(t => TimeSpan.Parse(t)).ToArray();
				Assert.Equal(TimeSpan.FromHours(4), ends[1] - ends[0]);
			}
		}

		[Fact]
		public void ACollectionSlotBookedOverADeliverySlotWarnsThenShowsOnTheDashboard() { Isolated.Run(ACollectionSlotBookedOverADeliverySlotWarnsThenShowsOnTheDashboardScenario); }

		static void ACollectionSlotBookedOverADeliverySlotWarnsThenShowsOnTheDashboardScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app);
				// Menu row 0,5 opens slot booking. A home delivery slot is booked first, so the
				// collection booking that follows meets the release warning.
				app.TapMenuRow(0, 5);
				BookHomeDelivery(app, app.Navigation);
				app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				app.TapMenuRow(0, 5);
				var deliveryType = app.WaitFor(() => app.Top as ChoseDeliveryTypeViewController, "the delivery types");
				Settled(app, deliveryType);
				app.Tap(app.Read(() => App.Outlet<UIButton>(deliveryType, "clickCollectButton")));

				var points = app.WaitFor(() => app.Top as ChooseCollectionPointViewController, "the collection points");
				UITableView list = app.Read(() => App.Outlet<UITableView>(points, "collectionPointList"));
				// Exactly two collection points near the default address's postcode are expected,
				// the first named as asserted. Tapping it opens its slots on the same slot page
				// type.
				app.WaitFor(() => list.NumberOfSections() > 0 && list.NumberOfRowsInSection(0) == 2, "the points near SW1A 1AA");
				Assert.Equal("Example Westminster Metro", app.Read(() => list.CellAt(NSIndexPath.FromRowSection(0, 0)).TextLabel.Text));
				app.TapRow(list, NSIndexPath.FromRowSection(0, 0));

				var slots = app.WaitFor(() => app.Top as ChooseDeliverySlotViewController, "the collection slots");
				// The warning text is passed so that BookAndContinue waits for this alert and
				// answers Yes before the confirmation.
				string time = BookAndContinue(app, app.Navigation, slots, "Changing to Click+Collect will release your reserved delivery slot. Do you want to continue?");

				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				var card = app.Read(() => dashboard.ChildViewControllers.OfType<DashboardContextCardViewController>().First());
				// The dashboard's context card is its first DashboardContextCardViewController
				// child. Contains on each text lets the time sit inside a longer line.
				app.WaitFor(() => App.Texts(card.View).Any(t => t.Contains(time)), "the slot on the dashboard");
			}
		}

		[Fact]
		public void NoCollectionPointNearTheAddressShowsTheEmptyState() { Isolated.Run(NoCollectionPointNearTheAddressShowsTheEmptyStateScenario); }

		static void NoCollectionPointNearTheAddressShowsTheEmptyStateScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				// The account used here has no collection point near its address, so the list is
				// hidden and the empty-state title shows instead.
				app.SignIn("sam.green@example.com", "Groceries2");
				app.TapMenuRow(0, 5);
				var deliveryType = app.WaitFor(() => app.Top as ChoseDeliveryTypeViewController, "the delivery types");
				Settled(app, deliveryType);
				app.Tap(app.Read(() => App.Outlet<UIButton>(deliveryType, "clickCollectButton")));

				var points = app.WaitFor(() => app.Top as ChooseCollectionPointViewController, "the collection points");
				app.WaitFor(() => App.Texts(points.View).Contains(GroceryResources.Avocado_Points_Error_Title), "the empty state");
				Assert.True(app.Read(() => App.Outlet<UITableView>(points, "collectionPointList").Hidden));
			}
		}

		#endregion

		#region Addresses

		[Fact]
		public void AnAddressFoundByItsPostcodeBecomesTheDefaultAndTheOldOneCanBeChosenAgain() { Isolated.Run(AnAddressFoundByItsPostcodeBecomesTheDefaultAndTheOldOneCanBeChosenAgainScenario); }

		static void AnAddressFoundByItsPostcodeBecomesTheDefaultAndTheOldOneCanBeChosenAgainScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var slots = OpenDeliverySlots(app);
				UILabel location = app.Read(() => App.Outlet<UILabel>(slots, "locationLabel"));
				// Home, SW1A 1AA is the default address before the change. Row 1 of the address
				// list opens the postcode search.
				Assert.Equal("Home, SW1A 1AA", app.Read(() => location.Text));

				var addresses = OpenAddresses(app, slots);
				UITableView list = app.Read(() => App.Outlet<UITableView>(addresses, "listDeliveryAddressTableView"));
				app.TapRow(list, NSIndexPath.FromRowSection(1, 0));
				var search = app.WaitFor(() => app.Top as AddNewAddressViewController, "the postcode search");
				// The typing ends with a newline, which is how the search is submitted here; the
				// unknown-postcode test does the same.
				app.Type(app.Read(() => App.Outlet<UITextField>(search, "searchPostcodeTextField")), "ec1a 1bb\n");

				var detail = app.WaitFor(() => app.Top as AddNewAddressDetailViewController, "the new address's details");
				UITableView form = app.Read(() => App.Outlet<UITableView>(detail, "addressDetailTable"));
				app.WaitFor(() => form.Source != null, "the address form");
				// Section 1, row 1 of the form holds the town found for the postcode. The cell's
				// texts are joined and trimmed so its whole text is compared.
				Assert.Equal("London", app.Read(() => String.Join("", App.Texts(form.CellAt(NSIndexPath.FromRowSection(1, 1)))).Trim()));
				// Rows 0 and 2 of section 1 open HouseNameListViewController lists, here for the
				// street line and the property type. Row 4 takes the name the address is listed
				// under, and section 2, rows 1 and 2, take two phone numbers.
				Choose(app, form, 0, "10 King Edward Street");
				Choose(app, form, 2, "Flat");
				app.Type(app.Read(() => ((ValidatedRegistrationCell)form.CellAt(NSIndexPath.FromRowSection(4, 1))).TextField), "Work");
				app.Type(app.Read(() => ((ValidatedRegistrationCell)form.CellAt(NSIndexPath.FromRowSection(1, 2))).TextField), "02079460002");
				app.Type(app.Read(() => ((ValidatedRegistrationCell)form.CellAt(NSIndexPath.FromRowSection(2, 2))).TextField), "02079460003");
				app.Tap(Button(app, form, GroceryResources.Add_New_Address_Done));

				app.WaitFor(() => app.Top == slots, "the slot page again");
				// The typed "ec1a 1bb" shows as "EC1A 1BB" after the name, and the new address has
				// become the slot page's location.
				app.WaitFor(() => location.Text == "Work, EC1A 1BB", "the new default address");

				addresses = OpenAddresses(app, slots);
				list = app.Read(() => App.Outlet<UITableView>(addresses, "listDeliveryAddressTableView"));
				// Three rows are now awaited: the two addresses and the row that adds one. Tapping
				// the old address at row 0 makes it the default again.
				app.WaitFor(() => list.NumberOfRowsInSection(0) == 3, "both addresses");
				Assert.Equal("Home, SW1A 1AA", app.Read(() => list.CellAt(NSIndexPath.FromRowSection(0, 0)).TextLabel.Text));
				app.TapRow(list, NSIndexPath.FromRowSection(0, 0));
				app.WaitFor(() => app.Top == slots, "the slot page once more");
				app.WaitFor(() => location.Text == "Home, SW1A 1AA", "the old address as the default");
			}
		}

		[Fact]
		public void AnUnknownPostcodeFindsNoAddress() { Isolated.Run(AnUnknownPostcodeFindsNoAddressScenario); }

		static void AnUnknownPostcodeFindsNoAddressScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var slots = OpenDeliverySlots(app);
				var addresses = OpenAddresses(app, slots);
				app.TapRow(app.Read(() => App.Outlet<UITableView>(addresses, "listDeliveryAddressTableView")), NSIndexPath.FromRowSection(1, 0));
				var search = app.WaitFor(() => app.Top as AddNewAddressViewController, "the postcode search");
				app.Type(app.Read(() => App.Outlet<UITextField>(search, "searchPostcodeTextField")), "ZZ9 9ZZ\n");

				// An unknown postcode gives an alert and no navigation: the search screen stays on
				// top.
				app.WaitFor(() => app.Alert != null, "the refusal");
				Assert.Equal("Sorry, we could not find this postcode.", app.Alert.Message);
				Assert.Same(search, app.Top);
			}
		}

		#endregion

		#region Checkout

		[Fact]
		public void WithoutASlotCheckoutAsksForOneFirstThenOpensTheCheckoutPage() { Isolated.Run(WithoutASlotCheckoutAsksForOneFirstThenOpensTheCheckoutPageScenario); }

		static void WithoutASlotCheckoutAsksForOneFirstThenOpensTheCheckoutPageScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app, Apples, 2);
				BasketViewController basket = OpenBasket(app);
				// With no slot booked, Checkout leads first to the delivery types on the basket's
				// navigation stack. Once a slot is booked, the checkout page follows.
				app.Tap(CheckoutButton(app, basket.View));

				BookHomeDelivery(app, basket.NavigationController);

				var checkout = app.WaitFor(() => basket.NavigationController.TopViewController as CheckoutViewController, "the checkout page");
				UIWebView page = app.Read(() => App.Tree(checkout.View).OfType<UIWebView>().First());
				// The web view's request must be for the controller's own CheckoutURL, compared as
				// an absolute string.
				Assert.Equal(checkout.CheckoutURL, app.Read(() => page.Request.Url.AbsoluteString));
			}
		}

		[Fact]
		public void TheCheckoutConfirmationsOkPlacesTheOrderAndReturnsHomeStillSignedIn() { Isolated.Run(TheCheckoutConfirmationsOkPlacesTheOrderAndReturnsHomeStillSignedInScenario); }

		static void TheCheckoutConfirmationsOkPlacesTheOrderAndReturnsHomeStillSignedInScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app);
				string time;
				// SignInWith passes no products here, so OpenCheckoutPage adds apples to an empty
				// basket and returns the booked time through the out parameter.
				CheckoutViewController checkout = OpenCheckoutPage(app, out time);
				var dashboard = ConfirmCheckout(app, checkout);
				var card = app.Read(() => dashboard.ChildViewControllers.OfType<DashboardContextCardViewController>().First());
				// The card must show both the order-placed title and the booked time, and the
				// greeting shows that the session survived the checkout.
				app.WaitFor(() => App.Texts(card.View).Contains(GroceryResources.DASHBOARD_ORDER_PLACED_TITLE_MESSAGE) && App.Texts(card.View).Any(t => t.Contains(time)), "the new order on the dashboard");
				Assert.Contains("Hello Jane", app.Read(() => App.Texts(dashboard.View).ToList()));

				// Reopening the basket shows it emptied by the placed order, with every total at
				// zero.
				app.Do(() => AppDelegate.Instance().ShowBasket(true));
				BasketViewController basket = app.WaitFor(() => ShownBasket(app), "the basket");
				app.WaitFor(() => Summary(app, basket) == "0 items £0.00 £0.00 saved", "the empty basket");
				app.Do(() => AppDelegate.Instance().ShowBasket(false));
				AssertTwoPendingOrders(app);
			}
		}

		[Fact]
		public void ReachingTheGroceriesPagesEndsTheCheckoutAndKeepsTheSession() { Isolated.Run(ReachingTheGroceriesPagesEndsTheCheckoutAndKeepsTheSessionScenario); }

		static void ReachingTheGroceriesPagesEndsTheCheckoutAndKeepsTheSessionScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app);
				string time;
				CheckoutViewController checkout = OpenCheckoutPage(app, out time);
				// This address is the groceries home behind the checkout proxy, not the
				// confirmation page that ConfirmCheckout loads. Reaching it ends the checkout with
				// the done-or-expired alert, and after OK the order still counts among the pending
				// ones.
				LoadCheckoutPage(app, checkout, "https://checkout-proxy.example/mt/secure.shop.example/groceries/");

				app.WaitFor(() => app.Alert != null, "the checkout's end");
				Assert.Equal(GroceryResources.AVOCADO_CHECKOUT_DONE_OR_SLOT_EXIRED, app.Alert.Message);
				app.Answer(GroceryResources.OK);
				HomeAfterCheckout(app, checkout);
				AssertTwoPendingOrders(app);
			}
		}

		[Fact]
		public void WithAppRatingServedLaterAsksAgainAfterTheCountAndNoThanksNeverAgain() { Isolated.Run(WithAppRatingServedLaterAsksAgainAfterTheCountAndNoThanksNeverAgainScenario); }

		static void WithAppRatingServedLaterAsksAgainAfterTheCountAndNoThanksNeverAgainScenario()
		{
			// With a count of 2, the first checkout shows no alert and the second asks. Later
			// restarts the count, so the third is quiet and the fourth asks again. No stops the
			// asking, so the fifth is quiet, and no store link was ever opened.
			using (var app = LaunchWithAppRating(2))
			{
				SignInWith(app);
				Assert.Null(CheckOut(app));
				Assert.Equal(GroceryResources.RateTheAppMessage, CheckOut(app).Message);
				app.Answer(GroceryResources.RateTheAppLaterButtonTitle);

				Assert.Null(CheckOut(app));
				Assert.NotNull(CheckOut(app));
				app.Answer(GroceryResources.RateTheAppNoButtonTitle);

				Assert.Null(CheckOut(app));
				Assert.Empty(app.Read(() => UIApplication.SharedApplication.OpenedUrls.ToList()));
			}
		}

		[Fact]
		public void RatingTheAppOpensTheStoreLink() { Isolated.Run(RatingTheAppOpensTheStoreLinkScenario); }

		static void RatingTheAppOpensTheStoreLinkScenario()
		{
			// With a count of 1, the first checkout asks. Its OK opens the store link, which the
			// UIApplication stub records in OpenedUrls instead of leaving the app.
			using (var app = LaunchWithAppRating(1))
			{
				SignInWith(app);
				Assert.Equal(GroceryResources.RateTheAppTitle, CheckOut(app).Title);
				app.Answer(GroceryResources.RateTheAppOkButtonTitle);

				Assert.Equal(new[] { "itms-apps://itunes.apple.com/app/idIPHONE_APP_ID" }, app.Read(() => UIApplication.SharedApplication.OpenedUrls.Select(u => u.AbsoluteString).ToArray()));
			}
		}

		[Fact]
		public void ABasketWithIssuesIsCheckedFirstAndOffersTheRestOfTheShelf() { Isolated.Run(ABasketWithIssuesIsCheckedFirstAndOffersTheRestOfTheShelfScenario); }

		static void ABasketWithIssuesIsCheckedFirstAndOffersTheRestOfTheShelfScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				// This account's basket holds an unavailable product and a line short of its
				// multi-buy, so after a slot is booked, Checkout stops at the just-checking screen
				// listing them.
				app.SignIn("sam.green@example.com", "Groceries2");
				BasketViewController basket = OpenBasket(app);
				app.Tap(CheckoutButton(app, basket.View));
				BookHomeDelivery(app, basket.NavigationController);

				var check = app.WaitFor(() => basket.NavigationController.TopViewController as JustCheckingViewController, "just checking");
				UITableView issues = app.Read(() => App.Tree(check.View).OfType<UITableView>().First(t => t.Source is JustCheckingTableViewSource));
				app.WaitFor(() => issues.NumberOfSections() > 0, "the issues");
				// The texts within each row and across rows are joined with " | ", so one Contains
				// checks a product together with its message.
				string texts = app.Read(() => String.Join(" | ", Rows(issues).SelectMany(r => App.Texts(issues.CellAt(r)))));
				Assert.Contains("Example Iceberg Lettuce Each | Sorry, this product is currently unavailable.", texts);
				Assert.Contains("Example Baked Beans In Tomato Sauce 420G | You have missed a promotion. Any 3 for £2.00", texts);

				UITableViewCell lettuce = app.Read(() => Rows(issues).Select(r => issues.CellAt(r)).First(c => App.Texts(c).Contains("Example Iceberg Lettuce Each")));
				// The choose-other control is the label in the lettuce row that carries a gesture
				// recognizer. Setting its State to Recognized makes the UIGestureRecognizer stub
				// run the recognizer's actions, because the recognizer is enabled and on a view,
				// standing in for a tap.
				UILabel chooseOther = app.Read(() => App.Tree(lettuce).OfType<UILabel>().First(l => l.GestureRecognizers.Any()));
				app.Do(() => chooseOther.GestureRecognizers.First().State = UIGestureRecognizerState.Recognized);
				var shelf = app.WaitFor(() => basket.NavigationController.TopViewController as RestOfShelfViewController, "the rest of the shelf");
				// The shelf screen must list another product, the one asserted here.
				app.WaitFor(() => App.Texts(shelf.View).Contains("Example Cherry Tomatoes 250G"), "the shelf's other products");
			}
		}

		[Fact]
		public void CheckoutWithAnEmptyBasketIsRefused() { Isolated.Run(CheckoutWithAnEmptyBasketIsRefusedScenario); }

		static void CheckoutWithAnEmptyBasketIsRefusedScenario()
		{
			using (var app = App.LaunchAgain())
			{
				SignInWith(app);
				app.TapMenuRow(0, 5);
				BookHomeDelivery(app, app.Navigation);
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				var card = app.Read(() => dashboard.ChildViewControllers.OfType<DashboardContextCardViewController>().First());
				// The card's Checkout appears once a slot is booked. With the basket empty, it
				// gives the refusal and leaves the basket on top of its own navigation.
				UIButton checkout = app.WaitFor(() => App.Tree(card.View).OfType<UIButton>().FirstOrDefault(b => b.Title(UIControlState.Normal) == GroceryResources.CHECKOUT), "the dashboard's Checkout");
				app.Tap(checkout);

				app.WaitFor(() => app.Alert != null, "the refusal");
				Assert.Equal("Your basket is empty. Please add some products before you check out.", app.Alert.Message);
				Assert.IsType<BasketViewController>(app.Read(() => ShownBasket(app).NavigationController.TopViewController));
			}
		}

		#endregion

		#region Helpers

		/// <summary>Signs in and puts the products (id, quantity, ...) in the basket as a list's "add all" does.</summary>
		static void SignInWith(App app, params object[] productsAndQuantities)
		{
			// The dashboard must be shown before the sign-in starts.
			app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
			app.SignIn();
			PutInBasket(app, productsAndQuantities);
		}

		/// <summary>Puts the products (id, quantity, ...) in the basket as a list's "add all" does.</summary>
		static void PutInBasket(App app, params object[] productsAndQuantities)
		{
			var products = new List<ProductEntity>();
			// Arguments alternate a product id (string) and a quantity (int): ("250001127", 2,
			// "250001176", 1) gives two entities. An odd count fails at productsAndQuantities[i +
			// 1], and a wrong type fails at its cast.
			for (int i = 0; i < productsAndQuantities.Length; i += 2)
			{
				products.Add(new ProductEntity { ProductId = (string)productsAndQuantities[i], Quantity = (int)productsAndQuantities[i + 1], IsAvailable = true, AddEnabled = "Y" });
			}
			IBasketController basket = GroceryIOC.Resolve<IBasketController>();
			// as a user would, after the basket the sign-in (or checkout) asked for has come
			app.WaitFor(() => !((BasketManager)basket).BasketItemsRefreshInProgress(), "the basket after the sign-in");
			// The wait compares the number of lines with the number of entities; with no products,
			// it looks for zero lines.
			app.Do(() => basket.ChangeBasketWithMultiAdd(products));
			app.WaitFor(() => basket.BasketItems().Count() == products.Count, "the basket's lines");
		}

		/// <summary>The menu's Sign out, then Sign out on the question: signed out, the basket emptied.</summary>
		static void SignOut(App app)
		{
			// IdentityTests supplies the menu and its button lookup. The waits check both the
			// signed-in flag and that the basket was cleared.
			UserCell menu = IdentityTests.OpenMenu(app);
			app.Tap(app.Read(() => IdentityTests.Button(App.Outlet<UIView>(menu, "loggedInView"), "Sign out")));
			app.WaitFor(() => UIAlertView.VisibleAlert, "the sign-out question");
			app.Answer("Sign out");
			app.WaitFor(() => !GroceryIOC.Resolve<IGroceryController>().SignedIn(), "the sign-out");
			app.WaitFor(() => GroceryIOC.Resolve<IBasketController>().Basket() == null, "the basket to empty");
		}

		/// <summary>
		/// From the delivery types (on top of the navigation): home delivery, the first slot with a price, Book, then the
		/// confirmation's Continue. The booked slot's time, as the slot's row showed it ("HH:mm - HH:mm").
		/// </summary>
		static string BookHomeDelivery(App app, UINavigationController navigation)
		{
			// The caller must already have led to the delivery types, for example with the
			// basket's slot button or Checkout; this only waits for them on the given navigation
			// controller.
			var deliveryType = app.WaitFor(() => navigation.TopViewController as ChoseDeliveryTypeViewController, "the delivery types");
			Settled(app, deliveryType);
			app.Tap(app.Read(() => App.Outlet<UIButton>(deliveryType, "homeDeliveryButton")));
			var slots = app.WaitFor(() => navigation.TopViewController as ChooseDeliverySlotViewController, "the delivery slots");
			return BookAndContinue(app, navigation, slots);
		}

		/// <summary>
		/// From the slot page: the first slot with a price, Book, Yes to the warning expected (if any), then the
		/// confirmation's Continue.
		/// </summary>
		static string BookAndContinue(App app, UINavigationController navigation, ChooseDeliverySlotViewController slots, string warning = null)
		{
			// The time is read from the tapped row before booking, because the confirmation and
			// summaries are then checked against it.
			string time = BookFirstAvailableSlot(app, slots);
			if (warning != null)
			{
				// A warning passed in must come and is answered Yes. With none passed, no alert is
				// answered here.
				app.WaitFor(() => app.Alert != null, "the warning");
				Assert.Equal(warning, app.Alert.Message);
				app.Answer(GroceryResources.YES);
			}

			var confirmation = app.WaitFor(() => navigation.TopViewController as SlotBookConfirmationViewController, "the slot's confirmation");
			app.WaitFor(() => App.Texts(confirmation.View).Any(t => t.Contains(time)), "the booked time");
			app.Tap(Button(app, confirmation.View, GroceryResources.Continue_Button_Title));
			return time;
		}

		/// <summary>"14:00 - 15:00" as the slot summaries show it: "2:00pm - 3:00pm".</summary>
		static string ShortTime(string time)
		{
			// Under the invariant culture, "14:00" parsed as HH:mm and formatted as h:mmtt gives
			// "2:00PM", which is then lower-cased to "2:00pm". Text not in HH:mm form throws
			// FormatException.
			return String.Join(" - ", time.Split(" - ").Select(t => DateTime.ParseExact(t, "HH:mm", System.Globalization.CultureInfo.InvariantCulture).ToString("h:mmtt", System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant()));
		}

		/// <summary>Waits, as a user would, until the screen's progress has faded out.</summary>
		static void Settled(App app, UIViewController screen)
		{
			// A screen without a progress view counts as settled at once; the message names the
			// screen's type.
			app.WaitFor(() => !App.Tree(screen.View).OfType<GroceryProgressView>().Any(p => p.Alpha > 0), String.Format("{0} to load", screen.GetType().Name));
		}

		/// <summary>Taps the first slot with a price on the day the slot page shows, then Book: the slot's time as its row showed it.</summary>
		static string BookFirstAvailableSlot(App app, ChooseDeliverySlotViewController slots)
		{
			Settled(app, slots);
			UITableView table = app.WaitFor(() => CurrentSlotTable(slots), "the day's slots");
			// Rows are scanned in section order, and a row counts as available when its priceLabel
			// differs from the unavailable text.
			NSIndexPath row = app.WaitFor(() => Rows(table).FirstOrDefault(r => SlotPrice(table, r) != GroceryResources.Avocado_Slot_Unavailable), "an available slot");
			string time = app.Read(() => App.Outlet<UILabel>(table.CellAt(row), "timeLabel").Text);
			app.TapRow(table, row);
			// Selecting the row enables a button in the bottom banner, and the first enabled one
			// is taken as Book.
			BottomBannerView banner = app.Read(() => App.Tree(slots.View).OfType<BottomBannerView>().First());
			app.Tap(app.Read(() => App.Tree(banner).OfType<UIButton>().First(b => b.Enabled)));
			return time;
		}

		static UITableView CurrentSlotTable(ChooseDeliverySlotViewController slots)
		{
			// The day's table is a private field read by reflection; a table with no sections yet
			// counts as not loaded and gives null. Renaming the field makes GetField return null
			// and GetValue throw.
			var field = typeof(ChooseDeliverySlotViewController).GetField("currentCalendarTableView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			UITableView table = (UITableView)field.GetValue(slots);
			return table != null && table.NumberOfSections() > 0 ? table : null;
		}

		static IEnumerable<NSIndexPath> Rows(UITableView table)
		{
			// Section and row counts are asked again at each step, so the enumeration follows the
			// table as it stands at that moment.
			for (int section = 0; section < table.NumberOfSections(); section++)
			{
				for (int row = 0; row < table.NumberOfRowsInSection(section); row++)
				{
					yield return NSIndexPath.FromRowSection(row, section);
				}
			}
		}

		static string SlotPrice(UITableView table, NSIndexPath row)
		{
			// Unavailable slots show GroceryResources.Avocado_Slot_Unavailable in this label
			// instead of a price.
			return App.Outlet<UILabel>(table.CellAt(row), "priceLabel").Text;
		}
		/// <summary>Signs in, then Book a slot from the menu, then home delivery: the slot page, loaded.</summary>
		static ChooseDeliverySlotViewController OpenDeliverySlots(App app)
		{
			// Signs in with an empty basket, and returns only once the current day's table has
			// sections, so callers can read slots at once.
			SignInWith(app);
			app.TapMenuRow(0, 5);
			var deliveryType = app.WaitFor(() => app.Top as ChoseDeliveryTypeViewController, "the delivery types");
			Settled(app, deliveryType);
			app.Tap(app.Read(() => App.Outlet<UIButton>(deliveryType, "homeDeliveryButton")));
			var slots = app.WaitFor(() => app.Top as ChooseDeliverySlotViewController, "the delivery slots");
			Settled(app, slots);
			app.WaitFor(() => CurrentSlotTable(slots), "the day's slots");
			return slots;
		}

		/// <summary>The slot page's Change: the delivery addresses, loaded.</summary>
		static ListDeliveryAddressViewController OpenAddresses(App app, ChooseDeliverySlotViewController slots)
		{
			app.Tap(Button(app, slots.View, GroceryResources.Avocado_Change_Button_Title));
			var addresses = app.WaitFor(() => app.Top as ListDeliveryAddressViewController, "the delivery addresses");
			UITableView list = app.Read(() => App.Outlet<UITableView>(addresses, "listDeliveryAddressTableView"));
			// More than one row is awaited: the tests tap row 1 to add an address, and at least
			// one saved address precedes it.
			app.WaitFor(() => list.Source != null && list.NumberOfRowsInSection(0) > 1, "the addresses");
			return addresses;
		}

		/// <summary>Taps a choice row of the new address's form, then the item of that text in the list it opens.</summary>
		static void Choose(App app, UITableView form, int row, string item)
		{
			// Choice rows are in section 1 of the form; picking an item closes the list, and the
			// form returns on top.
			app.TapRow(form, NSIndexPath.FromRowSection(row, 1));
			var choices = app.WaitFor(() => app.Top as HouseNameListViewController, "the choices");
			UITableView list = app.Read(() => App.Outlet<UITableView>(choices, "houseNameListTableView"));
			NSIndexPath found = app.WaitFor(() => Rows(list).FirstOrDefault(r => list.CellAt(r).TextLabel.Text == item), item);
			app.TapRow(list, found);
			app.WaitFor(() => !(app.Top is HouseNameListViewController), "the form again");
		}

		/// <summary>The screen's bottom banner button (Checkout, or the title given).</summary>
		static UIButton CheckoutButton(App app, UIView view, string title = null)
		{
			// Only enabled buttons match, and every BottomBannerView in the tree is searched for
			// the title.
			return app.WaitFor(() => App.Tree(view).OfType<BottomBannerView>().SelectMany(b => App.Tree(b)).OfType<UIButton>().FirstOrDefault(b => b.Title(UIControlState.Normal) == (title ?? GroceryResources.CHECKOUT) && b.Enabled), "the banner's button");
		}
		/// <summary>Puts apples in the basket, books a home delivery slot from it, then Checkout: the checkout page.</summary>
		static CheckoutViewController OpenCheckoutPage(App app, out string time)
		{
			// Adds two apples to whatever the basket holds and books a home delivery slot through
			// the basket's slot button, then checks out. The out value is the booked slot's time.
			PutInBasket(app, Apples, 2);
			BasketViewController basket = OpenBasket(app);
			app.Tap(app.Read(() => App.Outlet<UIButton>(App.Tree(basket.View).OfType<ChosenSlotSummaryView>().First(), "slotButton")));
			time = BookHomeDelivery(app, basket.NavigationController);
			app.WaitFor(() => basket.NavigationController.TopViewController == basket, "the basket again");
			app.Tap(CheckoutButton(app, basket.View));
			return app.WaitFor(() => basket.NavigationController.TopViewController as CheckoutViewController, "the checkout page");
		}

		/// <summary>The checkout site leads its page to the address (the site itself is not rebuilt).</summary>
		static void LoadCheckoutPage(App app, CheckoutViewController checkout, string url)
		{
			UIWebView page = app.Read(() => App.Tree(checkout.View).OfType<UIWebView>().First());
			// Loading a request into the page's web view stands in for the checkout site
			// navigating itself to that address.
			app.Do(() => page.LoadRequest(new NSUrlRequest(new NSUrl(url))));
		}

		/// <summary>The checkout site reaches its confirmation, then the banner's OK: the home screen.</summary>
		static DashboardiPhoneContainerViewController ConfirmCheckout(App app, CheckoutViewController checkout)
		{
			LoadCheckoutPage(app, checkout, "https://checkout-proxy.example/mt/secure.shop.example/groceries/checkout/confirmation/default.aspx?order=1");
			// After the confirmation address, the banner button is titled OK rather than Checkout.
			app.Tap(CheckoutButton(app, checkout.View, GroceryResources.OK));
			return HomeAfterCheckout(app, checkout);
		}

		/// <summary>The home screen the ended checkout returns to, once the basket has slid away and its page is gone.</summary>
		static DashboardiPhoneContainerViewController HomeAfterCheckout(App app, CheckoutViewController checkout)
		{
			// Gives null while the basket is shown or the checkout page is still on a navigation
			// stack, so the home screen is taken only after both are gone.
			return app.WaitFor(() => AppDelegate.Instance().IsBasketShown() || checkout.NavigationController != null ? null : app.Top as DashboardiPhoneContainerViewController, "the home screen");
		}

		/// <summary>A whole checkout of apples, signed in: the alert the home screen then shows, if any.</summary>
		static UIAlertView CheckOut(App app)
		{
			string time;
			// Each call is a full checkout of two apples with a newly booked slot. The result is
			// whatever app.Alert holds once home, null when there is no alert.
			ConfirmCheckout(app, OpenCheckoutPage(app, out time));
			return app.Alert;
		}

		/// <summary>A launch whose Leanplum serves AllowAppRating on, with the number of checkouts before the app asks.</summary>
		static App LaunchWithAppRating(int checkouts)
		{
			// The variables are cleared in finally as soon as LaunchAgain returns, so the launch
			// must read them before returning, and later tests do not see them.
			Environment.SetEnvironmentVariable("GROCERY_Leanplum_AllowAppRating", "true");
			Environment.SetEnvironmentVariable("GROCERY_Leanplum_CheckoutsForAppRating", checkouts.ToString());
			try
			{
				return App.LaunchAgain();
			}
			finally
			{
				Environment.SetEnvironmentVariable("GROCERY_Leanplum_AllowAppRating", null);
				Environment.SetEnvironmentVariable("GROCERY_Leanplum_CheckoutsForAppRating", null);
			}
		}

		/// <summary>My orders, signed in: Jane's pending order and the one just placed.</summary>
		static void AssertTwoPendingOrders(App app)
		{
			UITableView orders = OrdersTests.OpenMyOrders(app);
			// Section 0 of my orders must hold two rows: the existing pending order and the one
			// just placed.
			app.WaitFor(() => orders.NumberOfRowsInSection(0) == 2, "the new order among the pending ones");
		}

		static BasketViewController OpenBasket(App app)
		{
			// The wait for visible BasketTableViewCell rows makes this helper suit baskets with
			// lines. The empty-basket tests call ShowBasket and ShownBasket directly.
			app.Do(() => AppDelegate.Instance().ShowBasket(true));
			BasketViewController basket = app.WaitFor(() => ShownBasket(app), "the basket");
			app.WaitFor(() => basket.BasketListView().VisibleCells.OfType<BasketTableViewCell>().Any(), "the basket's lines");
			return basket;
		}

		static BasketViewController ShownBasket(App app)
		{
			// Null while the basket is hidden. Otherwise the basket is the top controller of one
			// of the container's child navigation controllers.
			if (!AppDelegate.Instance().IsBasketShown())
			{
				return null;
			}
			return AppDelegate.Instance().GroceryContainerViewController.ChildViewControllers.OfType<UINavigationController>()
				.Select(n => n.TopViewController).OfType<BasketViewController>().FirstOrDefault();
		}

		static UIViewController Modal(App app)
		{
			// Null when there is no modal navigation controller, which the tests use to see that a
			// modal has closed.
			return app.Read(() => AppDelegate.Instance().ModalNavController == null ? null : AppDelegate.Instance().ModalNavController.TopViewController);
		}

		/// <summary>The summary as "N items £guide £saving saved".</summary>
		static string Summary(App app, BasketViewController basket)
		{
			return app.Read(() =>
			{
				BasketSummaryView summary = App.Tree(basket.View).OfType<BasketSummaryView>().First();
				// Two baked beans read "2 items £1.70 £0.00 saved", taken from itemsDataLabel,
				// guidePriceDataLabel and savingsDataLabel.
				return String.Format("{0} items {1} {2} saved", App.Outlet<UILabel>(summary, "itemsDataLabel").Text, App.Outlet<UILabel>(summary, "guidePriceDataLabel").Text, App.Outlet<UILabel>(summary, "savingsDataLabel").Text);
			});
		}

		static UIButton Button(App app, UIView view, string title)
		{
			// First throws when no button in the tree has that title in the Normal state.
			return app.Read(() => App.Tree(view).OfType<UIButton>().First(b => b.Title(UIControlState.Normal) == title));
		}

		/// <summary>A button of the basket's line at a row, by its title or its accessibility label.</summary>
		static UIButton LineButton(App app, BasketViewController basket, int row, string titleOrLabel)
		{
			return app.Read(() =>
			{
				UITableView table = basket.BasketListView();
				// Lines are in the last section, after the surcharge section when there is one;
				// row counts from 0 within it.
				int section = (int)table.NumberOfSections() - 1;
				UITableViewCell cell = table.CellAt(NSIndexPath.FromRowSection(row, section));
				// Matching the accessibility label as well as the title lets one helper find a
				// line's buttons by either.
				return App.Tree(cell).OfType<UIButton>().First(b => b.Title(UIControlState.Normal) == titleOrLabel || b.AccessibilityLabel == titleOrLabel);
			});
		}

		#endregion
	}
}
