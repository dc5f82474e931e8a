/*
 * Code-behind for the calendar page: the constructor creates a CalendarioViewModel from the page's
 * Navigation and binds it, and the switch and hour-picker handlers pass notification changes to
 * it. Each appearance logs the page, loads data and then briefly toggles IsBusy.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarioPage : ContentPage
    {

        public CalendarioPage()
        {
            InitializeComponent();

            _viewModel = new CalendarioViewModel(Navigation);
            _viewModel.Bind(this);

            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            App.Logger?.TrackPage("calendario");

            await _viewModel.LoadData();

            // After a 500 ms wait, IsBusy stays true for another 500 ms before it is cleared.
            await Task.Delay(TimeSpan.FromMilliseconds(500));
            _viewModel.IsBusy = true;
            await Task.Delay(TimeSpan.FromMilliseconds(500));
            _viewModel.IsBusy = false;
        }

        async void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            // This subscribes only when the switch differs from the stored setting, so a toggle
            // that already matches it does nothing.
            if (Settings.Current.PushNotificationsActive != e.Value)
            {
                await _viewModel.SetSubscription(e.Value);
            }
        }

        void OreLabel_Tapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                OrePicker.Focus();
            });
        }

        async void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and indexing Items with it would
            // throw.
            if (OrePicker.SelectedIndex < 0)
                return;

            PickerLabel.Text = OrePicker.Items[OrePicker.SelectedIndex];

            // When the switch is already on, this resubscribes directly; otherwise turning the
            // switch on raises Toggled, and Handle_Toggled subscribes.
            if (SwitchNotification.IsToggled)
            {
                await _viewModel.SetSubscription(true);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SwitchNotification.IsToggled = true;
                });
            }
        }

        CalendarioViewModel _viewModel;
    }
}
