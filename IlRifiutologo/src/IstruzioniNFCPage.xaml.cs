/*
 * Xamarin.Forms page with compiled XAML that hides its navigation bar when shown.
 */
using Plugin.NFC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IstruzioniNfcPage : ContentPage
    {
        readonly VirtualCard _virtualCard;
        bool _isScanning;

        static readonly object _lockObject = new object();

        protected override void OnAppearing ()
        {
            base.OnAppearing ();
            // Applied on every appearance rather than once, so the bar is hidden each time the
            // page shows.
            NavigationPage.SetHasNavigationBar (this, false);
        }
    }
}
