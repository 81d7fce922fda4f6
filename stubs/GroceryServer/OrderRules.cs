// Part of the working replacement of the grocery back end: orders (listing, cancelling, amending) and the app version.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NorleVio.Common.DataCmdParamVOs.Tactical;
using NorleVio.Common.DataCmdResponseVOs;
using NorleVio.Common.Entity.Tactical;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.RestResults.Tactical;

namespace GroceryServer
{
	public class OrderRules
	{
		#region Constants

		const String OrderDateFormat = "dddd d MMMM yyyy";
		const String SlotDayFormat = "dddd d MMMM";
		const String TimeFormat = "HH:mm";

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public OrderRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<AmendOrderCmdParamVO>("GroceryManagerAmendOrder", AmendOrder);
			server.Register<GetAppVersionCmdParamVO>("GroceryManagerGetAppVersion", GetAppVersion);
			server.Register<SaveAmendOrderCmdParamVO>("GroceryManagerSaveAmendOrder", SaveAmendOrder);
			server.Register<CancelAmendOrderCmdParamVO>("GroceryManagerCancelAmendOrder", CancelAmendOrder);
			server.Register<ListPendingOrdersCmdParamVO>("ListPendingOrders", ListPendingOrders);
			server.Register<CancelOrderCmdParamVO>("CancelOrder", CancelOrder);
			server.Register<PreviousOrderCmdParamVO>("PreviousOrder", PreviousOrder);
			server.Register<ListLastOrderCmdParamVO>("ListLastOrder", ListLastOrder);
		}

		#endregion

		#region Rules

		/// <summary>
		/// Opens a pending order for amending until 23:45 the day before its slot: its lines become the basket (the
		/// basket before is kept aside) and its slot is held until then.
		/// </summary>
		DataCmdResponseVO AmendOrder(Session session, AmendOrderCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<AmendOrderCmdResponse>();
			}
			Customer customer = session.Customer;
			Order order = customer.Orders.FirstOrDefault(o => o.OrderNumber == param.OrderNumber);
			if (order == null)
			{
				return Reply.WithStatus<AmendOrderCmdResponse>((int)GaltatiaStatus.OrderNotFound, "Sorry, this order could not be found.");
			}
			if (customer.Amendment != null)
			{
				return customer.Amendment.OrderNumber == order.OrderNumber
					? Reply.WithStatus<AmendOrderCmdResponse>(ActionResponse.OrderAllreadyUnderAmendment, "You are already changing this order.")
					: Reply.WithStatus<AmendOrderCmdResponse>((int)GaltatiaStatus.AmendOrderFailedasAnotherOrderAmended, "You are already changing another order.");
			}
			DateTime checkoutBy = CutOff(order);
			if (!IsToCome(state, order) || state.Now >= checkoutBy)
			{
				return Reply.WithStatus<AmendOrderCmdResponse>(ActionResponse.InCorrectState, "Sorry, this order can no longer be changed.");
			}

			customer.Amendment = new Amendment
			{
				OrderNumber = order.OrderNumber,
				PreviousBasket = customer.Basket,
				OriginalStart = order.SlotStart,
				OriginalEnd = order.SlotEnd,
				CheckoutBy = checkoutBy
			};
			customer.Basket = new Basket { Lines = order.Lines.Select(l => l.Copy()).ToList() };

			Address address = AddressOf(customer, order);
			Store store = state.StoreFor(address.Postcode);
			CollectionPoint point = order.SlotType == SlotType.Collection ? state.CollectionPointWithId(order.VirtualStoreID) : null;
			String branch = store == null ? null : store.BranchNumber;
			customer.Reservation = new Reservation
			{
				SlotId = order.SlotId,
				SlotType = order.SlotType,
				SlotTypeId = state.SlotTypes.First().SlotTypeId,
				Start = order.SlotStart,
				End = order.SlotEnd,
				Expiry = checkoutBy,
				Charge = order.DeliveryCharge,
				Nickname = How(state, customer, order),
				Postcode = point == null ? address.Postcode : point.Postcode,
				VirtualStoreID = point == null ? branch : point.VirtualStoreID
			};

