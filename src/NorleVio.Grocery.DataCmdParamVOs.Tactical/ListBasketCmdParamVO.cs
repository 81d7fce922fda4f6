using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the basket with its lines.
	/// </summary>
	public class ListBasketCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public bool IsSurchargeMessageRequired { get; set; }

		#endregion

		#region Constructors

		public ListBasketCmdParamVO()
		{
		}

		#endregion
	}
}
