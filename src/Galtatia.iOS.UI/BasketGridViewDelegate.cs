using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The basket's grid (BasketGridViewSource gives its cells): the size of a line's tile, the surcharge header's
	/// height, a tapped tile opens the product, and scrolling moves the basket's header.
	/// </summary>
	public class BasketGridViewDelegate : UICollectionViewDelegateFlowLayout
	{
		#region Members

		static readonly CGSize ItemSize = new CGSize(100, 100);
		const float SurchargeHeaderHeight = 40f;

		IBasketTableViewDelegate basketTableViewDelegate;
		nfloat lastOffset = 0.0f;

		#endregion

		#region Constructor

		public BasketGridViewDelegate(IBasketTableViewDelegate basketTableViewDelegate)
		{
			this.basketTableViewDelegate = basketTableViewDelegate;
		}

		#endregion

		#region UICollectionViewDelegateFlowLayout

		public override CGSize GetSizeForItem(UICollectionView collectionView, UICollectionViewLayout layout, NSIndexPath indexPath)
		{
			return ItemSize;
		}

		public override CGSize GetReferenceSizeForHeader(UICollectionView collectionView, UICollectionViewLayout layout, nint section)
		{
			if (basketTableViewDelegate.ShouldShowSurcharge())
			{
				return new CGSize(collectionView.Frame.Width, SurchargeHeaderHeight);
			}
			return CGSize.Empty;
		}

		public override void ItemSelected(UICollectionView collectionView, NSIndexPath indexPath)
		{
			basketTableViewDelegate.ShowProductDetailForIndex(indexPath.Row);
		}

		public override void Scrolled(UIScrollView scrollView)
		{
			basketTableViewDelegate.Scrolled(lastOffset, scrollView.ContentOffset.Y);
			lastOffset = scrollView.ContentOffset.Y;
		}

		#endregion
	}
}
