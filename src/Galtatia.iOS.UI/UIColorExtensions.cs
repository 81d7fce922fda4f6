/*
 * Hands out the app's palette as UIColor objects, most built from 0–255 RGB components and fully
 * opaque, the overlay shade being the one translucent entry. Several names share the same
 * components: GaltatiaBlue, GaltatiaTextBlue, GaltatiaSegmentedBlue, GaltatiaMenuSelectedColour
 * and GaltatiaSubMenuTextSelectedColour all give 0, 83, 159. Each is kept as its own method, so
 * one role can change without the others.
 */
using System;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The Galtatia brand colours.
	/// </summary>
	public class UIColorExtensions
	{
		/// <summary>
		/// Every member is static, so an instance carries no state.
		/// </summary>
		public UIColorExtensions()
		{
		}

		#region Factory

		/// <summary>
		/// A colour from red, green and blue of 0 to 255.
		/// </summary>
		public static UIColor CreateColor(float red, float green, float blue)
		{
			// UIColor takes components from 0 to 1, so each is divided by 255: (0, 83, 159)
			// becomes about (0, 0.325, 0.624).
			return new UIColor(red / 255f, green / 255f, blue / 255f, 1f);
		}

		#endregion

		#region Blues

		public static UIColor GaltatiaBlue()
		{
			return CreateColor(0, 83, 159);
		}

		public static UIColor GaltatiaBlueSelected()
		{
			// Shares 0, 58, 112 with GaltatiaSegmentedBlueTapped.
			return CreateColor(0, 58, 112);
		}

		public static UIColor GaltatiaTextBlue()
		{
			return CreateColor(0, 83, 159);
		}

		public static UIColor GaltatiaPaleBlueColor()
		{
			return CreateColor(224, 240, 255);
		}

		public static UIColor GaltatiaSegmentedBlue()
		{
			return CreateColor(0, 83, 159);
		}

		public static UIColor GaltatiaSegmentedBlueTapped()
		{
			return CreateColor(0, 58, 112);
		}

		#endregion

		#region Greys

		public static UIColor GaltatiaDarkGrey()
		{
			// The greys use equal components from 51 up to 238; this one matches
			// GaltatiaTitleTextColour, and 102 is shared by GaltatiaMediumGrey,
			// GaltatiaSlotTimeColour and GaltatiaSubMenuTextColour.
			return CreateColor(51, 51, 51);
		}

		public static UIColor GaltatiaMediumGrey()
		{
			return CreateColor(102, 102, 102);
		}

		public static UIColor GaltatiaGrey()
		{
			return CreateColor(153, 153, 153);
		}

		public static UIColor GaltatiaLightGrey()
		{
			return CreateColor(204, 204, 204);
		}

		public static UIColor GaltatiaGreyBackground()
		{
			return CreateColor(238, 238, 238);
		}

		public static UIColor GaltatiaLoadingGrey()
		{
			return CreateColor(229, 229, 229);
		}

		public static UIColor GaltatiaDisabledGrey()
		{
			return CreateColor(178, 178, 178);
		}

		public static UIColor GaltatiaUnavailableGrey()
		{
			return CreateColor(180, 180, 180);
		}

		public static UIColor GaltatiaTimeGrey()
		{
			return CreateColor(128, 128, 128);
		}

		public static UIColor GaltatiaGreyButtonPressedStateBackgroundColor()
		{
			return CreateColor(213, 213, 213);
		}

		#endregion

		#region Reds, greens and yellows

		public static UIColor GaltatiaRed()
		{
			// TopErrorPanelView uses this as its band; ErrorRed below is a separate shade.
			return CreateColor(238, 28, 46);
		}

		public static UIColor GaltatiaRedTapped()
		{
			return CreateColor(190, 22, 37);
		}

		public static UIColor ErrorRed()
		{
			return CreateColor(204, 0, 0);
		}

		public static UIColor GaltatiaPink()
		{
			return CreateColor(253, 232, 233);
		}

		public static UIColor GaltatiaLightGreen()
		{
			return CreateColor(109, 168, 42);
		}

		public static UIColor GaltatiaYellow()
		{
			return CreateColor(255, 204, 0);
		}

		#endregion

		#region Text

		public static UIColor GaltatiaTitleTextColour()
		{
			return CreateColor(51, 51, 51);
		}

		public static UIColor GaltatiaSlotTimeColour()
		{
			return CreateColor(102, 102, 102);
		}

		public static UIColor TextWhiteColor()
		{
			// Returns UIKit's own white rather than building one through CreateColor.
			return UIColor.White;
		}

		#endregion

		#region Navigation and menu

		public static UIColor NavBarColour()
		{
			return CreateColor(247, 247, 247);
		}

		public static UIColor SideMenuBackground()
		{
			return CreateColor(43, 43, 43);
		}

		public static UIColor GaltatiaMenuSelectedColour()
		{
			return CreateColor(0, 83, 159);
		}

		public static UIColor GaltatiaSubMenuTextColour()
		{
			return CreateColor(102, 102, 102);
		}

		public static UIColor GaltatiaSubMenuTextSelectedColour()
		{
			return CreateColor(0, 83, 159);
		}

		/// <summary>
		/// The half-transparent black laid over the screen behind the side menu, the basket and pop-ups.
		/// </summary>
		public static UIColor OverlayShadowColour()
		{
			// These components are already on the 0–1 scale, and alpha 0.5 lets half of what lies
			// behind show through.
			return new UIColor(0f, 0f, 0f, 0.5f);
		}

		#endregion
	}
}
