using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Searches products by text, product id or barcode; PageNumber counts from 1.
	/// </summary>
	public class ProductSearchCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String SearchText { get; set; }
		public int PageNumber { get; set; }

		#endregion

		#region Constructors

		public ProductSearchCmdParamVO()
		{
		}

		public ProductSearchCmdParamVO(String searchText, int pageNumber)
		{
			SearchText = searchText;
			PageNumber = pageNumber;
		}

		#endregion
	}
}
