// Stand-in for iOS: UIKit's table cell, with its content view and the labels and image view of its style.
using System;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UITableViewCell", true)]
	public class UITableViewCell : UIView
	{
		UIView contentView;
		UILabel textLabel;
		UILabel detailTextLabel;
		UIImageView imageView;
		UIView backgroundView;
		UIView accessoryView;
		bool selected;
		bool editing;

		#region Constructors

		public UITableViewCell()
		{
			Initialize();
		}

		public UITableViewCell(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		public UITableViewCell(UITableViewCellStyle style, string reuseIdentifier)
		{
			Style = style;
			ReuseIdentifier = reuseIdentifier == null ? null : new NSString(reuseIdentifier);
			Initialize();
		}

		public UITableViewCell(UITableViewCellStyle style, NSString reuseIdentifier)
		{
			Style = style;
			ReuseIdentifier = reuseIdentifier;
			Initialize();
		}

		void Initialize()
		{
			if (Frame.IsEmpty)
			{
				Frame = new CGRect(0, 0, 320, 44);
			}
			SelectionStyle = UITableViewCellSelectionStyle.Blue;
			ContentView = new UIView(Bounds);
		}

		/// <summary>Makes a cell of a registered class: its (style, reuse identifier) constructor, else its (IntPtr)
		/// constructor, else its parameterless one.</summary>
		internal static UITableViewCell Create(Type type, UITableViewCellStyle style, string reuseIdentifier)
		{
			ConstructorInfo ctor = type.GetConstructor(new Type[] { typeof(UITableViewCellStyle), typeof(string) });
			if (ctor != null)
			{
				return (UITableViewCell)ctor.Invoke(new object[] { style, reuseIdentifier });
			}
			ctor = type.GetConstructor(new Type[] { typeof(UITableViewCellStyle), typeof(NSString) });
			if (ctor != null)
			{
				return (UITableViewCell)ctor.Invoke(new object[] { style, new NSString(reuseIdentifier) });
			}
			UITableViewCell cell = (UITableViewCell)NibLoader.CreateObject(type);
			cell.ReuseIdentifier = new NSString(reuseIdentifier);
			return cell;
		}

		#endregion

		#region Parts

		public UITableViewCellStyle Style { get; private set; }

		public virtual NSString ReuseIdentifier { get; internal set; }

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

		public virtual UILabel TextLabel
		{
			get
			{
				if (textLabel == null)
				{
					// The label's frame is fixed from the cell's size when first read and never
					// moved afterwards, unlike UIKit, which lays out the labels for the cell's
					// style whenever the cell lays out.
					textLabel = new UILabel(new CGRect(15, 0, Bounds.Width - 30, Bounds.Height));
					textLabel.Font = UIFont.SystemFontOfSize(17);
					contentView.AddSubview(textLabel);
				}
				return textLabel;
			}
		}

		/// <summary>The second label: null for the Default style, as on iOS.</summary>
		public virtual UILabel DetailTextLabel
		{
			get
			{
				if (detailTextLabel == null && Style != UITableViewCellStyle.Default)
				{
					detailTextLabel = new UILabel(new CGRect(15, Bounds.Height / 2, Bounds.Width - 30, Bounds.Height / 2));
					detailTextLabel.Font = UIFont.SystemFontOfSize(Style == UITableViewCellStyle.Subtitle ? 12 : 17);
					contentView.AddSubview(detailTextLabel);
				}
				return detailTextLabel;
			}
		}

		public virtual UIImageView ImageView
		{
			get
			{
				if (imageView == null)
				{
					imageView = new UIImageView(new CGRect(15, 0, Bounds.Height, Bounds.Height));
					contentView.AddSubview(imageView);
				}
				return imageView;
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

		public virtual UIView SelectedBackgroundView { get; set; }

		public virtual UIView AccessoryView
		{
			get { return accessoryView; }
			set
			{
				if (accessoryView != null && ReferenceEquals(accessoryView.Superview, this))
				{
					accessoryView.RemoveFromSuperview();
				}
				accessoryView = value;
				if (value != null)
				{
					CGRect frame = value.Frame;
					value.Frame = new CGRect(Bounds.Width - frame.Width - 15, (Bounds.Height - frame.Height) / 2, frame.Width, frame.Height);
					AddSubview(value);
				}
			}
		}

		/// <summary>
		/// Only stored in this stub, so no checkmark or disclosure indicator is ever added, unlike
		/// UIKit, which shows the matching standard accessory.
		/// </summary>
		public virtual UITableViewCellAccessory Accessory { get; set; }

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

		#endregion

		#region State

		public virtual UITableViewCellSelectionStyle SelectionStyle { get; set; }

		/// <summary>
		/// Only records the flag in this stub; UIKit also shows the selected background view and
		/// highlights the labels.
		/// </summary>
		public virtual void SetSelected(bool selected, bool animated)
		{
			this.selected = selected;
		}

		public virtual bool Editing
		{
			get { return editing; }
			set { SetEditing(value, false); }
		}

		/// <summary>
		/// Only records the flag in this stub; UIKit also shows the editing controls and shifts the
		/// content view.
		/// </summary>
		public virtual void SetEditing(bool editing, bool animated)
		{
			this.editing = editing;
		}

		#endregion
	}
}
