/*
 * Builds the iPhone dashboard's special-offers panel: a titled, rounded white panel with three
 * offer buttons and a "view all" button, laid out by the nib named after the class. Taps are not
 * handled here. Each button forwards to the IDashboardiPhoneDelegate given to the constructor,
 * passing a fixed title and offer id for the three offers, or asking for all offers. ViewDidLoad
 * styles the designer outlets and wires their handlers, and Dispose releases those outlets. The
 * nib must have connected the outlets before ViewDidLoad runs, because they are used there without
 * null checks.
 */
using System;
using CoreGraphics;
using Grocery.Resources;
using Galtatia.iOS.UI;
using UIKit;
using Foundation;

namespace Grocery.iOS
{
	[Register ("DashboardiPhoneSpecialOffersViewController")]
	public class DashboardiPhoneSpecialOffersViewController : UIViewController
	{
		/// <summary>
		/// Offer ids sent to the delegate do not follow the on-screen order: button 1 sends "4",
		/// button 2 sends "5" and button 3 sends "3".
		/// </summary>
		private const string SpecialOffer1Id = "4";
		private const string SpecialOffer2Id = "5";
		private const string SpecialOffer3Id = "3";
		private const string SpecialOfferPingImage = "SpecialOfferPing.png";
		private const string PanelWhitestretchableImage = "Images/Dashboard/panel_white_stretchable.png";
		const string accessoryImage = "Images/Dashboard/red_arrow.png";

		//UI
		UIButton viewAll;
		/// <summary>
		/// Receives every tap. It is set only in the constructor and called directly by the
		/// handlers, so it must be non-null.
		/// </summary>
		IDashboardiPhoneDelegate dashBoardDelegate;

		/// <summary>
		/// Loads the layout from the nib of the same name; the null bundle argument means the main
		/// bundle.
		/// </summary>
		public DashboardiPhoneSpecialOffersViewController (IDashboardiPhoneDelegate dashBoardDelegate) : base ("DashboardiPhoneSpecialOffersViewController", null)
		{
			this.dashBoardDelegate = dashBoardDelegate;
		}

		/// <summary>
		/// The base class disposes first, and the outlets are released only on explicit disposal,
		/// not when the finalizer runs.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			base.Dispose (disposing);
			if (disposing)
			{
				ReleaseDesignerOutlets();
			}
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			//Setup all the controls and handlers
				
			offerbackgroundImageView.Image = UIImage.FromBundle(PanelWhitestretchableImage).CreateResizableImage(new UIEdgeInsets(3, 3, 4, 4)) ;
			
			var title = new UILabel ();
			title.Font = UIFontExtensions.GaltatiaBoldFont (18);
			title.Text = GroceryResources.DASHBOARD_SHOP_SPECIAL_OFFERS;
			title.TextColor = UIColorExtensions.GaltatiaRed ();
			title.BackgroundColor = UIColor.Clear;
			// The title is measured with its own font so the label frame fits the text exactly.
			// Its origin (7, 10) is a fixed inset from the panel corner.
			var stringSize = UIStringDrawing.StringSize ((NSString)title.Text, title.Font);
			title.Frame = new CGRect (5+2, 6+4, stringSize.Width, stringSize.Height);
			backgroundView.AddSubview (title);
			
			viewAll = new UIButton (UIButtonType.Custom);
			viewAll.Frame = new CGRect (224, 14, 80, 16);
			viewAll.SetTitle (GroceryResources.DASHBOARD_VIEW_ALL, UIControlState.Normal);
			viewAll.Font = UIFontExtensions.HelveticaNeueMediumFont (14);
			viewAll.SetTitleColor (UIColorExtensions.GaltatiaRed (), UIControlState.Normal);
			viewAll.SetTitleColor (UIColorExtensions.GaltatiaRedTapped (), UIControlState.Highlighted);
			viewAll.SetImage (UIImage.FromBundle (accessoryImage), UIControlState.Normal);
			viewAll.SetImage (UIImage.FromBundle ("Images/Dashboard/offer_arrow_icon_tap.png"), UIControlState.Highlighted);
			// These insets place the arrow image to the right of the title: the image moves 69
			// points right and the title keeps 9 points clear on its right.
			viewAll.ImageEdgeInsets = new UIEdgeInsets (-1, 69, 0, 0);
			viewAll.TitleEdgeInsets = new UIEdgeInsets (0, 0, 0, 9);
			viewAll.TouchUpInside += ShowAllOffers;
			backgroundView.AddSubview (viewAll);
			
			// This must run before AddAccessibilityIDs, because the accessibility labels copy the
			// label text set here.
			InitialiseOfferPingButtons ();
			panelView.Layer.CornerRadius = 4;
			AddAccessibilityIDs ();
		}
		
