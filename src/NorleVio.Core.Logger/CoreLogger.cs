/*
 * Formats each log call as a timestamped line tagged with its type and level, or with "Trace" and
 * an optional category, and prints it to standard output.
 */
using System;

namespace NorleVio.Core.Logger
{
	/// <summary>
	/// Writes the app's log lines to the console.
	/// </summary>
	public class CoreLogger
	{
		public CoreLogger()
		{
		}

		public void LogMessage(LogTypes logType, LogLevels logLevel, String message)
		{
			WriteLine(String.Format("{0} {1}", logType, logLevel), message);
		}

		public void LogTrace(String message)
		{
			WriteLine("Trace", message);
		}

		public void LogTrace(String message, String category)
		{
			WriteLine(String.Format("Trace {0}", category), message);
		}

		static void WriteLine(String tag, String message)
		{
			// For example "14:03:07.215 [WS Debug] Request 3: POST ...", in local time.
			Console.WriteLine(String.Format("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, tag, message));
		}
	}
}
