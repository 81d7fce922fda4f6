/*
 * Extension methods that measure how much space a string takes when drawn in a given font.
 */
using Foundation;
using UIKit;
using Galtatia.iOS.Utils;
using CoreGraphics;

namespace Grocery.iOS
{
    public static class StringHelpers
    {
        /// <summary>
        /// Measures the text as a single line with no width limit, so the width grows with the
        /// text.
        /// </summary>
        public static CGSize SizeWithoutBounds(this string stringToSize, UIFont font)
        {
            var nsString = new NSString(stringToSize);

            UIStringAttributes attributes;
            attributes = new UIStringAttributes
            {
                Font = font
            };

            return nsString.GetSizeUsingAttributes(attributes);
        }

        /// <summary>
        /// UsesLineFragmentOrigin makes the text wrap within bounds.Width; the returned size is
        /// that of the wrapped text, and its values may be fractional.
        /// </summary>
        public static CGSize SizeWithBounds(this string stringToSize, UIFont font, CGSize bounds)
        {
            var nsString = new NSString(stringToSize);

            UIStringAttributes attributes;
            attributes = new UIStringAttributes
            {
                Font = font
            };

            return nsString.GetBoundingRect(bounds, NSStringDrawingOptions.UsesLineFragmentOrigin, attributes, null).Size;
        }
    }
}
