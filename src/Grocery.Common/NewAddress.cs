using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.RestResults.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// A delivery address being added: the postcode looked up, the house and property type chosen from its lists,
	/// and the nickname and phone numbers typed.
	/// </summary>
	public class NewAddress
	{
		#region Properties

		public String Postcode { get; private set; }
		public String TownCity { get; private set; }
		public List<TextValueEntity> HouseNameList { get; private set; }
		public List<TextValueEntity> PropertyTypeList { get; private set; }
		public TextValueEntity SelectedHouseName { get; set; }
		public TextValueEntity SelectedPropertyType { get; set; }
		public String Nickname { get; set; }
		public String DayTimeNumber { get; set; }
		public String EveningNumber { get; set; }
		public String MobileNumber { get; set; }

		#endregion

		#region Constructor

		public NewAddress(ListAddressesByPostcodeResult postcodeResult)
		{
			Postcode = postcodeResult.Postcode;
			TownCity = postcodeResult.TownCity;
			HouseNameList = postcodeResult.HouseNameList ?? new List<TextValueEntity>();
			PropertyTypeList = postcodeResult.PropertyTypeList ?? new List<TextValueEntity>();
		}

		#endregion
	}
}
