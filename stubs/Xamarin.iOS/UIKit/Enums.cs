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
		Selected = 1 << 2
	}

	[Flags]
	public enum UIControlEvent : ulong
	{
		TouchDown = 1 << 0,
		TouchUpInside = 1 << 6,
		TouchUpOutside = 1 << 7,
		TouchCancel = 1 << 8,
		ValueChanged = 1 << 12,
		PrimaryActionTriggered = 1 << 13,
		EditingDidBegin = 1 << 16,
		EditingChanged = 1 << 17,
		EditingDidEnd = 1 << 18,
		EditingDidEndOnExit = 1 << 19
	}

	public enum UIControlContentHorizontalAlignment : long
	{
		Center,
		Left,
		Right
	}

	public enum UIControlContentVerticalAlignment : long
	{
		Center
	}

	public enum UIButtonType : long
	{
		Custom,
		RoundedRect,
		System = RoundedRect
	}

	public enum UIActivityIndicatorViewStyle : long
	{
		WhiteLarge
	}

	#endregion

	#region Text

	public enum UITextAlignment : long
	{
		Left,
		Center,
		Right
	}

	public enum UILineBreakMode : long
	{
		WordWrap,
		CharacterWrap,
		Clip,
		HeadTruncation,
		TailTruncation
	}

	public enum UIBaselineAdjustment : long
	{
		AlignBaselines,
		AlignCenters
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
		EmailAddress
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
		Done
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
		No
	}

	public enum UITextBorderStyle : long
	{
		None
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
		None = 0
	}

	public enum NSLigatureType : long
	{
		None,
		Default
	}

	#endregion

	#region Views

	[Flags]
	public enum UIViewAutoresizing : ulong
	{
		FlexibleLeftMargin = 1 << 0,
		FlexibleWidth = 1 << 1,
		FlexibleRightMargin = 1 << 2,
		FlexibleTopMargin = 1 << 3,
		FlexibleHeight = 1 << 4,
		FlexibleBottomMargin = 1 << 5,
		FlexibleDimensions = FlexibleHeight | FlexibleWidth
	}

	public enum UIViewContentMode : long
	{
		ScaleToFill
	}

	public enum UIViewAnimationCurve : long
	{
		EaseInOut,
		EaseIn,
		EaseOut
	}

	[Flags]
	public enum UIViewAnimationOptions : ulong
	{
		CurveEaseInOut = 0 << 16,
		CurveEaseIn = 1 << 16,
		CurveLinear = 3 << 16,
		TransitionNone = 0 << 20,
		TransitionFlipFromBottom = 7 << 20
	}

	[Flags]
	public enum UIRectEdge : ulong
	{
		None = 0
	}

	public enum UIBarMetrics : long
	{
		Default
	}

	public enum UIBarButtonSystemItem : long
	{
		Done,
		Cancel,
		Edit,
		Save,
		Add,
		FlexibleSpace,
		FixedSpace
	}

	#endregion

	#region Device and orientation

	public enum UIInterfaceOrientation : long
	{
		Portrait = 1,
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
		All = PortraitUpsideDown | Portrait | LandscapeRight | LandscapeLeft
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
		Left = 1 << 1
	}

	#endregion

	#region Tables and collections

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
		Checkmark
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
		SingleLine
	}

	public enum UITableViewRowAnimation : long
	{
		Fade,
		Right,
		Left,
		Top,
		Bottom,
		None
	}

	public enum UITableViewScrollPosition : long
	{
		None,
		Top
	}

	public enum UICollectionElementKindSection
	{
		Header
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
