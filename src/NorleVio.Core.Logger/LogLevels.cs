namespace NorleVio.Core.Logger
{
	/// <summary>
	/// How serious a log line is.
	/// </summary>
	public enum LogLevels
	{
		CriticalFailure,
		Debug,
		Error,
		INFO,
		Level1,
		Level7,
		LogError,
		Low,
		debug,
		kLogLevelERROR
	}
}
