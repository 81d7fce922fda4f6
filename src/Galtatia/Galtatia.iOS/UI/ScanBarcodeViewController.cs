/*
 * Presents a camera barcode scanner and passes the first decoded value, after AmendClubcard
 * adjusts it, to a delegate. The controller scans while it is visible: scanning starts when the
 * view will appear and stops when it will disappear or once a result arrives. A torch button is
 * added only when the camera has a torch. The separate ZBar callback class does the same delegate
 * hand-off for ZBar reader views, and it guards against delivering more than once.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.iOS.Utils;
using CoreGraphics;
using ZBar;
using AVFoundation;
using ZXing.Mobile;
using ZXing;

namespace Galtatia.iOS.UI
{
    public class ScanBarcodeViewControllerCallback : ZBarReaderViewDelegate
    {
        /// <summary>
        /// Set on the first read, so later DidReadSymbols calls are ignored and the delegate is
        /// notified at most once.
        /// </summary>
        bool _closing;

        ScanBarcodeViewController.IDelegate scanDelegate;

		public ScanBarcodeViewControllerCallback (ScanBarcodeViewController.IDelegate scanDelegate)
		{
            this.scanDelegate = scanDelegate;
		}

        public override void DidReadSymbols(ZBarReaderView readerView, ZBarSymbolSet symbols, UIImage image)
        {
            Console.WriteLine ("DidReadSymbols " + symbols.Count);
            if (!_closing)
            {
                _closing = true;

                // Stays an empty string if the symbol set yields nothing. Only the first symbol's
                // data is used.
                string barcodeResult = "";
                foreach (ZBarSymbol symbol in symbols)
                {
                    barcodeResult = symbol.Data;
                    // Once we have one exit the loop
                    break;
                }

                Console.WriteLine ("ReadBarcode " + barcodeResult);

                Galtatia.Common.General.Validator.AmendClubcard (ref barcodeResult);

                scanDelegate.BarcodeScanned(barcodeResult);
            }
        }
    }

    public class ScanBarcodeViewController : GaltatiaModalViewController
    {
        private ZXingScannerView readerView;
        private ZBarImageScanner scanner;
        protected IDelegate scanDelegate = null;
        private UIButton cameraLightButton = null;
        private bool cameraLightOn = false;
        protected bool hideCameraButton = false;

        public interface IDelegate
        {
            void BarcodeScanned (string barcode);
        }

        /// <summary>
        /// The popover size of 442 by 447 and the title are set here. The delegate constructor
        /// chains to this one.
        /// </summary>
        public ScanBarcodeViewController () : base ("ScanClubcardViewController", null)
        {
            Title = Galtatia.Common.Resources.CommonResources.Registration_ScanClucard;
            SetPreferedPopoverSize (new CGSize (442, 447));
        }

        public ScanBarcodeViewController (IDelegate scanDelegate)
            :this ()
        {
            this.scanDelegate = scanDelegate;
            Title = Galtatia.Common.Resources.CommonResources.Registration_ScanClucard;
            SetPreferedPopoverSize (new CGSize (442, 447));
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            // A ZXing scanner view fills the controller's view and resizes with it through the
            // flexible autoresizing mask.
            readerView = new ZXingScannerView (new CGRect(0, 0, View.Frame.Width, View.Frame.Height));
            readerView.UseCustomOverlayView = true;
            // A zero-sized overlay replaces the scanner's default overlay.
            readerView.CustomOverlayView = new UIView(new CGRect(0, 0, 0, 0)); // Needs to be Empty View as this has been overriden

            View.InsertSubview(readerView, 1);
            readerView.Frame = View.Bounds;
            readerView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;

            AVCaptureDevice cameraDevice = AVCaptureDevice.DefaultDeviceWithMediaType(AVMediaType.Video);
            // The torch button is added only when a video camera with a torch exists. Subclasses
            // must set hideCameraButton before the view loads.
            if (cameraDevice != null && (cameraDevice.HasTorch) && !hideCameraButton) 
            {
                cameraLightButton = GaltatiaButtonExtensions.GaltatiaGreyButtonWithImage (UIImage.FromBundle ("Galtatia.UI/BarcodeScanning/cam_light.png"), new CGSize (50, 30));
                cameraLightButton.TouchUpInside += LightButtonPressed;
                View.AddSubview (cameraLightButton);
            }
        }

        public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
        {
            base.DidRotate (fromInterfaceOrientation);

            if (Galtatia.iOS.Utils.iOSUtils.IsiPad) {
                RotateCamera ();
            }
        }

        public override void ViewDidLayoutSubviews ()
        {
            base.ViewDidLayoutSubviews ();

            // Pins the button 5 points from the right and 10 from the bottom. For example, a 320
            // by 480 view with a 50 by 30 button gives x 265 and y 440.
            if (cameraLightButton != null)
                cameraLightButton.Frame = new CGRect(View.Frame.Width - cameraLightButton.Frame.Width - 5, View.Frame.Height - cameraLightButton.Frame.Height - 10, cameraLightButton.Frame.Width, cameraLightButton.Frame.Height);       
        }

        public override void ViewWillAppear (bool animated)
        {
            base.ViewWillAppear (animated);

            // Scanning restarts on each appearance, matching the StopScanning call in
            // ViewWillDisappear.
            readerView.StartScanning(MobileBarcodeScanningOptions.Default, HandleScanResult);
        }

        private void HandleScanResult (ZXing.Result result)
        {
            // The scan callback is marshalled to the main thread before the view and delegate are
            // touched.
            InvokeOnMainThread(() => 
            {                
                if (result != null && !string.IsNullOrEmpty(result.Text))
                {
                    // Stops scanning before the delegate runs, so one scan produces a single
                    // delegate call.
                    readerView.StopScanning();

                    string barcodeResult = result.Text;

                    Galtatia.Common.General.Validator.AmendClubcard (ref barcodeResult);

                    scanDelegate.BarcodeScanned(barcodeResult);
                }
            });
        }

        private void RotateCamera ()
        {
            // Reads the current rotation angle from the transform's matrix entries.
            var angle = (nfloat)Math.Atan2 (readerView.Transform.yx, readerView.Transform.xx);
            var deg = angle * (nfloat)(180.0 / Math.PI);

            // Flips between 0 and 180 degrees on each iPad rotation.
            if (deg != 0f)
                readerView.Transform = CGAffineTransform.MakeRotation ((nfloat)0f);
            else
                readerView.Transform = CGAffineTransform.MakeRotation ((nfloat)Math.PI);
        }

        public override void ViewWillDisappear (bool animated)
        {
            base.ViewWillDisappear (animated);

            // Turns the torch off before leaving, so the light does not stay on after the scanner
            // closes.
            ShowTorch (false);

            readerView.StopScanning();
        }

        /// <summary>
        /// lights the flash
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public void LightButtonPressed (object sender, EventArgs e)
        {
            ShowTorch (!cameraLightOn);
        }

        /// <summary>
        /// shows the flashlight.
        /// </summary>
        /// <param name="torchOn">If set to <c>true</c> torch on.</param>
        public void ShowTorch (bool torchOn)
        {
            // Does nothing when the requested state matches the current one.
            if (torchOn != cameraLightOn) {
                AVCaptureDevice cameraDevice = AVCaptureDevice.DefaultDeviceWithMediaType(AVMediaType.Video);

                if (cameraDevice.TorchAvailable) {
                    NSError error;

                    cameraDevice.LockForConfiguration (out error);

                    // Inside this branch, torchOn differs from cameraLightOn, so the inverse of
                    // the current state is the requested mode.
                    cameraDevice.TorchMode = cameraLightOn
                        ? AVCaptureTorchMode.Off : AVCaptureTorchMode.On;

                    cameraDevice.UnlockForConfiguration ();

                    // State changes only when the torch is available, so a later press tries
                    // again.
                    cameraLightOn = torchOn;
                }
            }
        }
    }
}
