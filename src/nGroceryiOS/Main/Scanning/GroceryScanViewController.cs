/*
 * Runs a live camera barcode scanner inside the app's own view controller and hands the first
 * non-empty decoded text to the barcode delegate given to the constructor. A black cover with a
 * spinner hides the view until the scanner reports setup complete, then fades out. Scanning starts
 * in ViewDidAppear and stops on the first result or in ViewDidDisappear. A shared closing flag
 * lets either a scan or the back button act once, but not both. ScanOverlayView draws the
 * instruction banner and aiming grid over the camera, plus a torch button when the camera has a
 * torch.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AVFoundation;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using UIKit;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.QrCode;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register("GroceryScanViewController")]
    public class GroceryScanViewController : GaltatiaViewController, IScannerViewController
    {

        private ZXingScannerView scannerView;

        public GroceryScanViewController(Galtatia.iOS.UI.ScanBarcodeViewController.IDelegate barcodeDelegate) : base("GroceryScanViewController", null)
        {
            ScanningOptions = MobileBarcodeScanningOptions.Default;
            Scanner = new MobileBarcodeScanner();
            this.barcodeDelegate = barcodeDelegate;
            ShowLogo = false;
        }


        /// <summary>
        /// Backing delegate for OnScannedResult, written only through the compare-and-swap loops
        /// below.
        /// </summary>
        Action<ZXing.Result> _scanResult;

        /// <summary>
        /// Adds and removes handlers without a lock: each loop reads the current delegate, builds
        /// the combined or reduced one, and swaps it in only if the field still holds the value
        /// read. If another thread changed it in between, CompareExchange returns that newer value
        /// and the loop retries, so no concurrent add or remove is lost.
        /// </summary>
        public event Action<ZXing.Result> OnScannedResult
        {
            add
            {
                Action<ZXing.Result> original, prev;

                do
                {
                    original = _scanResult;
                    prev = Interlocked.CompareExchange<Action<ZXing.Result>>(
                        ref _scanResult,
                        original + value,
                        original);
                }
                while (prev != original);
            }

            remove
            {
                Action<ZXing.Result> original, prev;

                do
                {
                    original = _scanResult;
                    prev = Interlocked.CompareExchange<Action<ZXing.Result>>(
                        ref _scanResult,
                        original - value,
                        original);
                }
                while (prev != original);
            }
        }

        MobileBarcodeScanningOptions _scanningOptions;
        public MobileBarcodeScanningOptions ScanningOptions
        {
            get { return _scanningOptions; }
            set { _scanningOptions = value; }
        }

        MobileBarcodeScanner _scanner;
        public MobileBarcodeScanner Scanner
        {
            get { return _scanner; }
            set { _scanner = value; }
        }

        public UIView CustomLoadingView { get; set; }

        public void Cancel()
        {
        }

        public UIViewController AsViewController()
        {
            return this;
        }

        UIActivityIndicatorView loadingView;


        UIView loadingBg;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.Title = Grocery.Resources.GroceryResources.AVOCADO_SEARCH_BARCODE_HEADER;

            loadingBg = new UIView(this.View.Frame)
            {
                BackgroundColor = UIColor.Black,
                AutoresizingMask = (UIViewAutoresizing.FlexibleHeight | UIViewAutoresizing.FlexibleWidth)
            };

            // The flexible margins on all four sides keep the spinner centred when the view is
            // resized or rotated.
            loadingView = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge)
            {
                AutoresizingMask = (UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin | UIViewAutoresizing.FlexibleRightMargin)
            };

            // Centres the spinner in the view. For example, a view 320 wide and an indicator 40
            // wide give x = (320 - 40) / 2 = 140.
            loadingView.Frame = new CGRect((this.View.Frame.Width - loadingView.Frame.Width) / 2, (this.View.Frame.Height - loadingView.Frame.Height) / 2, loadingView.Frame.Width, loadingView.Frame.Height);

            loadingBg.AddSubview(loadingView);

            View.AddSubview(loadingBg);

            loadingView.StartAnimating();

            scannerView = new ZXingScannerView(new CGRect(0, 0, View.Frame.Width, View.Frame.Height));
            scannerView.AutoresizingMask = (UIViewAutoresizing.FlexibleHeight | UIViewAutoresizing.FlexibleWidth);

            // The overlay gets the scanner view's own ToggleTorch, so the overlay's torch button
            // switches the torch on the same camera.
            scannerView.UseCustomOverlayView = true;
            scannerView.CustomOverlayView = new ScanOverlayView(View.Bounds, scannerView.ToggleTorch);
            View.InsertSubviewBelow(scannerView, loadingView);
            View.AutoresizingMask = (UIViewAutoresizing.FlexibleHeight | UIViewAutoresizing.FlexibleWidth);
        }

        public void Torch(bool on)
        {
            if (scannerView != null) scannerView.SetTorch(on);
        }

        public void ToggleTorch()
        {
            if (scannerView != null) scannerView.ToggleTorch();
        }

        /// <summary>
        /// Reads the scanner view directly, so this needs ViewDidLoad to have run first.
        /// </summary>
        public bool IsTorchOn
        {
            get
            {
                return scannerView.IsTorchOn;
            }
        }


        public override bool ShouldAllowLHNDrag()
        {
            return false;
        }

        /// <summary>
        /// On iPhone in amend-order mode the amend order bar is hidden here, and ViewDidDisappear
        /// shows it again. The two checks match, so the bar is restored only when it was hidden.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated); 
            //We want to hide the amend order bar if iphone.
            if(!iOSUtils.IsiPad && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(false);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // The handler is attached before scanning starts so the setup-complete event is not
            // missed. HandleOnScannerSetupComplete detaches itself, so repeated appearances leave
            // at most one subscription.
            scannerView.OnScannerSetupComplete += HandleOnScannerSetupComplete;
            // StartScanning is queued from a background task back onto the main thread. It
            // therefore runs after ViewDidAppear has returned, not inside it.
            Task.Factory.StartNew(() => {                
                this.BeginInvokeOnMainThread(() => scannerView.StartScanning(ScanningOptions, HandleScanResult));
            });
        }
        
        /// <summary>
        /// Set on the first accepted scan or back-button press and never cleared here. Later scans
        /// and presses on this instance are then ignored.
        /// </summary>
        bool closing = false;

        /// <summary>
        /// Results are handled on the main thread, so checking and setting closing cannot race
        /// between two decoded frames. Null results and empty text are ignored. Only the first
        /// valid result stops the scanner and reaches the delegate.
        /// </summary>
        void HandleScanResult(ZXing.Result result)
        {
            this.InvokeOnMainThread(() =>
                {
                    if (result != null && !string.IsNullOrEmpty(result.Text)) {
                        if (!closing)
                        {
                            closing = true;
                            scannerView.StopScanning();
                            barcodeDelegate.BarcodeScanned(result.Text);
                        }
                    }
                });
        }

        public override void ViewDidDisappear(bool animated)
        {
			base.ViewDidDisappear(animated);
			if (scannerView != null) 
			{
				scannerView.StopScanning();
			}
            if(!iOSUtils.IsiPad && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(true);
            }
        }

        /// <summary>
        /// The scanner is given the controller's current orientation, not the orientation it
        /// rotated from.
        /// </summary>
        public override void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
        {
            if (scannerView != null) scannerView.DidRotate(this.InterfaceOrientation);
        }

        public override bool ShouldAutorotate()
        {
            return true;
        }

        public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations()
        {
            return UIInterfaceOrientationMask.All;
        }

        /// <summary>
        /// Runs once per subscription. Only a spinner that is still animating is stopped and its
        /// cover scaled to 2x and faded to transparent, so a second call does nothing visible.
        /// </summary>
        void HandleOnScannerSetupComplete()
        {
            if (scannerView != null) {
                scannerView.OnScannerSetupComplete -= HandleOnScannerSetupComplete;
            }
            this.BeginInvokeOnMainThread(() => {
                if (loadingView != null && loadingBg != null && loadingView.IsAnimating)
                {
                    loadingView.StopAnimating();
                    UIView.BeginAnimations("zoomout");
                    UIView.SetAnimationDuration(2.0);
                    UIView.SetAnimationCurve(UIViewAnimationCurve.EaseOut);
                    loadingBg.Transform = CGAffineTransform.MakeScale(2f, 2f);
                    loadingBg.Alpha = 0f;
                    UIView.CommitAnimations();
                    loadingBg.RemoveFromSuperview();
                }
            });
        }

        /// <summary>
        /// Uses the same closing flag as HandleScanResult, so a back press after a scan, or a
        /// second press, does nothing.
        /// </summary>
        protected override void HandleLeftBarButtonPressed (object sender, EventArgs e)
        {
            if (!closing) {
                closing = true;
                if (NavigationController != null) {
                    var count = NavigationController.ViewControllers.Count();
                    // With more than two controllers on the stack, this pops to the one two below
                    // this screen, removing its caller as well. For example, with a stack [A, B,
                    // C, this] the count is 4, index 1 selects B, and both C and this are removed.
                    // With two or fewer it pops only this screen.
                    if (count > 2) {
                        var viewController = NavigationController.ViewControllers[count - 3];
                        AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, viewController);   
                    } else {
                        NavigationController.PopViewController(true);   
                    }
                }
            }
        }

    
        private Galtatia.iOS.UI.ScanBarcodeViewController.IDelegate barcodeDelegate;
        
        void ReleaseDesignerOutlets()
        {
            
        }
        
    }
    
    
    /// <summary>
    /// Overlay drawn over the camera: a 320 by 70 instruction banner at the top, and a 252 by 232
    /// grid starting 40 points below the banner.
    /// </summary>
    public class ScanOverlayView : UIView
	{
		public UIButton TorchButton { get; set; }
		Action OnTorch;

        public ScanOverlayView(CGRect frame, Action onTorch) : base(frame)
		{
		    OnTorch = onTorch;

			var textView = new UIImageView(new CGRect(0, 0, 320, 70))
			{
				Image = UIImage.FromBundle(@"Galtatia.UI/BarcodeScanning/barcode_text_bg.png"),
			};

			var lbl = new UILabel(new CGRect(34, 0, 252, 70)) 
			{
				Lines = 0,
				TextAlignment = UITextAlignment.Center,
				Text = GroceryResources.ScanInstructions,
				Font = UIFontExtensions.HelveticaNeueMediumFont(16),
				TextColor = UIColor.White
			};

			var imageView = new UIImageView(new CGRect(34, 70 + 40, 252, 232))
			{
				Image = UIImage.FromBundle(@"Galtatia.UI/BarcodeScanning/barcode_scan_grid_red.png")
			};

			AddSubview(textView);
			AddSubview(lbl);
			AddSubview(imageView);

            // The torch button is added only when a default video device exists, it reports a
            // torch, and a torch action was supplied. Otherwise TorchButton stays null.
            if (AVCaptureDevice.DefaultDeviceWithMediaType(AVMediaType.Video) is AVCaptureDevice dev && dev.HasTorch)
            {
                if (OnTorch != null)
                {
                    TorchButton = Galtatia.iOS.UI.GaltatiaButtonExtensions.GaltatiaGreyButtonWithImage(UIImage.FromBundle("Galtatia.UI/BarcodeScanning/cam_light.png"), new CGSize(50, 30));

                    TorchButton.TouchUpInside += (a, b) =>
                    {
                        OnTorch();
                    };

                    AddSubview(TorchButton);
                }
            }
		}

		/// <summary>
		/// The torch button is placed again on every layout pass, 5 points from the right edge and
		/// 10 from the bottom, so it follows size changes and rotation.
		/// </summary>
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			if (TorchButton != null)
				TorchButton.Frame = new CGRect(this.Frame.Width - TorchButton.Frame.Width - 5, this.Frame.Height - TorchButton.Frame.Height - 10, TorchButton.Frame.Width, TorchButton.Frame.Height);

		}

	}
}
