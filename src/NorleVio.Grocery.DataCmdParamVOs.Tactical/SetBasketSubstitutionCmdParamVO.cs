/*
 * Holds a single BasketSubstitutionOption value; the empty constructor leaves it at that type's
 * default value.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Sets the substitution choice of every basket line.
	/// </summary>
	public class SetBasketSubstitutionCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public BasketSubstitutionOption SubstitutionOption { get; set; }

		#endregion

		#region Constructors

		public SetBasketSubstitutionCmdParamVO()
		{
		}

		/// <summary>
		/// The option is stored exactly as passed, with no check of its value.
		/// </summary>
		public SetBasketSubstitutionCmdParamVO(BasketSubstitutionOption substitutionOption)
		{
			SubstitutionOption = substitutionOption;
		}

		#endregion
	}
}
