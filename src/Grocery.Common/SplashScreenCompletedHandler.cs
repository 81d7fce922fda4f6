namespace Grocery.Common
{
	//Callback when the splash screen's animation has ended
	public delegate void SplashScreenCompletedHandler();
}
