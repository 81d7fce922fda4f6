/*
 * Declares a callback carrying a new guide price label frame, and the states a basket summary can
 * be in.
 */
using CoreGraphics;

namespace Grocery.iOS
{
    public delegate void BasketGuidePriceLabelFrameUpdateHandler(CGRect newGuidePriceLabelFrame);

    public enum BasketSummaryState
    {
        Error,
        Animating,
        Idle
    }
}
