namespace NorleVio.Core.ActionVOs
{
	/// <summary>
	/// Status codes of the product list commands (compared with ResponseVO.StatusCode as they are).
	/// </summary>
	public static class StatusCode
	{
		public const int PRODUCT_QUANTITY_DOES_NOT_MEET_MIN_CRITERIA = 2235;
	}
}
