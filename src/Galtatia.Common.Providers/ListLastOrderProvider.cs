using System;
using Grocery.Common;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The products of the customer's last order, a page at a time.
	/// </summary>
	public class ListLastOrderProvider : PagedProductProvider
	{
		const string CommandName = "ListLastOrder";

		public ListLastOrderProvider() : base(true)
		{
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			ListLastOrderCmdParamVO paramVO = new ListLastOrderCmdParamVO();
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
