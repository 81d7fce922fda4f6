/*
 * Holds the sign-up form's values for the registration command. Every field is a string, and the
 * constructor copies its sixteen arguments in declaration order.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Registers a new customer with the first delivery address (Street is the chosen house's value).
	/// </summary>
	public class AddProfileCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String Email { get; set; }
		public String Postcode { get; set; }
		public String Clubcard { get; set; }
		public String Title { get; set; }
		public String FirstName { get; set; }
		public String MiddleName { get; set; }
		public String LastName { get; set; }
		public String Street { get; set; }
		public String Town { get; set; }
		public String Nickname { get; set; }
		/// <summary>
		/// It is spelt DayTimeNumber here but DaytimeNumber in AddNewDeliveryAddressCmdParamVO, so
		/// the two commands send different JSON keys.
		/// </summary>
		public String DayTimeNumber { get; set; }
		public String EveningNumber { get; set; }
		public String MobileNumber { get; set; }
		/// <summary>
		/// The password and security answer are carried as plain strings and go into the JSON body
		/// as they are.
		/// </summary>
		public String Password { get; set; }
		public String SecurityQuestion { get; set; }
		public String SecurityAnswer { get; set; }

		#endregion

		#region Constructors

		public AddProfileCmdParamVO()
		{
		}

		/// <summary>
		/// The argument order matches the property order; with sixteen strings, a swapped pair
		/// still compiles, so object initializers are easier to check.
		/// </summary>
		public AddProfileCmdParamVO(String email, String postcode, String clubcard, String title, String firstName, String middleName, String lastName, String street, String town, String nickname, String dayTimeNumber, String eveningNumber, String mobileNumber, String password, String securityQuestion, String securityAnswer)
		{
			Email = email;
			Postcode = postcode;
			Clubcard = clubcard;
			Title = title;
			FirstName = firstName;
			MiddleName = middleName;
			LastName = lastName;
			Street = street;
			Town = town;
			Nickname = nickname;
			DayTimeNumber = dayTimeNumber;
			EveningNumber = eveningNumber;
			MobileNumber = mobileNumber;
			Password = password;
			SecurityQuestion = securityQuestion;
			SecurityAnswer = securityAnswer;
		}

		#endregion
	}
}
