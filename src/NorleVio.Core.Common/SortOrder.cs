namespace NorleVio.Core.Common
{
	/// <summary>
	/// How a product list is sorted. PriceAsc, PriceDesc, AtoZ and ZtoA are the refine screen's names for the same orders.
	/// </summary>
	public enum SortOrder
	{
		SortOrderNotDefined = 0,
		Default = 1,
		Relevence = 2,
		PriceAscending = 3,
		PriceDescending = 4,
		NameAscending = 5,
		NameDescending = 6,
		PriceAsc = PriceAscending,
		PriceDesc = PriceDescending,
		AtoZ = NameAscending,
		ZtoA = NameDescending
	}
}
