/*
 * Tracks product refresh requests through one shared instance and writes each refreshed product's
 * availability fields back to the local database. A caller passes a product id to
 * CheckProductItem, which builds a ProductCacheRequest, keeps it in a pending list and subscribes
 * to its events before starting it. When a request reports success or error, the manager finds it
 * by its RequestId, unsubscribes and drops it. On success it also rewrites every stored row for
 * that product in five tables on a background task. It then raises ProductCacheItemUpdated with
 * the new product.
 */
using System;
using NorleVio.Core.Common;
using NorleVio.Core.ActionVOs;
using Galtatia.Common.Providers;
using NorleVio.Grocery.RestResults.Tactical;
using NorleVio.Grocery.ActionVOs.Tactical;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;
using System.Linq;
using System.Threading.Tasks;
using NorleVio.Core.Database;

namespace Grocery.Common
{
    public class ProductCacheManager
    {

        /// <summary>
        /// Marked volatile so that the unlocked null check in Instance sees the reference written
        /// by another thread inside the lock rather than a stale value.
        /// </summary>
        private static volatile ProductCacheManager instance;
        /// <summary>
        /// Lock object used only while creating the single instance.
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Requests that have started and not yet reported success or error; the handlers below
        /// remove each one as it finishes, so the list holds only in-flight work.
        /// </summary>
        private List<ProductCacheRequest> cacheRequests = new List<ProductCacheRequest>();
        /// <summary>
        /// Public delegate field rather than an event, invoked with the refreshed product after a
        /// successful request; exceptions thrown by subscribers are logged and not passed on.
        /// </summary>
        public ProductItemCacheHandler ProductCacheItemUpdated;

        /// <summary>
        /// Private so that the shared Instance is the only way to get a manager.
        /// </summary>
        private ProductCacheManager()
        {
        }

        public static ProductCacheManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner one stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ProductCacheManager();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// With addHandlers true and a non-null request, the three handlers are subscribed; every
        /// other call takes the else branch and unsubscribes them.
        /// </summary>
        private void AddEventHandlersForCacheRequest(ProductCacheRequest request, bool addHandlers)
        {
            if (request != null && addHandlers == true)
            {
                request.ProductCacheUpdated += new ProductCacheHandler(HandleProductCacheUpdated);
                request.ProductCacheUpdateError += new ProductCacheHandler(HandleProductCacheUpdateError);
                request.ProductCacheUpdating += new ProductCacheHandler(HandleProductCacheUpdating);
            }
            else
            {
                // Removing a newly created delegate works because delegates compare equal when
                // they wrap the same method on the same target.
                request.ProductCacheUpdated -= new ProductCacheHandler(HandleProductCacheUpdated);
                request.ProductCacheUpdateError -= new ProductCacheHandler(HandleProductCacheUpdateError);
                request.ProductCacheUpdating -= new ProductCacheHandler(HandleProductCacheUpdating);
            }
        }

        /// <summary>
        /// Progress notifications are subscribed to but produce no action.
        /// </summary>
        private void HandleProductCacheUpdating(int requestId)
        {
        }

        /// <summary>
        /// On failure the request is unsubscribed and dropped, without touching the database or
        /// notifying listeners.
        /// </summary>
        private void HandleProductCacheUpdateError(int requestId)
        {
            ProductCacheRequest request = ProductCacheRequestForId(requestId);
            if (request != null)
            {
                AddEventHandlersForCacheRequest(request, false);
                cacheRequests.Remove(request);
            }
        }

        private void HandleProductCacheUpdated(int requestId)
        {
            ProductCacheRequest request = ProductCacheRequestForId(requestId);
            if (request != null)
            {
                // Unsubscribing before removal means the finished request can no longer call back
                // into the manager.
                AddEventHandlersForCacheRequest(request, false);
                cacheRequests.Remove(request);

                ProductEntity product = request.Product();
                if (product != null)
                {
                    // The write starts on a background task and returns at once, so listeners
                    // notified on the next line may run before the rows are stored.
                    UpdateProductDatabaseWithProduct(product);
                    OnProductCacheItemUpdated(product);
                }
            }
        }

        private ProductCacheRequest ProductCacheRequestForId(int requestId)
        {
            // Returns the first pending request with that id, or null when none matches, for
            // example one already removed by an earlier callback.
            return cacheRequests.Find(i => i.RequestId == requestId);
        }

