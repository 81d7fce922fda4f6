// Part of the working replacement of the grocery back end: the checks before checkout and the making of the order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	public class CheckoutRules
	{
		#region Constants

		const String OrderNumberPrefix = "9000";
		const String OrderReferencePrefix = "GR";

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public CheckoutRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<ReadyForCheckoutCmdParamVO>("CheckoutManagerReadyForCheckout", ReadyForCheckout);
			server.Register<JustCheckingCmdParamVO>("CheckoutManagerJustChecking", JustChecking);
			server.Register<CheckoutCompleteCmdParamVO>("CheckoutManagerCheckoutComplete", CheckoutComplete);
		}

		#endregion

		#region Rules

		/// <summary>
		/// Whether a slot is held (the amended order's counts) and whether the basket is empty.
		/// </summary>
		DataCmdResponseVO ReadyForCheckout(Session session, ReadyForCheckoutCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ReadyForCheckoutCmdResponse>();
			}
			SlotRules.ReleaseExpiredReservations(state);
			Customer customer = session.Customer;
			ReadyForCheckoutCmdResponse response = new ReadyForCheckoutCmdResponse();
			response.IsSlotBooked = customer.Reservation != null;
			response.IsBasketEmpty = customer.Basket.Lines.Count == 0;
			if (response.IsBasketEmpty)
			{
				response.Message = "Your basket is empty. Please add some products before you check out.";
			}
			return response;
		}

		/// <summary>
		/// The basket's lines whose product is unavailable, and its lines on a multi-buy whose units do not fill whole groups.
		/// </summary>
		DataCmdResponseVO JustChecking(Session session, JustCheckingCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<JustCheckingCmdResponse>();
			}
			List<BasketLine> lines = session.Customer.Basket.Lines;
			JustCheckingCmdResponse response = new JustCheckingCmdResponse();
			response.UnavailableItems = new List<JustCheckingProductEntity>();
			response.MissedPromotionItems = new List<JustCheckingProductEntity>();
			response.DeliverySaverMessage = String.Empty;
			response.DeliverySaverDetail = String.Empty;

			foreach (BasketLine line in lines)
			{
				CatalogueItem item = state.ProductWithId(line.ProductId);
				if (!item.Product.IsAvailable)
				{
					response.UnavailableItems.Add(CheckedItem(item, line, String.IsNullOrEmpty(item.Product.Message) ? "Sorry, this product is currently unavailable." : item.Product.Message));
				}
			}
			foreach (Offer offer in state.Offers.Where(o => o.BuyQuantity > 0))
			{
				List<BasketLine> offerLines = lines.Where(l => state.ProductWithId(l.ProductId).Product.OfferID == offer.OfferID).ToList();
				if (offerLines.Sum(l => l.Quantity) % offer.BuyQuantity == 0)
				{
					continue;
				}
				foreach (BasketLine line in offerLines)
				{
					response.MissedPromotionItems.Add(CheckedItem(state.ProductWithId(line.ProductId), line, String.Format("You have missed a promotion: {0}", offer.OfferPromotion)));
				}
			}
			return response;
		}

		/// <summary>
		/// The checkout's confirmation: the basket and the slot held become an order to come (or the amended order's
		/// new lines and slot), the basket empties and the order's points are added to the Clubcard.
		/// </summary>
		DataCmdResponseVO CheckoutComplete(Session session, CheckoutCompleteCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<DataCmdResponseVO>();
			}
			SlotRules.ReleaseExpiredReservations(state);
			Customer customer = session.Customer;
			if (customer.Reservation == null)
			{
				return Reply.WithStatus<DataCmdResponseVO>((int)GaltatiaStatus.CoreOrderSlotExpired, "Your slot has expired. Please book a slot.");
			}
			if (customer.Basket.Lines.Count == 0)
			{
				return Reply.InvalidInput<DataCmdResponseVO>("Your basket is empty.");
			}
			if (customer.Amendment != null)
			{
				OrderRules.SaveAmendment(state, customer);
				return new DataCmdResponseVO();
			}

			String orderNumber = state.NextId(OrderNumberPrefix);
			Order order = new Order
			{
				OrderNumber = orderNumber,
				OrderReference = String.Format("{0}{1}", OrderReferencePrefix, orderNumber.Substring(OrderNumberPrefix.Length)),
				Status = Order.Pending,
				Lines = customer.Basket.Lines.Select(l => l.Copy()).ToList()
			};
			OrderRules.TakeSlot(order, customer.Reservation, customer.DefaultAddressID);
			customer.Orders.Add(order);
			customer.ClubcardPoints += BasketRules.Price(state, customer.Basket, false).ClubcardPoints;
			customer.Basket.Lines.Clear();
			customer.Reservation = null;
			return new DataCmdResponseVO();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// A basket line as the just-checking screen shows it: price "£1.00 (£0.50/each)", the shelf for the rest of it.
		/// </summary>
		static JustCheckingProductEntity CheckedItem(CatalogueItem item, BasketLine line, String message)
		{
			ProductEntity product = item.Product;
			return new JustCheckingProductEntity
			{
				ID = product.ProductId,
				Name = product.Name,
				Price = String.Format(CultureInfo.InvariantCulture, "£{0:0.00} {1}", product.Price, product.PriceDescription).Trim(),
				ImageURL = product.ImagePath,
				Message = message,
				OfferID = product.OfferID,
				RestOfShelf = item.ShelfId,
				Quantity = line.Quantity
			};
		}

		#endregion
	}
}