			BasketEntity basket = BasketRules.Price(state, customer.Basket, param.IsSurchargeMessageRequired).BasketEntity;
			AmendOrderCmdResponse response = new AmendOrderCmdResponse();
			response.BasketSurchargeMsg = basket.BasketSurchargeMsg;
			response.BasketSurchargeHelpMsg = basket.BasketSurchargeHelpMsg;
			return response;
		}

		DataCmdResponseVO GetAppVersion(Session session, GetAppVersionCmdParamVO param)
		{
			GetAppVersionCmdResponse response = new GetAppVersionCmdResponse();
			response.GetAppVersion = new GetAppVersionEntity();
			return response;
		}

		/// <summary>
		/// The basket becomes the amended order's lines and the slot held its slot; the customer's own basket comes back.
		/// </summary>
		DataCmdResponseVO SaveAmendOrder(Session session, SaveAmendOrderCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<DataCmdResponseVO>();
			}
			Customer customer = session.Customer;
			DataCmdResponseVO refusal = RefusalOfAmendment(customer, param.OrderNumber);
			if (refusal != null)
			{
				return refusal;
			}
			if (customer.Basket.Lines.Count == 0)
			{
				return Reply.WithStatus<DataCmdResponseVO>(Status.AmendNotSaved, "Your order must have at least one product. To cancel it, cancel the order instead.");
			}
			SaveAmendment(state, customer);
			return new DataCmdResponseVO();
		}

		/// <summary>
		/// Drops the changes: the order stays as it was and the customer's own basket comes back.
		/// </summary>
		DataCmdResponseVO CancelAmendOrder(Session session, CancelAmendOrderCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<DataCmdResponseVO>();
			}
			DataCmdResponseVO refusal = RefusalOfAmendment(session.Customer, param.OrderNumber);
			if (refusal != null)
			{
				return refusal;
			}
			EndAmendment(session.Customer);
			return new DataCmdResponseVO();
		}

		/// <summary>
		/// Orders to come, soonest first; orders delivered or collected, newest first. Both lists may be empty.
		/// </summary>
		DataCmdResponseVO ListPendingOrders(Session session, ListPendingOrdersCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ListPendingOrdersCmdResponse>();
			}
			Customer customer = session.Customer;
			ListPendingOrdersCmdResponse response = new ListPendingOrdersCmdResponse();
			response.PendingOrders = customer.Orders.Where(o => IsToCome(state, o)).OrderBy(o => o.SlotStart)
				.Select(o => PendingOrderView(state, customer, o, false)).ToList();
			response.PreviousOrders = customer.Orders.Where(o => o.Status != Order.Cancelled && !IsToCome(state, o)).OrderByDescending(o => o.SlotStart)
				.Select(o => new PreviousOrderEntity
				{
					OrderNumber = o.OrderNumber,
					OrderRefNumber = o.OrderReference,
					GuidePrice = GuidePrice(state, o),
					OrderDate = o.SlotStart.ToString(OrderDateFormat, CultureInfo.InvariantCulture)
				}).ToList();
			return response;
		}

		/// <summary>
		/// Cancels an order to come; its slot is free again.
		/// </summary>
		DataCmdResponseVO CancelOrder(Session session, CancelOrderCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<CancelOrderCmdResponse>();
			}
			Customer customer = session.Customer;
			Order order = state.OrderWithNumber(customer, param.OrderNumber);
			if (order == null)
			{
				return Reply.InvalidInput<CancelOrderCmdResponse>("Sorry, this order could not be found.");
			}
			if (!IsToCome(state, order))
			{
				return Reply.WithStatus<CancelOrderCmdResponse>(ActionResponse.InCorrectState, "Sorry, this order can no longer be cancelled.");
			}
			if (customer.Amendment != null && customer.Amendment.OrderNumber == order.OrderNumber)
			{
				EndAmendment(customer);
			}
			order.Status = Order.Cancelled;
			return new CancelOrderCmdResponse();
		}

		/// <summary>
		/// The lines of one of the customer's orders, sorted, filtered and paged, each with the quantity ordered.
		/// </summary>
		DataCmdResponseVO PreviousOrder(Session session, PreviousOrderCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<PreviousOrderCmdResponse>();
			}
			Order order = state.OrderWithNumber(session.Customer, param.OrderNumber);
			if (order == null)
			{
				return Reply.InvalidInput<PreviousOrderCmdResponse>("Sorry, this order could not be found.");
			}
			return ProductLists.SortFilterPage<PreviousOrderCmdResponse>(state, session, ProductLists.Items(state, order.Lines.Select(l => l.ProductId)), param, ProductLists.PageSize, OrderedQuantities(order), "There are no products in this order.");
		}

		/// <summary>
		/// The lines of the customer's latest order not cancelled, each with the quantity ordered.
		/// </summary>
		DataCmdResponseVO ListLastOrder(Session session, ListLastOrderCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ListLastOrderCmdResponse>();
			}
			Order order = session.Customer.Orders.Where(o => o.Status != Order.Cancelled).OrderByDescending(o => o.SlotStart).FirstOrDefault();
			List<CatalogueItem> items = order == null ? new List<CatalogueItem>() : ProductLists.Items(state, order.Lines.Select(l => l.ProductId));
			return ProductLists.Page<ListLastOrderCmdResponse>(state, session, items, param.PageNumber, ProductLists.PageSize, order == null ? null : OrderedQuantities(order), "You have no previous order.");
		}

		#endregion

		#region Orders

		/// <summary>
		/// An order still to come: pending and its slot not over.
		/// </summary>
		public static bool IsToCome(State state, Order order)
		{
			return order.Status == Order.Pending && order.SlotEnd > state.Now;
		}

		/// <summary>
		/// Changes to an order close at 23:45 the day before its slot.
		/// </summary>
		public static DateTime CutOff(Order order)
		{
			return order.SlotStart.Date.AddDays(-1).AddHours(23).AddMinutes(45);
		}

		/// <summary>
		/// The order's products at their prices less multi-buy savings, plus its delivery charge, e.g. "£12.34".
		/// </summary>
		public static String GuidePrice(State state, Order order)
		{
			float products = BasketRules.Price(state, new Basket { Lines = order.Lines }, false).BasketEntity.BasketGuidePrice;
			return String.Format(CultureInfo.InvariantCulture, "£{0:0.00}", (decimal)products + order.DeliveryCharge);
		}

		/// <summary>
		/// How the order comes: the delivery address's nickname ("Home") or "Collect - " and the collection point.
		/// </summary>
		public static String How(State state, Customer customer, Order order)
		{
			if (order.SlotType == SlotType.Collection)
			{
				CollectionPoint point = state.CollectionPointWithId(order.VirtualStoreID);
				return String.Format("Collect - {0}", point == null ? order.VirtualStoreID : point.Name);
			}
			Address address = AddressOf(customer, order);
			return address == null ? "Home delivery" : address.Nickname;
		}

		/// <summary>
		/// Where the order goes, ending with its postcode: "2 Palace Road, SW1A 1AA" or the collection point's address.
		/// </summary>
		public static String Where(State state, Customer customer, Order order)
		{
			if (order.SlotType == SlotType.Collection)
			{
				CollectionPoint point = state.CollectionPointWithId(order.VirtualStoreID);
				return point == null ? String.Empty : String.Format("{0}, {1}", point.Address, point.Postcode);
			}
			Address address = AddressOf(customer, order);
			if (address == null)
			{
				return String.Empty;
			}
			PostcodeAddresses postcode = state.PostcodeNamed(address.Postcode);
			TextValueEntity house = postcode == null ? null : postcode.Houses.FirstOrDefault(h => h.Value == address.HouseName);
			return String.Format("{0}, {1}", house == null ? address.Nickname : house.Text, address.Postcode);
		}

		/// <summary>
		/// "Home on Tuesday 12 March between 10:00 - 11:00"; the dashboard's card also wants "{where}" after it.
		/// </summary>
		public static PendingOrderEntity PendingOrderView(State state, Customer customer, Order order, bool withWhere)
		{
			String information = String.Format(CultureInfo.InvariantCulture, "{0} on {1} between {2} - {3}", How(state, customer, order),
				order.SlotStart.ToString(SlotDayFormat, CultureInfo.InvariantCulture),
				order.SlotStart.ToString(TimeFormat, CultureInfo.InvariantCulture), order.SlotEnd.ToString(TimeFormat, CultureInfo.InvariantCulture));
			if (withWhere)
			{
				information = String.Format("{0}{{{1}}}", information, Where(state, customer, order));
			}
			return new PendingOrderEntity
			{
				OrderNumber = order.OrderNumber,
				OrderReference = order.OrderReference,
				DeliveryDate = order.SlotStart,
				SlotDateTimeStart = order.SlotStart,
				SlotType = order.SlotType,
				DeliveryInformation = information,
				GuidePrice = GuidePrice(state, order)
			};
		}

		static Address AddressOf(Customer customer, Order order)
		{
			return customer.Addresses.FirstOrDefault(a => a.AddressID == order.AddressID) ?? customer.DefaultAddress;
		}

		static Dictionary<String, int> OrderedQuantities(Order order)
		{
			return order.Lines.GroupBy(l => l.ProductId).ToDictionary(g => g.Key, g => g.Sum(l => l.Quantity));
		}

		#endregion

		#region Amending

		/// <summary>
		/// 2330 when the customer is not amending this order, or its time to check out by has passed (which ends it).
		/// </summary>
		DataCmdResponseVO RefusalOfAmendment(Customer customer, String orderNumber)
		{
			Amendment amendment = customer.Amendment;
			if (amendment == null || amendment.OrderNumber != orderNumber)
			{
				return Reply.WithStatus<DataCmdResponseVO>(Status.AmendSessionOver, "You are no longer changing this order.");
			}
			if (state.Now >= amendment.CheckoutBy)
			{
				EndAmendment(customer);
				return Reply.WithStatus<DataCmdResponseVO>(Status.AmendSessionOver, "Sorry, the time to change this order has passed.");
			}
			return null;
		}

		/// <summary>
		/// Writes the basket and the slot held into the amended order, then ends the amendment.
		/// </summary>
		public static void SaveAmendment(State state, Customer customer)
		{
			Order order = state.OrderWithNumber(customer, customer.Amendment.OrderNumber);
			order.Lines = customer.Basket.Lines.Select(l => l.Copy()).ToList();
			Reservation reservation = customer.Reservation;
			if (reservation != null && reservation.Expiry > state.Now)
			{
				TakeSlot(order, reservation, customer.DefaultAddressID);
			}
			EndAmendment(customer);
		}

		/// <summary>
		/// Ends the amendment: the basket set aside comes back and the slot held for it goes.
		/// </summary>
		public static void EndAmendment(Customer customer)
		{
			customer.Basket = customer.Amendment.PreviousBasket ?? new Basket();
			customer.Reservation = null;
			customer.Amendment = null;
		}

		/// <summary>
		/// The order takes the reserved slot (a collection slot at its collection point, a delivery to the address).
		/// </summary>
		public static void TakeSlot(Order order, Reservation reservation, String addressId)
		{
			order.SlotId = reservation.SlotId;
			order.SlotType = reservation.SlotType;
			order.SlotStart = reservation.Start;
			order.SlotEnd = reservation.End;
			order.DeliveryCharge = reservation.Charge;
			order.AddressID = addressId;
			order.VirtualStoreID = reservation.SlotType == SlotType.Collection ? reservation.VirtualStoreID : null;
		}

		#endregion
	}
}