        /// <summary>
        /// Keeps subscriber failures from reaching the request's event raising: an exception is
        /// logged with its message and swallowed.
        /// </summary>
        private void OnProductCacheItemUpdated(ProductEntity product)
        {
            if (ProductCacheItemUpdated != null)
            {
                try
                {
                    ProductCacheItemUpdated(product);
                }
                catch (Exception e)
                {
                    CoreContext.CoreContextManager.Logger.LogMessage(NorleVio.Core.Logger.LogTypes.DebugLog, NorleVio.Core.Logger.LogLevels.LogError, string.Format("*** Exception in ProductCacheManager OnProductCacheItemUpdated : {0}", e.Message));
                }
            }
        }

        /// <summary>
        /// Holds the isolated-storage lock for the whole rewrite so that other code using the same
        /// locker cannot interleave, and wraps all five tables in one transaction committed at the
        /// end.
        /// </summary>
        private static void UpdateProductDatabaseWithProduct(ProductEntity product)
        {
            Task.Factory.StartNew(() =>
            {
                lock (DBManager.DBLocker[DatabaseMode.IsolatedStorage])
                {
                    DBManager.DBConnection(DatabaseMode.IsolatedStorage).BeginTransaction();
                    // Loads every stored row with this ProductId; when none is found, the loop
                    // below does nothing.
                    List<ProductEntity> productList = (from i in DBManager.DBConnection(DatabaseMode.IsolatedStorage).Table<ProductEntity>() where i.ProductId == product.ProductId select i).ToList<ProductEntity>();
                    // Each table has its own try, so an exception inside one loop is logged and
                    // the later tables are still processed before the commit.
                    try
                    {
                        for (int count = 0; count < productList.Count; count++)
                        {
                            // Only AddEnabled, DeleteEnabled and Message are copied from the
                            // refreshed product; every other stored column keeps its value.
                            ProductEntity temp = productList[count];
                            temp.AddEnabled = product.AddEnabled;
                            temp.DeleteEnabled = product.DeleteEnabled;
                            temp.Message = product.Message;
                            // Rows are replaced by a delete followed by an insert of the modified
                            // copy rather than updated in place.
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Execute("DELETE FROM ProductEntity where ProductId = ?", temp.ProductId);
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Insert(temp);
                        }
                    }
                    catch (Exception e)
                    {
                        CoreContext.CoreContextManager.Logger.LogMessage(NorleVio.Core.Logger.LogTypes.DebugLog, NorleVio.Core.Logger.LogLevels.LogError, string.Format("Exception in UpdateProductDatabaseWithProduct ProductList : {0}", e.Message));
                    }

                    List<FavouriteProductEntity> favouriteList = (from i in DBManager.DBConnection(DatabaseMode.IsolatedStorage).Table<FavouriteProductEntity>() where i.ProductId == product.ProductId select i).ToList<FavouriteProductEntity>();
                    try
                    {
                        for (int count = 0; count < favouriteList.Count; count++)
                        {
                            FavouriteProductEntity temp = favouriteList[count];
                            temp.AddEnabled = product.AddEnabled;
                            temp.DeleteEnabled = product.DeleteEnabled;
                            temp.Message = product.Message;
                            // The delete key includes IsWhyNotTry, stored as 1 or 0: a product
                            // held in two favourite rows, one true and one false, has each row
                            // deleted by its own pair, (ProductId, 1) or (ProductId, 0), and
                            // reinserted with the new fields.
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Execute("DELETE FROM FavouriteProductEntity where ProductId = ? AND IsWhyNotTry = ?", temp.ProductId, temp.IsWhyNotTry ? 1 : 0);
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Insert(temp);
                        }
                    }
                    catch (Exception e)
                    {
                        CoreContext.CoreContextManager.Logger.LogMessage(NorleVio.Core.Logger.LogTypes.DebugLog, NorleVio.Core.Logger.LogLevels.LogError, string.Format("Exception in UpdateProductDatabaseWithProduct Favourites : {0}", e.Message));
                    }

                    List<UsualProductEntity> usualList = (from i in DBManager.DBConnection(DatabaseMode.IsolatedStorage).Table<UsualProductEntity>() where i.ProductId == product.ProductId select i).ToList<UsualProductEntity>();
                    try
                    {
                        for (int count = 0; count < usualList.Count; count++)
                        {
                            UsualProductEntity temp = usualList[count];
                            temp.AddEnabled = product.AddEnabled;
                            temp.DeleteEnabled = product.DeleteEnabled;
                            temp.Message = product.Message;
                            // Usual, offer and special-offer rows are keyed by ProductId,
                            // IsWhyNotTry and IsAvailable, so each delete touches only rows that
                            // match all three values of the row being rewritten.
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Execute("DELETE FROM UsualProductEntity where ProductId = ? AND IsWhyNotTry = ? AND IsAvailable = ?", temp.ProductId, temp.IsWhyNotTry ? 1 : 0, temp.IsAvailable ? 1 : 0);
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Insert(temp);
                        }
                    }
                    catch (Exception e)
                    {
                        CoreContext.CoreContextManager.Logger.LogMessage(NorleVio.Core.Logger.LogTypes.DebugLog, NorleVio.Core.Logger.LogLevels.LogError, string.Format("Exception in UpdateProductDatabaseWithProduct Usuals : {0}", e.Message));
                    }


                    List<ListProductsByOfferEntity> listProductsByOffersList = (from i in DBManager.DBConnection(DatabaseMode.IsolatedStorage).Table<ListProductsByOfferEntity>() where i.ProductId == product.ProductId select i).ToList<ListProductsByOfferEntity>();
                    try
                    {
                        for (int count = 0; count < listProductsByOffersList.Count; count++)
                        {
                            ListProductsByOfferEntity temp = listProductsByOffersList[count];
                            temp.AddEnabled = product.AddEnabled;
                            temp.DeleteEnabled = product.DeleteEnabled;
                            temp.Message = product.Message;
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Execute("DELETE FROM ListProductsByOfferEntity where ProductId = ? AND IsWhyNotTry = ? AND IsAvailable = ?", temp.ProductId, temp.IsWhyNotTry ? 1 : 0, temp.IsAvailable ? 1 : 0);
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Insert(temp);
                        }
                    }
                    catch (Exception e)
                    {
                        CoreContext.CoreContextManager.Logger.LogMessage(NorleVio.Core.Logger.LogTypes.DebugLog, NorleVio.Core.Logger.LogLevels.LogError, string.Format("Exception in UpdateProductDatabaseWithProduct OffersById : {0}", e.Message));
                    }

                    List<ProductBySpecialOffersEntity> specialOfferList = (from i in DBManager.DBConnection(DatabaseMode.IsolatedStorage).Table<ProductBySpecialOffersEntity>() where i.ProductId == product.ProductId select i).ToList<ProductBySpecialOffersEntity>();
                    try
                    {
                        for (int count = 0; count < specialOfferList.Count; count++)
                        {
                            ProductBySpecialOffersEntity temp = specialOfferList[count];
                            temp.AddEnabled = product.AddEnabled;
                            temp.DeleteEnabled = product.DeleteEnabled;
                            temp.Message = product.Message;
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Execute("DELETE FROM ProductBySpecialOffersEntity where ProductId = ? AND IsWhyNotTry = ? AND IsAvailable = ?", temp.ProductId, temp.IsWhyNotTry ? 1 : 0, temp.IsAvailable ? 1 : 0);
                            DBManager.DBConnection(DatabaseMode.IsolatedStorage).Insert(temp);
                        }
                    }
                    catch (Exception e)
                    {
                        CoreContext.CoreContextManager.Logger.LogMessage(NorleVio.Core.Logger.LogTypes.DebugLog, NorleVio.Core.Logger.LogLevels.LogError, string.Format("Exception in UpdateProductDatabaseWithProduct SpecialOffers : {0}", e.Message));
                    }
                    // Commits after all five tables even when some loops logged exceptions, so
                    // rows rewritten before a failure are kept.
                    DBManager.DBConnection(DatabaseMode.IsolatedStorage).Commit();
                }
            });
        }

        /// <summary>
        /// Each call starts a new request, even for a product id that already has one pending.
        /// </summary>
        public void CheckProductItem(string productId)
        {
            ProductCacheRequest request = new ProductCacheRequest(productId);
            cacheRequests.Add(request);
            AddEventHandlersForCacheRequest(request, true);
            // Started only after subscribing, so a completion raised during this call still
            // reaches the handlers.
            request.UpdateCacheRequest();
        }

    }
}
