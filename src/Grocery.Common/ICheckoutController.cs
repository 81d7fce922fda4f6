using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	//Callback when a checkout check has answered, or the checkout is done
	public delegate void CheckoutHandler();

	public interface ICheckoutController
	{
		//Can the basket go to checkout (a slot held, a basket not empty)?
		event CheckoutHandler ReadyForCheckoutUpdated;
		void StartReadyForCheckout();
		ReadyForCheckoutState CurrentReadyForCheckoutState();
		ActionResponse ReadyForCheckoutResponse();

		//The basket's issues before checkout
		event CheckoutHandler JustCheckingUpdated;
		void StartJustChecking();
		JustCheckingState CurrentJustCheckingState();
		ActionResponse JustCheckingResponse();
		bool HasUnavailableItems();
		List<JustCheckingProductEntity> UnavailableItems();
		bool HasMissedPromotionItems();
		List<JustCheckingProductEntity> MissedPromotionItems();
		bool HasDeliverySaverSection();
		string DeliverySaverMessage();
		string DeliverySaverDetail();

		//Whether the amended order's checkout takes the customer's coupons again
		bool ShouldAmendCoupons();
		void SetAmendCoupons(bool amendCoupons);

		//The checkout page finished: the basket became an order
		event CheckoutHandler CheckoutDone;
		void CheckoutComplete();
	}
}
