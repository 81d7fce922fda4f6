using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One line of the basket: the product's fields (CatchWeight as text), the quantity and guide price of the line,
	/// its messages, and the customer's substitution choice (SubstitutionOption names a SubstitutionOption member) and notes.
	/// </summary>
	public class BasketLineItemEntity
	{
		#region Properties

		public String ProductId { get; set; }
		public String BaseProductId { get; set; }
		public String EANBarcode { get; set; }
		public String Name { get; set; }
		public float Price { get; set; }
		public String PriceDescription { get; set; }
		public float UnitPrice { get; set; }
		public String UnitType { get; set; }
		public String ProductType { get; set; }
		public String CatchWeight { get; set; }
		public int MaximumPurchaseQuantity { get; set; }
		public String AddEnabled { get; set; }
		public String DeleteEnabled { get; set; }
		public bool IsAvailable { get; set; }
		public String Message { get; set; }
		public String OfferID { get; set; }
		public String OfferPromotion { get; set; }
		public String OfferValidity { get; set; }
		public String ImagePath { get; set; }
		public String LargeImagePath { get; set; }
		public int BasketLineQuantity { get; set; }
		public float BasketLineGuidePrice { get; set; }
		public String BasketLinePromoMessage { get; set; }
		public String BasketLineErrorMessage { get; set; }
		public String ToolTip { get; set; }
		public String StorageInfo { get; set; }
		public String NoteForPersonalShopper { get; set; }
		public String SubstitutionOption { get; set; }
		public String SubstitutionNote { get; set; }

		/// <summary>True when AddEnabled is "Y".</summary>
		public bool IsAddEnabled
		{
			get { return AddEnabled == "Y"; }
		}

		/// <summary>True when DeleteEnabled is "Y".</summary>
		public bool IsDeleteEnabled
		{
			get { return DeleteEnabled == "Y"; }
		}

		/// <summary>SubstitutionOption read as the option it names (None when it names none).</summary>
		public NorleVio.Grocery.DataCmdParamVOs.Tactical.SubstitutionOption SubstitutionValue
		{
			get
			{
				NorleVio.Grocery.DataCmdParamVOs.Tactical.SubstitutionOption value;
				if (Enum.TryParse(SubstitutionOption, out value))
				{
					return value;
				}
				return NorleVio.Grocery.DataCmdParamVOs.Tactical.SubstitutionOption.None;
			}
		}

		#endregion

		#region Constructors

		public BasketLineItemEntity()
		{
		}

		#endregion
	}
}
