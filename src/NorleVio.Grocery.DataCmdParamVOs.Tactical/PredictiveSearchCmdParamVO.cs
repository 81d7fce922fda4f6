using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the search terms that start like the text typed so far.
	/// </summary>
	public class PredictiveSearchCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String SearchTerm { get; set; }

		#endregion

		#region Constructors

		public PredictiveSearchCmdParamVO()
		{
		}

		public PredictiveSearchCmdParamVO(String searchTerm)
		{
			SearchTerm = searchTerm;
		}

		#endregion
	}
}
