// Stand-in for iOS: UIKit's enumerations and flags, with the members the app uses.
using System;

namespace UIKit
{
	#region Controls

	[Flags]
	public enum UIControlState : ulong
	{
		Normal = 0,
		Highlighted = 1 << 0,
		Disabled = 1 << 1,
		Selected = 1 << 2,
		Focused = 1 << 3,
		Application = 0x00FF0000,
		Reserved = 0xFF000000
	}

	[Flags]
	public enum UIControlEvent : ulong
	{
		TouchDown = 1 << 0,
		TouchDownRepeat = 1 << 1,
		TouchDragInside = 1 << 2,
		TouchDragOutside = 1 << 3,
		TouchDragEnter = 1 << 4,
		TouchDragExit = 1 << 5,
		TouchUpInside = 1 << 6,
		TouchUpOutside = 1 << 7,
		TouchCancel = 1 << 8,
		ValueChanged = 1 << 12,
		PrimaryActionTriggered = 1 << 13,
		EditingDidBegin = 1 << 16,
		EditingChanged = 1 << 17,
		EditingDidEnd = 1 << 18,
		EditingDidEndOnExit = 1 << 19,
		AllTouchEvents = 0x00000FFF,
		AllEditingEvents = 0x000F0000,
		ApplicationReserved = 0x0F000000,
		SystemReserved = 0xF0000000,
		AllEvents = 0xFFFFFFFF
	}

	public enum UIControlContentHorizontalAlignment : long
	{
		Center,
		Left,
		Right,
		Fill
	}

	public enum UIControlContentVerticalAlignment : long
	{
		Center,
		Top,
		Bottom,
		Fill
	}

	public enum UIButtonType : long
	{
		Custom,
		RoundedRect,
		DetailDisclosure,
		InfoLight,
		InfoDark,
		ContactAdd,
		System = RoundedRect
	}

	public enum UIActivityIndicatorViewStyle : long
	{
		WhiteLarge,
		White,
		Gray
	}

	#endregion

	#region Text

	public enum UITextAlignment : long
	{
		Left,
		Center,
		Right,
		Justified,
		Natural
	}

	public enum UILineBreakMode : long
	{
		WordWrap,
		CharacterWrap,
		Clip,
		HeadTruncation,
		TailTruncation,
		MiddleTruncation
	}

	public enum UIBaselineAdjustment : long
	{
		AlignBaselines,
		AlignCenters,
		None
	}

