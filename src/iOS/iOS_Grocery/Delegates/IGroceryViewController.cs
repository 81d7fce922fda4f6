using System;
using UIKit;

namespace Grocery.iOS
{
    /// <summary>
    /// The two handlers match EventHandler's signature, so they can be attached directly to a
    /// control's event.
    /// </summary>
    public interface IGroceryViewController
    {
        //return the string for the title for a view on an iphone
        string HeaderTitle();

        //method to handle the left button pressed event
        void LeftButtonView(UIView view);

        //method to handle the right button pressed event for an iphone
        void RightButtonView(UIView view);

        //method called when chanhe button tapped
        void BasketButtonPressed(object sender, EventArgs e);

        //method called when scan button tapped
        void HandleScanPressed(object sender, EventArgs e);
    }
}
