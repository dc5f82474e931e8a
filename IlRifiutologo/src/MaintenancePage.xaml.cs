/*
 * Shows the maintenance screen laid out in its XAML; construction only runs InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaintenancePage : ContentPage
    {
        public MaintenancePage(UpdateAvailableResponse response)
        {
            InitializeComponent();
        }
    }
}
