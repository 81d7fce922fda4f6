namespace NorleVio.Core.ActionVOs
{
	/// <summary>
	/// Status codes of the collection point commands (compared with ResponseVO.StatusCode as they are).
	/// </summary>
	public static class ResponseStatus
	{
		public const int Success = 0;
		public const int CollectionPointsInvalidSellingStoreError = 2360;
		public const int CollectingPointsDetectAddressingFailed = 2365;
		public const int CollectingPointsParkCorelationProductionFailed = 2370;
		public const int ListCollectionPointsNoCollectionPointInNearByLocation = 2375;
	}
}
