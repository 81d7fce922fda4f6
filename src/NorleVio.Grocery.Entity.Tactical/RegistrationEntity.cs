using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// What the registration check gives for a new customer's postcode: the town, the titles to choose from and the house names.
	/// </summary>
	public class RegistrationEntity
	{
		#region Properties

		public String TownCity { get; set; }
		public List<TextValueEntity> TitleList { get; set; }
		public List<TextValueEntity> HouseNameList { get; set; }

		#endregion

		#region Constructors

		public RegistrationEntity()
		{
		}

		#endregion
	}
}
