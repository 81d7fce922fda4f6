using System;
using Galtatia.Common.Providers;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The customer's favourite products, a page at a time, sorted and filtered; the back end adds products to try
	/// (IsWhyNotTry) after them.
	/// </summary>
	public class FavouritesProvider : SortFilterPagedProductProvider
	{
		const string CommandName = "Favourites";

		public FavouritesProvider() : base(true)
		{
			filterOption.SetApplicable(true, true, false);
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			FavouritesCmdParamVO paramVO = new FavouritesCmdParamVO();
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
