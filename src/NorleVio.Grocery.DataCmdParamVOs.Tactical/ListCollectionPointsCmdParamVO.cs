using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the collection points near a postcode (the customer's delivery address when empty).
	/// </summary>
	public class ListCollectionPointsCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String Postcode { get; set; }

		#endregion

		#region Constructors

		public ListCollectionPointsCmdParamVO()
		{
		}

		public ListCollectionPointsCmdParamVO(String postcode)
		{
			Postcode = postcode;
		}

		#endregion
	}
}
