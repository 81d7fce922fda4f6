using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Substitution for every line of the basket at once.
	/// </summary>
	public enum BasketSubstitutionOption
	{
		Substitute,
		DontSubstitute
	}
}
