// Stand-in for Xamarin.Insights: no crash-report service here, so Initialize sends nothing.
using System;

namespace Xamarin
{
	public static class Insights
	{
		public static void Initialize(string apiKey)
		{
		}
	}
}
