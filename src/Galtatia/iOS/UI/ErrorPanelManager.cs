/*
 * Holds one lazily created manager whose public error panel factory starts as a
 * DefaultErrorPanelFactory and can be replaced by callers.
 */
namespace Galtatia.iOS.UI
{
	public class ErrorPanelManager
	{
		public IErrorPanelFactory ErrorPanelFactory;

		private static ErrorPanelManager instance; 

		private ErrorPanelManager() {
			ErrorPanelFactory = new DefaultErrorPanelFactory();
		}

		public static ErrorPanelManager Instance() {
			if (instance == null) {
				instance = new ErrorPanelManager();
			}

			return instance;
		}
	}
}
