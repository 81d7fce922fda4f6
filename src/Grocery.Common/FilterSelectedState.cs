namespace Grocery.Common
{
	/// <summary>
	/// Which filters of a product list are on: products on offer, new products, favourites.
	/// </summary>
	public class FilterSelectedState : IFilterSelectedState
	{
		#region Properties

		public bool SpecialOffer { get; set; }
		public bool NewProduct { get; set; }
		public bool Favourite { get; set; }

		#endregion

		#region Constructors

		public FilterSelectedState()
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Takes the filters of the state given.
		/// </summary>
		public void Initialise(IFilterSelectedState selectedState)
		{
			SpecialOffer = selectedState.SpecialOffer;
			NewProduct = selectedState.NewProduct;
			Favourite = selectedState.Favourite;
		}

		/// <summary>
		/// Whether the state given has the same filters on.
		/// </summary>
		public bool Equals(FilterSelectedState selectedState)
		{
			return SpecialOffer == selectedState.SpecialOffer
				&& NewProduct == selectedState.NewProduct
				&& Favourite == selectedState.Favourite;
		}

		#endregion
	}
}
