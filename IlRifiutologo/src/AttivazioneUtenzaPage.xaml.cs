/*
 * Builds a Xamarin.Forms page from its compiled XAML and binds a view model that shares the page's
 * navigation. After the view model raises OnLogged, the page shows an exit toolbar button.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttivazioneUtenzaPage : ContentPage
    {
        public AttivazioneUtenzaPage()
        {
            InitializeComponent();

            var viewModel = new AttivazioneUtenzaViewModel(this.Navigation);
            viewModel.Bind(this);
            viewModel.OnLogged += delegate
            {
                // The count check stops repeated OnLogged events from adding a second button.
                // Tapping the button clears the toolbar, so a later login can add it again.
                if (this.ToolbarItems.Count == 0)
                {
                    this.ToolbarItems.Add(new ToolbarItem { Text = "ESCI", Command = new Command(() => { viewModel.GoToLogin(); this.ToolbarItems.Clear(); }) });
                }
            };
        }
    }
}
