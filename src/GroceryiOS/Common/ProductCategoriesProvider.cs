using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.RestResults.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	/// <summary>
	/// Product categories provider.
	/// </summary>
	public class ProductCategoriesProvider : EntityListProvider<Department>
	{
		private const string CommandName = "GetSuperDepartments";

		private string productCategoriesVersion;
		/// <summary>
		/// Gets the product categories version.
		/// </summary>
		/// <value>The product categories version.</value>
		public string ProductCategoriesVersion { 
			get {
				return productCategoriesVersion;
			}
		}

		/// <summary>
		/// Creates the data cmd parameter for calling the underlying engine
		/// </summary>
		/// <returns>The data cmd parameter.</returns>
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new NorleVio.Grocery.DataCmdParamVOs.Tactical.RangeCmdParamVO();
		}

		/// <summary>
		/// Returns the engine name for the underlying engine object this class calls
		/// </summary>
		/// <returns>name of the underlying engine object</returns>
		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		/// <summary>
		/// Handles the command response.
		/// </summary>
		/// <param name="response">Response VO.</param>
		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null response is ignored and the provider state is left unchanged.
			if (response != null)
			{
				base.HandleCommandResponse(response);

				// A successful status with DataStatus NoData counts as an error, so the previous
				// list and version are kept.
				if ((response.ResponseVO.StatusCode == 0) && (response.ResponseVO.DataStatus != NorleVio.Core.DataCmdResponseVOs.DataStatus.NoData))
				{
					state = ProviderState.Idle;
					RangeCmdResponse responseVO = response.ResponseVO as RangeCmdResponse;
					entityList = new List<Department>(responseVO.Ranges);
					// The version is replaced only together with the list, so both describe the
					// same response.
					productCategoriesVersion = responseVO.ProductCategoriesVersion;
					OnProviderUpdated(response);
				}
				else
				{
					state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
			}
		}

		/// <summary>
		/// Resets the provider
		/// </summary>
		public override void Reset ()
		{
			// After a reset the version is an empty string until the next successful response.
			entityList = new List<Department>();
			productCategoriesVersion = string.Empty;
			base.Reset ();
		}

	}
}
