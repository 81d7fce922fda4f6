// Stand-in for iOS: Foundation's error object.
using System;

namespace Foundation
{
	public class NSError : NSObject
	{
		readonly NSString domain;
		readonly nint code;
		readonly string localizedDescription;

		/// <summary>
		/// No constructor sets these fields, so Code is always 0 here, whereas an NSError on iOS
		/// carries the domain and code it was made with.
		/// </summary>
		public nint Code
		{
			get { return code; }
		}

		public string Description
		{
			get { return String.Format("Error Domain={0} Code={1} \"{2}\"", domain, code, localizedDescription); }
		}

		public override string ToString()
		{
			return Description;
		}
	}
}
