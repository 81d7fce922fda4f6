/*
 * Feeds a single-section product list table from an IProductListTableViewSource, which supplies
 * the products, catch weights and row refreshes. It also acts as the delegate for each product
 * cell's add, remove, offer and weight buttons. It is built on the lazy-load base with paging
 * switched on, so reaching the last row asks the same interface for the next page. With no
 * products it shows five placeholder rows, one of them carrying a status message. Row heights and
 * background panels depend on neighbouring rows, so basket changes refresh both a product's rows
 * and, for why-not-try products, the row above.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using Grocery.Resources;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;

using Galtatia.iOS.UI;
using NorleVio.Grocery.Entity.Tactical.PersonalShopper;

namespace Grocery.iOS
{
    public class Grocery_ProductListTableSource : GroceryLazyLoadTableViewSource, Grocery_ProductListCell.IGroceryProdcutCellDelegate
    {
        /// <summary>
        /// Source of the product list and catch weight data; every table callback reads through it
        /// rather than keeping a copy.
        /// </summary>
        private IProductListTableViewSource productListTableSourceInterface;
        /// <summary>
        /// ProductType value that marks products sold by weight.
        /// </summary>
        private const string kCatchWeightProduct = "CatchWeightProduct";

        /// <summary>
        /// The interface is also handed to the base as its lazy-load delegate with lazy loading on;
        /// if it does not implement that delegate, the cast gives null. Subscribes to basket
        /// controller events, which Dispose removes.
        /// </summary>
        public Grocery_ProductListTableSource(IProductListTableViewSource tableSourceInterface, bool showOffer): base(tableSourceInterface as IGroceryLazyLoadTableViewSourceDelegate, true)
        {
            this.productListTableSourceInterface = tableSourceInterface;
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += new BasketUpdateHandler(HandleBasketItemsUpdated);
            GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += new BasketItemUpdatedHandler(HandleBasketItemUpdated);

        }

        /// <summary>
        /// Unsubscribes the handlers added in the constructor; new delegates over the same instance
        /// methods compare equal, so the removal matches the earlier subscription.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= new BasketUpdateHandler(HandleBasketItemsUpdated);
                GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= new BasketItemUpdatedHandler(HandleBasketItemUpdated);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns a placeholder cell while the list is empty and a product cell otherwise. The
        /// product cell's background panel is chosen from the product's availability, its
        /// why-not-try flag, its basket quantity and the neighbouring rows.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath) {

            if (productListTableSourceInterface.GetTableDataCount() == 0)
            {
                //To display the default label "No Products found/Downloading products" in center of the Y axis of the tableview
                UITableViewCell productEmptyListCell = tableView.DequeueReusableCell("nilCell");
                if (productEmptyListCell == null)
                {
                    productEmptyListCell = new UITableViewCell(UITableViewCellStyle.Default, "SuperDepartmentCell");
                }
                productEmptyListCell.TextLabel.Text = string.Empty;
                // Only row 4 of the five placeholder rows carries text, which puts the message
                // near the vertical middle of the table.
                if (indexPath.Row == 4) {
                    if (productListTableSourceInterface.IsProductDownloaded())
                    {
                        productEmptyListCell.TextLabel.Text = GroceryResources.No_Products_Found_Message;
                    }
                    else {
                        productEmptyListCell.TextLabel.Text = GroceryResources.Downloading_products_Message;
                    }
                }
                productEmptyListCell.TextLabel.TextAlignment = UITextAlignment.Center;

                productEmptyListCell.TextLabel.TextColor = UIColor.FromRGB((nfloat)0.478f, (nfloat)0.478f, (nfloat)0.478f);
                productEmptyListCell.TextLabel.Font = UIFont.BoldSystemFontOfSize(16);

                return productEmptyListCell;
            }
            else
            {
                Grocery_ProductListCell cell = tableView.DequeueReusableCell("Grocery_ProductListCell") as Grocery_ProductListCell;
                if (cell == null)
                {
                    // Cells that cannot be reused are loaded from the nib and set up once; the
                    // settings made here stay with the cell across reuse.
                    cell = (Grocery_ProductListCell)UIViewExtensions.LoadViewFromNib("Grocery_ProductListCell", tableView);
                    cell.SelectionStyle = UITableViewCellSelectionStyle.None;
                    cell.ClipsToBounds = true;
                }

                int index = indexPath.Row;
                List<ProductEntity> productList = productListTableSourceInterface.ProductList();
                ProductEntity product = productList[index];

                // Passes the weight stored for this product so the cell shows the selected weight.
                cell.UpdateCell(product, productListTableSourceInterface.getCatchWeightForProductID(product.ProductId), indexPath.Row, false, false);

                if (product.IsAvailable) {

                    // A why-not-try row directly below an unavailable product uses the why-not-try
                    // panels, with the added variant when the product is in the basket. When the
                    // row above is available, no panel is set here.
                    if (product.IsWhyNotTry) {
                        // The top cell has no product above it, so it gets the standard panel
                        if (index != 0) {
                            // Holds the product in the row above, at index - 1.
                            ProductEntity nextProduct = productList[index-1];
                            if (nextProduct.IsAvailable == false) {
                                if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId) > 0) {
                                    cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_added_panel.png"));
                                }else{
                                    cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_panel.png"));
                                }
                            }
                        } else {
                            if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId) > 0) {
                                cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_added_to_basket_panel.png"));
                            } else {
                                cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_default_panel.png"));
                            }
                        }
                    } else {

                        if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId) > 0) {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_added_to_basket_panel.png"));
                        } else {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_default_panel.png"));
                        }
                    }

                } else { //Product is unavailable

                    // An unavailable product followed by a why-not-try product gets a shorter
                    // panel without add/remove controls. Its variant (3 when the following product
                    // is in the basket, 2 otherwise) depends on that next product, so
                    // HandleBasketItemUpdated redraws the row above a why-not-try product.
                    if (index != productList.Count - 1) {
                        ProductEntity nextProduct = productList[index+1];

                        if (nextProduct.IsWhyNotTry) {
                            cell.HideAddRemoveView(true);
                            if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(nextProduct.ProductId) > 0) {
                                cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel3.png"));
                            } else {
                                cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel2.png"));
                            }
                            
                        } else {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel.png"));
                        }

                    } else {
                        // The last row has no following product, so it gets the plain unavailable
                        // panel.
                        cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel.png"));
                    }
                }

                return cell;
            }
        }

        /// <summary>
        /// Five placeholder rows keep GetCell's row 4 within the table while there are no products.
        /// </summary>
        public override nint RowsInSection (UITableView tableview, nint section){

            if (productListTableSourceInterface.GetTableDataCount() == 0)
            {
                // To display Downloading products/No Products found message,We return 5
                // Which will not effect preformance app
                // Working with minimum of return is 5
                return 5;
            }
            else
                return productListTableSourceInterface.GetTableDataCount();
        }

        public override nint NumberOfSections (UITableView tableView)
        {
            return 1;
        }

        /// <summary>
        /// Must agree with GetCell's layout rules. Example: an available product with a non-empty
        /// Message is 140, an unavailable product followed by a why-not-try product is 88, and an
        /// unavailable product in the last row is 125.
        /// </summary>
        public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
        {
            if (productListTableSourceInterface.GetTableDataCount() == 0)
            {
                // Height of each placeholder row while the list is empty.
                return 44;
            }
            else
            {
                int index = indexPath.Row;
                List<ProductEntity> productList = productListTableSourceInterface.ProductList();
                ProductEntity product = productList[index];
                if (product.IsAvailable) {

                    if (product.IsWhyNotTry) {
                        return 140; // 125 + 15 (stamp overhang)
                    } else if (!string.IsNullOrEmpty(product.Message)) {
                        return 140; // 125 + 15 (stamp overhang)
                    } else {
                        return 125; // Standard product cell height
                    }
                } else { //Product is unavailable

                    if (index != productList.Count - 1) {
                        ProductEntity nextProduct = productList[index+1];

                        if (nextProduct.IsWhyNotTry) {
                            return 88; // Unavailable 
                        } else {
                            return 125;
                        }

                    } else {
                        return 125; // Standard product cell height
                    }
                }
            }
        }

        public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
        {
            // Taps on placeholder rows are ignored; for a product row, any open weight picker is
            // closed before the row index is passed on.
            if (productListTableSourceInterface.GetTableDataCount() != 0)
            {
                productListTableSourceInterface.HideCatchWeightList();
                productListTableSourceInterface.ProductSelected(indexPath.Row);
            }
        }

        public override void DraggingStarted (UIScrollView scrollView)
        {
            // Closes the weight picker when scrolling starts, since its position was computed from
            // a button's on-screen location.
            productListTableSourceInterface.HideCatchWeightList ();
        }

        #region IGroceryProdcutCellDelegate implementation

        /// <summary>
        /// Finds the product by ID in the current list; an ID not in the list does nothing. A
        /// stored weight of 0 means a plain add; any other value adds with that weight.
        /// </summary>
        public void AddPressed (string productID, int quantity){
            productListTableSourceInterface.HideCatchWeightList ();
            ProductEntity product = productListTableSourceInterface.ProductList().Where(i=>i.ProductId.Equals(productID)).FirstOrDefault();
            if (product != null) {
                float catchWeight = productListTableSourceInterface.getCatchWeightForProductID (productID);
                if (catchWeight == 0)
                    GroceryIOC.Resolve<IBasketController> ().AddToBasket (product);
                else
                    GroceryIOC.Resolve<IBasketController> ().AddToBasket (product,catchWeight);
            }
        }

        /// <summary>
        /// Removal counterpart of AddPressed, using the same lookup and weight rule.
        /// </summary>
        public void RemovePressed (string productID, int quantity){
            productListTableSourceInterface.HideCatchWeightList ();
            ProductEntity product = productListTableSourceInterface.ProductList().Where(i=>i.ProductId.Equals(productID)).FirstOrDefault();
            if (product != null) {
                float catchWeight = productListTableSourceInterface.getCatchWeightForProductID (productID);
                if (catchWeight == 0)
                    GroceryIOC.Resolve<IBasketController> ().RemoveFromBasket (product);
                else
                    GroceryIOC.Resolve<IBasketController> ().RemoveFromBasket (product,catchWeight);

            }
        }

        /// <summary>
        /// Signed-out users are sent to login instead; for signed-in users the offer is forwarded
        /// only if the ID is still in the list.
        /// </summary>
        public void OfferSelected(string productID){
            productListTableSourceInterface.HideCatchWeightList();
            if(GroceryIOC.Resolve<IGroceryController>().SignedIn()){
                ProductEntity product = productListTableSourceInterface.ProductList().Where(i=>i.ProductId.Equals(productID)).FirstOrDefault();
                if (product != null) {
                    productListTableSourceInterface.OfferSelected (productID);
                }
            }else{
                GroceryIOC.Resolve<IUserManager>().ShowLogin();
            }

        }
        /// <summary>
        /// Listens for a touch on the catch by weight indicator and calculates the top position for the catch by weight picker,
        /// before calling the method to show the picker.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="productID">Product identifier.</param>
        public void CatchByWeightTapped(object sender, string productID)
        {
            UIButton currentButton = sender as UIButton;
            // Converting to a null view gives the button's origin in window coordinates, whose Y
            // places the weight picker on screen.
            CoreGraphics.CGPoint checkMarkPosition = currentButton.Superview.ConvertPointToView(currentButton.Frame.Location, null);
            productListTableSourceInterface.ShowCatchWeightList (checkMarkPosition.Y, productID);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Redraws every row showing the given product, since the same ID can appear more than once
        /// in the list, and refreshes the stored weight for available weighed products.
        /// </summary>
        private void HandleBasketItemUpdated(string productId){

            // The product's position in the basket, or -1 when it is not there; below it is only
            // compared with -1.
            int indexFromBasketController = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);

            // Example with IDs [A, B, A] and productId A: the first pass finds 0, the next search
            // from 1 finds 2, and then 2 is the last index so the loop breaks. When a search finds
            // nothing, FindIndex returns -1 and the while condition ends the loop.
            int indexFromProductList = -1;
            do
            {
                if (indexFromProductList == -1)
                {
                    indexFromProductList = productListTableSourceInterface.ProductList().FindIndex(i => i.ProductId == productId);
                }
                else
                {
                    // Stops once the last match is the final row, since nothing follows it to
                    // search.
                    if (indexFromProductList < productListTableSourceInterface.ProductList().Count() - 1)
                    {
                        indexFromProductList = productListTableSourceInterface.ProductList().FindIndex(indexFromProductList + 1, i => i.ProductId == productId);
                    }
                    else
                    {
                        break;
                    }
                }
                if (indexFromProductList != -1)
                {
                    List<ProductEntity> productList = productListTableSourceInterface.ProductList();
                    ProductEntity product = productList[indexFromProductList];
                    if (product.IsAvailable)
                    {

                        //Set the default catch by weight value
                        if (product.ProductType == kCatchWeightProduct && product.CatchWeightList != null)
                        {
                            float catchWeight = product.CatchWeight;
                            if (indexFromBasketController != -1)
                            {
                                catchWeight = GroceryIOC.Resolve<IBasketController>().CatchWeightForProductWithId(productId);
                                if (catchWeight == 0)
                                {
                                    catchWeight = product.CatchWeight;
                                }
                            }
                            productListTableSourceInterface.UpdateDictionaryWithValue(productId, catchWeight);

                        }

                        // The row above a why-not-try product picks its panel from this product's
                        // basket quantity, so that row is redrawn too; row 0 has no row above.
                        if (product.IsWhyNotTry)
                        {
                            // Improve UI by making sure top cell does not get updated
                            if (indexFromProductList != 0)
                            {
                                productListTableSourceInterface.UpdateTableViewCellWithIndex(indexFromProductList - 1);
                            }
                        }
                    }
                    // Redraws the matching row whether or not the product is available.
                    productListTableSourceInterface.UpdateTableViewCellWithIndex(indexFromProductList);
                }

            } while (indexFromProductList != -1);

        }

        private void HandleBasketItemsUpdated(NorleVio.Core.ActionVOs.ActionResponse response){
        }

        #endregion
    }
}
