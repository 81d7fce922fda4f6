using System;
using TinyIoC;

namespace Grocery.Common
{
	/// <summary>
	/// Where the screens find the app's controllers and providers: the ones GHSGroceryFactory and the AppDelegate
	/// registered in the TinyIoC container.
	/// </summary>
	public static class GroceryIOC
	{
		#region Resolve

		public static T Resolve<T>() where T : class
		{
			return TinyIoCContainer.Current.Resolve<T>();
		}

		public static T Resolve<T>(string name) where T : class
		{
			return TinyIoCContainer.Current.Resolve<T>(name);
		}

		#endregion
	}
}
