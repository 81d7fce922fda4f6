using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the points of a Clubcard; the postcode must be the card holder's.
	/// </summary>
	public class ClubcardPointCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String Postcode { get; set; }
		public String ClubcardNumber { get; set; }

		#endregion

		#region Constructors

		public ClubcardPointCmdParamVO()
		{
		}

		public ClubcardPointCmdParamVO(String postcode, String clubcardNumber)
		{
			Postcode = postcode;
			ClubcardNumber = clubcardNumber;
		}

		#endregion
	}
}
