// Stand-in for the device camera the barcode scanners read: its frame is the PGM picture named by GROCERY_ScannerImage, decoded with ZXing.Net.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ZXing;

namespace ZXing.Mobile
{
	internal static class ScannerCamera
	{
		public const string ImageSetting = "GROCERY_ScannerImage";

		static readonly List<BarcodeFormat> formats = new List<BarcodeFormat>
		{
			BarcodeFormat.EAN_13,
			BarcodeFormat.EAN_8,
			BarcodeFormat.UPC_A,
			BarcodeFormat.UPC_E,
			BarcodeFormat.CODE_128,
			BarcodeFormat.CODE_39,
			BarcodeFormat.ITF,
			BarcodeFormat.QR_CODE
		};

		/// <summary>Decodes the code printed in the camera's frame; null when there is no picture or no code in it.</summary>
		public static Result ReadFrame()
		{
			string path = Environment.GetEnvironmentVariable(ImageSetting);
			if (String.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}

			int width;
			int height;
			byte[] luminances = ReadPgm(File.ReadAllBytes(path), out width, out height);
			if (luminances == null)
			{
				return null;
			}

			BarcodeReaderGeneric reader = new BarcodeReaderGeneric();
			reader.Options.PossibleFormats = formats;
			reader.Options.TryHarder = true;
			return reader.Decode(new RGBLuminanceSource(luminances, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
		}

		#region PGM

		/// <summary>Reads a plain PGM greyscale picture (P5 binary or P2 text) into one byte a pixel, 0 black to 255 white.</summary>
		static byte[] ReadPgm(byte[] data, out int width, out int height)
		{
			int position = 0;
			string magic = NextToken(data, ref position);
			width = ParseInt(NextToken(data, ref position));
			height = ParseInt(NextToken(data, ref position));
			int maxValue = ParseInt(NextToken(data, ref position));
			if ((magic != "P5" && magic != "P2") || width <= 0 || height <= 0 || maxValue <= 0)
			{
				return null;
			}

			byte[] pixels = new byte[width * height];
			if (magic == "P5")
			{
				// one whitespace byte ends the header
				position++;
				int bytesPerSample = maxValue < 256 ? 1 : 2;
				if (data.Length - position < pixels.Length * bytesPerSample)
				{
					return null;
				}
				for (int i = 0; i < pixels.Length; i++)
				{
					int sample = bytesPerSample == 1
						? data[position + i]
						: (data[position + 2 * i] << 8) | data[position + 2 * i + 1];
					pixels[i] = Scale(sample, maxValue);
				}
			}
			else
			{
				for (int i = 0; i < pixels.Length; i++)
				{
					string token = NextToken(data, ref position);
					if (token == null)
					{
						return null;
					}
					pixels[i] = Scale(ParseInt(token), maxValue);
				}
			}
			return pixels;
		}

		static byte Scale(int sample, int maxValue)
		{
			return (byte)(Math.Min(sample, maxValue) * 255 / maxValue);
		}

		static int ParseInt(string token)
		{
			int value;
			if (token == null || !Int32.TryParse(token, NumberStyles.None, CultureInfo.InvariantCulture, out value))
			{
				return -1;
			}
			return value;
		}

		/// <summary>The next whitespace-separated header token, skipping '#' comments; null at the end.</summary>
		static string NextToken(byte[] data, ref int position)
		{
			while (position < data.Length)
			{
				if (data[position] == (byte)'#')
				{
					while (position < data.Length && data[position] != (byte)'\n')
					{
						position++;
					}
				}
				else if (Char.IsWhiteSpace((char)data[position]))
				{
					position++;
				}
				else
				{
					break;
				}
			}
			if (position >= data.Length)
			{
				return null;
			}
			int start = position;
			while (position < data.Length && !Char.IsWhiteSpace((char)data[position]) && data[position] != (byte)'#')
			{
				position++;
			}
			return Encoding.ASCII.GetString(data, start, position - start);
		}

		#endregion
	}
}
