using Foundation;
using UIKit;

namespace Grocery.iOS
{
    partial class ClubcardBarView
    {
        [Outlet]
        private UILabel pointsLabel { get; set; }

        [Outlet]
        private UILabel pointsValueLabel { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (pointsLabel != null)
            {
                pointsLabel.Dispose();
                pointsLabel = null;
            }

            if (pointsValueLabel != null)
            {
                pointsValueLabel.Dispose();
                pointsValueLabel = null;
            }
        }
    }
}
