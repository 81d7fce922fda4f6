// Stand-in for the ZBar SDK binding: the reader's camera frame is the picture named by GROCERY_ScannerImage, decoded with ZXing.Net.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using ZXing;
using ZXing.Mobile;

namespace ZBar
{
	public class ZBarImageScanner : NSObject
	{
	}

	public class ZBarSymbol : NSObject
	{
		readonly string data;

		public ZBarSymbol(string data)
		{
			this.data = data;
		}

		public string Data
		{
			get { return data; }
		}
	}

	public class ZBarSymbolSet : NSObject, IEnumerable<ZBarSymbol>
	{
		readonly List<ZBarSymbol> symbols;

		public ZBarSymbolSet(List<ZBarSymbol> symbols)
		{
			this.symbols = symbols;
		}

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
		bool reading;
		int readNumber;

		public ZBarReaderViewDelegate ReaderDelegate { get; set; }

		/// <summary>Reads the camera's frame on a worker thread and hands a code found in it to the delegate on the main
		/// loop, once. No picture or no code means no scan.</summary>
		public void Start()
		{
			reading = true;
			int thisRead = ++readNumber;
			Task.Run(() =>
			{
				Result result = ScannerCamera.ReadFrame();
				if (result == null)
				{
					return;
				}
				BeginInvokeOnMainThread(() =>
				{
					if (reading && thisRead == readNumber && ReaderDelegate != null)
					{
						reading = false;
						ZBarSymbolSet symbols = new ZBarSymbolSet(new List<ZBarSymbol> { new ZBarSymbol(result.Text) });
						ReaderDelegate.DidReadSymbols(this, symbols, new UIImage());
					}
				});
			});
		}

		public void Stop()
		{
			reading = false;
		}
	}
}
