using System;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The products of the shelf of a product, a page at a time.
	/// </summary>
	public class RestOfShelfProvider : PagedProductProvider
	{
		const string CommandName = "RestOfShelf";

		string shelfId;

		public RestOfShelfProvider(string shelfId) : base(true)
		{
			this.shelfId = shelfId;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			RestOfShelfCmdParamVO paramVO = new RestOfShelfCmdParamVO(shelfId);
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
