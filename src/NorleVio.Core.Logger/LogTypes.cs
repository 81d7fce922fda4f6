namespace NorleVio.Core.Logger
{
	/// <summary>
	/// The part of the app a log line comes from.
	/// </summary>
	public enum LogTypes
	{
		AppDiagnostics,
		BackEnd,
		DEBUG,
		DebugLog,
		Error,
		Exception,
		PLP,
		UITraffic,
		UIViewController,
		UserJourney,
		WS,
		kLogTypeAPPLICATION,
		linkArea20
	}
}
