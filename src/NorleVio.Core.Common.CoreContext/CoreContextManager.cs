// Files that import NorleVio.Core.Common write CoreContext.CoreContextManager: one alias makes that name reach this class.
global using CoreContext = NorleVio.Core.Common.CoreContext;
// Files that import NorleVio.Core write Logger.LogTypes: the same alias for the logger's namespace.
global using Logger = NorleVio.Core.Logger;
using NorleVio.Core.Logger;

namespace NorleVio.Core.Common.CoreContext
{
	/// <summary>
	/// Holds what the whole app shares: the logger.
	/// </summary>
	public static class CoreContextManager
	{
		static readonly CoreLogger logger = new CoreLogger();

		public static CoreLogger Logger
		{
			get { return logger; }
		}
	}
}
