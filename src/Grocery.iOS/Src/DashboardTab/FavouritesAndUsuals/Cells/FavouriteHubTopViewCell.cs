/*
 * A dashboard table cell with two panels, favourites and usuals, each showing the state of a data
 * provider reached through a status delegate. After the cell is created from its nib,
 * InitialiseCellWithDelegate must run once before anything else: it stores the delegate, wires
 * both buttons, sets the static texts, and adds the activity indicators and error image views that
 * every later update shows or hides. updateCell asks the delegate for each provider's state and
 * sends each panel to its loading, loaded or error method on its own. In the loaded state a random
 * product's image is fetched by URL through SDWebImage, and the progress and completion callbacks
 * show and hide the panel's indicator on the main thread. Tapping an enabled panel pushes a list
 * screen, built with a new provider, onto the app's navigation controller.
 */
using System;
using System.Linq;

using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Resources;
using Grocery.Common;
using Galtatia.Common.Providers.Interfaces;
using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;
using SDWebImage;

namespace Grocery.iOS
{
	/// <summary>
	/// Favourite items hub top view cell.
	/// </summary>
	[Register("FavouriteHubTopViewCell")]
	public class FavouriteHubTopViewCell : UITableViewCell
	{
		/// <summary>
		/// The nib, the reuse key and the Register attribute all use the same name, and Create
		/// instantiates from this nib.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName("FavouriteHubTopViewCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("FavouriteHubTopViewCell");

		/// <summary>
		/// Created in InitialiseCellWithDelegate rather than loaded from the nib, so they stay null
		/// until it runs; this is why the SDWebImage callbacks check them for null.
		/// </summary>
		GaltatiaActivityView favouriteImageActivityIndicator;
		GaltatiaActivityView usualsImageActivityIndicator;
		UIImageView favouritesErrorImageView;
		UIImageView usualsErrorImageView;

		/// <summary>
		/// Set only in InitialiseCellWithDelegate, and updateCell uses it without a null check, so
		/// updateCell throws NullReferenceException if it runs before initialisation.
		/// </summary>
		private IFavouritesUsualsStatusChangeDelegate statusDelegate;

		/// <summary>
		/// Count button backgrounds: the filled indicator marks a panel with items, the empty one
		/// marks loading, empty or unavailable.
		/// </summary>
		private const string IndiacatorImagePath = "Images/Favourites/indicator.png";
		private const string IndiacatorEmptyImagePath = "Images/Favourites/indicator_empty.png";
		/// <summary>
		/// Placeholder thumbnail shown whenever a panel has no product image to show.
		/// </summary>
		private const string ThubnailEmptyImagePath = "Images/Favourites/favourites_empty_thumbnail.png";

		//images of a random item for favourites and usuals
		string randomFavItemImagepath = null;
		/// <summary>
		/// The image path of the product picked the last time the panel showed items; it is only
		/// read back to build the download URL.
		/// </summary>
		string randomUsualItemImagepath = null;

		[Outlet]
		UILabel favouriteMessage { get; set; }

		[Outlet]
		UIImageView favouritesAccessory { get; set; }

		[Outlet]
		UIButton favouritesButton { get; set; }

		[Outlet]
		UILabel favouritesCaptionLabel { get; set; }

		[Outlet]
		UILabel favouritesEmptyLbl { get; set; }

		[Outlet]
		UIImageView favouritesImageView { get; set; }

		[Outlet]
		UIButton favouritesItemsCountButton { get; set; }

		[Outlet]
		UILabel favouritesLabel { get; set; }

		/// <summary>
		/// Connected by the nib and null until it loads; ReleaseDesignerOutlets disposes and clears
		/// every outlet.
		/// </summary>
		[Outlet]
		UIImageView favouritesPanelbgImage { get; set; }

		[Outlet]
		UILabel favouriteTitle { get; set; }

		[Outlet]
		UIImageView myUsualsAccessory { get; set; }

		[Outlet]
		UIButton myUsualsButton { get; set; }

