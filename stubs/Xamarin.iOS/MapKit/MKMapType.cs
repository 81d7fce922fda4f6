// Stand-in for iOS: MapKit (the app only names the namespace; no map is shown here).
using System;

namespace MapKit
{
	public enum MKMapType : ulong
	{
	}
}
