// Part of the working replacement of the grocery back end: the home dashboard's orders.
using System;
using System.Globalization;
using System.Linq;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	public class DashboardRules
	{
		#region Constants

		const String DueDateFormat = "ddd d MMMM";
		const String TimeFormat = "HH:mm";

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public DashboardRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<DashboardCmdParamVO>("DashboardManagerDashboard", Dashboard);
		}

		#endregion

		#region Rules

		/// <summary>
		/// The next order that can still be changed, the next order past its changes' cut-off but still to come, and
		/// whether the customer has favourites.
		/// </summary>
		DataCmdResponseVO Dashboard(Session session, DashboardCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<DashboardCmdResponse>();
			}
			Customer customer = session.Customer;
			Order pending = customer.Orders.Where(o => OrderRules.IsToCome(state, o) && state.Now < OrderRules.CutOff(o)).OrderBy(o => o.SlotStart).FirstOrDefault();
			Order due = customer.Orders.Where(o => OrderRules.IsToCome(state, o) && state.Now >= OrderRules.CutOff(o)).OrderBy(o => o.SlotStart).FirstOrDefault();

			DashboardCmdResponse response = new DashboardCmdResponse();
			response.PendingOrder = pending == null ? null : OrderRules.PendingOrderView(state, customer, pending, true);
			response.DueOrder = due == null ? null : DueOrderView(customer, due);
			response.HasFavourites = customer.Favourites.Count > 0;
			return response;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// OrderDate "Tue 12 March"; "Home on Tue 12 March between 10:00 - 11:00"; DeliveryTo ending ", SW1A 1AA".
		/// </summary>
		DueOrderEntity DueOrderView(Customer customer, Order order)
		{
			String orderDate = order.SlotStart.ToString(DueDateFormat, CultureInfo.InvariantCulture);
			return new DueOrderEntity
			{
				OrderNumber = order.OrderNumber,
				OrderDate = orderDate,
				DeliveryTo = OrderRules.Where(state, customer, order),
				DeliveryLocationDateTimeDescription = String.Format("{0} on {1} between {2} - {3}", OrderRules.How(state, customer, order), orderDate,
					order.SlotStart.ToString(TimeFormat, CultureInfo.InvariantCulture), order.SlotEnd.ToString(TimeFormat, CultureInfo.InvariantCulture)),
				GuidePrice = OrderRules.GuidePrice(state, order)
			};
		}

		#endregion
	}
}
