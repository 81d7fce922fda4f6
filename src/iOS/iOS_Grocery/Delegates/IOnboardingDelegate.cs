/*
 * Notified of background taps on an onboarding view and of its dismissal.
 */
namespace Grocery.iOS
{
    public interface IOnbaordingDelegate
    {
        void OnboardingBackgroundTapped();
        void OnboardingViewDismissed();
    }
}
