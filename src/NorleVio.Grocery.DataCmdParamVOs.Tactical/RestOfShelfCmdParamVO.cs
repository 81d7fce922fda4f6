using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the other products of a shelf.
	/// </summary>
	public class RestOfShelfCmdParamVO : PagedProductListCmdParamVO
	{
		#region Properties

		public String ShelfId { get; set; }

		#endregion

		#region Constructors

		public RestOfShelfCmdParamVO()
		{
		}

		public RestOfShelfCmdParamVO(String shelfId)
		{
			ShelfId = shelfId;
		}

		#endregion
	}
}
