// Stand-in for iOS: Foundation's error object.
using System;

namespace Foundation
{
	public class NSError : NSObject
	{
		readonly NSString domain;
		readonly nint code;
		readonly string localizedDescription;

		public NSError()
		{
			domain = new NSString(String.Empty);
		}

		public NSError(NSString domain, nint code)
		{
			this.domain = domain;
			this.code = code;
			localizedDescription = String.Format("The operation couldn't be completed. ({0} error {1}.)", domain, code);
		}

		public string Domain
		{
			get { return domain; }
		}

		public nint Code
		{
			get { return code; }
		}

		public string LocalizedDescription
		{
			get { return localizedDescription; }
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