		[Outlet]
		UILabel myUsualsCaptionLabel { get; set; }

		[Outlet]
		UIButton myUsualsCountButton { get; set; }

		[Outlet]
		UIImageView myUsualsImageView { get; set; }

		[Outlet]
		UILabel myUsualsLabel { get; set; }

		[Outlet]
		UILabel usualsEmptyLbl { get; set; }

		/// <summary>
		/// Handle constructor that the runtime uses to wrap the native cell created when the nib
		/// loads.
		/// </summary>
		public FavouriteHubTopViewCell (IntPtr handle) : base (handle)
		{
		}

		public static FavouriteHubTopViewCell Create ()
		{
			// Takes the first top-level object in the nib; the cast throws InvalidCastException if
			// that object is not this cell.
			return (FavouriteHubTopViewCell)Nib.Instantiate (null, null) [0];
		}

		//initialize the cell
		public void InitialiseCellWithDelegate(IFavouritesUsualsStatusChangeDelegate statusDelegate)
		{
			//assign the status change delegate
			this.statusDelegate = statusDelegate;

			// Handlers are added with +=, so a second call would subscribe again and a single tap
			// would push two screens; the method is meant to run once per cell.
			this.myUsualsButton.TouchUpInside += HandleMyUsualButtonPressed;
			this.favouritesButton.TouchUpInside += HandleFavouritesButtonPressed;

			// Both panels start disabled; only UpdateFavoritesUI and UpdateUsualsUI enable them,
			// and only when the provider has data with a nonzero total count.
			this.myUsualsButton.Enabled = false;
			this.favouritesButton.Enabled = false;


			//Update UI
			this.favouriteTitle.Text = GroceryResources.Favourites_Title;
			this.favouriteTitle.Font = UIFontExtensions.GaltatiaBoldFont(24);
			this.favouriteMessage.Text = GroceryResources.Avocado_Favourites_Title_Caption;

			this.favouritesEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_FirstOrder;
			this.usualsEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_SecondOrder;



			//favourites panel labels
			this.favouritesLabel.Text = GroceryResources.Avocado_MyFavourites_Title;
			this.favouritesCaptionLabel.Text = GroceryResources.Avocado_Favourites_Caption;

			//usuals panel labels
			this.myUsualsLabel.Text = GroceryResources.Avocado_My_usuals_Title;
			this.myUsualsCaptionLabel.Text = GroceryResources.Avocado_MyUsuals_Caption;



			//favourites "loading" activity indicator
			this.favouriteImageActivityIndicator = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small); //As of now we need only small size loaders
			//initialise the indicator
			this.favouriteImageActivityIndicator.Center = this.favouritesImageView.Center;
			// Visibility of the indicators is driven by Alpha together with StartAnimating and
			// StopAnimating, never by Hidden.
			this.favouriteImageActivityIndicator.Alpha = 0; //hide the indicator initially
			this.AddSubview(this.favouriteImageActivityIndicator);



			//usuals "loading" activity indicator
			this.usualsImageActivityIndicator = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small); //As of now we need only small size loaders
			//initialise the indicator
			this.usualsImageActivityIndicator.Center = this.myUsualsImageView.Center;
			this.usualsImageActivityIndicator.Alpha = 0; //hide the indicator initially
			this.AddSubview(this.usualsImageActivityIndicator);


			//favourites error image placeholder.
			this.favouritesErrorImageView = new UIImageView(UIImage.FromBundle("Images/LoaderError/general_error_small.png"));
			// Centred on the indicator, so the error image and the spinner share the spot over the
			// thumbnail; every error path stops the spinner before this view is shown.
			this.favouritesErrorImageView.Center = this.favouriteImageActivityIndicator.Center;
			this.AddSubview(this.favouritesErrorImageView);
			this.favouritesErrorImageView.Hidden = true; //hide it initially


