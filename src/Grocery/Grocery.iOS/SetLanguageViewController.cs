/*
 * Lets the user pick the app's display language on a modal screen. ViewDidLoad fills two
 * description labels with resource strings found by a key built from each language's culture name,
 * and installs a table source that calls back into LanguageSelected. LanguageSelected maps the
 * chosen DisplayLanguage to a Language and switches the app's language only when that choice
 * differs from the default. It then notifies the delegate and rebuilds the basket view and the
 * amend bar.
 */
using CoreGraphics;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Galtatia.iOS.Core.Data;
using Galtatia.iOS.MVC;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    public partial class SetLanguageViewController : GaltatiaModalViewController, ISetLanguageTableSourceDelegate
    {
        #region Constructors

        private ISetLanguageDelegate setLanguageDelegate;

        public SetLanguageViewController (ISetLanguageDelegate languageDelegate) : base ("SetLanguageViewController", null)
        {
            setLanguageDelegate = languageDelegate;
        }

        #endregion

        #region Private constants

        /// <summary>
        /// Resource key pattern; a culture name is inserted to select that language's description
        /// string.
        /// </summary>
        private const string LanguageFormat = "LanguageDescription-{0}";

        #endregion

        public override void DidReceiveMemoryWarning ()
        {
            base.DidReceiveMemoryWarning ();
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            this.Title = GroceryResources.SetLanguageTitle;

            ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
            Language defaultLanguage = languageController.DefaultLanguage();
            Language otherLanguage = languageController.OtherLanguage();

            string defaultLanguageString = string.Format(LanguageFormat, defaultLanguage.CultureName);
            string otherLanguageString = string.Format(LanguageFormat, otherLanguage.CultureName);

            // Both lookups use the current resource culture, so the descriptions appear in the
            // language the app is using now.
            englishDescription.Text = GroceryResources.ResourceManager.GetString(otherLanguageString, GroceryResources.Culture);
            otherDescription.Text = GroceryResources.ResourceManager.GetString(defaultLanguageString, GroceryResources.Culture);

            tableView.Source = new SetLanguageTableSource(this);

            // add shadow
            var shadowImage = new UIImageView(new CGRect(0, tableView.Frame.Top - 1, View.Bounds.Width, 1));
            shadowImage.Image = UIImage.FromBundle("Galtatia.UI/General/subnav_background.png")
                .CreateResizableImage(new UIEdgeInsets(0, 0, 2, 0));

            View.AddSubview(shadowImage);


            closeButton.Hidden = true;
        }

        public void LanguageSelected(DisplayLanguage displayLanguage)
        {
            Language newLanguage = null;

            ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
            IGroceryController groceryController = GroceryIOC.Resolve<IGroceryController>();

            // Any DisplayLanguage other than Other falls through to the default language.
            switch(displayLanguage)
            {
                case DisplayLanguage.Other:
                {
                    newLanguage = languageController.OtherLanguage();
                }
                    break;
                case DisplayLanguage.Default:
                default:
                {
                    newLanguage = languageController.DefaultLanguage();
                }
                    break;
            }

            Language defaultLanguage = languageController.DefaultLanguage();

            // The switch is made only when the chosen culture differs from the default; choosing
            // the default makes no switch call here.
            if (newLanguage.CultureName != defaultLanguage.CultureName)
            {
                groceryController.SwitchApplicationLanaguage(newLanguage.CultureName);
            }

            setLanguageDelegate.SetLanguageViewDone();

            // The basket and amend bar are rebuilt after the delegate is notified, even when no
            // language switch was made.
            AppDelegate.Instance().GroceryContainerViewController.ReloadBasketViewController();
            AppDelegate.Instance().GroceryContainerViewController.RecreateAmendBar();
        }
    }
}
