/*
 * Shows a camera page that detects symbols and passes the text of the first result to OnClose on
 * the main thread, using the _isScanning flag to let only one result through. A button also lets
 * the user take a photo, whose stream goes to App.SymbolScanner.ScanAsync.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SymbolScannerPage : ContentPage
    {

        /// <summary>
        /// Receives the Text of the first symbol result; if it is null when a result arrives, that
        /// result is dropped and the page stops accepting more.
        /// </summary>
        public Action<string> OnClose;

        private bool _isScanning = true;

        public SymbolScannerPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var fadeIn = false;
            // Each 16 ms frame sets the opacity from x, reversed on every other 400 ms run, giving
            // an 800 ms fade cycle.
            RedLine.Animate("pulse", (x) => {
                if(fadeIn)
                {
                    x = 1 - x;
                }
                RedLine.Opacity = x;
            }, 16, 400, null, null, () => {
                fadeIn = !fadeIn;
                return true;
            });
        }

        private async void CameraView_OnDetected(object sender, OnSymbolDetectedEventArg e)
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

            // The flag is cleared before the empty check, and it is reset only for an empty
            // result, so one non-empty result ends scanning for this page.
            _isScanning = false;

            var result = e.SymbolScanResult;

            if (!result.Any())
            {
                _isScanning = true;
                return;
            }

            MainThread.BeginInvokeOnMainThread(() => {
                OnClose?.Invoke(result[0].Text);
            });
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The result is null when no photo is returned, and then nothing is scanned.
            var f = await MediaPicker.CapturePhotoAsync();
            if (f == null)
            {
                return;
            }

            var s = await f.OpenReadAsync();
            await App.SymbolScanner.ScanAsync(s);
        }
    }
}
