using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for one page of a product list; PageNumber counts from 1.
	/// </summary>
	public class PagedProductListCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public int PageNumber { get; set; }

		#endregion

		#region Constructors

		public PagedProductListCmdParamVO()
		{
		}

		#endregion
	}
}