	public enum UIKeyboardType : long
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		Url,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
		DecimalPad,
		Twitter,
		WebSearch
	}

	public enum UIReturnKeyType : long
	{
		Default,
		Go,
		Google,
		Join,
		Next,
		Route,
		Search,
		Send,
		Yahoo,
		Done,
		EmergencyCall,
		Continue
	}

	public enum UITextAutocapitalizationType : long
	{
		None,
		Words,
		Sentences,
		AllCharacters
	}

	public enum UITextAutocorrectionType : long
	{
		Default,
		No,
		Yes
	}

	public enum UITextBorderStyle : long
	{
		None,
		Line,
		Bezel,
		RoundedRect
	}

	public enum UITextFieldViewMode : long
	{
		Never,
		WhileEditing,
		UnlessEditing,
		Always
	}

	public enum NSUnderlineStyle : long
	{
		None = 0,
		Single = 1,
		Thick = 2,
		Double = 9
	}

	public enum NSLigatureType : long
	{
		None,
		Default,
		All
	}

	#endregion

	#region Views

	[Flags]
	public enum UIViewAutoresizing : ulong
	{
		None = 0,
		FlexibleLeftMargin = 1 << 0,
		FlexibleWidth = 1 << 1,
		FlexibleRightMargin = 1 << 2,
		FlexibleTopMargin = 1 << 3,
		FlexibleHeight = 1 << 4,
		FlexibleBottomMargin = 1 << 5,
		FlexibleMargins = FlexibleBottomMargin | FlexibleTopMargin | FlexibleLeftMargin | FlexibleRightMargin,
		FlexibleDimensions = FlexibleHeight | FlexibleWidth,
		All = FlexibleMargins | FlexibleDimensions
	}

	public enum UIViewContentMode : long
	{
		ScaleToFill,
		ScaleAspectFit,
		ScaleAspectFill,
		Redraw,
		Center,
		Top,
		Bottom,
		Left,
		Right,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}

	public enum UIViewAnimationCurve : long
	{
		EaseInOut,
		EaseIn,
		EaseOut,
		Linear
	}

	[Flags]
	public enum UIViewAnimationOptions : ulong
	{
		LayoutSubviews = 1 << 0,
		AllowUserInteraction = 1 << 1,
		BeginFromCurrentState = 1 << 2,
		Repeat = 1 << 3,
		Autoreverse = 1 << 4,
		OverrideInheritedDuration = 1 << 5,
		OverrideInheritedCurve = 1 << 6,
		AllowAnimatedContent = 1 << 7,
		ShowHideTransitionViews = 1 << 8,
		OverrideInheritedOptions = 1 << 9,
		CurveEaseInOut = 0 << 16,
		CurveEaseIn = 1 << 16,
		CurveEaseOut = 2 << 16,
		CurveLinear = 3 << 16,
		TransitionNone = 0 << 20,
		TransitionFlipFromLeft = 1 << 20,
		TransitionFlipFromRight = 2 << 20,
		TransitionCurlUp = 3 << 20,
		TransitionCurlDown = 4 << 20,
		TransitionCrossDissolve = 5 << 20,
		TransitionFlipFromTop = 6 << 20,
		TransitionFlipFromBottom = 7 << 20
	}

	[Flags]
	public enum UIRectEdge : ulong
	{
		None = 0,
		Top = 1 << 0,
		Left = 1 << 1,
		Bottom = 1 << 2,
		Right = 1 << 3,
		All = Top | Left | Bottom | Right
	}

	public enum UIBarMetrics : long
	{
		Default,
		Compact,
		DefaultPrompt = 101,
		CompactPrompt
	}

	public enum UIBarButtonSystemItem : long
	{
		Done,
		Cancel,
		Edit,
		Save,
		Add,
		FlexibleSpace,
		FixedSpace,
		Compose,
		Reply,
		Action,
		Organize,
		Bookmarks,
		Search,
		Refresh,
		Stop,
		Camera,
		Trash,
		Play,
		Pause,
		Rewind,
		FastForward,
		Undo,
		Redo
	}

	#endregion

	#region Device and orientation

	public enum UIInterfaceOrientation : long
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 4,
		LandscapeRight = 3
	}

	[Flags]
	public enum UIInterfaceOrientationMask : ulong
	{
		Portrait = 1 << 1,
		LandscapeLeft = 1 << 4,
		LandscapeRight = 1 << 3,
		PortraitUpsideDown = 1 << 2,
		Landscape = LandscapeLeft | LandscapeRight,
		All = PortraitUpsideDown | Portrait | LandscapeRight | LandscapeLeft,
		AllButUpsideDown = Portrait | LandscapeRight | LandscapeLeft
	}

	public enum UIUserInterfaceIdiom : long
	{
		Unspecified = -1,
		Phone,
		Pad
	}


	#endregion

	#region Gestures

	public enum UIGestureRecognizerState : long
	{
		Possible,
		Began,
		Changed,
		Ended,
		Cancelled,
		Failed,
		Recognized = Ended
	}

	[Flags]
	public enum UISwipeGestureRecognizerDirection : ulong
	{
		Right = 1 << 0,
		Left = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3
	}

	#endregion

	#region Tables and collections

	public enum UITableViewStyle : long
	{
		Plain,
		Grouped
	}

	public enum UITableViewCellStyle : long
	{
		Default,
		Value1,
		Value2,
		Subtitle
	}

	public enum UITableViewCellAccessory : long
	{
		None,
		DisclosureIndicator,
		DetailDisclosureButton,
		Checkmark,
		DetailButton
	}

	public enum UITableViewCellEditingStyle : long
	{
		None,
		Delete,
		Insert
	}

	public enum UITableViewCellSelectionStyle : long
	{
		None,
		Blue,
		Gray,
		Default
	}

	public enum UITableViewCellSeparatorStyle : long
	{
		None,
		SingleLine,
		SingleLineEtched
	}

	public enum UITableViewRowAnimation : long
	{
		Fade,
		Right,
		Left,
		Top,
		Bottom,
		None,
		Middle,
		Automatic = 100
	}

	public enum UITableViewScrollPosition : long
	{
		None,
		Top,
		Middle,
		Bottom
	}

	public enum UICollectionElementKindSection
	{
		Header,
		Footer
	}

	#endregion

	#region Web

	public enum UIWebViewNavigationType : long
	{
		LinkClicked,
		FormSubmitted,
		BackForward,
		Reload,
		FormResubmitted,
		Other
	}

	#endregion
}
