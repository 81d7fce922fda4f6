// Stand-in for the ZBar SDK binding: the types the app's reader delegate names (nothing in the app starts a reader).
using System;
using System.Collections;
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace ZBar
{
	public class ZBarImageScanner : NSObject
	{
	}

	public class ZBarSymbol : NSObject
	{
		readonly string data;

		/// <summary>
		/// Always null in this stub, whereas ZBar gives the symbol's decoded text.
		/// </summary>
		public string Data
		{
			get { return data; }
		}
	}

	public class ZBarSymbolSet : NSObject, IEnumerable<ZBarSymbol>
	{
		readonly List<ZBarSymbol> symbols;

		public int Count
		{
			get { return symbols.Count; }
		}

		public IEnumerator<ZBarSymbol> GetEnumerator()
		{
			return symbols.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ZBarReaderViewDelegate : NSObject
	{
		public virtual void DidReadSymbols(ZBarReaderView readerView, ZBarSymbolSet symbols, UIImage image)
		{
		}
	}

	public class ZBarReaderView : UIView
	{
	}
}
