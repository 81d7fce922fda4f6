namespace Grocery.Common
{
	/// <summary>
	/// The filters of a product list. Its provider sets which filters the list offers and, from each answer of the
	/// back end, whether the whole list holds products on offer, new products and favourites; a filter that is on
	/// can always be turned off.
	/// </summary>
	public class FilterOption : IFilterOption
	{
		#region Fields

		FilterSelectedState currentSelectedState = new FilterSelectedState();

		bool specialOfferApplicable = true;
		bool newProductApplicable = true;
		bool favouriteApplicable = true;

		bool specialOfferAvailable;
		bool newProductAvailable;
		bool favouriteAvailable;

		#endregion

		#region Constructors

		public FilterOption()
		{
		}

		#endregion

		#region Selected state

		public FilterSelectedState CurrentSelectedState
		{
			get { return currentSelectedState; }
		}

		public FilterAvailabilityOption AvailabilityForSelectedState(FilterSelectedState selectedState)
		{
			return new FilterAvailabilityOption(
				new FilterAvailability(specialOfferApplicable, selectedState.SpecialOffer || specialOfferAvailable),
				new FilterAvailability(newProductApplicable, selectedState.NewProduct || newProductAvailable),
				new FilterAvailability(favouriteApplicable, selectedState.Favourite || favouriteAvailable));
		}

		#endregion

		#region Provider side

		/// <summary>
		/// Sets which filters the list offers.
		/// </summary>
		public void SetApplicable(bool specialOffer, bool newProduct, bool favourite)
		{
			specialOfferApplicable = specialOffer;
			newProductApplicable = newProduct;
			favouriteApplicable = favourite;
		}

		/// <summary>
		/// Sets whether the whole list holds products on offer, new products and favourites.
		/// </summary>
		public void SetAvailable(bool specialOffer, bool newProduct, bool favourite)
		{
			specialOfferAvailable = specialOffer;
			newProductAvailable = newProduct;
			favouriteAvailable = favourite;
		}

		#endregion
	}
}
