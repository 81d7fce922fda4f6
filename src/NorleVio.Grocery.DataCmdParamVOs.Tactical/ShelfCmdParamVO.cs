using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the products of a shelf.
	/// </summary>
	public class ShelfCmdParamVO : SortFilterProductListCmdParamVO
	{
		#region Properties

		public String ShelfId { get; set; }

		#endregion

		#region Constructors

		public ShelfCmdParamVO()
		{
		}

		public ShelfCmdParamVO(String shelfId)
		{
			ShelfId = shelfId;
		}

		#endregion
	}
}
