using System;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// A change of one product's basket quantity waiting to be sent, or sent (RequestId set) and waiting for its reply.
	/// Quantity is the signed change; CatchWeight the weight of a catch-weight product.
	/// </summary>
	public class SingleBasketUpdateItem
	{
		#region Constants

		const string CatchWeightProductType = "CatchWeightProduct";

		#endregion

		#region Properties

		public ProductEntity Product { get; private set; }
		public int Quantity { get; private set; }
		public float CatchWeight { get; private set; }
		public int RequestId { get; private set; }
		public int SendTimeout { get; private set; }

		public String ProductId
		{
			get { return Product.ProductId; }
		}

		public bool IsCatchWeight
		{
			get { return Product.ProductType == CatchWeightProductType; }
		}

		#endregion

		#region Constructor

		public SingleBasketUpdateItem(ProductEntity product, int quantity, float catchWeight, int sendTimeout)
		{
			Product = product;
			Quantity = quantity;
			CatchWeight = catchWeight;
			SendTimeout = sendTimeout;
			RequestId = -1;
		}

		#endregion

		#region Methods

		public void ChangeQuantity(int quantity)
		{
			Quantity += quantity;
		}

		public void SetUpdating(int requestId)
		{
			RequestId = requestId;
		}

		public bool IsUpdating()
		{
			return RequestId != -1;
		}

		#endregion
	}
}
