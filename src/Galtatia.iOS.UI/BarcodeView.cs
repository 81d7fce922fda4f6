/*
 * Draws a barcode without images. The code is encoded once into a row of on/off modules, and each
 * run of consecutive on modules becomes one black subview. Setting Frame lays the bars out again
 * at the new size, reusing the same modules.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;
using ZXing.OneD;
using Galtatia.Common.Barcode;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Shows a code as a barcode: the code is encoded with ZXing and each bar is a black view, scaled to the
	/// view's frame.
	/// </summary>
	public class BarcodeView : UIView
	{
		#region Members

		bool[] modules;
		List<UIView> bars = new List<UIView>();

		#endregion

		#region Constructor

		public BarcodeView(string code, BarcodeType barcodeType)
		{
			Code = code;
			BarcodeType = barcodeType;
			BackgroundColor = UIColor.White;
			modules = Encode(code, barcodeType);
			LayoutBars();
		}

		#endregion

		#region Properties

		public string Code { get; private set; }

		public BarcodeType BarcodeType { get; private set; }

		public override CGRect Frame
		{
			get
			{
				return base.Frame;
			}
			set
			{
				base.Frame = value;
				LayoutBars();
			}
		}

		#endregion

		#region Drawing

		private static bool[] Encode(string code, BarcodeType barcodeType)
		{
			// A null or empty code gives no modules, so the view stays plain white.
			if (String.IsNullOrEmpty(code))
			{
				return new bool[0];
			}
			switch (barcodeType)
			{
			case BarcodeType.CODE128:
			default:
				return new Code128Writer().encode(code);
			}
		}

		private void LayoutBars()
		{
			if (modules == null)
			{
				return;
			}

			foreach (UIView bar in bars)
			{
				bar.RemoveFromSuperview();
			}
			bars.Clear();

			if (modules.Length == 0)
			{
				return;
			}

			// Width is split evenly between modules: a 200-point view with 100 modules gives 2
			// points a module, so a run from module 10 up to 13 becomes a bar at x 20 that is 6
			// points wide.
			nfloat moduleWidth = Bounds.Width / modules.Length;
			int start = 0;
			while (start < modules.Length)
			{
				if (!modules[start])
				{
					start++;
					continue;
				}
				int end = start;
				while (end < modules.Length && modules[end])
				{
					end++;
				}
				UIView bar = new UIView(new CGRect(start * moduleWidth, 0, (end - start) * moduleWidth, Bounds.Height));
				bar.BackgroundColor = UIColor.Black;
				AddSubview(bar);
				bars.Add(bar);
				start = end;
			}
		}

		#endregion
	}
}
