// Part of the working replacement of the grocery back end: sign-in and registration.
using System;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Identity.DataCmdParamVOs.Tactical;

namespace GroceryServer
{
	public class IdentityRules
	{
		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public IdentityRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<TokenCmdParamVO>("DoLogin", DoLogin);
			server.Register<RegisterCmdParamVO>("Register", CheckRegistration);
			server.Register<AddProfileCmdParamVO>("AddProfile", AddProfile);
			server.Register<DataCmdParamVO>("AppDelegateLogOut", LogOut);
		}

		#endregion

		#region Rules

		/// <summary>
		/// Signs the session in when the password is the customer's and answers who they are; what the session put
		/// in its basket while signed out joins the customer's basket.
		/// </summary>
		DataCmdResponseVO DoLogin(Session session, TokenCmdParamVO param)
		{
			Customer customer = state.CustomerWithEmail(param.Username);
			if (customer == null || customer.Password != param.Password)
			{
				return Reply.InvalidInput<TokenCmdResponse>("Sorry, your email address or password is not recognised.");
			}

			session.Customer = customer;
			foreach (BasketLine line in session.AnonymousBasket.Lines)
			{
				BasketRules.AddToLine(state, customer.Basket, line.ProductId, line.Quantity, line.CatchWeight);
			}
			session.AnonymousBasket.Lines.Clear();

			TokenCmdResponse response = new TokenCmdResponse();
			response.CustomerId = customer.CustomerId;
			response.Title = customer.Title;
			response.FirstName = customer.FirstName;
			response.LastName = customer.LastName;
			return response;
		}

		/// <summary>
		/// Signs the session out: the customer's basket stays theirs, the session goes on anonymous.
		/// </summary>
		DataCmdResponseVO LogOut(Session session, DataCmdParamVO param)
		{
			session.Customer = null;
			return new DataCmdResponseVO();
		}

		/// <summary>
		/// Checks that a new customer may register and answers what their postcode offers.
		/// </summary>
		DataCmdResponseVO CheckRegistration(Session session, RegisterCmdParamVO param)
		{
			DataCmdResponseVO refusal = RefusalOfNewCustomer(param.Email, param.Postcode, param.Clubcard);
			if (refusal != null)
			{
				return Reply.WithStatus<RegisterCmdResponse>(refusal.StatusCode, refusal.Message);
			}

			PostcodeAddresses postcode = state.PostcodeNamed(param.Postcode);
			RegisterCmdResponse response = new RegisterCmdResponse();
			response.Registration = new RegistrationEntity
			{
				TownCity = postcode.TownCity,
				TitleList = state.Titles.ToList(),
				HouseNameList = postcode.Houses.ToList()
			};
			return response;
		}

		/// <summary>
		/// Adds the customer with their first delivery address (Street is the chosen house's value).
		/// </summary>
		DataCmdResponseVO AddProfile(Session session, AddProfileCmdParamVO param)
		{
			DataCmdResponseVO refusal = RefusalOfNewCustomer(param.Email, param.Postcode, param.Clubcard);
			if (refusal != null)
			{
				return refusal;
			}
			if (String.IsNullOrEmpty(param.Password) || String.IsNullOrWhiteSpace(param.FirstName) || String.IsNullOrWhiteSpace(param.LastName))
			{
				return Reply.InvalidInput<DataCmdResponseVO>("Please enter your name and a password.");
			}
			PostcodeAddresses postcode = state.PostcodeNamed(param.Postcode);
			if (!postcode.Houses.Any(h => h.Value == param.Street))
			{
				return Reply.WithStatus<DataCmdResponseVO>(Status.AddressNotFound, "Please choose your address from the list.");
			}

			Address address = new Address
			{
				AddressID = state.NextId("A"),
				Nickname = String.IsNullOrWhiteSpace(param.Nickname) ? "Home" : param.Nickname,
				Postcode = postcode.Postcode,
				HouseName = param.Street
			};
			Customer customer = new Customer
			{
				CustomerId = state.NextId("C"),
				Email = param.Email.Trim(),
				Password = param.Password,
				Title = param.Title,
				FirstName = param.FirstName,
				LastName = param.LastName,
				Postcode = postcode.Postcode,
				Clubcard = param.Clubcard,
				DayTimeNumber = param.DayTimeNumber,
				EveningNumber = param.EveningNumber,
				MobileNumber = param.MobileNumber,
				DefaultAddressID = address.AddressID
			};
			customer.Addresses.Add(address);
			state.Customers.Add(customer);
			return new DataCmdResponseVO();
		}

		#endregion

		#region Checks

		/// <summary>
		/// Why a new customer may not register with these details, or null when they may.
		/// </summary>
		DataCmdResponseVO RefusalOfNewCustomer(String email, String postcode, String clubcard)
		{
			if (String.IsNullOrWhiteSpace(email) || !email.Contains("@"))
			{
				return Reply.InvalidInput<DataCmdResponseVO>("Please enter a valid email address.");
			}
			if (state.CustomerWithEmail(email) != null)
			{
				return Reply.InvalidInput<DataCmdResponseVO>("An account already exists for this email address.");
			}
			if (state.PostcodeNamed(postcode) == null)
			{
				return Reply.WithStatus<DataCmdResponseVO>(Status.PostcodeNotFound, "Sorry, we could not find this postcode.");
			}
			if (!String.IsNullOrEmpty(clubcard) && !IsClubcardNumber(clubcard))
			{
				return Reply.WithStatus<DataCmdResponseVO>(Status.ClubcardRejected, "Sorry, this Clubcard number is not valid.");
			}
			return null;
		}

		/// <summary>
		/// A Clubcard number is 16 or 18 digits whose last is the Luhn check digit of the others.
		/// </summary>
		public static bool IsClubcardNumber(String number)
		{
			if ((number.Length != 16 && number.Length != 18) || !number.All(Char.IsDigit))
			{
				return false;
			}
			int sum = 0;
			for (int i = 0; i < number.Length; i++)
			{
				int digit = number[number.Length - 1 - i] - '0';
				if (i % 2 == 1)
				{
					digit *= 2;
					if (digit > 9)
					{
						digit -= 9;
					}
				}
				sum += digit;
			}
			return sum % 10 == 0;
		}

		#endregion
	}
}
