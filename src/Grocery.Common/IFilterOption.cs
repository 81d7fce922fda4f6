namespace Grocery.Common
{
	/// <summary>
	/// The filters of a product list: those on, and those that can be turned on.
	/// </summary>
	public interface IFilterOption
	{
		//The filters on for the products the list holds
		FilterSelectedState CurrentSelectedState { get; }

		//The availability of each filter when the filters of the state given are on
		FilterAvailabilityOption AvailabilityForSelectedState(FilterSelectedState selectedState);
	}
}