		void InitialiseOfferPingButtons()
		{
			offer1Button.TouchUpInside += HandleOffer1Pressed;
			offer2Button.TouchUpInside += HandleOffer2Pressed;
			offer3Button.TouchUpInside += HandleOffer3Pressed;
			
			offer1Label.Font = UIFontExtensions.GaltatiaBoldFont(15);
			offer2Label.Font = UIFontExtensions.GaltatiaBoldFont(15);
			offer3Label.Font = UIFontExtensions.GaltatiaBoldFont(15);
			
			// One paragraph style is shared by all three strings: centred, word-wrapped, with line
			// height capped at 15 to match the 15-point font.
			var paragraphStyle = new NSMutableParagraphStyle();
			paragraphStyle.Alignment = UITextAlignment.Center;
			paragraphStyle.LineBreakMode = UILineBreakMode.WordWrap;
			paragraphStyle.MaximumLineHeight = 15;
			
			NSMutableAttributedString offer1Text = new NSMutableAttributedString(
				GroceryResources.SpecialOffer1Title,
				UIFontExtensions.GaltatiaBoldFont(15),
				UIColor.White,
				paragraphStyle:paragraphStyle,
				kerning:-0.1f);
			
			NSMutableAttributedString offer2Text = new NSMutableAttributedString(
				GroceryResources.SpecialOffer2Title,
				UIFontExtensions.GaltatiaBoldFont(15),
				UIColor.White,
				paragraphStyle:paragraphStyle,
				kerning:-0.1f);
			
			NSMutableAttributedString offer3Text = new NSMutableAttributedString(
				GroceryResources.SpecialOffer3Title,
				UIFontExtensions.GaltatiaBoldFont(15),
				UIColor.White,
				paragraphStyle:paragraphStyle,
				kerning:-0.1f);	
			
			
			// Assigning AttributedText also sets each label's Text, which AddAccessibilityIDs
			// later reads back as the resource title.
			offer1Label.AttributedText = offer1Text;
			offer2Label.AttributedText = offer2Text;
			offer3Label.AttributedText = offer3Text;
		}

		/// <summary>
		/// Each handler sends the same resource title shown on its button, paired with that
		/// button's offer id.
		/// </summary>
		void HandleOffer1Pressed (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowSpecialOffersWithTitleAndId (GroceryResources.SpecialOffer1Title, SpecialOffer1Id);
		}
		
		void HandleOffer2Pressed (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowSpecialOffersWithTitleAndId (GroceryResources.SpecialOffer2Title, SpecialOffer2Id);
		}
		
		void HandleOffer3Pressed (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowSpecialOffersWithTitleAndId (GroceryResources.SpecialOffer3Title, SpecialOffer3Id);
		}

		void AddAccessibilityIDs()
		{
			offer1Button.SetAccessibilityId("dashboard_offers_1_link");
			offer2Button.SetAccessibilityId("dashboard_offers_2_link");
			offer3Button.SetAccessibilityId("dashboard_offers_3_link");

			viewAll.SetAccessibilityId("basket_action_bar_up");
			// The visible text sits in separate labels, so each button copies its label's text to
			// be read aloud.
			offer1Button.AccessibilityLabel = offer1Label.Text;
			offer2Button.AccessibilityLabel = offer2Label.Text;
			offer3Button.AccessibilityLabel = offer3Label.Text;
		}

		void ShowAllOffers (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowAllSpecialOffers ();
		}

		/// <summary>
		/// Outlets are connected when the nib loads. The two separators are only released in this
		/// class, never styled.
		/// </summary>
		[Outlet]
		UIView backgroundView {get;set;}
		[Outlet]
		UIButton offer1Button {get;set;}
		[Outlet]
		UILabel offer1Label {get;set;}
		[Outlet]
		UIButton offer2Button {get;set;}
		[Outlet]
		UILabel offer2Label {get;set;}
		[Outlet]
		UIButton offer3Button {get;set;}
		[Outlet]
		UILabel offer3Label {get;set;}
		[Outlet]
		UIImageView offerbackgroundImageView {get;set;}
		[Outlet]
		UIView panelView { get;	set; }
		[Outlet]
		UIView separator1 { get;set; }
		[Outlet]
		UIView separator2 { get;set; }

		/// <summary>
		/// Disposes each outlet that is set and then nulls it, so a repeated call skips it. The
		/// viewAll button is created in code and is not released here.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if(panelView != null)
			{
				panelView.Dispose();
				panelView = null;
			}

			if(backgroundView != null)
			{
				backgroundView.Dispose();
				backgroundView = null;
			}

			if(offer1Button != null)
			{
				offer1Button.Dispose();
				offer1Button = null;
			}

			if(offer1Label != null)
			{
				offer1Label.Dispose();
				offer1Label = null;
			}

			if(offer2Button != null)
			{
				offer2Button.Dispose();
				offer2Button = null;
			}

			if(offer2Label != null)
			{
				offer2Label.Dispose();
				offer2Label = null;
			}

			if(offer3Button != null)
			{
				offer3Button.Dispose();
				offer3Button = null;
			}

			if(offer3Label != null)
			{
				offer3Label.Dispose();
				offer3Label = null;
			}

			if(offerbackgroundImageView != null)
			{
				offerbackgroundImageView.Dispose();
				offerbackgroundImageView = null;
			}

			if(separator1 != null)
			{
				separator1.Dispose();
				separator1 = null;
			}

			if(separator2 != null)
			{
				separator2.Dispose();
				separator2 = null;
			}
		}
	}
}
