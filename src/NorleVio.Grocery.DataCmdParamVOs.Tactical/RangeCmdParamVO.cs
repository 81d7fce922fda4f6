using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the range tree (super departments, departments, aisles).
	/// </summary>
	public class RangeCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public RangeCmdParamVO()
		{
		}

		#endregion
	}
}
