using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// What the picker may do when a basket line's product is out of stock: leave it to the picker (None),
	/// not substitute (NoSubstitutions), or follow the customer's description (Describe, with a SubstitutionNote).
	/// </summary>
	public enum SubstitutionOption
	{
		None,
		NoSubstitutions,
		Describe
	}
}
