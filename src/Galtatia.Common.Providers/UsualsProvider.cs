using System;
using Grocery.Common;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The products the customer usually buys, a page at a time, sorted and filtered.
	/// </summary>
	public class UsualsProvider : SortFilterPagedProductProvider
	{
		const string CommandName = "Usuals";

		public UsualsProvider() : base(true)
		{
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			UsualsCmdParamVO paramVO = new UsualsCmdParamVO();
			SetListParams(paramVO);
			return paramVO;
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		/// <summary>
		/// The favourites hub shows the count and a product once the provider says UpdateSuccess.
		/// </summary>
		protected override ProviderState UpdatedState()
		{
			return ProviderState.UpdateSuccess;
		}

		#endregion
	}
}
