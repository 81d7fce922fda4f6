using System;
using System.Collections.Generic;
using SQLite;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product as lists, search and the product page show it; also the product cache's table.
	/// ProductType "CatchWeightProduct" is sold by weight (CatchWeight, CatchWeightList). AddEnabled and DeleteEnabled are "Y" or "N".
	/// </summary>
	public class ProductEntity
	{
		#region Properties

		[PrimaryKey]
		public String ProductId { get; set; }
		public String BaseProductId { get; set; }
		public String EANBarcode { get; set; }
		public String Name { get; set; }
		public float Price { get; set; }
		public String PriceDescription { get; set; }
		public float UnitPrice { get; set; }
		public String UnitType { get; set; }
		public String ProductType { get; set; }
		public float CatchWeight { get; set; }
		[Ignore]
		public List<CatchWeight> CatchWeightList { get; set; }
		public int MaximumPurchaseQuantity { get; set; }
		public int Quantity { get; set; }
		public String AddEnabled { get; set; }
		public String DeleteEnabled { get; set; }
		public bool IsAvailable { get; set; }
		public bool IsWhyNotTry { get; set; }
		public bool IsProductNew { get; set; }
		public String Message { get; set; }
		public String OfferID { get; set; }
		public String OfferPromotion { get; set; }
		public String OfferValidity { get; set; }
		public String ImagePath { get; set; }
		public String LargeImagePath { get; set; }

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

		#endregion

		#region Constructors

		public ProductEntity()
		{
		}

		#endregion
	}
}
