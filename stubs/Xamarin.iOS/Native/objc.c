/* Stand-in for iOS: the one Objective-C runtime entry the app calls through DllImport
   ("/usr/lib/libobjc.dylib", objc_msgSend, to set accessibility ids). There is no Objective-C here:
   the message is accepted and answers nil. Built into libobjc_stub.so by Xamarin.iOS.csproj. */
#include <stddef.h>

void *objc_msgSend(void *self, void *sel, void *arg)
{
	(void)self;
	(void)sel;
	(void)arg;
	return NULL;
}
