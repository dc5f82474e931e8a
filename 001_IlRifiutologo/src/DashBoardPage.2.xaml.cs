using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class DashboardPage : ContentPage
    {
        public DashboardPage()
        {
            InitializeComponent();

            // Hidden because row 0 of the layout acts as its own header.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
