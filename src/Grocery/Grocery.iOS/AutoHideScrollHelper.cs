/*
 * Slides a view above a scroll view off the top as the user scrolls down and back as they scroll
 * up, resizing the scroll view to fill the freed space. The owner must pass each new content
 * offset to ViewScrolled, which measures movement against the offset saved on the previous call.
 * When the content is too short to need hiding, both views snap back to their resting layout once.
 * Dispose drops both view references, after which ViewScrolled does nothing.
 */
using System;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public class AutoHideScrollHelper : IDisposable
    {
        UIScrollView scrollView;
        UIView viewToHide;
        /// <summary>
        /// Content offset seen on the previous ViewScrolled call; the difference from the new
        /// offset decides how far the view moves.
        /// </summary>
        nfloat lastOffset = 0.0f;

        /// <summary>
        /// Set once the view may have moved, so the snap-back to the resting layout runs only once
        /// after the content becomes short.
        /// </summary>
        bool needsReset = false;

        public AutoHideScrollHelper (UIScrollView containingScrollView, UIView childViewToHide)
        {
            scrollView = containingScrollView;
            viewToHide = childViewToHide;
        }

        public void Dispose()
        {
            viewToHide = null;
            scrollView = null;
        }

        #region UIScrollViewDelegate

        public void ViewScrolled(nfloat newOffset)
        {
            if ((scrollView != null) && (viewToHide != null))
            {
                // Scrollable distance left after reserving twice the view's height and its current
                // top; if not positive, the content is too short to hide the view. Example:
                // content 1000, frame 500, view 44 high at top 0 gives 1000 - 500 - 88 - 0 = 412.
                var visibleContentHeight = ((scrollView.ContentSize.Height - scrollView.Frame.Height) - (2 * viewToHide.Frame.Height)) - viewToHide.Frame.Top;

                if(visibleContentHeight > 0)
                {
                    needsReset = true;

                    // Positive when scrolling down: going from offset 100 to 130 gives a delta of
                    // 30, which moves the view up by 30.
                    nfloat scrollOffsetDelta = -(lastOffset - newOffset);

                    if (scrollOffsetDelta != 0)
                    {
                        bool offsetValid = false;

                        CGRect toolbarFrame = new CGRect(viewToHide.Frame.X, viewToHide.Frame.Y - scrollOffsetDelta, viewToHide.Frame.Width, viewToHide.Frame.Height);

                        // Clamps Y into the range from -height to 0, so the view is fully hidden,
                        // fully shown or in between; with height 44, a computed Y of -60 becomes
                        // -44.
                        if (toolbarFrame.Y < -viewToHide.Frame.Height)
                        {
                            toolbarFrame.Y = -viewToHide.Frame.Height;
                        }
                        if (toolbarFrame.Y > 0)
                        {
                            toolbarFrame.Y = 0;
                        }

                        if(viewToHide.Frame.Y != toolbarFrame.Y)
                        {
                            // Movement is applied only when it heads toward hiding while the view
                            // is not fully hidden and the content is scrolled past the top, or
                            // toward showing while the view is partly hidden and the content is
                            // not past its bottom.
                            if ((scrollOffsetDelta > 0) && (viewToHide.Frame.Top > -viewToHide.Frame.Height) && (scrollView.ContentOffset.Y > 0))
                            {
                                offsetValid = true;
                            }
                            else if ((scrollOffsetDelta < 0) && (viewToHide.Frame.Top < 0) && (scrollView.ContentOffset.Y < (scrollView.ContentSize.Height - scrollView.Frame.Height)))
                            {
                                offsetValid = true;
                            }
                        }

                        if(offsetValid)
                        {
                            viewToHide.Frame = toolbarFrame;
                            // The scroll view's top follows the moved view's bottom while its own
                            // bottom edge stays fixed, so it grows as the view hides.
                            scrollView.Frame = new CGRect(scrollView.Frame.X, toolbarFrame.Bottom, scrollView.Frame.Width, scrollView.Frame.Bottom - toolbarFrame.Bottom);

                            if(scrollView.ContentOffset.Y != 0)
                            {
                                // Shifts the content offset by the same delta, so the content
                                // keeps its place on screen while the frame itself moves.
                                scrollView.ContentOffset = new CGPoint(scrollView.ContentOffset.X, scrollView.ContentOffset.Y - scrollOffsetDelta);
                            }
                        }
                    }
                }
                else if(needsReset)
                {
                    needsReset = false;

                    var toolbarHeight = viewToHide.Frame.Height;
                    var scrollViewHeight = scrollView.Frame.Bottom - toolbarHeight;

                    // The resting layout puts both views at x 0, with the hidden view at y 0 and
                    // the scroll view directly beneath it.
                    viewToHide.Frame = new CGRect(0, 0, viewToHide.Frame.Width, viewToHide.Frame.Height);
                    scrollView.Frame = new CGRect(0, toolbarHeight, scrollView.Frame.Width, scrollViewHeight);
                }

                // Read back from the scroll view rather than taken from newOffset, so any offset
                // change made above counts in the next delta.
                lastOffset = scrollView.ContentOffset.Y;
            }
        }

        #endregion
    }
}