			//usuals error image placeholder.
			this.usualsErrorImageView = new UIImageView(UIImage.FromBundle("Images/LoaderError/general_error_small.png"));
			this.usualsErrorImageView.Center = this.usualsImageActivityIndicator.Center;
			this.AddSubview(this.usualsErrorImageView);
			this.usualsErrorImageView.Hidden = true; //hide it initially

			this.AddAccessibilityIDs();
		}

		/// <summary>
		/// Each panel is decided on its own: Updating shows the loading look, UpdateSuccess shows
		/// the data, and every other state falls to the error method. Provider state is read up to
		/// twice per panel.
		/// </summary>
		public void updateCell(){
			if (this.statusDelegate.FavouritesProviderState () == ProviderState.Updating) {
				this.UpdatingFavoritesUI ();
			} else if (this.statusDelegate.FavouritesProviderState () == ProviderState.UpdateSuccess) {
				this.UpdateFavoritesUI (this.statusDelegate.FavouritesDataProvider ());
			} else {
				// The error method reads response.ResponseVO.StatusCode, so in any state other
				// than Updating or UpdateSuccess the provider must return a response whose
				// ResponseVO is set.
				this.UpdateFavoritesError (this.statusDelegate.FavouritesDataProvider ().UpdateResponse ());
			}

			if (this.statusDelegate.UsualsProviderState () == ProviderState.Updating) {
				this.UpdatingUsualsUI ();
			} else if (this.statusDelegate.UsualsProviderState () == ProviderState.UpdateSuccess) {
				this.UpdateUsualsUI (this.statusDelegate.UsualsDataProvider ());
			} else {
				this.UpdateUsualsError (this.statusDelegate.UsualsDataProvider ().UpdateResponse ());
			}
		}

		/// <summary>
		/// Fixed identifiers for UI automation that do not depend on the localised texts.
		/// </summary>
		void AddAccessibilityIDs()
		{
			this.favouritesButton.SetAccessibilityId("favourites_layout_option");
			this.myUsualsButton.SetAccessibilityId("usuals_layout_option");
			this.favouritesItemsCountButton.SetAccessibilityId("favourites_count");
			this.myUsualsCountButton.SetAccessibilityId("usuals_count");
		}

		/// <summary>
		/// Updating favorites user interface.
		/// </summary>
		public void UpdatingFavoritesUI()
		{

			//Update labels and backgroundimages at the end if siuationations
			this.favouritesLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey() ;
			this.favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
			this.favouritesEmptyLbl.Hidden = true;
			this.favouritesAccessory.Hidden = true;
			this.favouritesButton.Enabled = false;


			// While loading, the count resets to "0" on the empty indicator, so a count from an
			// earlier load is not left showing.
			this.favouritesItemsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorEmptyImagePath), UIControlState.Normal);
			this.favouritesItemsCountButton.SetTitle("0", UIControlState.Normal);
			this.favouritesButton.SetBackgroundImage(UIImage.FromBundle("Images/Favourites/favourites_panel_top_unavaiable.png"), UIControlState.Normal);
			// The caption moves 5 points down from wherever it currently sits, a relative step;
			// the loaded branches instead place it from favouritesLabel, e.g. a caption at Y 100
			// goes to 105 here.
			var captionFrame = this.favouritesCaptionLabel.Frame;
			captionFrame.Y += 5;
			captionFrame.Width = 200;
			captionFrame.Height = 21;
			this.favouritesCaptionLabel.Lines = 1;
			this.favouritesCaptionLabel.Frame = captionFrame;

			var noFavItemsLabelFrame = this.favouritesEmptyLbl.Frame;
			// The empty label sits 4 points above the caption's bottom edge: caption Y 105 with
			// height 21 puts it at 122.
			noFavItemsLabelFrame.Y = captionFrame.Y + captionFrame.Height - 4;
			this.favouritesEmptyLbl.Frame = noFavItemsLabelFrame;
		
			// The thumbnail image is left as it was; only the spinner over it appears.
			this.favouriteImageActivityIndicator.Alpha = 1; //show the indicator
			this.favouriteImageActivityIndicator.StartAnimating();
		}

		/// <summary>
		/// Updates the favorites user interface.
		/// </summary>
		/// <param name="favProvider">Fav provider.</param>
		public void UpdateFavoritesUI(FavouritesProvider favProvider)
		{		

			//Update labels and backgroundimages at the end if siuationations
			if (favProvider.IsDataAvailable())
			{
				// The count comes from TotalProductCount, while the random pick below uses
				// ProductCount and ProductList, which are separate calls on the provider.
				var noOfitems = favProvider.TotalProductCount().ToString();
				this.favouritesItemsCountButton.SetTitle(noOfitems, UIControlState.Normal);

				// There are three outcomes: data with a nonzero total gives an active panel, data
				// with a zero total gives the empty look, and no data gives the empty look without
				// setting an accessibility label.
				if (favProvider.TotalProductCount() != 0) {
					this.favouritesLabel.TextColor = UIColorExtensions.GaltatiaBlue ();
					this.favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					this.favouritesEmptyLbl.Hidden = true;
					this.favouritesAccessory.Hidden = false;

					this.favouritesButton.Enabled = true;
					this.favouritesButton.SetBackgroundImage (null, UIControlState.Normal);
					this.favouritesItemsCountButton.SetBackgroundImage (UIImage.FromBundle (IndiacatorImagePath), UIControlState.Normal);
					// The placeholder is set before the download starts, so the thumbnail is not
					// left showing an earlier product.
					this.favouritesImageView.Image = UIImage.FromBundle (ThubnailEmptyImagePath);
					//set a random image
					Random random = new Random ();
					// Next(n) returns 0 to n-1, so with ProductCount 3, num is 0, 1 or 2 and
					// ElementAt takes that product. With ProductCount 0, Next returns 0 and
					// ElementAt(0) on an empty list throws ArgumentOutOfRangeException.
					int num = random.Next (favProvider.ProductCount ());
					ProductEntity productImages = favProvider.ProductList ().ElementAt (num);
					randomFavItemImagepath = productImages.ImagePath;
					// With ProgressiveDownload the image can render in part as data arrives; the
					// progress handler shows the spinner and the completion handler hides it.
					this.favouritesImageView.SetImage (new NSUrl (randomFavItemImagepath), null, SDWebImageOptions.ProgressiveDownload ,
						handleProgress: HandleSDWebImageDownloaderProgressHandlerFavourites,
						completed: HandleSDWebImageCompletionHandlerFavourites);

				
					this.favouritesCaptionLabel.Lines = 2;
					this.favouritesCaptionLabel.Frame = new CoreGraphics.CGRect (97, 105, 191, 47);
					// VoiceOver reads the count, title and caption joined by commas, e.g. a count
					// of 12 gives "12," followed by the two texts. The cell itself is not an
					// accessibility element, so this button is read on its own.
					this.favouritesButton.AccessibilityLabel = this.favouritesItemsCountButton.Title (UIControlState.Normal) + "," +
						this.favouritesLabel.Text + "," + this.favouritesCaptionLabel.Text;
				
				} else {

					this.favouritesLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
					this.favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
					this.favouritesEmptyLbl.Hidden = false;
					this.favouritesAccessory.Hidden = true;
					this.favouritesButton.Enabled = false;



					this.favouritesItemsCountButton.SetBackgroundImage(UIImage.FromBundle (IndiacatorEmptyImagePath), UIControlState.Normal);
					this.favouritesImageView.Image = UIImage.FromBundle (ThubnailEmptyImagePath);


					this.favouritesItemsCountButton.SetTitle("0", UIControlState.Normal);
					this.favouriteImageActivityIndicator.StopAnimating();
					this.favouriteImageActivityIndicator.Alpha = 0; //hide the indicator

					var captionFrame = this.favouritesCaptionLabel.Frame;
					// Here the caption is placed from the title's position rather than moved: a
					// title at Y 80 puts the caption at 101 and the empty label at 101 + 21 - 4 =
					// 118.
					captionFrame.Y = this.favouritesLabel.Frame.Y + 21;
					captionFrame.Width = 200;
					captionFrame.Height = 21;
					this.favouritesCaptionLabel.Lines = 1;
					this.favouritesCaptionLabel.Frame = captionFrame;

					var noFavItemsLabelFrame = this.favouritesEmptyLbl.Frame;
					noFavItemsLabelFrame.Y = captionFrame.Y + captionFrame.Height - 4;
					this.favouritesEmptyLbl.Frame = noFavItemsLabelFrame;

					// In the empty state the spoken label uses the empty-state message in place of
					// the caption.
					this.favouritesButton.AccessibilityLabel = this.favouritesItemsCountButton.Title (UIControlState.Normal) + "," +
						this.favouritesLabel.Text + "," + favouritesEmptyLbl.Text;

				}
			}

			else 
			{
				// Matches the zero-count branch except that the button's accessibility label is
				// left as it was.
				this.favouritesLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				this.favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				this.favouritesEmptyLbl.Hidden = false;
				this.favouritesAccessory.Hidden = true;
				this.favouritesButton.Enabled = false;



				this.favouritesItemsCountButton.SetBackgroundImage(UIImage.FromBundle (IndiacatorEmptyImagePath), UIControlState.Normal);
				this.favouritesImageView.Image = UIImage.FromBundle (ThubnailEmptyImagePath);

				this.favouritesItemsCountButton.SetTitle("0", UIControlState.Normal);
				this.favouriteImageActivityIndicator.StopAnimating();
				this.favouriteImageActivityIndicator.Alpha = 0; //hide the indicator

				var captionFrame = this.favouritesCaptionLabel.Frame;
				captionFrame.Y = this.favouritesLabel.Frame.Y + 21;
				captionFrame.Width = 200;
				captionFrame.Height = 21;
				this.favouritesCaptionLabel.Lines = 1;
				this.favouritesCaptionLabel.Frame = captionFrame;

				var noFavItemsLabelFrame = this.favouritesEmptyLbl.Frame;
				noFavItemsLabelFrame.Y = captionFrame.Y + captionFrame.Height - 4;
				this.favouritesEmptyLbl.Frame = noFavItemsLabelFrame;

			}

			// Any result from the provider clears an error image left by an earlier failed update.
			this.favouritesErrorImageView.Hidden = true;
		}

		/// <summary>
		/// Updates the favorites error.
		/// </summary>
		/// <param name="response">Response.</param>
		public void UpdateFavoritesError(ActionResponse response)
		{
			// The message label shows in both error cases; only its text, colour and the thumbnail
			// differ.
			this.favouritesEmptyLbl.Hidden = false;
			// Code 2230 gets the blue first-order hint and the placeholder thumbnail. Any other
			// code shows the error image and the failure message, and clears the thumbnail.
			if( response.ResponseVO.StatusCode == 2230) // No order has been placed previously
			{
				this.favouritesErrorImageView.Hidden = true;
				this.favouritesEmptyLbl.TextColor = UIColorExtensions.GaltatiaTextBlue();
				this.favouritesEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_FirstOrder;
				//set image path
				this.favouritesImageView.Image = UIImage.FromBundle (ThubnailEmptyImagePath);
			}

			else
			{
				this.favouritesErrorImageView.Hidden = false;
				this.favouritesEmptyLbl.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				this.favouritesEmptyLbl.Text = GroceryResources.AVOCADO_FAVOURITES_FAIL_MESSAGE;
				this.favouritesImageView.Image = null;
			}

			// The spinner stops in both cases. The button's enabled state and the accessory are
			// left as the previous update set them.
			this.favouriteImageActivityIndicator.StopAnimating();
			this.favouriteImageActivityIndicator.Alpha = 0; //hide the indicator
		}

		/// <summary>
		/// Updating usuals user interface.
		/// </summary>
		public void UpdatingUsualsUI()
		{	
			//Update labels and backgroundimages at the end if siuationations
			this.myUsualsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
			this.myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
			this.usualsEmptyLbl.Hidden = true;
			this.myUsualsAccessory.Hidden = true;
			this.myUsualsButton.Enabled = false;

			// Same as loading favourites, except that the usuals caption frame is never moved
			// anywhere in this class.
			this.myUsualsCountButton.SetBackgroundImage (UIImage.FromBundle (IndiacatorEmptyImagePath), UIControlState.Normal);
			this.myUsualsCountButton.SetTitle ("0", UIControlState.Normal);
			this.myUsualsButton.SetBackgroundImage (UIImage.FromBundle ("Images/Favourites/favourites_panel_btm_unavaiable.png"), UIControlState.Normal);
			this.usualsImageActivityIndicator.Alpha = 1; //show the indicator
			this.usualsImageActivityIndicator.StartAnimating();
		}

		/// <summary>
		/// Updates the usuals user interface.
		/// </summary>
		/// <param name="usualProvider">Usual provider.</param>

		public void UpdateUsualsUI(UsualsProvider usualProvider)
		{			
			//Update labels and backgroundimages at the end if siuationations
			if (usualProvider.IsDataAvailable())
			{
				var noOfitems = usualProvider.TotalProductCount().ToString();
				this.myUsualsCountButton.SetTitle(noOfitems, UIControlState.Normal);

				// Same three outcomes as favourites. Unlike favourites, no placeholder thumbnail
				// is set before the download, so an earlier product's image stays until the new
				// one arrives.
				if (usualProvider.TotalProductCount () != 0) {
					this.myUsualsLabel.TextColor = UIColorExtensions.GaltatiaBlue ();
					this.myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					this.usualsEmptyLbl.Hidden = true;
					this.myUsualsAccessory.Hidden = false;
					this.myUsualsButton.Enabled = true;


					this.myUsualsButton.SetBackgroundImage(null, UIControlState.Normal);
					this.myUsualsCountButton.SetBackgroundImage(UIImage.FromBundle (IndiacatorImagePath), UIControlState.Normal);

					//pick up a random item from usual products
					Random random = new Random ();
					// Same random pick as favourites: for ProductCount n, num is in 0 to n-1, and
					// an empty list with a nonzero total makes ElementAt throw.
					int num = random.Next (usualProvider.ProductCount ());
					ProductEntity productImages = usualProvider.ProductList ().ElementAt (num);
					randomUsualItemImagepath = productImages.ImagePath;

					this.myUsualsImageView.SetImage (new NSUrl (randomUsualItemImagepath), null, SDWebImageOptions.ProgressiveDownload ,
						handleProgress: HandleSDWebImageDownloaderProgressHandlerUsuals,
						completed: HandleSDWebImageCompletionHandlerUsuals);

					// Spoken as count, title and caption joined by commas, as on the favourites
					// panel.
					this.myUsualsButton.AccessibilityLabel = this.myUsualsCountButton.Title (UIControlState.Normal) + "," +
						this.myUsualsLabel.Text + "," + this.myUsualsCaptionLabel.Text;
				
				} else {
					// Zero total: the panel turns grey, the hint shows and the button is disabled,
					// so it cannot be tapped into an empty list.
					this.myUsualsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
					this.myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
					this.usualsEmptyLbl.Hidden = false;
					this.myUsualsAccessory.Hidden = true;
					this.myUsualsButton.Enabled = false;


					this.myUsualsCountButton.SetBackgroundImage(UIImage.FromBundle (IndiacatorEmptyImagePath), UIControlState.Normal);
					this.myUsualsImageView.Image = UIImage.FromBundle (ThubnailEmptyImagePath);

					this.usualsImageActivityIndicator.StopAnimating();
					this.usualsImageActivityIndicator.Alpha = 0; //hide the indicator

					this.myUsualsButton.AccessibilityLabel = this.myUsualsCountButton.Title (UIControlState.Normal) + "," +
						this.myUsualsLabel.Text + "," + this.usualsEmptyLbl.Text;

				}
			}

			else 
			{
				// No data: the count title is not set here, so it keeps its earlier value, e.g.
				// "0" from the loading state, and the accessibility label is also left unchanged.
				this.myUsualsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				this.myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				this.usualsEmptyLbl.Hidden = false;
				this.myUsualsAccessory.Hidden = true;
				this.myUsualsButton.Enabled = false;


				this.myUsualsCountButton.SetBackgroundImage(UIImage.FromBundle (IndiacatorEmptyImagePath), UIControlState.Normal);
				this.myUsualsImageView.Image = UIImage.FromBundle (ThubnailEmptyImagePath);

				this.usualsImageActivityIndicator.StopAnimating();
				this.usualsImageActivityIndicator.Alpha = 0; //hide the indicator
			}

			// Any result from the provider clears an error image left by an earlier failed usuals
			// update.
			this.usualsErrorImageView.Hidden = true;
		}

		/// <summary>
		/// Updates the usuals error.
		/// </summary>
		/// <param name="response">Response.</param>
		public void UpdateUsualsError(ActionResponse response)
		{	
			this.usualsEmptyLbl.Hidden = false;
			// The same status code as favourites shows the second-order hint; any other code shows
			// the error image and the usuals failure message.
			if(response.ResponseVO.StatusCode == 2230) // No order has been placed previously
			{
				this.usualsErrorImageView.Hidden = true;
				this.usualsEmptyLbl.TextColor = UIColorExtensions.GaltatiaTextBlue();
				this.usualsEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_SecondOrder;
				//Set image path
				this.myUsualsImageView.Image = UIImage.FromBundle (ThubnailEmptyImagePath);
			}

			else
			{
				this.usualsErrorImageView.Hidden = false;
				this.usualsEmptyLbl.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				this.usualsEmptyLbl.Text = GroceryResources.AVOCADO_USUALS_FAIL_MESSAGE;
				this.myUsualsImageView.Image = null;
			}


			// The spinner stops after both cases, as it does in the favourites error path.
			this.usualsImageActivityIndicator.StopAnimating();
			this.usualsImageActivityIndicator.Alpha = 0; //hide the indicator

		}
		/// <summary>
		/// Handles my usual button pressed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		public void HandleMyUsualButtonPressed(object sender, EventArgs e)
		{
			// The pushed screen gets a new provider instance, not the one from the status delegate
			// that drove this cell. It is pushed onto the app-wide navigation controller, not onto
			// a controller that owns this cell.
			UsualsProvider _provider = new UsualsProvider();
			MyUsualsViewController myUsuals= new MyUsualsViewController(_provider);
			GaltatiaAppDelegate.Instance().NavController.PushViewController(myUsuals, true);
		}

		/// <summary>
		/// Handles the favourites button pressed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>

		public void HandleFavouritesButtonPressed(object sender, EventArgs e)
		{
			// As with usuals, a fresh FavouritesProvider is built for each tap and the screen goes
			// onto the app-wide navigation controller.
			FavouritesProvider _provider = new FavouritesProvider();
			FavouritesViewController favUI = new FavouritesViewController(_provider);
			GaltatiaAppDelegate.Instance().NavController.PushViewController(favUI, true);
		}

		/// <summary>
		/// Runs whether or not the download succeeded. The image and the error are ignored, so a
		/// failed download hides the spinner but never shows the error image. The work is sent to
		/// the main thread because UIKit views must be changed there.
		/// </summary>
		private void HandleSDWebImageCompletionHandlerUsuals (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if (this.usualsImageActivityIndicator != null) {
				InvokeOnMainThread (() => {
					this.usualsImageActivityIndicator.Alpha = 0; //hide the indicator
					this.usualsImageActivityIndicator.StopAnimating();
				});
			}
		}

		/// <summary>
		/// Called repeatedly during a download, and each call shows the spinner again. The byte
		/// sizes are not used, so no percentage is shown.
		/// </summary>
		private void HandleSDWebImageDownloaderProgressHandlerUsuals (nint receivedSize, nint expectedSize)
		{
			if (this.usualsImageActivityIndicator != null) {
				InvokeOnMainThread (() => {
					this.usualsImageActivityIndicator.Alpha = 1; //show the indicator
					this.usualsImageActivityIndicator.StartAnimating();
				});
			}
		}

		/// <summary>
		/// Favourites counterpart of the usuals completion handler: the result is ignored and the
		/// spinner is hidden on the main thread.
		/// </summary>
		private void HandleSDWebImageCompletionHandlerFavourites (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if (this.favouriteImageActivityIndicator != null) {
				InvokeOnMainThread (() => {
					this.favouriteImageActivityIndicator.Alpha = 0; //hide the indicator
					this.favouriteImageActivityIndicator.StopAnimating();
				});
			}
		}

		/// <summary>
		/// Favourites counterpart of the usuals progress handler: each call shows the spinner again
		/// on the main thread.
		/// </summary>
		private void HandleSDWebImageDownloaderProgressHandlerFavourites (nint receivedSize, nint expectedSize)
		{
			if (this.favouriteImageActivityIndicator != null) {
				InvokeOnMainThread (() => {
					this.favouriteImageActivityIndicator.Alpha = 1;
					this.favouriteImageActivityIndicator.StartAnimating();
				});
			}
		
		}

        #region Disable accessibility for cell

        /// <summary>
        /// The getter always returns false, so VoiceOver skips the cell as a whole and reaches its
        /// buttons; values given to the setter go to the base but never change what the getter
        /// returns.
        /// </summary>
        public override bool IsAccessibilityElement
        {
            get
            {
                return false;
            }

            set
            {
                base.IsAccessibilityElement = value;
            }
        }
        #endregion

		/// <summary>
		/// Disposes each outlet's native wrapper and sets it to null. After this, any update method
		/// would dereference null outlets, so no update may run once it has been called.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (favouriteMessage != null) {
				favouriteMessage.Dispose ();
				favouriteMessage = null;
			}

			if (favouritesAccessory != null) {
				favouritesAccessory.Dispose ();
				favouritesAccessory = null;
			}

			if (favouritesButton != null) {
				favouritesButton.Dispose ();
				favouritesButton = null;
			}

			if (favouritesCaptionLabel != null) {
				favouritesCaptionLabel.Dispose ();
				favouritesCaptionLabel = null;
			}

			if (favouritesEmptyLbl != null) {
				favouritesEmptyLbl.Dispose ();
				favouritesEmptyLbl = null;
			}

			if (favouritesImageView != null) {
				favouritesImageView.Dispose ();
				favouritesImageView = null;
			}

			if (favouritesItemsCountButton != null) {
				favouritesItemsCountButton.Dispose ();
				favouritesItemsCountButton = null;
			}

			if (favouritesLabel != null) {
				favouritesLabel.Dispose ();
				favouritesLabel = null;
			}

			if (favouritesPanelbgImage != null) {
				favouritesPanelbgImage.Dispose ();
				favouritesPanelbgImage = null;
			}

			if (favouriteTitle != null) {
				favouriteTitle.Dispose ();
				favouriteTitle = null;
			}

			if (myUsualsAccessory != null) {
				myUsualsAccessory.Dispose ();
				myUsualsAccessory = null;
			}

			if (myUsualsButton != null) {
				myUsualsButton.Dispose ();
				myUsualsButton = null;
			}

			if (myUsualsCaptionLabel != null) {
				myUsualsCaptionLabel.Dispose ();
				myUsualsCaptionLabel = null;
			}

			if (myUsualsCountButton != null) {
				myUsualsCountButton.Dispose ();
				myUsualsCountButton = null;
			}

			if (myUsualsImageView != null) {
				myUsualsImageView.Dispose ();
				myUsualsImageView = null;
			}

			if (myUsualsLabel != null) {
				myUsualsLabel.Dispose ();
				myUsualsLabel = null;
			}

			if (usualsEmptyLbl != null) {
				usualsEmptyLbl.Dispose ();
				usualsEmptyLbl = null;
			}
		}

	}

}
