/*
 * Builds the password-change page from compiled XAML and attaches a view model that gets the
 * page's navigation stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CambioPasswordPage : ContentPage
    {
        public CambioPasswordPage()
        {
            InitializeComponent();
            // InitializeComponent runs first, so the XAML-declared elements exist before the view
            // model is bound to the page.
            var vm = new CambioPasswordViewModel(this.Navigation);
            vm.Bind(this);
            
        }
    }
}
