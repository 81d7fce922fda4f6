using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Changes the basket. With MultiAdd, ProductIdsWithQuantities lists "productId~quantity[~weight]" items split by '|',
	/// each quantity a signed change; GetLineItemsOption "Y" asks for the whole basket back. Otherwise ProductId and
	/// Quantity name one line, and BaseProductId, Substitution, NoteForShopper and SubstitutionNote set its choices.
	/// </summary>
	public class ChangeBasketCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String ProductId { get; set; }
		public int Quantity { get; set; }
		public bool MultiAdd { get; set; }
		public String ProductIdsWithQuantities { get; set; }
		public String GetLineItemsOption { get; set; }
		public bool IsSurchargeMessageRequired { get; set; }
		public String BaseProductId { get; set; }
		public SubstitutionOption Substitution { get; set; }
		public String NoteForShopper { get; set; }
		public String SubstitutionNote { get; set; }

		#endregion

		#region Constructors

		public ChangeBasketCmdParamVO()
		{
		}

		public ChangeBasketCmdParamVO(String productId, int quantity)
		{
			ProductId = productId;
			Quantity = quantity;
		}

		#endregion
	}
}
