using Foundation;
using UIKit;

namespace Grocery.iOS
{
    [Register("FavouriteHubViewController")]
    partial class FavouriteHubViewController
    {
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
        UITableView previousOrderTableView { get; set; }

        [Outlet]
        UILabel usualsEmptyLbl { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (favouriteMessage != null)
            {
                favouriteMessage.Dispose();
                favouriteMessage = null;
            }

            if (favouritesAccessory != null)
            {
                favouritesAccessory.Dispose();
                favouritesAccessory = null;
            }

            if (favouritesButton != null)
            {
                favouritesButton.Dispose();
                favouritesButton = null;
            }

            if (favouritesCaptionLabel != null)
            {
                favouritesCaptionLabel.Dispose();
                favouritesCaptionLabel = null;
            }

            if (favouritesEmptyLbl != null)
            {
                favouritesEmptyLbl.Dispose();
                favouritesEmptyLbl = null;
            }

            if (favouritesImageView != null)
            {
                favouritesImageView.Dispose();
                favouritesImageView = null;
            }

            if (favouritesItemsCountButton != null)
            {
                favouritesItemsCountButton.Dispose();
                favouritesItemsCountButton = null;
            }

            if (favouritesLabel != null)
            {
                favouritesLabel.Dispose();
                favouritesLabel = null;
            }

            if (favouritesPanelbgImage != null)
            {
                favouritesPanelbgImage.Dispose();
                favouritesPanelbgImage = null;
            }

            if (favouriteTitle != null)
            {
                favouriteTitle.Dispose();
                favouriteTitle = null;
            }

            if (myUsualsAccessory != null)
            {
                myUsualsAccessory.Dispose();
                myUsualsAccessory = null;
            }

            if (myUsualsButton != null)
            {
                myUsualsButton.Dispose();
                myUsualsButton = null;
            }

            if (myUsualsCaptionLabel != null)
            {
                myUsualsCaptionLabel.Dispose();
                myUsualsCaptionLabel = null;
            }

            if (myUsualsCountButton != null)
            {
                myUsualsCountButton.Dispose();
                myUsualsCountButton = null;
            }

            if (myUsualsImageView != null)
            {
                myUsualsImageView.Dispose();
                myUsualsImageView = null;
            }

            if (myUsualsLabel != null)
            {
                myUsualsLabel.Dispose();
                myUsualsLabel = null;
            }

            if (previousOrderTableView != null)
            {
                previousOrderTableView.Dispose();
                previousOrderTableView = null;
            }

            if (usualsEmptyLbl != null)
            {
                usualsEmptyLbl.Dispose();
                usualsEmptyLbl = null;
            }
        }
    }
}
