/*
 * Loads one buy list through the base provider's command cycle and exposes its products by
 * category. The base provider sends a command built from CreateDataCmdParam under the action name
 * from ActionNameForCommand, and passes the answer to HandleCommandResponse. A good answer
 * replaces the stored details, refills the product list for the current category and raises the
 * two buy list events before the provider's own update. UpdateCategory and CheckBuyListDataExpired
 * can be called at any time; the first refilters the data already held, and the second starts a
 * new command once the data is over a day old.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// One seasonal buy list (BuyListControllerBuyList): its details, banner image and products by category. Its
	/// product list holds the products of the category chosen, or all of them.
	/// </summary>
	public class BuyListController : ProductProvider, IBuyListController
	{
		#region Constants

		/// <summary>
		/// The action every update command of this controller is sent under, returned by
		/// ActionNameForCommand.
		/// </summary>
		const string BuyListActionName = "BuyListControllerBuyList";
		/// <summary>
		/// Data counts as stale only when strictly older than this: updated at 09:00, it is still
		/// fresh at 09:00 the next day and expired at 09:01.
		/// </summary>
		static readonly TimeSpan BuyListDataLifetime = TimeSpan.FromDays(1);

		#endregion

		#region Fields

		readonly string buyListId;
		/// <summary>
		/// Replaced on each good response and never left null, since a missing list becomes an
		/// empty one.
		/// </summary>
		List<BuyListCategoryEntity> categories = new List<BuyListCategoryEntity>();
		/// <summary>
		/// Empty means every category. Only UpdateCategory changes it, and it survives a refresh,
		/// so the new data is filtered the same way.
		/// </summary>
		string selectedCategory = String.Empty;
		string buyListImagePath = String.Empty;
		/// <summary>
		/// Null until the first good response, so CheckBuyListDataExpired treats a list never
		/// loaded as expired.
		/// </summary>
		DateTime? lastUpdated;

		#endregion

		#region Events

		public event BuyListHandler BuyListDetailsUpdated;
		public event BuyListHandler BuyListImageUpdated;

		#endregion

		#region Properties

		public string BuyListName { get; private set; }
		public string BuyListDescription { get; private set; }

		#endregion

		#region Constructor

		public BuyListController(string buyListId) : base(true)
		{
			this.buyListId = buyListId;
		}

		#endregion

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new BuyListCmdParamVO(buyListId);
		}

		protected override string ActionNameForCommand()
		{
			return BuyListActionName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			base.HandleCommandResponse(response);

			BuyListCmdResponse responseVO = response.ResponseVO as BuyListCmdResponse;
			// Both a zero status and a response of the buy list type are needed; anything else
			// puts the provider in Error and leaves the previous data in place.
			if (response.ResponseVO.StatusCode == 0 && responseVO != null)
			{
				state = ProviderState.Idle;
				lastUpdated = DateTime.Now;
				categories = responseVO.Categories ?? new List<BuyListCategoryEntity>();
				BuyListName = responseVO.BuyListName;
				BuyListDescription = responseVO.BuyListDescription;
				buyListImagePath = responseVO.BuyListImagePath ?? String.Empty;
				BuyListCacheManager.StoreBuyListCache(new BuyListImageCache(buyListId, BuyListDescription));
				// Reapplies the saved category to the new categories. If that category is no
				// longer in the response, the product list comes out empty rather than falling
				// back to all products.
				SelectCategory(selectedCategory);

				// Raised only after every field is set, so handlers read the new name, description
				// and image path; the provider's own update comes last.
				OnBuyListEvent(BuyListDetailsUpdated);
				OnBuyListEvent(BuyListImageUpdated);
				OnProviderUpdated(response);
			}
			else
			{
				state = ProviderState.Error;
				OnProviderUpdateError(response);
			}
		}

		#endregion

		#region IBuyListController

		public void Update()
		{
			Update(true);
		}

		public void CheckBuyListDataExpired(bool updateIfExpired)
		{
			bool expired = lastUpdated == null || DateTime.Now - lastUpdated.Value > BuyListDataLifetime;
			// An update already running is not started again. With updateIfExpired false the call
			// only computes expiry and does nothing.
			if (expired && updateIfExpired && state != ProviderState.Updating)
			{
				Update(true);
			}
		}

		public IEnumerable<string> Categories()
		{
			return categories.Select(i => i.Name);
		}

		public bool UpdateCategory(string categoryName)
		{
			categoryName = categoryName ?? String.Empty;
			// An empty or null name selects every category; an unknown name returns false and
			// leaves both the selection and the product list as they were.
			if (categoryName.Length > 0 && !categories.Any(i => i.Name == categoryName))
			{
				return false;
			}
			selectedCategory = categoryName;
			SelectCategory(selectedCategory);
			return true;
		}

		public bool IsBuyListImageAvailable(out string imagePath)
		{
			imagePath = buyListImagePath;
			return !String.IsNullOrEmpty(buyListImagePath);
		}

		#endregion

		#region Private

		void SelectCategory(string categoryName)
		{
			// Filters by exact name, so if two categories share a name, the products of both are
			// listed.
			IEnumerable<BuyListCategoryEntity> chosen = categoryName.Length == 0 ? categories : categories.Where(i => i.Name == categoryName);
			// Categories with a null product list add nothing; the products keep the order of
			// their categories.
			productList = chosen.Where(i => i.Products != null).SelectMany(i => i.Products).ToList();
		}

		void OnBuyListEvent(BuyListHandler handler)
		{
			// Null when nobody has subscribed, in which case nothing is raised.
			if (handler != null)
			{
				handler();
			}
		}

		#endregion
	}
}
