/*
 * Has no fields, so it serializes to an empty JSON object; the action name alone picks the
 * command.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Empties the basket.
	/// </summary>
	public class EmptyBasketCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public EmptyBasketCmdParamVO()
		{
		}

		#endregion
	}
}
