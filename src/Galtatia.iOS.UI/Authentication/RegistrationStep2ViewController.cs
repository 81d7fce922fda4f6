/*
 * Runs the second registration screen as a form table driven by RegistrationTableSource. That
 * source calls back through IRegisterDelegate to scroll, show errors, open linked pages, push the
 * address chooser and show a title drop-down. Registration sends the shared RegisterUser from the
 * app delegate to a provider made by UserIdentityManager's RegisterActions, and that provider's
 * update and error events arrive in RegisterUpdated or RegisterError. Both handlers first call the
 * form source's RegistrationComplete and then report to tracking. Success closes the modal, and
 * after an error the form's RegisterProfile runs again when ActionError returns true.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using NorleVio.Core.ActionVOs;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Step 2 of registration, pushed by RegistrationViewController once the email and postcode are checked: the
	/// RegistrationTableSource form (title, names, address, phones, password, terms). Register sends the
	/// RegisterUser through UserIdentityManager's RegisterActions and closes the modal when it succeeds.
	/// </summary>
	[Register("RegistrationStep2ViewController")]
	public class RegistrationStep2ViewController : GaltatiaModalViewController, IRegisterDelegate
	{
		#region Constants

		private const string TermsAndConditionsLink = "http://mobile.example/mt/www.galtatia.com/termsandconditions/termsconditionsGeneral.htm?un_jtt_application_platform=iphone";
		private const string PrivacyPolicyLink = "http://mobile.example/mt/www.galtatia.com/termsandconditions/privacy.htm?un_jtt_application_platform=iphone";
		private const string ClubcardTermsAndConditionsLink = "http://m.loyalty.example/clubcard";

		#endregion

		#region Members

		/// <summary>
		/// It is made once per screen, and its handlers are attached in the constructor, so its
		/// update and error events report to this screen.
		/// </summary>
		private RegisterUserProvider registerUserProvider;
		private RegistrationTableSource registrationSource;
		private UITableView titleListView;

		#endregion

		#region Constructor

		public RegistrationStep2ViewController() : base("RegistrationStep2ViewController", null)
		{
			SetPreferedPopoverSize(new CGSize(442, 447));
			registerUserProvider = UserIdentityManager.Instance().RegisterActions.CreateProvider() as RegisterUserProvider;
			registerUserProvider.ProviderUpdateError += new ProviderUpdateHandler(this.RegisterError);
			registerUserProvider.ProviderUpdated += new ProviderUpdateHandler(this.RegisterUpdated);
		}

		#endregion

		#region View lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			UserIdentityManager.Instance().RegistrationTracking.RegistrationOpened(2);

			Title = CommonResources.Registration_Title;
			View.BackgroundColor = UIColor.White;

			// The width passed is the table's minus 30, matching the 15-point inset on each side
			// that ShowTitleList also uses for the title drop-down.
			registrationSource = new RegistrationTableSource(this, formTableView.Frame.Width - 30);
			formTableView.Source = registrationSource;
			formTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			formTableView.BackgroundColor = UIColor.Clear;
			formTableView.SetAccessibilityId("registration_form");
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);

			// Back from the address list: show the chosen address and check whether Register can be tapped.
			formTableView.ReloadData();
			registrationSource.ValidateFields();
		}

		#endregion

		#region IRegisterDelegate

		public void GracefullResign()
		{
			View.EndEditing(true);
		}

		public void ItemSelected(ValidatedRegistrationCell cell, bool animated)
		{
			// IndexPathForCell returns null for a cell that is not currently in the table, and in
			// that case nothing scrolls.
			NSIndexPath indexPath = formTableView.IndexPathForCell(cell);
			if (indexPath != null)
			{
				formTableView.ScrollToRow(indexPath, UITableViewScrollPosition.Top, animated);
			}
		}

		public void ShowErrorPanel(ValidatedRegistrationCell cell, bool animated)
		{
			ShowErrorPanelWithMessage(cell.TextField.DefaultError, animated);
		}

		public void HideErrorPanel()
		{
			HideErrorPanel(true);
		}

		public void StartRegistration()
		{
			// The 2 passed to tracking marks this step of registration, as in the opened, success
			// and failed calls.
			UserIdentityManager.Instance().RegistrationTracking.RegistrationAttempt(2);

			// Params are read from the shared RegisterUser at tap time, so the address and title
			// chosen on the pushed screens are included.
			registerUserProvider.SetParams(GaltatiaAppDelegate.Instance().RegisterUser);
			registerUserProvider.Update(true);
		}

		public void ShowCustomerServices()
		{
			UserIdentityManager.Instance().RegistrationTracking.TrackCustomerServicesClick();
			CustomerServicesViewController customerServices = new CustomerServicesViewController();
			NavigationController.PushViewController(customerServices, true);
		}

		public void ShowChooseAddressScreen()
		{
			AddressChooseController addressChooser = new AddressChooseController();
			NavigationController.PushViewController(addressChooser, true);
		}

		public void ShowTermsAndConditions()
		{
			ShowLink(TermsAndConditionsLink);
		}

		public void ShowGaltatiaPrivacyPolicy()
		{
			ShowLink(PrivacyPolicyLink);
		}

		public void ShowClubCardTermsAndConditions()
		{
			ShowLink(ClubcardTermsAndConditionsLink);
		}

		public void ShowTitleList(int yPosition)
		{
			// Removing any earlier list first keeps at most one drop-down over the form.
			HideTitleList();

			int titleCount = GaltatiaAppDelegate.Instance().RegisterUser.TitleList.Count;
			// Each title row is taken as 44 points tall, so 4 titles give a 176-point list placed
			// at yPosition in the form's content, inset 15 on each side.
			titleListView = new UITableView(new CGRect(15, yPosition, formTableView.Frame.Width - 30, 44 * titleCount));
			titleListView.Source = new TitleTableSource(registrationSource);
			titleListView.SetAccessibilityId("title_list");
			formTableView.AddSubview(titleListView);
			titleListView.ReloadData();
		}

		public void HideTitleList()
		{
			if (titleListView != null)
			{
				titleListView.RemoveFromSuperview();
				titleListView = null;

				// Show the title just chosen.
				formTableView.ReloadData();
			}
		}

		#endregion

		#region Registration

		private void ShowLink(string url)
		{
			TermsAndConditionsViewController termsViewController = new TermsAndConditionsViewController(url);
			NavigationController.PushViewController(termsViewController, true);
		}

		private void RegisterUpdated(ActionResponse response)
		{
			registrationSource.RegistrationComplete();

			UserIdentityManager.Instance().RegistrationTracking.RegistrationSuccess(2);
			UserIdentityManager.Instance().RegisterActions.ActionSuccess(response, new UserIdentityResponseData());

			// Closing through the app delegate without animation ends the modal, and the closed
			// screen then gets ModalClosed.
			GaltatiaAppDelegate.Instance().CloseModalViewController(false);
		}

		private void RegisterError(ActionResponse response)
		{
			registrationSource.RegistrationComplete();

			UserIdentityManager.Instance().RegistrationTracking.RegistrationFailed(2, response.ResponseVO.StatusCode, response.ResponseVO.StatusInfo);

			// The return value of ActionError decides whether the form source's RegisterProfile is
			// called again, with null for both arguments.
			if (UserIdentityManager.Instance().RegisterActions.ActionError(response))
			{
				registrationSource.RegisterProfile(null, null);
			}
		}

		protected override bool ShouldShowNetworkErrorPanel()
		{
			// The network error panel follows the shared identity options, as on the sign-in
			// screen.
			return UserIdentityManager.Instance().UserIdentityOptions.ShowErrorPanel;
		}

		#endregion

		#region Outlets

		[Outlet]
		UITableView formTableView { get; set; }

		#endregion
	}
}
