// Part of the working replacement of the grocery back end: the customer's delivery addresses, postcodes and collection points.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.RestResults.Tactical;

namespace GroceryServer
{
	public class AddressRules
	{
		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public AddressRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<DefaultDeliveryAddressCmdParamVO>("AddressManagerDefaultDeliveryAddress", DefaultDeliveryAddress);
			server.Register<AddNewDeliveryAddressCmdParamVO>("GroceryManagerAddNewDeliveryAddress", AddNewDeliveryAddress);
			server.Register<ListDeliveryAddressesCmdParamVO>("ListDeliveryAddresses", ListDeliveryAddresses);
			server.Register<ChangeAddressCmdParamVO>("ChangeAddress", ChangeAddress);
			server.Register<ListAddressesByPostcodeCmdParamVO>("ListAddressesByPostcode", ListAddressesByPostcode);
			server.Register<ListCollectionPointsCmdParamVO>("ListCollectionPoints", ListCollectionPoints);
			server.Register<CollectionPointAddressCmdParamVO>("CollectionPointAddress", CollectionPointAddress);
		}

		#endregion

		#region Rules

		DataCmdResponseVO DefaultDeliveryAddress(Session session, DefaultDeliveryAddressCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<DefaultDeliveryAddressCmdResponse>();
			}
			Address address = session.Customer.DefaultAddress;
			if (address == null)
			{
				return Reply.WithStatus<DefaultDeliveryAddressCmdResponse>(Status.AddressNotFound, "Please add a delivery address.");
			}

