using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Searches products by the words typed, or by a barcode scanned (IsBarcode): one page, sorted and filtered.
	/// </summary>
	public class SearchCmdParamVO : SortFilterProductListCmdParamVO
	{
		#region Properties

		public String SearchText { get; set; }
		public bool IsBarcode { get; set; }

		#endregion

		#region Constructors

		public SearchCmdParamVO()
		{
		}

		public SearchCmdParamVO(String searchText, bool isBarcode)
		{
			SearchText = searchText;
			IsBarcode = isBarcode;
		}

		#endregion
	}
}
