/*
 * Implements IAppOptions by mixing Leanplum-backed variables with fixed values. The static Var
 * fields are defined when the class loads, and their defaults apply until Leanplum supplies
 * values. Initialise must run to start Leanplum and register a callback; that callback marks the
 * first update and raises ApplicationOptionUpdated. The three Get methods map option enums to
 * either a Var's current value or a constant, and return false, an empty string or 0 for unlisted
 * values.
 */
using Galtatia.Common.Services;
using Galtatia.Common.Providers;
using Leanplum.iOS;
using Leanplum;
using Foundation;

namespace Grocery.iOS
{
	#region Static Members
	
	public class ApplicationOptions : IAppOptions
	{
		public ApplicationOptions()
		{
		}

		private const string BugsenseLivekey = "BUGSENSE_LIVE_KEY_PLACEHOLDER";//this is the productions version
		private const string BugsenseDebugkey = "BUGSENSE_DEBUG_KEY_PLACEHOLDER";


		private const string InsightsDebugKey = "INSIGHTS_DEBUG_KEY_PLACEHOLDER";
		private const string InsightsLiveKey = "INSIGHTS_LIVE_KEY_PLACEHOLDER";

		
		#region Public Static Options
		
		/// <summary>
		/// Each Var is registered with Leanplum under the given name. Reads through BoolValue,
		/// StringValue or IntValue return the default until a server value arrives.
		/// </summary>
		public static global::Leanplum.iOS.Var SkipFavouritesHub = global::Leanplum.iOS.Var.DefineWithBool("SkipFavouritesHub", false);
		public static global::Leanplum.iOS.Var OrderSwitcherActive = global::Leanplum.iOS.Var.DefineWithBool("OrderSwitcherActive", false);
		public static global::Leanplum.iOS.Var SurchargeDetailMessage = global::Leanplum.iOS.Var.DefineWithString("SurchargeDetailMessage", string.Empty);
		public static global::Leanplum.iOS.Var AllowAppRating = global::Leanplum.iOS.Var.DefineWithBool("AllowAppRating", false);
		public static global::Leanplum.iOS.Var CheckoutsForAppRating = global::Leanplum.iOS.Var.DefineWithInt("CheckoutsForAppRating", 3);
		public static global::Leanplum.iOS.Var ShowXmasOrder = global::Leanplum.iOS.Var.DefineWithBool("ShowXmasOrder", false);
		public static global::Leanplum.iOS.Var MakeChangesTitle = global::Leanplum.iOS.Var.DefineWithString("MakeChangesTitle", "Make Changes");
		
		#endregion
		
		#endregion
		#region AppOption Members
		
		public event ApplicationOptionUpdatedEvent ApplicationOptionUpdated;
		#endregion
		#region AppOption Members
		/// <summary>
		/// No member changes this flag, so ShowSplashScreenAnimation always reports true.
		/// </summary>
		private bool ShowAnimationForSplashScreen = true;
		/// <summary>
		/// Set by the Leanplum variables-changed callback and never reset, so it stays true once
		/// any update has arrived.
		/// </summary>
		private bool firstUpdateOccurred = false;
		
		public void Initialise()
		{
			Leanplum.iOS.Leanplum.SetAppIdWithDevelopmentKey("LEANPLUM_APP_ID_PLACEHOLDER", "LEANPLUM_DEVELOPMENT_KEY_PLACEHOLDER");
			Leanplum.iOS.Leanplum.Start();
			
			// Subscribers always receive FirstUpdateEventOccurred from this callback, whether the
			// change is the first or a later one.
			Leanplum.iOS.Leanplum.OnVariablesChanged (() =>
			{
				firstUpdateOccurred = true;
				
				if (ApplicationOptionUpdated != null)
				{
					ApplicationOptionUpdated(ApplicationOption.FirstUpdateEventOccurred);	
				}
			});

			// Only resource files whose path matches one of the four listed name groups and ends
			// in .jpg or .png are synced. The second array is an empty list of exclusions.
			Leanplum.iOS.Leanplum.SyncResourcePaths (new NSString[] {
				new NSString(@"((icon_seasonal_buy_list)|(click_&_collect_image)|(home_delivery_image)|(header_galtatia_logo)).*\.(jpg|png)$")
			}, new NSObject[0]);
		}
		
		/// <summary>
		/// AmendCouponsActive, ShowDashboardShoppingList and ChangeMakeChangesButtonTitle are fixed
		/// to true here. Only SkipFavouritesHub, AllowAppRating and ShowXmasOrder come from
		/// Leanplum.
		/// </summary>
		public bool GetApplicationOption (ApplicationOption option)
		{
			switch (option)
			{
			case ApplicationOption.FirstUpdateEventOccurred:
				return firstUpdateOccurred;
			case ApplicationOption.SkipFavouritesHub:
				return SkipFavouritesHub.BoolValue;
			case ApplicationOption.ShowSplashScreenAnimation:

				return ShowAnimationForSplashScreen;

			case ApplicationOption.AmendCouponsActive:
				
				return true;

			case ApplicationOption.AllowAppRating:

				return AllowAppRating.BoolValue;
			case ApplicationOption.ShowDashboardShoppingList:
				
				return true;
			case ApplicationOption.ShowXmasOrder:
				
				//we show the xmas orders banner if its switched back on
				return ShowXmasOrder.BoolValue;
			case ApplicationOption.ChangeMakeChangesButtonTitle:
				
				return true;
	
			}
			
			return false;
		}
		
		/// <summary>
		/// SurchargeDetailMessage and MakeChangesTitle come from Leanplum. The key values are
		/// constants, and any other value returns an empty string.
		/// </summary>
		public string GetApplicationString (ApplicationString applicationString)
		{
			switch (applicationString) {
				
			case ApplicationString.SurchargeDetailMessage:
				
				return SurchargeDetailMessage.StringValue;
				
			case ApplicationString.AnalysticsKey:

					return "ANALYTICS_KEY_PLACEHOLDER";

			case ApplicationString.BugsenseKey :
				
				return BugsenseDebugkey;
			
			case ApplicationString.MakeChangesTitle:
				
				return MakeChangesTitle.StringValue;
				
			case ApplicationString.InsightsKey:
				return InsightsDebugKey;

			default :
				break;
			}
			
			return string.Empty;
		}
		
		/// <summary>
		/// Only CheckoutsForAppRating is mapped, with a default of 3 from its Var definition. Every
		/// other value returns 0.
		/// </summary>
		public int GetApplicationNumber (ApplicationNumber applicationNumber)
		{
			switch (applicationNumber) {

				case ApplicationNumber.CheckoutsForAppRating:
			{
				return CheckoutsForAppRating.IntValue;
			}
			
			default : 
				break;
			}
			
			return 0;
		}
		#endregion
		
	}
}
