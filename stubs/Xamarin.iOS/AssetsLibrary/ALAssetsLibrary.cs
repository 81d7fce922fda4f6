// Stand-in for iOS: AssetsLibrary (the app only names the namespace; there is no photo library here).
using System;
using Foundation;

namespace AssetsLibrary
{
	public class ALAssetsLibrary : NSObject
	{
	}
}
