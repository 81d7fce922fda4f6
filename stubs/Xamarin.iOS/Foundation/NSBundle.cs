// Stand-in for iOS: the app's bundle, the folder of the app's shipped files (the app's build copies every .xib
// there), with its info dictionary and nib loading.
using System;
using System.IO;
using UIKit;

namespace Foundation
{
	public class NSBundle : NSObject
	{
		static readonly NSBundle main = new NSBundle(AppContext.BaseDirectory);

		NSDictionary infoDictionary;

		NSBundle(string path)
		{
			BundlePath = path;
		}

		public static NSBundle MainBundle
		{
			get { return main; }
		}

		public virtual string BundlePath { get; private set; }

		public virtual string BundleIdentifier
		{
			get { return "com.galtatia.grocery"; }
		}

		/// <summary>The path of the shipped file name.type, or null when there is none.</summary>
		public virtual string PathForResource(string name, string ofType)
		{
			string file = String.IsNullOrEmpty(ofType) ? name : String.Format("{0}.{1}", name, ofType);
			string path = Path.Combine(BundlePath, file);
			return File.Exists(path) ? path : null;
		}

		#region Info dictionary

		public virtual NSDictionary InfoDictionary
		{
			get
			{
				if (infoDictionary == null)
				{
					infoDictionary = NSDictionary.FromObjectsAndKeys(
						new NSObject[] { new NSString("Grocery"), new NSString("Grocery"), new NSString(BundleIdentifier), new NSString("1.0"), new NSString("1.0") },
						new NSObject[] { new NSString("CFBundleName"), new NSString("CFBundleDisplayName"), new NSString("CFBundleIdentifier"), new NSString("CFBundleShortVersionString"), new NSString("CFBundleVersion") });
				}
				return infoDictionary;
			}
		}

		public virtual NSObject ObjectForInfoDictionary(string key)
		{
			return InfoDictionary.ObjectForKey(new NSString(key));
		}

		#endregion

		#region Nibs

		/// <summary>Loads name.xib from the bundle: creates its objects, sets the owner's outlets and actions, and
		/// returns the top-level objects.</summary>
		public virtual NSArray LoadNib(string nibName, NSObject owner, NSDictionary options)
		{
			return NSArray.FromNSObjects(NibLoader.Load(this, nibName, owner));
		}

		#endregion
	}
}
