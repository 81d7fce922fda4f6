/*
 * Declares an error handler over a UIKit button event, and three error icon sizes.
 */
using UIKit;

namespace Grocery.iOS
{
    public delegate void ErrorHandler(object sender, UIButtonEventArgs e);

    public enum ErrorIconSize
    {
        Small,
        Medium,
        Large
    }
}
