/*
 * Reply carrying the range tree's top nodes as Department objects, whose nested Ranges hold the
 * lower levels, plus the categories' version text.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// The range tree and its version.
	/// </summary>
	public class RangeCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<Department> Ranges { get; set; }
		public String ProductCategoriesVersion { get; set; }

		#endregion

		#region Constructors

		public RangeCmdResponse()
		{
		}

		#endregion
	}
}
