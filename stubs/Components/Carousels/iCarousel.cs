// Stand-in for the iCarousel component binding: a view that asks its data source for the item views and tells its delegate about moves and taps (nothing is drawn).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Carousels
{
	public enum iCarouselType
	{
		Linear
	}

	public enum iCarouselOption
	{
		Wrap,
		OffsetMultiplier,
		Spacing
	}

	public abstract class iCarouselDataSource : NSObject
	{
		public abstract nint GetNumberOfItems(iCarousel carousel);

		public abstract UIView GetViewForItem(iCarousel carousel, nint index, UIView view);
	}

	public class iCarouselDelegate : NSObject
	{
		public virtual void OnScrollEnd(iCarousel carousel)
		{
		}

		public virtual nfloat GetValue(iCarousel carousel, iCarouselOption option, nfloat value)
		{
			return value;
		}

		public virtual void OnItemSelected(iCarousel carousel, nint index)
		{
		}

		public virtual void OnCurrentItemIndexChanged(iCarousel carousel)
		{
		}
	}

	public class iCarousel : UIView
	{
		readonly List<UIView> itemViews = new List<UIView>();
		nint currentItemIndex;

		/// <summary>Made by a nib that names the class.</summary>
		public iCarousel(IntPtr handle) : base(handle)
		{
			CenterItemWhenSelected = true;
		}

		#region Properties

		public iCarouselDataSource DataSource { get; set; }

		public iCarouselDelegate Delegate { get; set; }

		public iCarouselType Type { get; set; }

		public bool Bounces { get; set; }

		public bool CenterItemWhenSelected { get; set; }

		public bool StopAtItemBoundary { get; set; }

		public CGSize ContentOffset { get; set; }

		public nfloat DecelerationRate { get; set; }

		/// <summary>The centred item. Setting it moves the carousel there (wrapped or clamped to the items).</summary>
		public nint CurrentItemIndex
		{
			get { return currentItemIndex; }
			set { MoveTo(value); }
		}

		public UIView CurrentItemView
		{
			get { return GetItemViewAt(currentItemIndex); }
		}

		#endregion

		#region Items

		/// <summary>Asks the data source for the count and a view for each item, and shows them as subviews.</summary>
		public void ReloadData()
		{
			foreach (UIView view in itemViews)
			{
				view.RemoveFromSuperview();
			}
			itemViews.Clear();

			int count = DataSource == null ? 0 : (int)DataSource.GetNumberOfItems(this);
			for (int i = 0; i < count; i++)
			{
				UIView view = DataSource.GetViewForItem(this, i, null);
				itemViews.Add(view);
				AddSubview(view);
			}
			MoveTo(currentItemIndex);
		}

		public UIView GetItemViewAt(nint index)
		{
			if (index < 0 || index >= itemViews.Count)
			{
				return null;
			}
			return itemViews[(int)index];
		}

		#endregion

		#region Moving and Selecting

		public void ScrollToItemAtIndex(nint index, bool animated)
		{
			MoveTo(index);
			if (Delegate != null)
			{
				Delegate.OnScrollEnd(this);
			}
		}

		/// <summary>Selects the item as a tap on it does: the delegate hears of it, then the item is centred.</summary>
		public void SelectItem(int index)
		{
			if (Delegate != null)
			{
				Delegate.OnItemSelected(this, index);
			}
			if (CenterItemWhenSelected && index != currentItemIndex)
			{
				ScrollToItemAtIndex(index, true);
			}
		}

		void MoveTo(nint index)
		{
			nint clamped = ClampedIndex(index);
			if (clamped == currentItemIndex)
			{
				return;
			}
			currentItemIndex = clamped;
			if (Delegate != null)
			{
				Delegate.OnCurrentItemIndexChanged(this);
			}
		}

		nint ClampedIndex(nint index)
		{
			int count = itemViews.Count;
			if (count == 0)
			{
				return 0;
			}
			bool wrap = Delegate != null && Delegate.GetValue(this, iCarouselOption.Wrap, 0) != 0;
			if (wrap)
			{
				return ((index % count) + count) % count;
			}
			return Math.Max(0, Math.Min(index, count - 1));
		}

		#endregion
	}
}
