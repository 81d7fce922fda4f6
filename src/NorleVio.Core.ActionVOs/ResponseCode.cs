namespace NorleVio.Core.ActionVOs
{
	/// <summary>
	/// Status codes of a basket change for one product.
	/// </summary>
	public enum ResponseCode
	{
		SUCCESS = 0,
		STALEPRODUCT = 2280,
		NOTAVAILABLEPRODUCT = 2285,
		ERRPROD_INVALID = 2290
	}
}
