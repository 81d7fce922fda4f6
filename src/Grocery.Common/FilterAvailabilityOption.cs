/*
 * Groups the three FilterAvailability values for special offers, new products and favourites that
 * FilterOption.AvailabilityForSelectedState builds for one selected state.
 */
namespace Grocery.Common
{
	/// <summary>
	/// The availability of each filter of a product list.
	/// </summary>
	public class FilterAvailabilityOption
	{
		#region Fields

		/// <summary>
		/// These are set only in the constructor and exposed without setters, though each
		/// FilterAvailability's own properties stay writable.
		/// </summary>
		FilterAvailability specialOfferAvailability;
		FilterAvailability newProductAvailability;
		FilterAvailability favouriteAvailability;

		#endregion

		#region Properties

		public FilterAvailability SpecialOfferAvailability { get { return specialOfferAvailability; } }
		public FilterAvailability NewProductAvailability { get { return newProductAvailability; } }
		public FilterAvailability FavouriteAvailability { get { return favouriteAvailability; } }

		#endregion

		#region Constructors

		public FilterAvailabilityOption(FilterAvailability specialOfferAvailability, FilterAvailability newProductAvailability, FilterAvailability favouriteAvailability)
		{
			this.specialOfferAvailability = specialOfferAvailability;
			this.newProductAvailability = newProductAvailability;
			this.favouriteAvailability = favouriteAvailability;
		}

		#endregion
	}
}
