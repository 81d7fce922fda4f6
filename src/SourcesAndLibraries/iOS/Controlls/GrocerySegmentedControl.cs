/*
 * Styles a UISegmentedControl in one of two colour schemes and sizes it to its segment count. The
 * constructor applies divider images, background images and title text attributes for the chosen
 * scheme, then stores a per-segment width. ResizeWidthToFitSegments uses that width and must be
 * called after segments are inserted, because it reads NumberOfSegments at call time. A
 * ValueChanged handler, attached in the constructor and detached in Dispose, strips layer
 * animations from the subviews so a new selection shows at once rather than sliding over.
 */
using System;
using Galtatia.iOS.UI;
using CoreGraphics;
using UIKit;

namespace Grocery.iOS
{
	public class GrocerySegmentedControl : UISegmentedControl
	{
		/// <summary>
		/// Width in points given to each segment by ResizeWidthToFitSegments; it is set from the
		/// constructor argument, which defaults to 157.
		/// </summary>
		private nfloat filterSegementWidth = 0f;
		/// <summary>
		/// Starts at 0 and no member of this class changes it, so the resize formula reduces to
		/// segment width times segment count.
		/// </summary>
		private nfloat filterDividerWidth = 0f;
		
		/// <summary>
		/// Styling runs before the width is stored; the order does not matter, because the stored
		/// width is read only when ResizeWidthToFitSegments is called.
		/// </summary>
		public GrocerySegmentedControl (SegmentControlColor segmentControlColorValue = SegmentControlColor.Blue, float filterSegementWidth = 157.0f)
		{
			StyleSegmentControl (segmentControlColorValue);
			this.ValueChanged += HandleValueChanged;
			this.filterSegementWidth = (nfloat)filterSegementWidth;
		}
		#region Initial Constructors - These are only here so that the destructors get called
		/// <summary>
		/// Detaching the handler attached in the constructor stops the control's own ValueChanged
		/// event from keeping a delegate to this instance after disposal.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				this.ValueChanged -= HandleValueChanged;
			}
			base.Dispose (disposing);
		}
		#endregion
		
		#region External Selectors - These are selectors that are called from the rest of the system
		
		/// <summary>
		/// Sets only the frame width; the origin and height are kept.
		/// </summary>
		public void ResizeWidthToFitSegments()
		{
			// Example: 3 segments at 157 with a divider width of 0 gives 157*3 + 2*0 = 471. With 0
			// segments the result is 157*0 + (-1)*0 = 0.
			nfloat newWidth = filterSegementWidth * this.NumberOfSegments + (this.NumberOfSegments - 1) * filterDividerWidth;
			this.Frame = new CGRect(this.Frame.X, this.Frame.Y, newWidth, this.Frame.Height);
		}

		#endregion
		
		#region  Internal Methods - These are private methods.
		
		/// <summary>
		/// Each case sets divider images for pairs of left and right segment states, then
		/// background images, then title attributes. A value that matches neither case leaves
		/// UIKit's default appearance and text attributes.
		/// </summary>
		private void StyleSegmentControl (SegmentControlColor segmentControlColorValue)
		{
			
			switch (segmentControlColorValue) {
				
			case SegmentControlColor.Blue :
				
				// SetDividerImage takes the state of the segment on the left, then the state of
				// the segment on the right. Each of these pairs uses the left-selected divider
				// except Disabled/Disabled.
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Normal, UIControlState.Normal, UIBarMetrics.Default);
				
				// When both neighbouring segments are disabled, the divider image changes to the
				// disabled one.
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-none-selected-disabled.png"), UIControlState.Disabled, UIControlState.Disabled, UIBarMetrics.Default);
				
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Highlighted, UIBarMetrics.Default);
				
				// These pairs cover transitions where one side is selected, highlighted or
				// disabled, so the divider keeps the same look while the selection moves.
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Selected, UIControlState.Normal, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Normal, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Normal, UIControlState.Selected, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Normal, UIControlState.Highlighted, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Selected, UIControlState.Disabled, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Disabled, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Selected, UIControlState.Highlighted, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Selected, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Disabled, UIControlState.Selected, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Disabled, UIControlState.Highlighted, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Normal, UIControlState.Disabled, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), UIControlState.Disabled, UIControlState.Normal, UIBarMetrics.Default);
				
				// Arguments are passed in normal, selected, disabled order;
				// ApplyBackgroundImagesWithFileNames reuses the selected image for the highlighted
				// state.
				ApplyBackgroundImagesWithFileNames (
					"Images/SegmentedControl/mySegCtrl-normal-bkgd.png", 
					"Images/SegmentedControl/mySegCtrl-selected-bkgd.png", 
					"Images/SegmentedControl/mySegCtrl-disabled-bkgd.png"
				);
    			
				// The scheme colour is used only for unselected titles; selected and highlighted
				// titles are white and disabled titles are grey.
				ApplyTextAttributesWithColour (UIColorExtensions.GaltatiaSegmentedBlue ());
				
				break;
				
			// Mirrors the Blue case call for call. It uses the red image files and the red text
			// colour.
			case SegmentControlColor.Red :
				
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Normal, UIControlState.Normal, UIBarMetrics.Default);
				
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-none-selected-disabled.png"), UIControlState.Disabled, UIControlState.Disabled, UIBarMetrics.Default);
				
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Highlighted, UIBarMetrics.Default);
				
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Selected, UIControlState.Normal, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Normal, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Normal, UIControlState.Selected, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Normal, UIControlState.Highlighted, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Selected, UIControlState.Disabled, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Disabled, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Selected, UIControlState.Highlighted, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Highlighted, UIControlState.Selected, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Disabled, UIControlState.Selected, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Disabled, UIControlState.Highlighted, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Normal, UIControlState.Disabled, UIBarMetrics.Default);
				this.SetDividerImage (UIImage.FromBundle ("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), UIControlState.Disabled, UIControlState.Normal, UIBarMetrics.Default);
				
				ApplyBackgroundImagesWithFileNames (
					"Images/SegmentedControl/mySegCtrl-red-normal-bkgd.png", 
					"Images/SegmentedControl/mySegCtrl-red-selected-bkgd.png", 
					"Images/SegmentedControl/mySegCtrl-red-disabled-bkgd.png"
				);
				
				ApplyTextAttributesWithColour (UIColorExtensions.GaltatiaRed ());
				
				break;
			}
			
		}

		/// <summary>
		/// Every state uses the same 14pt font and a clear shadow with zero offset. Only the text
		/// colour differs from state to state.
		/// </summary>
		private void ApplyTextAttributesWithColour (UIColor textColour)
		{
			//normal state
			var normalSegmentTitleTextAttributes = new UITextAttributes ()
			{
				Font = UIFontExtensions.HelveticaNeueMediumFont (14.0f),
				TextColor = textColour , //pass in based on style
				TextShadowColor = UIColor.Clear,
				TextShadowOffset = new UIOffset (0, 0),
			};
			// Normal is the only state whose colour comes from the caller.
			SetTitleTextAttributes(normalSegmentTitleTextAttributes, UIControlState.Normal);
			
			//highlighted and selected states
			var selectedOrHighlightedTitleTextAttributes = new UITextAttributes ()
			{
				Font = UIFontExtensions.HelveticaNeueMediumFont (14.0f),
				TextColor = UIColor.White, 
				TextShadowColor = UIColor.Clear,
				TextShadowOffset = new UIOffset (0, 0),
			};
			// One attributes object serves both states, so a segment looks the same while pressed
			// and once selected.
			SetTitleTextAttributes(selectedOrHighlightedTitleTextAttributes, UIControlState.Selected);
			SetTitleTextAttributes(selectedOrHighlightedTitleTextAttributes, UIControlState.Highlighted);
			
			//disabled state
			var disabledTitleTextAttributes = new UITextAttributes ()
			{
				Font = UIFontExtensions.HelveticaNeueMediumFont (14.0f),
				TextColor = UIColorExtensions.GaltatiaUnavailableGrey (),
				TextShadowColor = UIColor.Clear,
				TextShadowOffset = new UIOffset (0, 0),
			};
			SetTitleTextAttributes(disabledTitleTextAttributes, UIControlState.Disabled);
		}
		
		/// <summary>
		/// Each image is loaded once and then assigned, so selected and highlighted share the same
		/// UIImage instance.
		/// </summary>
		private void ApplyBackgroundImagesWithFileNames (string normalBackgroundImageName, 
		                                                 string selectedBackgroundImageName,
		                                                 string disabledBackgroundImageName)
		{
			//normal state
			var normalBackgroundImage = UIImage.FromBundle(normalBackgroundImageName);
			SetBackgroundImage(normalBackgroundImage, UIControlState.Normal, UIBarMetrics.Default);
			
			//selected and highlighted states
			var selectedBackgroundImage = UIImage.FromBundle(selectedBackgroundImageName);
			SetBackgroundImage(selectedBackgroundImage, UIControlState.Selected, UIBarMetrics.Default);
			// Giving Highlighted the selected image makes a segment look selected as soon as it is
			// touched.
			SetBackgroundImage(selectedBackgroundImage, UIControlState.Highlighted, UIBarMetrics.Default);
			
			//disabled state
			var disabledBackgroundImage = UIImage.FromBundle(disabledBackgroundImageName);
			SetBackgroundImage(disabledBackgroundImage, UIControlState.Disabled, UIBarMetrics.Default);
		}
		
		/// <summary>
		/// The handler runs on every ValueChanged, after the selection has changed.
		/// </summary>
		private void HandleValueChanged(object sender, EventArgs e)
		{
			if(Subviews != null) // subviews is null when the view first loads
			{
				//it turns out that the the seg control animates the highlight change from the old to the new whenever it changes.
				//Remove all the animations from each of the sub views. This will mean the view jump straight to where they need to be.
				for(int i = 0; i < Subviews.Length; i ++)
				{
					// Removing a layer's animations leaves it at its final model values, which is
					// the new selected position.
					var view = Subviews[i];
					view.Layer.RemoveAllAnimations();
				}
			}
		}
		#endregion
	}
}
