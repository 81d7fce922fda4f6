// Stand-in for iOS: UIKit's collection view, its cells, flow layout, source and delegates. ReloadData asks the source
// for sections, items and the cell of every item (and the section headers when a header view is registered) and
// keeps them as subviews laid out in rows.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UICollectionView", true)]
	public class UICollectionView : UIScrollView
	{
		internal const string HeaderKind = "UICollectionElementKindSectionHeader";
		readonly List<List<UICollectionViewCell>> sections = new List<List<UICollectionViewCell>>();
		readonly List<UICollectionReusableView> supplementaryViews = new List<UICollectionReusableView>();
		readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
		readonly Dictionary<string, UINib> nibs = new Dictionary<string, UINib>();
		UICollectionViewSource source;
		UICollectionViewDelegate collectionDelegate;
		bool loaded;

		#region Constructors

		public UICollectionView(IntPtr handle) : base(handle)
		{
			CollectionViewLayout = new UICollectionViewFlowLayout();
		}

		#endregion

		#region Source, delegate and layout

		public virtual UICollectionViewSource Source
		{
			get { return source; }
			set
			{
				source = value;
				collectionDelegate = value;
				loaded = false;
				SetNeedsLayout();
			}
		}

		public new virtual UICollectionViewDelegate Delegate
		{
			get { return collectionDelegate; }
			set { collectionDelegate = value; }
		}

		internal override UIScrollViewDelegate ScrollDelegate
		{
			get { return collectionDelegate; }
		}

		public virtual UICollectionViewLayout CollectionViewLayout { get; set; }

		public virtual void SetCollectionViewLayout(UICollectionViewLayout layout, bool animated)
		{
			CollectionViewLayout = layout;
			if (loaded)
			{
				ReloadData();
			}
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			if (!loaded && source != null)
			{
				ReloadData();
			}
		}

		#endregion

		#region Loading

		public virtual void ReloadData()
		{
			foreach (UICollectionViewCell cell in sections.SelectMany(s => s).Where(c => c != null))
			{
				if (ReferenceEquals(cell.Superview, this))
				{
					cell.RemoveFromSuperview();
				}
			}
			foreach (UICollectionReusableView view in supplementaryViews)
			{
				if (ReferenceEquals(view.Superview, this))
				{
					view.RemoveFromSuperview();
				}
			}
			sections.Clear();
			supplementaryViews.Clear();
			loaded = true;
			if (source == null)
			{
				return;
			}
			UICollectionViewFlowLayout flow = CollectionViewLayout as UICollectionViewFlowLayout ?? new UICollectionViewFlowLayout();
			UICollectionViewDelegateFlowLayout flowDelegate = collectionDelegate as UICollectionViewDelegateFlowLayout;
			nfloat width = Bounds.Width;
			nfloat y = 0;
			nint count = source.NumberOfSections(this);
			for (nint s = 0; s < count; s++)
			{
				List<UICollectionViewCell> cells = new List<UICollectionViewCell>();
				sections.Add(cells);
				// UIKit asks for a section header whenever the header reference size has a
				// non-zero height, but here a header is asked for only when a header class or nib
				// is registered, even at zero height, and footers are never laid out.
				if (IsRegistered(HeaderKind, null))
				{
					CGSize headerSize = flowDelegate != null ? flowDelegate.GetReferenceSizeForHeader(this, flow, s) : flow.HeaderReferenceSize;
					UICollectionReusableView header = source.GetViewForSupplementaryElement(this, new NSString(HeaderKind), NSIndexPath.FromItemSection(0, s));
					if (header != null)
					{
						header.Frame = new CGRect(0, y, width, headerSize.Height);
						supplementaryViews.Add(header);
						AddSubview(header);
					}
					y += headerSize.Height;
				}
				nfloat x = 0;
				nfloat rowHeight = 0;
				nint items = source.GetItemsCount(this, s);
				for (nint i = 0; i < items; i++)
				{
					NSIndexPath indexPath = NSIndexPath.FromItemSection(i, s);
					CGSize size = flowDelegate != null ? flowDelegate.GetSizeForItem(this, flow, indexPath) : flow.ItemSize;
					// Rows fill from the left with exactly MinimumInteritemSpacing between items,
					// whereas UIKit's flow layout spreads the row's leftover width. With the
					// defaults on a 320-wide view, 50-wide items land at x 0, 60, 120, 180 and
					// 240; the next one at x 300 overflows (350 > 320), so each row holds five
					// items and the next row starts 60 lower.
					if (x > 0 && x + size.Width > width)
					{
						x = 0;
						y += rowHeight + flow.MinimumLineSpacing;
						rowHeight = 0;
					}
					UICollectionViewCell cell = source.GetCell(this, indexPath);
					cells.Add(cell);
					// A null cell keeps its slot and still takes its width in the row, whereas
					// UIKit throws when the source returns no cell.
					if (cell != null)
					{
						cell.Frame = new CGRect(x, y, size.Width, size.Height);
						AddSubview(cell);
					}
					x += size.Width + flow.MinimumInteritemSpacing;
					rowHeight = (nfloat)Math.Max((double)rowHeight, (double)size.Height);
				}
				y += rowHeight;
			}
			ContentSize = new CGSize(width, y);
		}

		#endregion

		#region Cells

		/// <summary>The cells of every item (the stand-in builds every item's cell).</summary>
		public virtual UICollectionViewCell[] VisibleCells
		{
			get { return sections.SelectMany(s => s).Where(c => c != null).ToArray(); }
		}

		#endregion

		#region Reuse

		static string Kind(UICollectionElementKindSection kind)
		{
			return kind == UICollectionElementKindSection.Header ? HeaderKind : "UICollectionElementKindSectionFooter";
		}

		static string Key(string kind, string identifier)
		{
			return kind == null ? identifier : kind + "/" + identifier;
		}

		bool IsRegistered(string kind, string identifier)
		{
			string prefix = kind + "/";
			return classes.Keys.Concat(nibs.Keys).Any(k => identifier == null ? k.StartsWith(prefix, StringComparison.Ordinal) : k == Key(kind, identifier));
		}

		public virtual void RegisterNibForCell(UINib nib, NSString reuseIdentifier)
		{
			nibs[Key(null, reuseIdentifier.ToString())] = nib;
		}

		public void RegisterNibForSupplementaryView(UINib nib, UICollectionElementKindSection section, NSString reuseIdentifier)
		{
			nibs[Key(Kind(section), reuseIdentifier.ToString())] = nib;
		}

		UICollectionReusableView Make(string key, string identifier)
		{
			Type type;
			UICollectionReusableView view = null;
			if (classes.TryGetValue(key, out type))
			{
				view = (UICollectionReusableView)NibLoader.CreateObject(type);
			}
			else
			{
				UINib nib;
				if (nibs.TryGetValue(key, out nib))
				{
					view = nib.Instantiate(null, null).OfType<UICollectionReusableView>().FirstOrDefault();
				}
			}
			if (view != null && view.ReuseIdentifier == null)
			{
				view.ReuseIdentifier = new NSString(identifier);
			}
			return view;
		}

		/// <summary>A new cell of the class or nib registered for the identifier (no cells are reused).</summary>
		public virtual UICollectionReusableView DequeueReusableCell(NSString reuseIdentifier, NSIndexPath indexPath)
		{
			// An identifier with no registered class or nib gives null here, whereas UIKit throws
			// an exception for it.
			return Make(Key(null, reuseIdentifier.ToString()), reuseIdentifier.ToString());
		}

		public virtual UICollectionReusableView DequeueReusableSupplementaryView(NSString kind, NSString identifier, NSIndexPath indexPath)
		{
			return Make(Key(kind.ToString(), identifier.ToString()), identifier.ToString());
		}

		#endregion
	}

	[Register("UICollectionReusableView", true)]
	public class UICollectionReusableView : UIView
	{
		public UICollectionReusableView(IntPtr handle) : base(handle)
		{
		}

		public virtual NSString ReuseIdentifier { get; internal set; }
	}

	[Register("UICollectionViewCell", true)]
	public class UICollectionViewCell : UICollectionReusableView
	{
		UIView contentView;
		UIView backgroundView;

		public UICollectionViewCell(IntPtr handle) : base(handle)
		{
			ContentView = new UIView(Bounds);
		}

		public virtual UIView ContentView
		{
			get { return contentView; }
			internal set
			{
				if (contentView != null && ReferenceEquals(contentView.Superview, this))
				{
					contentView.RemoveFromSuperview();
				}
				contentView = value;
				if (value != null)
				{
					AddSubview(value);
				}
			}
		}

		public virtual UIView BackgroundView
		{
			get { return backgroundView; }
			set
			{
				if (backgroundView != null && ReferenceEquals(backgroundView.Superview, this))
				{
					backgroundView.RemoveFromSuperview();
				}
				backgroundView = value;
				if (value != null)
				{
					value.Frame = Bounds;
					InsertSubview(value, 0);
				}
			}
		}

		public override CGRect Frame
		{
			get { return base.Frame; }
			set
			{
				base.Frame = value;
				CGRect bounds = new CGRect(0, 0, value.Width, value.Height);
				if (contentView != null)
				{
					contentView.Frame = bounds;
				}
				if (backgroundView != null)
				{
					backgroundView.Frame = bounds;
				}
			}
		}
	}

	[Register("UICollectionViewLayout", true)]
	public class UICollectionViewLayout : NSObject
	{
		public UICollectionViewLayout()
		{
		}
	}

	[Register("UICollectionViewFlowLayout", true)]
	public class UICollectionViewFlowLayout : UICollectionViewLayout
	{
		public UICollectionViewFlowLayout()
		{
			ItemSize = new CGSize(50, 50);
			MinimumLineSpacing = 10;
			MinimumInteritemSpacing = 10;
		}

		public virtual CGSize ItemSize { get; set; }

		public virtual nfloat MinimumLineSpacing { get; set; }

		public virtual nfloat MinimumInteritemSpacing { get; set; }

		public virtual CGSize HeaderReferenceSize { get; set; }
	}

	[Register("UICollectionViewDelegate", true)]
	[Model]
	public class UICollectionViewDelegate : UIScrollViewDelegate
	{
		public UICollectionViewDelegate()
		{
		}

		public virtual void ItemSelected(UICollectionView collectionView, NSIndexPath indexPath)
		{
		}
	}

	[Register("UICollectionViewDelegateFlowLayout", true)]
	[Model]
	public class UICollectionViewDelegateFlowLayout : UICollectionViewDelegate
	{
		public UICollectionViewDelegateFlowLayout()
		{
		}

		public virtual CGSize GetSizeForItem(UICollectionView collectionView, UICollectionViewLayout layout, NSIndexPath indexPath)
		{
			UICollectionViewFlowLayout flow = layout as UICollectionViewFlowLayout;
			return flow == null ? new CGSize(50, 50) : flow.ItemSize;
		}

		public virtual CGSize GetReferenceSizeForHeader(UICollectionView collectionView, UICollectionViewLayout layout, nint section)
		{
			UICollectionViewFlowLayout flow = layout as UICollectionViewFlowLayout;
			return flow == null ? CGSize.Empty : flow.HeaderReferenceSize;
		}
	}

	[Register("UICollectionViewSource", true)]
	[Model]
	public class UICollectionViewSource : UICollectionViewDelegate
	{
		public UICollectionViewSource()
		{
		}

		public virtual nint NumberOfSections(UICollectionView collectionView)
		{
			return 1;
		}

		public virtual nint GetItemsCount(UICollectionView collectionView, nint section)
		{
			return 0;
		}

		public virtual UICollectionViewCell GetCell(UICollectionView collectionView, NSIndexPath indexPath)
		{
			return null;
		}

		public virtual UICollectionReusableView GetViewForSupplementaryElement(UICollectionView collectionView, NSString elementKind, NSIndexPath indexPath)
		{
			return null;
		}
	}
}
