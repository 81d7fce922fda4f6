using System;
using System.Collections.Generic;
using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// Base of the providers of a product list that the back end sends a page at a time. Update asks for page 1 and
	/// replaces the list; LoadNextPage asks for the page after the current one and adds its products to the list.
	/// </summary>
	public abstract class PagedProductProvider : ProductProvider, IPagedProductProvider
	{
		#region Constants

		//The status the back end answers with when the list is empty
		protected const int EmptyListStatusCode = 2230;

		#endregion

		#region Fields

		protected int currentPage;
		protected int updatingPage;
		protected int totalPageCount;
		protected int pageProductCount;
		protected int totalProductCount;
		bool forceApi = true;

		#endregion

		#region Constructor

		public PagedProductProvider(bool includeOffers) : base(includeOffers)
		{
		}

		#endregion

		#region IPagedProductProvider

		public int CurrentPage()
		{
			return currentPage;
		}

		public int UpdatingPage()
		{
			return updatingPage;
		}

		public int TotalPageCount()
		{
			return totalPageCount;
		}

		public int PageProductCount()
		{
			return pageProductCount;
		}

		public int TotalProductCount()
		{
			return totalProductCount;
		}

		public bool LoadNextPage()
		{
			if (state != ProviderState.Updating && ShouldPage())
			{
				updatingPage = currentPage + 1;
				base.Update(forceApi);
				return true;
			}

			return false;
		}

		public bool ShouldPage()
		{
			return currentPage < totalPageCount;
		}

		#endregion

		#region Provider

		/// <summary>
		/// Asks for the first page of the list.
		/// </summary>
		public override void Update(bool forceApi)
		{
			if (state != ProviderState.Updating)
			{
				this.forceApi = forceApi;
				updatingPage = 1;
			}

			base.Update(forceApi);
		}

		public override void Reset()
		{
			base.Reset();
			productList = new List<ProductEntity>();
			currentPage = 0;
			updatingPage = 0;
			totalPageCount = 0;
			pageProductCount = 0;
			totalProductCount = 0;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			if (response != null)
			{
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					ReadPage(response.ResponseVO);
					state = UpdatedState();
					OnProviderUpdated(response);
				}
				else
				{
					if (response.ResponseVO.StatusCode == EmptyListStatusCode && updatingPage <= 1)
					{
						productList = new List<ProductEntity>();
						currentPage = 0;
						totalPageCount = 0;
						pageProductCount = 0;
						totalProductCount = 0;
					}

					state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
			}
		}

		#endregion

		#region Pages

		/// <summary>
		/// Sets the page to ask for on the command's parameters.
		/// </summary>
		protected virtual void SetListParams(PagedProductListCmdParamVO paramVO)
		{
			paramVO.PageNumber = updatingPage;
		}

		/// <summary>
		/// Reads the page the back end answered with: page 1 replaces the list, a later page adds to it.
		/// </summary>
		protected virtual void ReadPage(DataCmdResponseVO responseVO)
		{
			PagedProductListCmdResponse pageResponseVO = responseVO as PagedProductListCmdResponse;

			if (updatingPage <= 1)
			{
				productList = new List<ProductEntity>();
			}

			productList.AddRange(pageResponseVO.ProductList);
			currentPage = updatingPage;
			pageProductCount = pageResponseVO.ProductList.Count;
			totalPageCount = pageResponseVO.TotalPageCount;
			totalProductCount = pageResponseVO.TotalProductCount;
		}

		/// <summary>
		/// The state the provider takes when a page has come.
		/// </summary>
		protected virtual ProviderState UpdatedState()
		{
			return ProviderState.Idle;
		}

		#endregion
	}
}
