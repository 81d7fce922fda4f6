using System;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using NorleVio.Core.ActionVOs;

namespace Grocery.Common
{
	//Callback when the signed-in state, the profile or the amend order mode changes, or an amend command starts
	public delegate void GroceryHandler();

	//Callback when an amend command has answered
	public delegate void GroceryUpdateHandler(ActionResponse response);

	public interface IGroceryController
	{
		void Initialise(IGroceryControlDelegate controlDelegate);

		//The delegate that acts on the app's screens
		IGroceryControlDelegate GroceryControlDelegate();
		void ExecuteControlAction(GroceryControlAction controlAction);

		//Signed-in state
		event GroceryHandler UserSignedIn;
		event GroceryHandler UserSignedOut;
		event GroceryHandler ProfileUpdated;
		bool SignedIn();
		void UpdateSignedInResponse(ActionResponse response, string emailAddress);
		void SetUserSignedOut(ActionResponse response);
		GroceryUser CurrentUser();
		string CustomerName();
		string UserId();

		//Amend order mode
		event GroceryHandler AmendOrderModeUpdated;
		event GroceryUpdateHandler AmendOrderUpdateError;
		event GroceryHandler SaveAmendOrderUpdating;
		event GroceryUpdateHandler SaveAmendOrderUpdated;
		event GroceryUpdateHandler SaveAmendOrderUpdateError;
		event GroceryHandler CancelAmendOrderUpdating;
		event GroceryUpdateHandler CancelAmendOrderUpdated;
		event GroceryUpdateHandler CancelAmendOrderUpdateError;
		bool IsInAmendOrderMode();
		void AmendOrder(string orderNumber);
		void SaveAmendOrder();
		void CancelAmendOrder();
		void SetAmendOrderChanged();
		void SetAmendOrderModeFalse();

		//The providers the app shares
		ProductCategoriesProvider CatergoriesProvider();
		FavouritesProvider FavouritesProvider();
		UsualsProvider UsualsProvider();
		void InitialiseClubcardPointsProvider(string postcode, string clubcardNumber);
		ClubcardPointProvider ClubcardPointsProvider();
		ClubcardData Clubcard();

		//Application state
		void UpdateApplicationState();
		void SwitchApplicationLanaguage(string culture);
		void ShowNetworkActivityInProgress(bool inProgress);
	}
}