			Store store = state.StoreFor(address.Postcode);
			DefaultDeliveryAddressCmdResponse response = new DefaultDeliveryAddressCmdResponse();
			response.Result = new DefaultDeliveryAddressEntity
			{
				ClickAndCollectAvailable = ClickAndCollectAvailable(address.Postcode),
				IsClickAndCollect = false,
				Nickname = address.Nickname,
				Postcode = address.Postcode,
				VirtualStoreID = store == null ? null : store.BranchNumber
			};
			return response;
		}

		/// <summary>
		/// Adds the house chosen from the postcode's list as a delivery address; it becomes the one in use.
		/// </summary>
		DataCmdResponseVO AddNewDeliveryAddress(Session session, AddNewDeliveryAddressCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<AddNewDeliveryAddressCmdResponse>();
			}
			PostcodeAddresses postcode = state.PostcodeNamed(param.Postcode);
			if (postcode == null)
			{
				return Reply.WithStatus<AddNewDeliveryAddressCmdResponse>(Status.PostcodeNotFound, "Sorry, we could not find this postcode.");
			}
			TextValueEntity house = postcode.Houses.FirstOrDefault(h => h.Value == param.HouseName);
			if (house == null)
			{
				return Reply.WithStatus<AddNewDeliveryAddressCmdResponse>(Status.AddressNotFound, "Please choose your address from the list.");
			}

			Customer customer = session.Customer;
			Address address = new Address
			{
				AddressID = state.NextId("A"),
				Nickname = String.IsNullOrWhiteSpace(param.Nickname) ? house.Text : param.Nickname,
				Postcode = postcode.Postcode,
				HouseName = house.Value,
				PropertyType = param.PropertyType
			};
			customer.Addresses.Add(address);
			customer.DefaultAddressID = address.AddressID;

			AddNewDeliveryAddressCmdResponse response = new AddNewDeliveryAddressCmdResponse();
			response.AddNewDeliveryAddressApiResult = new AddNewDeliveryAddressResult
			{
				Nickname = address.Nickname,
				Postcode = address.Postcode,
				ClickAndCollectAvailable = ClickAndCollectAvailable(address.Postcode)
			};
			return response;
		}

		/// <summary>
		/// The customer's addresses, "Y" on the one in use.
		/// </summary>
		DataCmdResponseVO ListDeliveryAddresses(Session session, ListDeliveryAddressesCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ListDeliveryAddressesCmdResponse>();
			}
			Customer customer = session.Customer;
			ListDeliveryAddressesCmdResponse response = new ListDeliveryAddressesCmdResponse();
			response.DeliveryAddressList = customer.Addresses.Select(a => new DeliveryAddressEntity
			{
				AddressID = a.AddressID,
				Nickname = a.Nickname,
				Postcode = a.Postcode,
				SelectedForCustomer = a.AddressID == customer.DefaultAddressID ? "Y" : "N"
			}).ToList();
			return response;
		}

		/// <summary>
		/// Makes one of the customer's addresses the one in use.
		/// </summary>
		DataCmdResponseVO ChangeAddress(Session session, ChangeAddressCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ChangeDeliveryAddressCmdResponse>();
			}
			Customer customer = session.Customer;
			Address address = customer.Addresses.FirstOrDefault(a => a.AddressID == param.AddressId);
			if (address == null)
			{
				return Reply.WithStatus<ChangeDeliveryAddressCmdResponse>(Status.AddressNotFound, "Sorry, this address could not be found.");
			}
			customer.DefaultAddressID = address.AddressID;
			ChangeDeliveryAddressCmdResponse response = new ChangeDeliveryAddressCmdResponse();
			response.ClickAndCollectAvailable = ClickAndCollectAvailable(address.Postcode);
			return response;
		}

		/// <summary>
		/// The town and houses of a postcode, and the property types to choose from.
		/// </summary>
		DataCmdResponseVO ListAddressesByPostcode(Session session, ListAddressesByPostcodeCmdParamVO param)
		{
			PostcodeAddresses postcode = state.PostcodeNamed(param.Postcode);
			if (postcode == null)
			{
				return Reply.WithStatus<ListAddressesByPostcodeCmdResponse>(Status.PostcodeNotFound, "Sorry, we could not find this postcode.");
			}
			ListAddressesByPostcodeCmdResponse response = new ListAddressesByPostcodeCmdResponse();
			response.ListAddressesByPostcodeApiResult = new ListAddressesByPostcodeResult
			{
				Postcode = postcode.Postcode,
				TownCity = postcode.TownCity,
				HouseNameList = postcode.Houses.ToList(),
				PropertyTypeList = state.PropertyTypes.ToList()
			};
			return response;
		}

		/// <summary>
		/// The collection points serving the postcode (none given: the address in use), nearest first.
		/// </summary>
		DataCmdResponseVO ListCollectionPoints(Session session, ListCollectionPointsCmdParamVO param)
		{
			String postcode = param.Postcode;
			if (String.IsNullOrWhiteSpace(postcode))
			{
				if (!session.SignedIn)
				{
					return Reply.SignInNeeded<ListCollectionPointsCmdResponse>();
				}
				Address address = session.Customer.DefaultAddress;
				postcode = address == null ? String.Empty : address.Postcode;
			}
			String area = State.PostcodeArea(postcode);
			List<CollectionPoint> points = state.CollectionPointsFor(postcode).OrderBy(p => MilesFrom(p, area)).ToList();
			if (points.Count == 0)
			{
				return Reply.WithStatus<ListCollectionPointsCmdResponse>(ResponseStatus.ListCollectionPointsNoCollectionPointInNearByLocation, "Sorry, there are no collection points near this postcode.");
			}
			ListCollectionPointsCmdResponse response = new ListCollectionPointsCmdResponse();
			response.CollectionPointList = points.Select(p => CollectionPointView(p, area)).ToList();
			return response;
		}

		/// <summary>
		/// One collection point with its address (and its distance when the postcode given is served by it).
		/// </summary>
		DataCmdResponseVO CollectionPointAddress(Session session, CollectionPointAddressCmdParamVO param)
		{
			CollectionPoint point = state.CollectionPointWithId(param.VirtualStoreId);
			if (point == null)
			{
				return Reply.WithStatus<CollectionPointAddressCmdResponse>(ResponseStatus.CollectionPointsInvalidSellingStoreError, "Sorry, this collection point could not be found.");
			}
			CollectionPointAddressCmdResponse response = new CollectionPointAddressCmdResponse();
			response.CollectionPoint = CollectionPointView(point, State.PostcodeArea(param.Postcode));
			return response;
		}

		#endregion

		#region Helpers

		CollectionPointEntity CollectionPointView(CollectionPoint point, String area)
		{
			return new CollectionPointEntity
			{
				Name = point.Name,
				VirtualStoreID = point.VirtualStoreID,
				Distance = point.Miles.ContainsKey(area) ? String.Format(CultureInfo.InvariantCulture, "{0:0.0} miles", point.Miles[area]) : String.Empty,
				CollectionPointAddress = point.Address,
				Postcode = point.Postcode
			};
		}

		static float MilesFrom(CollectionPoint point, String area)
		{
			return point.Miles.ContainsKey(area) ? point.Miles[area] : float.MaxValue;
		}

		/// <summary>
		/// "Y" when a collection point serves the postcode.
		/// </summary>
		String ClickAndCollectAvailable(String postcode)
		{
			return state.CollectionPointsFor(postcode).Count > 0 ? "Y" : "N";
		}

		#endregion
	}
}
