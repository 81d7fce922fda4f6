// Part of the working replacement of the grocery back end: slot types, the slot grid, reservations and the chosen slot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	public class SlotRules
	{
		#region Constants

		const String DefaultSlotTypeId = "0";
		const String DateFormat = "yyyy-MM-ddTHH:mm:ss";

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public SlotRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<GetAvailableSlotTypesCmdParamVO>("GetAvailableSlotTypes", GetAvailableSlotTypes);
			server.Register<DeliverySlotsCmdParamVO>("SlotManagerListDeliverySlots", ListDeliverySlots);
			server.Register<CollectionSlotCmdParamVO>("SlotManagerListCollectionSlots", ListCollectionSlots);
			server.Register<ChosenSlotInfoCmdParamVO>("SlotManagerGetChosenSlotInfo", GetChosenSlotInfo);
			server.Register<ReserveDeliverySlotCmdParamVO>("SlotManagerReserveDeliverySlot", ReserveDeliverySlot);
			server.Register<ReserveCollectionSlotCmdParamVO>("SlotManagerReserveCollectionSlot", ReserveCollectionSlot);
		}

		#endregion

		#region Rules

		DataCmdResponseVO GetAvailableSlotTypes(Session session, GetAvailableSlotTypesCmdParamVO param)
		{
			if (state.SlotTypes.Count == 0)
			{
				return Reply.WithStatus<GetAvailableSlotTypesCmdResponse>(Status.NoSlotTypes, "There are no slot types to choose from.");
			}
			GetAvailableSlotTypesCmdResponse response = new GetAvailableSlotTypesCmdResponse();
			response.SlotTypes = state.SlotTypes.Select(t => new SlotTypeEntity { SlotTypeId = t.SlotTypeId, SlotTypeDescription = t.SlotTypeDescription }).ToList();
			return response;
		}

		/// <summary>
		/// The weeks of the calendar and the week's delivery slots that still have room, from the store delivering to
		/// the customer's address (the first store when signed out).
		/// </summary>
		DataCmdResponseVO ListDeliverySlots(Session session, DeliverySlotsCmdParamVO param)
		{
			ReleaseExpiredReservations(state);
			SlotKind kind = state.SlotKindWithId(String.IsNullOrEmpty(param.SlotTypeId) ? DefaultSlotTypeId : param.SlotTypeId);
			if (kind == null || param.WeekNumber < 0 || param.WeekNumber >= state.SlotWeeks)
			{
				return Reply.InvalidInput<DeliverySlotsCmdResponse>("There are no such slots.");
			}
			Store store = session.SignedIn ? StoreOf(session.Customer) : state.Stores.First();
			if (store == null)
			{
				return Reply.WithStatus<DeliverySlotsCmdResponse>(Status.PostcodeNotFound, "Sorry, we do not deliver to your postcode yet.");
			}

			DeliverySlotsCmdResponse response = new DeliverySlotsCmdResponse();
			response.WeekRanges = WeekRanges();
			response.DeliverySlots = OpenSlots(session, Grid(false, kind, store.BranchNumber), state.DeliveryCapacity, param.WeekNumber);
			return response;
		}

		DataCmdResponseVO ListCollectionSlots(Session session, CollectionSlotCmdParamVO param)
		{
			ReleaseExpiredReservations(state);
			CollectionPoint point = state.CollectionPointWithId(param.VirtualStoreID);
			if (point == null)
			{
				return Reply.WithStatus<ListCollectionSlotsCmdResponse>(ResponseStatus.CollectionPointsInvalidSellingStoreError, "Sorry, this collection point could not be found.");
			}
			if (param.WeekNumber < 0 || param.WeekNumber >= state.SlotWeeks)
			{
				return Reply.InvalidInput<ListCollectionSlotsCmdResponse>("There are no such slots.");
			}

			ListCollectionSlotsCmdResponse response = new ListCollectionSlotsCmdResponse();
			response.WeekRanges = WeekRanges();
			response.CollectionSlots = OpenSlots(session, Grid(true, state.SlotTypes.First(), point.VirtualStoreID), state.CollectionCapacity, param.WeekNumber);
			return response;
		}

		/// <summary>
		/// The slot the customer holds (IsDeliverySlotAvailable false when none); when amending an order, its original
		/// slot and the time to check out by.
		/// </summary>
		DataCmdResponseVO GetChosenSlotInfo(Session session, ChosenSlotInfoCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ChosenSlotInfoCmdResponse>();
			}
			ReleaseExpiredReservations(state);

			Customer customer = session.Customer;
			Reservation reservation = customer.Reservation;
			Address address = customer.DefaultAddress;
			ChosenSlotEntity chosenSlot = new ChosenSlotEntity();
			chosenSlot.DeliverySlotInfo = String.Empty;
			if (reservation == null)
			{
				chosenSlot.IsDeliverySlotAvailable = false;
				chosenSlot.Nickname = address == null ? null : address.Nickname;
				chosenSlot.Postcode = address == null ? null : address.Postcode;
			}
			else
			{
				bool collection = reservation.SlotType == SlotType.Collection;
				chosenSlot.IsDeliverySlotAvailable = true;
				chosenSlot.SlotStartTime = reservation.Start;
				chosenSlot.SlotEndTime = reservation.End;
				chosenSlot.SlotExpiryTime = reservation.Expiry;
				chosenSlot.WeekNumber = (reservation.Start.Date - state.Today).Days / 7;
				chosenSlot.SlotType = reservation.SlotType;
				chosenSlot.SlotTypeID = reservation.SlotTypeId;
				chosenSlot.Nickname = reservation.Nickname;
				chosenSlot.Postcode = reservation.Postcode;
				chosenSlot.VirtualStoreID = reservation.VirtualStoreID;
				chosenSlot.DeliveryCharge = String.Format(CultureInfo.InvariantCulture, "£{0:0.00}", reservation.Charge);
				chosenSlot.DeliverySlotInfo = collection ? "Your collection slot" : "Your delivery slot";
				if (customer.Amendment != null && reservation.Start != customer.Amendment.OriginalStart)
				{
					chosenSlot.DeliverySlotInfo = collection ? "Your new collection slot" : "Your new delivery slot";
				}
			}
			if (customer.Amendment != null)
			{
				chosenSlot.OriginalSlotDateTimeStart = customer.Amendment.OriginalStart.ToString(DateFormat, CultureInfo.InvariantCulture);
				chosenSlot.OriginalSlotDateTimeEnd = customer.Amendment.OriginalEnd.ToString(DateFormat, CultureInfo.InvariantCulture);
				chosenSlot.CheckoutBy = customer.Amendment.CheckoutBy.ToString(DateFormat, CultureInfo.InvariantCulture);
			}
			if (param.IsSurchargeMessageRequired)
			{
				BasketEntity basket = BasketRules.Price(state, customer.Basket, true).BasketEntity;
				chosenSlot.BasketSurchargeMsg = basket.BasketSurchargeMsg;
				chosenSlot.BasketSurchargeHelpMsg = basket.BasketSurchargeHelpMsg;
			}

			ChosenSlotInfoCmdResponse response = new ChosenSlotInfoCmdResponse();
			response.ChosenSlot = chosenSlot;
			return response;
		}

		/// <summary>
		/// Holds a delivery slot (SlotId as listed, of SlotTypeId) for the customer's address until now + the reservation hours,
		/// in place of any slot held before.
		/// </summary>
		DataCmdResponseVO ReserveDeliverySlot(Session session, ReserveDeliverySlotCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ReserveDeliverySlotCmdResponse>();
			}
			ReleaseExpiredReservations(state);
			Customer customer = session.Customer;
			Address address = customer.DefaultAddress;
			Store store = StoreOf(customer);
			if (store == null)
			{
				return Reply.WithStatus<ReserveDeliverySlotCmdResponse>(Status.PostcodeNotFound, "Sorry, we do not deliver to your postcode yet.");
			}

			SlotKind kind = state.SlotKindWithId(String.IsNullOrEmpty(param.SlotTypeId) ? DefaultSlotTypeId : param.SlotTypeId);
			SlotEntity slot = kind == null ? null : Grid(false, kind, store.BranchNumber).FirstOrDefault(s => s.SlotId == param.SlotId);
			DataCmdResponseVO refusal = RefusalToReserve<ReserveDeliverySlotCmdResponse>(customer, slot, state.DeliveryCapacity);
			if (refusal != null)
			{
				return refusal;
			}

			customer.Reservation = NewReservation(slot, SlotType.Delivery, kind.SlotTypeId, address.Nickname, address.Postcode, store.BranchNumber);
			return new ReserveDeliverySlotCmdResponse();
		}

		/// <summary>
		/// Holds a collection slot (SlotId as listed) at the collection point VirtualStoreId.
		/// </summary>
		DataCmdResponseVO ReserveCollectionSlot(Session session, ReserveCollectionSlotCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ReserveCollectionSlotCmdResponse>();
			}
			ReleaseExpiredReservations(state);
			Customer customer = session.Customer;
			CollectionPoint point = state.CollectionPointWithId(param.VirtualStoreId);
			if (point == null)
			{
				return Reply.WithStatus<ReserveCollectionSlotCmdResponse>(ResponseStatus.CollectionPointsInvalidSellingStoreError, "Sorry, this collection point could not be found.");
			}

			SlotKind kind = state.SlotTypes.First();
			SlotEntity slot = Grid(true, kind, point.VirtualStoreID).FirstOrDefault(s => s.SlotId == param.SlotId);
			DataCmdResponseVO refusal = RefusalToReserve<ReserveCollectionSlotCmdResponse>(customer, slot, state.CollectionCapacity);
			if (refusal != null)
			{
				return refusal;
			}

			customer.Reservation = NewReservation(slot, SlotType.Collection, kind.SlotTypeId, String.Format("Collect - {0}", point.Name), point.Postcode, point.VirtualStoreID);
			return new ReserveCollectionSlotCmdResponse();
		}

		#endregion

		#region Grid

		/// <summary>
		/// Every slot of the kind from now to the end of the calendar: ids "D0-2001-2025061408" (D delivery or C
		/// collection, slot type, store, start); delivery charged by the start hour's band (more at weekends).
		/// </summary>
		List<SlotEntity> Grid(bool collection, SlotKind kind, String branch)
		{
			List<SlotEntity> slots = new List<SlotEntity>();
			DateTime now = state.Now;
			for (int day = 0; day < state.SlotWeeks * 7; day++)
			{
				DateTime date = state.Today.AddDays(day);
				for (int hour = kind.FirstHour; hour + kind.Length <= kind.LastHour; hour += kind.Length)
				{
					DateTime start = date.AddHours(hour);
					if (start <= now)
					{
						continue;
					}
					slots.Add(new SlotEntity
					{
						SlotId = SlotId(collection, kind.SlotTypeId, branch, start),
						BranchNumber = branch,
						ServiceCharge = collection ? state.CollectionCharge : DeliveryCharge(start),
						SlotDateTimeStart = start,
						SlotDateTimeEnd = start.AddHours(kind.Length)
					});
				}
			}
			return slots;
		}

		public static String SlotId(bool collection, String slotTypeId, String branch, DateTime start)
		{
			return String.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}-{3:yyyyMMddHH}", collection ? "C" : "D", slotTypeId, branch, start);
		}

		decimal DeliveryCharge(DateTime start)
		{
			decimal charge = state.DeliveryCharges.Where(b => b.FromHour <= start.Hour).OrderBy(b => b.FromHour).Last().Charge;
			if (start.DayOfWeek == DayOfWeek.Saturday || start.DayOfWeek == DayOfWeek.Sunday)
			{
				charge += state.WeekendExtraCharge;
			}
			return charge;
		}

		/// <summary>
		/// The week's slots with room left, or held by this customer.
		/// </summary>
		List<SlotEntity> OpenSlots(Session session, List<SlotEntity> grid, int capacity, int weekNumber)
		{
			Reservation own = session.SignedIn ? session.Customer.Reservation : null;
			return grid.Where(s => (s.SlotDateTimeStart.Value.Date - state.Today).Days / 7 == weekNumber)
				.Where(s => Taken(s.SlotId) < capacity || (own != null && own.SlotId == s.SlotId))
				.ToList();
		}

		/// <summary>
		/// The weeks of the calendar: 7 days each from today.
		/// </summary>
		List<WeekRangeEntity> WeekRanges()
		{
			List<WeekRangeEntity> weeks = new List<WeekRangeEntity>();
			for (int week = 0; week < state.SlotWeeks; week++)
			{
				weeks.Add(new WeekRangeEntity { StartDate = state.Today.AddDays(week * 7), EndDate = state.Today.AddDays(week * 7 + 6) });
			}
			return weeks;
		}

		#endregion

		#region Reservations

		int Taken(String slotId)
		{
			return Taken(state, slotId);
		}

		/// <summary>
		/// How many hold the slot: reservations and orders to come in it (an order being amended and the slot held
		/// for it count once).
		/// </summary>
		public static int Taken(State state, String slotId)
		{
			int taken = 0;
			foreach (Customer customer in state.Customers)
			{
				int orders = customer.Orders.Count(o => o.SlotId == slotId && OrderRules.IsToCome(state, o));
				bool reserved = customer.Reservation != null && customer.Reservation.SlotId == slotId;
				bool amendedOrderSlot = customer.Amendment != null && customer.Orders.Any(o => o.OrderNumber == customer.Amendment.OrderNumber && o.SlotId == slotId);
				taken += orders + (reserved && !amendedOrderSlot ? 1 : 0);
			}
			return taken;
		}

		T RefusalToReserve<T>(Customer customer, SlotEntity slot, int capacity) where T : DataCmdResponseVO, new()
		{
			if (slot == null)
			{
				return Reply.InvalidInput<T>("Sorry, this slot is not available.");
			}
			bool own = customer.Reservation != null && customer.Reservation.SlotId == slot.SlotId;
			if (!own && Taken(slot.SlotId) >= capacity)
			{
				return Reply.InvalidInput<T>("Sorry, this slot has just been booked. Please choose another.");
			}
			return null;
		}

		Reservation NewReservation(SlotEntity slot, SlotType slotType, String slotTypeId, String nickname, String postcode, String virtualStoreId)
		{
			return new Reservation
			{
				SlotId = slot.SlotId,
				SlotType = slotType,
				SlotTypeId = slotTypeId,
				Start = slot.SlotDateTimeStart.Value,
				End = slot.SlotDateTimeEnd.Value,
				Expiry = state.Now.AddHours(state.ReservationHours),
				Charge = slot.ServiceCharge,
				Nickname = nickname,
				Postcode = postcode,
				VirtualStoreID = virtualStoreId
			};
		}

		/// <summary>
		/// Gives back the slots whose hold has run out.
		/// </summary>
		public static void ReleaseExpiredReservations(State state)
		{
			foreach (Customer customer in state.Customers)
			{
				if (customer.Reservation != null && customer.Reservation.Expiry <= state.Now)
				{
					customer.Reservation = null;
				}
			}
		}

		Store StoreOf(Customer customer)
		{
			Address address = customer.DefaultAddress;
			return address == null ? null : state.StoreFor(address.Postcode);
		}

		#endregion
	}
}
