// Stand-in for iOS: UIKit's table view. ReloadData asks the source for sections, rows, heights and the cell of every
// row (so cells are built as on a device) and keeps them as subviews, laid out top to bottom; the row reloads,
// inserts and deletes re-ask the same way. The table loads its data on its first layout if no one asked before.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UITableView", true)]
	public class UITableView : UIScrollView
	{
		class Section
		{
			public nfloat HeaderHeight;
			public UIView Header;
			public CGRect Rect;
			public readonly List<nfloat> Heights = new List<nfloat>();
			public readonly List<UITableViewCell> Cells = new List<UITableViewCell>();
		}

		readonly List<Section> sections = new List<Section>();
		readonly List<NSIndexPath> selected = new List<NSIndexPath>();
		readonly Dictionary<string, Type> cellClasses = new Dictionary<string, Type>();
		readonly Dictionary<string, UINib> cellNibs = new Dictionary<string, UINib>();
		UITableViewSource source;
		UIView tableHeaderView;
		UIView tableFooterView;
		bool loaded;
		bool reloading;
		bool reloadAgain;
		bool editing;

		#region Constructors

		public UITableView()
		{
			Initialize();
		}

		public UITableView(CGRect frame) : base(frame)
		{
			Initialize();
		}

		public UITableView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		void Initialize()
		{
			RowHeight = 44;
			SeparatorStyle = UITableViewCellSeparatorStyle.SingleLine;
		}

		#endregion

		#region Source

		public virtual UITableViewSource Source
		{
			get { return source; }
			set
			{
				source = value;
				loaded = false;
				SetNeedsLayout();
			}
		}

		internal override UIScrollViewDelegate ScrollDelegate
		{
			get { return (UIScrollViewDelegate)source ?? Delegate; }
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

		/// <summary>Asks the source for everything again and rebuilds every cell; the selection is cleared.</summary>
		public virtual void ReloadData()
		{
			selected.Clear();
			Rebuild();
		}

		void Rebuild()
		{
			if (reloading)
			{
				reloadAgain = true;
				return;
			}
			reloading = true;
			try
			{
				do
				{
					reloadAgain = false;
					Load();
				}
				while (reloadAgain);
			}
			finally
			{
				reloading = false;
			}
		}

		void Load()
		{
			foreach (Section old in sections)
			{
				foreach (UITableViewCell cell in old.Cells)
				{
					if (cell != null && ReferenceEquals(cell.Superview, this))
					{
						cell.RemoveFromSuperview();
					}
				}
				if (old.Header != null && ReferenceEquals(old.Header.Superview, this))
				{
					old.Header.RemoveFromSuperview();
				}
			}
			sections.Clear();
			loaded = true;
			if (source == null)
			{
				return;
			}
			nfloat width = Bounds.Width;
			nint count = source.NumberOfSections(this);
			for (nint s = 0; s < count; s++)
			{
				Section section = new Section();
				section.HeaderHeight = source.GetHeightForHeader(this, s);
				nint rows = source.RowsInSection(this, s);
				for (nint r = 0; r < rows; r++)
				{
					// Only row and header heights are asked for. Section footer heights and footer
					// views are never requested here, unlike UIKit.
					section.Heights.Add(source.GetHeightForRow(this, NSIndexPath.FromRowSection(r, s)));
				}
				sections.Add(section);
			}
			nfloat y = tableHeaderView == null ? (nfloat)0 : tableHeaderView.Frame.Height;
			for (int s = 0; s < sections.Count; s++)
			{
				Section section = sections[s];
				nfloat top = y;
				// As iOS, a section's header view is asked for only when its header has a height.
				section.Header = section.HeaderHeight > 0 ? source.GetViewForHeader(this, s) : null;
				if (section.Header != null)
				{
					section.Header.Frame = new CGRect(0, y, width, section.HeaderHeight);
					AddSubview(section.Header);
				}
				y += section.HeaderHeight;
				for (int r = 0; r < section.Heights.Count; r++)
				{
					NSIndexPath indexPath = NSIndexPath.FromRowSection(r, s);
					UITableViewCell cell = source.GetCell(this, indexPath);
					section.Cells.Add(cell);
					if (cell != null)
					{
						cell.Frame = new CGRect(0, y, width, section.Heights[r]);
						cell.SetEditing(Editing, false);
						cell.SetSelected(selected.Contains(indexPath), false);
						AddSubview(cell);
						source.WillDisplay(this, cell, indexPath);
					}
					y += section.Heights[r];
				}
				section.Rect = new CGRect(0, top, width, y - top);
			}
			if (tableFooterView != null)
			{
				CGRect footerFrame = tableFooterView.Frame;
				tableFooterView.Frame = new CGRect(footerFrame.X, y, footerFrame.Width, footerFrame.Height);
				y += footerFrame.Height;
			}
			ContentSize = new CGSize(width, y);
		}

		public virtual void ReloadRows(NSIndexPath[] atIndexPaths, UITableViewRowAnimation withRowAnimation)
		{
			foreach (NSIndexPath indexPath in atIndexPaths)
			{
				selected.Remove(indexPath);
			}
			// The whole table is rebuilt, so every row's cell is asked for again, not just the
			// rows given, unlike UIKit.
			Rebuild();
		}

		/// <summary>Rebuilds the table; the rows of the reloaded sections are deselected, as iOS does.</summary>
		public virtual void ReloadSections(NSIndexSet sections, UITableViewRowAnimation withRowAnimation)
		{
			selected.RemoveAll(indexPath => sections.Contains((nuint)indexPath.Section));
			Rebuild();
		}

		#endregion

		#region Cells and rows

		Section SectionAt(nint section)
		{
			return section >= 0 && section < sections.Count ? sections[(int)section] : null;
		}

		public virtual nint NumberOfSections()
		{
			if (!loaded && source != null)
			{
				return source.NumberOfSections(this);
			}
			return sections.Count;
		}

		public virtual nint NumberOfRowsInSection(nint section)
		{
			if (!loaded && source != null)
			{
				return source.RowsInSection(this, section);
			}
			Section found = SectionAt(section);
			return found == null ? 0 : found.Heights.Count;
		}

		public virtual UITableViewCell CellAt(NSIndexPath ns)
		{
			Section section = ns == null ? null : SectionAt(ns.Section);
			if (section == null || ns.Row < 0 || ns.Row >= section.Cells.Count)
			{
				return null;
			}
			return section.Cells[(int)ns.Row];
		}

		public virtual NSIndexPath IndexPathForCell(UITableViewCell cell)
		{
			for (int s = 0; s < sections.Count; s++)
			{
				int r = sections[s].Cells.IndexOf(cell);
				if (r >= 0)
				{
					return NSIndexPath.FromRowSection(r, s);
				}
			}
			return null;
		}

		/// <summary>The cells of every row (the stand-in builds every row's cell).</summary>
		public virtual UITableViewCell[] VisibleCells
		{
			get { return sections.SelectMany(s => s.Cells).Where(c => c != null).ToArray(); }
		}

		public virtual NSIndexPath[] IndexPathsForVisibleRows
		{
			get
			{
				List<NSIndexPath> paths = new List<NSIndexPath>();
				for (int s = 0; s < sections.Count; s++)
				{
					for (int r = 0; r < sections[s].Cells.Count; r++)
					{
						paths.Add(NSIndexPath.FromRowSection(r, s));
					}
				}
				return paths.ToArray();
			}
		}

		public virtual CGRect RectForSection(nint section)
		{
			Section found = SectionAt(section);
			return found == null ? CGRect.Empty : found.Rect;
		}

		public virtual CGRect RectForRowAtIndexPath(NSIndexPath indexPath)
		{
			Section section = SectionAt(indexPath.Section);
			if (section == null || indexPath.Row >= section.Heights.Count)
			{
				return CGRect.Empty;
			}
			nfloat y = section.Rect.Y + section.HeaderHeight;
			for (int r = 0; r < indexPath.Row; r++)
			{
				y += section.Heights[r];
			}
			return new CGRect(0, y, Bounds.Width, section.Heights[(int)indexPath.Row]);
		}

		public virtual void ScrollToRow(NSIndexPath indexPath, UITableViewScrollPosition atScrollPosition, bool animated)
		{
			CGRect rect = RectForRowAtIndexPath(indexPath);
			if (atScrollPosition == UITableViewScrollPosition.Top)
			{
				SetContentOffset(new CGPoint(ContentOffset.X, rect.Y), animated);
			}
			else
			{
				// Middle and Bottom get the same minimal scroll as None here, unlike UIKit, which
				// centres the row or aligns it with the bottom edge.
				ScrollRectToVisible(rect, animated);
			}
		}

		#endregion

		#region Reuse

		public virtual void RegisterClassForCellReuse(Type cellType, NSString reuseIdentifier)
		{
			cellClasses[reuseIdentifier.ToString()] = cellType;
			cellNibs.Remove(reuseIdentifier.ToString());
		}

		/// <summary>A new cell of the class or nib registered for the identifier, else null (no cells are reused).</summary>
		public virtual UITableViewCell DequeueReusableCell(NSString identifier)
		{
			return DequeueReusableCell(identifier == null ? null : identifier.ToString());
		}

		public UITableViewCell DequeueReusableCell(string identifier)
		{
			if (identifier == null)
			{
				return null;
			}
			Type type;
			if (cellClasses.TryGetValue(identifier, out type))
			{
				return UITableViewCell.Create(type, UITableViewCellStyle.Default, identifier);
			}
			UINib nib;
			if (cellNibs.TryGetValue(identifier, out nib))
			{
				UITableViewCell cell = nib.Instantiate(null, null).OfType<UITableViewCell>().FirstOrDefault();
				if (cell != null && cell.ReuseIdentifier == null)
				{
					cell.ReuseIdentifier = new NSString(identifier);
				}
				return cell;
			}
			return null;
		}

		public virtual UITableViewCell DequeueReusableCell(NSString reuseIdentifier, NSIndexPath indexPath)
		{
			// A missing registration gives null here, while UIKit's index-path variant throws an
			// NSInternalInconsistencyException when no class or nib is registered for the
			// identifier.
			return DequeueReusableCell(reuseIdentifier);
		}

		#endregion

		#region Selection

		public virtual bool AllowsSelectionDuringEditing { get; set; }

		public virtual bool AllowsMultipleSelectionDuringEditing { get; set; }

		/// <summary>Marks the row selected (as iOS, the source's RowSelected is not called).</summary>
		public virtual void SelectRow(NSIndexPath indexPath, bool animated, UITableViewScrollPosition scrollPosition)
		{
			if (indexPath == null)
			{
				return;
			}
			// Outside multiple-selection editing only one row stays selected, since this stub has
			// nothing like UIKit's AllowsMultipleSelection.
			bool multiple = Editing && AllowsMultipleSelectionDuringEditing;
			if (!multiple)
			{
				foreach (NSIndexPath other in selected.ToArray())
				{
					DeselectRow(other, false);
				}
			}
			if (!selected.Contains(indexPath))
			{
				selected.Add(indexPath);
			}
			UITableViewCell cell = CellAt(indexPath);
			if (cell != null)
			{
				cell.SetSelected(true, animated);
			}
			if (scrollPosition != UITableViewScrollPosition.None)
			{
				ScrollToRow(indexPath, scrollPosition, animated);
			}
		}

		public virtual void DeselectRow(NSIndexPath indexPath, bool animated)
		{
			if (indexPath == null)
			{
				return;
			}
			selected.Remove(indexPath);
			UITableViewCell cell = CellAt(indexPath);
			if (cell != null)
			{
				cell.SetSelected(false, animated);
			}
		}

		public virtual NSIndexPath IndexPathForSelectedRow
		{
			get { return selected.OrderBy(p => (long)p.Section).ThenBy(p => (long)p.Row).FirstOrDefault(); }
		}

		public virtual NSIndexPath[] IndexPathsForSelectedRows
		{
			get { return selected.Count == 0 ? null : selected.OrderBy(p => (long)p.Section).ThenBy(p => (long)p.Row).ToArray(); }
		}

		#endregion

		#region Editing

		public virtual bool Editing
		{
			get { return editing; }
			set { SetEditing(value, false); }
		}

		public virtual void SetEditing(bool editing, bool animated)
		{
			this.editing = editing;
			foreach (UITableViewCell cell in VisibleCells)
			{
				cell.SetEditing(editing, animated);
			}
		}

		#endregion

		#region Appearance

		public virtual nfloat RowHeight { get; set; }

		public virtual nfloat SectionHeaderHeight { get; set; }

		public virtual UITableViewCellSeparatorStyle SeparatorStyle { get; set; }

		public virtual UIColor SeparatorColor { get; set; }

		public virtual UIEdgeInsets SeparatorInset { get; set; }

		public virtual UIView TableFooterView
		{
			get { return tableFooterView; }
			set
			{
				if (tableFooterView != null && ReferenceEquals(tableFooterView.Superview, this))
				{
					tableFooterView.RemoveFromSuperview();
				}
				tableFooterView = value;
				if (value != null)
				{
					value.Frame = new CGRect(0, ContentSize.Height, Bounds.Width, value.Frame.Height);
					AddSubview(value);
				}
				if (loaded)
				{
					Rebuild();
				}
			}
		}

		#endregion
	}
}
