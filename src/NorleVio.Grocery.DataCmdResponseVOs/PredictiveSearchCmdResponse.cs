using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The search terms that start like the text typed.
	/// </summary>
	public class PredictiveSearchCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<String> PredictiveTerms { get; set; }

		#endregion

		#region Constructors

		public PredictiveSearchCmdResponse()
		{
		}

		#endregion
	}
}
