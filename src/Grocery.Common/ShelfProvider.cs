using System;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The products of a shelf, sorted and filtered. The shelf screen does not page: the back end sends the whole
	/// shelf as one page.
	/// </summary>
	public class ShelfProvider : SortFilterPagedProductProvider
	{
		const string CommandName = "Shelf";

		string shelfId;

		public ShelfProvider(string shelfId) : base(true)
		{
			this.shelfId = shelfId;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			ShelfCmdParamVO paramVO = new ShelfCmdParamVO(shelfId);
			SetListParams(paramVO);
			return paramVO;
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		#endregion
	}
}
