/*
 * Shows a camera page with a pulsing red line and passes the text of the first detected barcode to
 * OnClose on the main thread, using _isScanning so that only one result gets through.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GoogleVisionBarCodeScanner;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannerPage : ContentPage
    {
        public Action<string> OnClose;

        private bool _isScanning = true;

        public ScannerPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var fadeIn = false;
            // The finished callback returns true, so the animation repeats forever; fadeIn flips
            // after each 400 ms run, so opacity alternately rises and falls.
            RedLine.Animate("pulse", (x) => {
                if (fadeIn)
                {
                    x = 1 - x;
                }
                RedLine.Opacity = x;
            }, 16, 400, null, null, () => {
                fadeIn = !fadeIn;
                return true;
            });
        }

        private async void CameraView_OnDetected(object sender, OnDetectedEventArg e)
        {
            
            // IOS SCANNER FIX: Delay before check _isScanning...do not touch unless you have an iOS device to test with
            if (Device.RuntimePlatform == "iOS")
            {
                await Task.Delay(500);
            }

           // Debounce for false positives
            if (!_isScanning)
            {
                return;
            }

            // This flag is restored only when the result set is empty, so after one success this
            // page ignores all later detections.
            _isScanning = false;

            var result = e.BarcodeResults;

            if (!result.Any())
            {
                _isScanning = true;
                return;
            }

            MainThread.BeginInvokeOnMainThread(() => {
                OnClose?.Invoke(result[0].DisplayValue);
            });
        }
    }
}
