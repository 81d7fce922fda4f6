// Stand-in for iOS: AddressBookUI (the app only names the namespace; there is no address book here).
using System;

namespace AddressBookUI
{
	public static class ABAddressFormatting
	{
	}
}
