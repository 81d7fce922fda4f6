/*
 * Fetches the products of one offer with the OffersById command, sending the offer id given at
 * construction. A reply with status 0 replaces the product list with a copy of the reply's
 * products and makes the provider idle. Any other status sets the error state and raises the error
 * event, and a null reply changes nothing.
 */
using System;
using System.Collections.Generic;
using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The products of one offer, all at once.
	/// </summary>
	public class OffersByIdProvider : ProductProvider
	{
		const string CommandName = "OffersById";

		string offerId;

		public OffersByIdProvider(string offerId) : base(true)
		{
			this.offerId = offerId;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new OffersByIdCmdParamVO(offerId);
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			if (response != null)
			{
				// Base handling runs before the state and the product list are set.
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					OffersByIdCmdResponse responseVO = response.ResponseVO as OffersByIdCmdResponse;
					productList = new List<ProductEntity>(responseVO.ProductList);
					OnProviderUpdated(response);
				}
				else
				{
					state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
			}
		}

		#endregion
	}
}
