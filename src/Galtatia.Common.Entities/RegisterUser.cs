using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity;

namespace Galtatia.Common.Entities
{
	/// <summary>
	/// What the user has typed so far while registering, and the choices the back end offered.
	/// </summary>
	public class RegisterUser
	{
		public RegisterUser()
		{
		}

		public String Email { get; set; }
		public String Password { get; set; }
		public String Postcode { get; set; }
		public String Clubcard { get; set; }
		public String Town { get; set; }
		public String FirstName { get; set; }
		public String LastName { get; set; }
		public String Nickname { get; set; }
		public String MobileNumber { get; set; }
		public String DayTimeNumber { get; set; }
		public String EveningNumber { get; set; }
		public TextValueEntity TitleInfo { get; set; }
		public TextValueEntity StreetInfo { get; set; }
		public List<TextValueEntity> TitleList { get; set; }
		public List<TextValueEntity> HouseList { get; set; }
	}
}
