/*
 * Shows a user profile whose state comes from a view model bound in the constructor, adds a logout
 * toolbar button, and handles a checkbox: when it is ticked before the privacy policy is read, the
 * view model's privacy command runs.
 */
using System;
using Syncfusion.Licensing;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{ 
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfiloUtentePage : ContentPage
	{
        private string _tipoProfilo;

        private ProfiloUtenteViewModel _viewModel;
		public ProfiloUtentePage(string tipoProfilo)
		{
            // Set before InitializeComponent and the binding, so checkbox state changes raised
            // while the page loads are ignored by SfCheckBox_StateChanged.
            _firstLoad = true;
            InitializeComponent ();

            _tipoProfilo = tipoProfilo;

            _viewModel = new ProfiloUtenteViewModel(this.Navigation, _tipoProfilo);
            _viewModel.Bind(this);

            ToolbarItems.Add(new ToolbarItem
            {
                Text="LOGOUT",
                Command = new Command(async ()=>
                {
                    await _viewModel.Logout();
                })


            });

            _firstLoad = false;
        }
        bool _firstLoad;

        private void SfCheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (_firstLoad)
            {
                return;
            }
            if (!_viewModel.HasReadPrivacyPolicy)
            {
                if (e.IsChecked.Value)
                {
                    _viewModel.GoToPrivacyCommand.Execute(null);
                }
            }
        }
    }
}
