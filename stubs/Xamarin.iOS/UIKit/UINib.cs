// Stand-in for iOS: nibs. UINib names a .xib in a bundle; NibLoader reads the plainest XIB form: it creates each
// object by its element name or customClass, keeps the view tree, frames, texts and titles, sets the outlets (on the
// File's Owner or on the object whose <connections> hold them), hooks the actions to the controls' events and
// calls AwakeFromNib on the created views.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	[Register("UINib", true)]
	public class UINib : NSObject
	{
		readonly string name;
		readonly NSBundle bundle;

		UINib(string name, NSBundle bundle)
		{
			this.name = name;
			this.bundle = bundle ?? NSBundle.MainBundle;
		}

		public static UINib FromName(string name, NSBundle bundleOrNil)
		{
			return new UINib(name, bundleOrNil);
		}

		public virtual NSObject[] Instantiate(NSObject ownerOrNil, NSDictionary optionsOrNil)
		{
			// The options are ignored in this stub, and the file read is the .xib source under the
			// bundle path, while UIKit instantiates a compiled .nib and reads external-object
			// proxies from the options.
			return NibLoader.Load(bundle, name, ownerOrNil);
		}
	}

	internal static class NibLoader
	{
		const string OwnerId = "-1";

		static readonly Dictionary<string, Type> elementTypes = new Dictionary<string, Type>
		{
			{ "view", typeof(UIView) },
			{ "label", typeof(UILabel) },
			{ "button", typeof(UIButton) },
			{ "textField", typeof(UITextField) },
			{ "imageView", typeof(UIImageView) },
			{ "tableView", typeof(UITableView) },
			{ "tableViewCell", typeof(UITableViewCell) },
			{ "tableViewCellContentView", typeof(UIView) },
			{ "collectionView", typeof(UICollectionView) },
			{ "collectionViewCell", typeof(UICollectionViewCell) },
			{ "collectionReusableView", typeof(UICollectionReusableView) },
			{ "scrollView", typeof(UIScrollView) },
			{ "webView", typeof(UIWebView) },
			{ "segmentedControl", typeof(UISegmentedControl) },
			{ "pageControl", typeof(UIPageControl) },
			{ "activityIndicatorView", typeof(UIActivityIndicatorView) },
			{ "control", typeof(UIControl) },
			{ "navigationBar", typeof(UINavigationBar) },
			{ "window", typeof(UIWindow) }
		};

		static readonly Dictionary<string, UIControlEvent> eventTypes = new Dictionary<string, UIControlEvent>
		{
			{ "touchDown", UIControlEvent.TouchDown },
			{ "touchUpInside", UIControlEvent.TouchUpInside },
			{ "touchUpOutside", UIControlEvent.TouchUpOutside },
			{ "touchCancel", UIControlEvent.TouchCancel },
			{ "valueChanged", UIControlEvent.ValueChanged },
			{ "primaryActionTriggered", UIControlEvent.PrimaryActionTriggered },
			{ "editingDidBegin", UIControlEvent.EditingDidBegin },
			{ "editingChanged", UIControlEvent.EditingChanged },
			{ "editingDidEnd", UIControlEvent.EditingDidEnd },
			{ "editingDidEndOnExit", UIControlEvent.EditingDidEndOnExit }
		};

		static readonly Dictionary<string, Type> customClasses = new Dictionary<string, Type>();

		class Connection
		{
			public NSObject Source;
			public XElement Element;
		}

		#region Loading

		public static NSObject[] Load(NSBundle bundle, string nibName, NSObject owner)
		{
			string path = Path.Combine(bundle.BundlePath, nibName + ".xib");
			if (!File.Exists(path))
			{
				throw new InvalidOperationException(String.Format("Could not load NIB in bundle: '{0}' with name '{1}'", bundle.BundlePath, nibName));
			}
			XElement objects = XDocument.Load(path).Root.Element("objects");
			Dictionary<string, NSObject> ids = new Dictionary<string, NSObject>();
			List<Connection> connections = new List<Connection>();
			List<UIView> created = new List<UIView>();
			List<NSObject> topLevel = new List<NSObject>();
			if (objects == null)
			{
				return new NSObject[0];
			}
			foreach (XElement element in objects.Elements())
			{
				if (element.Name.LocalName == "placeholder")
				{
					string id = (string)element.Attribute("id");
					// Only the File's Owner placeholder is resolved here, so connections to the
					// First Responder or any other placeholder are dropped, whereas UIKit sends
					// First Responder actions up the responder chain.
					NSObject placeholder = id == OwnerId ? owner : null;
					if (placeholder != null)
					{
						ids[id] = placeholder;
						AddConnections(element, placeholder, connections);
					}
					continue;
				}
				NSObject obj = Create(element, ids, connections, created);
				if (obj != null)
				{
					topLevel.Add(obj);
				}
			}
			foreach (Connection connection in connections)
			{
				Connect(connection, ids, nibName);
			}
			// Only created views get AwakeFromNib in this stub, while UIKit sends it to every
			// object instantiated from the nib, including controllers and other non-view objects.
			foreach (UIView view in created)
			{
				view.AwakeFromNib();
			}
			return topLevel.ToArray();
		}

		static NSObject Create(XElement element, Dictionary<string, NSObject> ids, List<Connection> connections, List<UIView> created)
		{
			Type type = TypeOf(element);
			if (type == null)
			{
				return null;
			}
			NSObject obj = CreateObject(type);
			string id = (string)element.Attribute("id");
			if (id != null)
			{
				ids[id] = obj;
			}
			UIView view = obj as UIView;
			if (view != null)
			{
				created.Add(view);
				Configure(view, element);
				foreach (XElement child in element.Elements())
				{
					string key = (string)child.Attribute("key");
					if (child.Name.LocalName == "subviews")
					{
						foreach (XElement sub in child.Elements())
						{
							UIView subview = Create(sub, ids, connections, created) as UIView;
							if (subview != null)
							{
								view.AddSubview(subview);
							}
						}
					}
					else if (key == "contentView" && (view is UITableViewCell || view is UICollectionViewCell))
					{
						UIView content = Create(child, ids, connections, created) as UIView;
						UITableViewCell cell = view as UITableViewCell;
						if (cell != null)
						{
							cell.ContentView = content;
						}
						else
						{
							((UICollectionViewCell)view).ContentView = content;
						}
					}
				}
			}
			AddConnections(element, obj, connections);
			return obj;
		}

		static void AddConnections(XElement element, NSObject source, List<Connection> connections)
		{
			XElement list = element.Element("connections");
			if (list == null)
			{
				return;
			}
			foreach (XElement connection in list.Elements())
			{
				connections.Add(new Connection { Source = source, Element = connection });
			}
		}

		#endregion

		#region Types

		static Type TypeOf(XElement element)
		{
			string customClass = (string)element.Attribute("customClass");
			if (customClass != null)
			{
				Type custom = FindClass(customClass);
				if (custom != null)
				{
					return custom;
				}
				Console.Error.WriteLine(String.Format("Unknown class {0} in nib, using its element '{1}'", customClass, element.Name.LocalName));
			}
			Type type;
			// An element missing from the table gives null, so it and its whole subtree are
			// skipped, where UIKit creates every archived object.
			return elementTypes.TryGetValue(element.Name.LocalName, out type) ? type : null;
		}

		static Type FindClass(string name)
		{
			lock (customClasses)
			{
				Type type;
				if (!customClasses.TryGetValue(name, out type))
				{
					type = UIApplication.FindRegisteredType(name, Assembly.GetEntryAssembly());
					customClasses[name] = type;
				}
				return type;
			}
		}

		/// <summary>Makes an object as nib loading does: with its (IntPtr) constructor when it has one, else its
		/// parameterless one.</summary>
		internal static NSObject CreateObject(Type type)
		{
			ConstructorInfo handleCtor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(IntPtr) }, null);
			if (handleCtor != null)
			{
				return (NSObject)handleCtor.Invoke(new object[] { NSObject.AllocHandle() });
			}
			return (NSObject)Activator.CreateInstance(type, true);
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Only the attributes read below are applied here. Fonts, colours, constraints,
		/// autoresizing masks and other Interface Builder settings stay at their defaults, unlike
		/// UIKit, which restores them from the nib.
		/// </summary>
		static void Configure(UIView view, XElement element)
		{
			XElement frame = element.Elements("rect").FirstOrDefault(r => (string)r.Attribute("key") == "frame");
			if (frame != null)
			{
				view.Frame = new CGRect(Number(frame, "x"), Number(frame, "y"), Number(frame, "width"), Number(frame, "height"));
			}
			if (Flag(element, "hidden") == true)
			{
				view.Hidden = true;
			}
			if (Flag(element, "userInteractionEnabled") == false)
			{
				view.UserInteractionEnabled = false;
			}
			if (Flag(element, "clipsSubviews") == true)
			{
				view.ClipsToBounds = true;
			}
			if (element.Attribute("alpha") != null)
			{
				view.Alpha = (nfloat)Number(element, "alpha");
			}
			if (element.Attribute("tag") != null)
			{
				view.Tag = (nint)Number(element, "tag");
			}
			UIControl control = view as UIControl;
			if (control != null)
			{
				if (Flag(element, "enabled") == false)
				{
					control.Enabled = false;
				}
				if (Flag(element, "selected") == true)
				{
					control.Selected = true;
				}
			}
			string text = (string)element.Attribute("text");
			string title = (string)element.Attribute("title");
			string placeholder = (string)element.Attribute("placeholder");
			UILabel label = view as UILabel;
			if (label != null)
			{
				label.Text = text;
				if (element.Attribute("numberOfLines") != null)
				{
					label.Lines = (nint)Number(element, "numberOfLines");
				}
			}
			UITextField field = view as UITextField;
			if (field != null)
			{
				field.Text = text;
				field.Placeholder = placeholder;
				if (Flag(element, "secureTextEntry") == true)
				{
					field.SecureTextEntry = true;
				}
			}
			UIButton button = view as UIButton;
			if (button != null)
			{
				if (title != null)
				{
					button.SetTitle(title, UIControlState.Normal);
				}
				foreach (XElement state in element.Elements("state"))
				{
					UIControlState forState = StateOf((string)state.Attribute("key"));
					string stateTitle = (string)state.Attribute("title");
					if (stateTitle != null)
					{
						button.SetTitle(stateTitle, forState);
					}
					string image = (string)state.Attribute("image");
					if (image != null)
					{
						button.SetImage(UIImage.FromBundle(image), forState);
					}
				}
			}
			UISegmentedControl segmented = view as UISegmentedControl;
			if (segmented != null)
			{
				XElement segments = element.Element("segments");
				if (segments != null)
				{
					foreach (XElement segment in segments.Elements("segment"))
					{
						segmented.InsertSegment((string)segment.Attribute("title") ?? String.Empty, segmented.NumberOfSegments, false);
					}
				}
				if (element.Attribute("selectedSegmentIndex") != null)
				{
					segmented.SelectedSegment = (nint)Number(element, "selectedSegmentIndex");
				}
			}
			UIImageView imageView = view as UIImageView;
			if (imageView != null && element.Attribute("image") != null)
			{
				imageView.Image = UIImage.FromBundle((string)element.Attribute("image"));
			}
			UITableViewCell cell = view as UITableViewCell;
			if (cell != null && element.Attribute("reuseIdentifier") != null)
			{
				cell.ReuseIdentifier = new NSString((string)element.Attribute("reuseIdentifier"));
			}
			UICollectionReusableView reusable = view as UICollectionReusableView;
			if (reusable != null && element.Attribute("reuseIdentifier") != null)
			{
				reusable.ReuseIdentifier = new NSString((string)element.Attribute("reuseIdentifier"));
			}
		}

		static UIControlState StateOf(string key)
		{
			switch (key)
			{
				case "highlighted":
					return UIControlState.Highlighted;
				case "disabled":
					return UIControlState.Disabled;
				case "selected":
					return UIControlState.Selected;
				default:
					return UIControlState.Normal;
			}
		}

		static double Number(XElement element, string name)
		{
			string value = (string)element.Attribute(name);
			double number;
			return value != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
		}

		static bool? Flag(XElement element, string name)
		{
			string value = (string)element.Attribute(name);
			if (value == null)
			{
				return null;
			}
			return value == "YES" || value == "true";
		}

		#endregion

		#region Connections

		static void Connect(Connection connection, Dictionary<string, NSObject> ids, string nibName)
		{
			XElement element = connection.Element;
			NSObject destination;
			if (!ids.TryGetValue((string)element.Attribute("destination") ?? String.Empty, out destination))
			{
				return;
			}
			switch (element.Name.LocalName)
			{
				case "outlet":
					string property = (string)element.Attribute("property");
					if (!SetOutlet(connection.Source, property, destination))
					{
						// A missing outlet is only logged in this stub, while UIKit throws an
						// NSUnknownKeyException because the source is not key value
						// coding-compliant for that key.
						Console.Error.WriteLine(String.Format("Nib {0}: {1} has no outlet '{2}' for {3}", nibName, connection.Source.GetType().Name, property, destination.GetType().Name));
					}
					break;
				case "action":
					UIControl control = connection.Source as UIControl;
					UIControlEvent events;
					// Actions whose event type is not in the table are not hooked here, where
					// UIKit connects them for any control event.
					if (control != null && eventTypes.TryGetValue((string)element.Attribute("eventType") ?? String.Empty, out events))
					{
						control.AddTarget(destination, new Selector((string)element.Attribute("selector")), events);
					}
					break;
			}
		}

		static bool SetOutlet(NSObject source, string name, NSObject value)
		{
			UIViewController controller = source as UIViewController;
			if (controller != null && name == "view")
			{
				controller.View = (UIView)value;
				return true;
			}
			for (Type type = source.GetType(); type != null && type != typeof(NSObject); type = type.BaseType)
			{
				foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (OutletName(property, property.Name) == name && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
					{
						property.SetValue(source, value);
						return true;
					}
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsDefined(typeof(OutletAttribute), false) && OutletName(field, field.Name) == name && field.FieldType.IsInstanceOfType(value))
					{
						field.SetValue(source, value);
						return true;
					}
				}
			}
			return false;
		}

		static string OutletName(MemberInfo member, string name)
		{
			OutletAttribute outlet = (OutletAttribute)member.GetCustomAttribute(typeof(OutletAttribute), false);
			return outlet != null && outlet.Name != null ? outlet.Name : name;
		}

		#endregion
	}
}
