using System;
using System.IO;
using System.Linq;
using System.Threading;
using Foundation;

namespace Grocery.Tests
{
	/// <summary>
	/// What a test does on the app's main loop: act, read, and wait until what it reads holds.
	/// </summary>
	public abstract class OnMainLoop
	{
		/// <summary>
		/// This bounds every WaitFor and the Joins in Dispose: 15 seconds.
		/// </summary>
		protected static readonly TimeSpan Patience = TimeSpan.FromSeconds(15);

		readonly NSObject mainLoop = new NSObject();

		public void Do(Action action)
		{
			// InvokeOnMainThread blocks until the action has run on the main loop, so Do and Read
			// are both synchronous.
			mainLoop.InvokeOnMainThread(action);
		}

		public T Read<T>(Func<T> read)
		{
			T result = default(T);
			// result is assigned before InvokeOnMainThread returns, so the value returned is the
			// one read.
			mainLoop.InvokeOnMainThread(() => result = read());
			return result;
		}

		/// <summary>Waits until the condition, read on the main loop, holds.</summary>
		public void WaitFor(Func<bool> condition, string what = null)
		{
			DateTime end = DateTime.UtcNow + Patience;
			// The condition is tested before any sleep, so one that already holds returns at once.
			// Otherwise it is re-read every 20 ms until the UTC deadline.
			while (!Read(condition))
			{
				if (DateTime.UtcNow > end)
				{
					throw new TimeoutException(String.Format("Waited in vain for {0}", what ?? "the screen"));
				}
				Thread.Sleep(20);
			}
		}

		public T WaitFor<T>(Func<T> find, string what = null) where T : class
		{
			T found = null;
			// Only a non-null result ends the wait, and that same object is returned.
			WaitFor(() => (found = find()) != null, what);
			return found;
		}

		/// <summary>A picture of the barcode as the scanner's camera would see it: a binary greyscale PGM file.</summary>
		public static string BarcodePicture(ZXing.BarcodeFormat format, string code)
		{
			var writer = new ZXing.BarcodeWriterPixelData
			{
				Format = format,
				Options = new ZXing.Common.EncodingOptions { Width = 600, Height = 200, Margin = 20 }
			};
			ZXing.Rendering.PixelData pixels = writer.Write(code);
			// This is the PGM header. For a 600 by 200 image it reads "P5\n600 200\n255\n",
			// followed by 120000 grey bytes.
			byte[] header = System.Text.Encoding.ASCII.GetBytes(String.Format("P5\n{0} {1}\n255\n", pixels.Width, pixels.Height));
			byte[] grey = new byte[pixels.Width * pixels.Height];
			for (int i = 0; i < grey.Length; i++)
			{
				// PixelData holds 4 bytes per pixel. The barcode is only black and white, so the
				// first byte of each pixel serves as its grey.
				grey[i] = pixels.Pixels[i * 4];
			}
			// The Guid makes the name unique, so pictures from different scenarios never overwrite
			// each other. The caller deletes the file.
			string path = Path.Combine(Path.GetTempPath(), String.Format("barcode-{0}.pgm", Guid.NewGuid().ToString("N")));
			File.WriteAllBytes(path, header.Concat(grey).ToArray());
			return path;
		}
	}
}
