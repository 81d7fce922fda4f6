using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// The addresses of a postcode: its town, the house names and the property types to choose from.
	/// </summary>
	public class ListAddressesByPostcodeResult
	{
		#region Properties

		public String Postcode { get; set; }
		public String TownCity { get; set; }
		public List<TextValueEntity> HouseNameList { get; set; }
		public List<TextValueEntity> PropertyTypeList { get; set; }

		#endregion

		#region Constructors

		public ListAddressesByPostcodeResult()
		{
		}

		#endregion
	}
}
