// Stand-in for iOS: CoreTelephony's network info. This machine is no phone: there is no carrier.
using System;
using Foundation;

namespace CoreTelephony
{
	public class CTCarrier : NSObject
	{
		public string CarrierName { get; internal set; }
	}

	public class CTTelephonyNetworkInfo : NSObject
	{
		public CTTelephonyNetworkInfo()
		{
		}

		/// <summary>Null: no SIM, no carrier.</summary>
		public CTCarrier SubscriberCellularProvider
		{
			get { return null; }
		}
	}
}
