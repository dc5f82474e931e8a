/*
 * Page built from an update response: the constructor keeps only UrlStore, and the button handler
 * opens it through App.GoToUrl.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateRequiredPage : ContentPage
    {
        private string urlStore;

        public UpdateRequiredPage(UpdateAvailableResponse response)
        {
            InitializeComponent();

            // A null response throws NullReferenceException here, while a null UrlStore is simply
            // stored and later passed on.
            urlStore = response.UrlStore;
        }

        private async void Handle_Clicked(object sender, EventArgs e)
        {
            await App.GoToUrl(urlStore);
        }
    }
}
