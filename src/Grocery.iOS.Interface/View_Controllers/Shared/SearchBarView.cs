/*
 * Manages a search bar made of a text field over a background image, and switches it between two
 * fixed layouts. Initialise puts the bar in the not-searching state and sets the placeholder text.
 * UpdateState then resizes the view and the field for the chosen state. Both methods use outlets
 * bound from the nib, so they only work once the view has been loaded.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register("SearchBarView")]
    public partial class SearchBarView : UIView
    {
        public enum SearchBarViewState
        {
            NotSearching,
            Searching
        }

        /// <summary>
        /// Holds the current layout state. Initialise and UpdateState write it, and only
        /// UpdateState reads it, right after assigning it.
        /// </summary>
        private SearchBarViewState state;

        /// <summary>
        /// The runtime calls this when it creates the view from a nib; the outlets are bound
        /// afterwards.
        /// </summary>
        public SearchBarView(IntPtr handle) : base(handle)
        {

        }

        /// <summary>
        /// Only records the state and sets the placeholder, without touching any frame, so the nib
        /// layout stays until UpdateState runs.
        /// </summary>
        public void Initialise()
        {
            this.state = SearchBarViewState.NotSearching;
            searchTextField.Placeholder = GroceryResources.SEARCH;
        }

        /// <summary>
        /// Not searching makes the view 235 wide and the field 202; searching makes them 200 and
        /// 166. Height stays 44 and the field keeps its origin and height. ClipsToBounds is set
        /// only in the searching branch, and nothing here turns it off again.
        /// </summary>
        public void UpdateState(SearchBarViewState updateState)
        {
            this.state = updateState;
            searchTextField.AutocorrectionType = UITextAutocorrectionType.No;
            if (state == SearchBarViewState.NotSearching)
            {
                this.Frame = new CGRect(0, 0, 235, 44);
                searchFieldImageView.Image = UIImage.FromBundle("Images/Search/inapp_search_field.png");
                searchTextField.ClearButtonMode = UITextFieldViewMode.WhileEditing;
                CGRect tempRect = searchTextField.Frame;
                searchTextField.Frame = new CGRect(tempRect.Left, tempRect.Top, 202, tempRect.Height);
            }
            else
            {
                this.Frame = new CGRect(0, 0, 200, 44);
                searchFieldImageView.Image = UIImage.FromBundle("Images/Search/inapp_search_field.png");
                searchTextField.ClearButtonMode = UITextFieldViewMode.Never;
                CGRect tempRect = searchTextField.Frame;
                searchTextField.Frame = new CGRect(tempRect.Left, tempRect.Top, 166, tempRect.Height);
                searchTextField.ClipsToBounds = true;
            }
        }

        public UIImageView SearchFieldImageView
        {
            get { return this.searchFieldImageView; }
        }

        public UITextField SearchTextField
        {
            get { return this.searchTextField; }
        }
    }
}
