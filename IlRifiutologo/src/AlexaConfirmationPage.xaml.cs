/*
 * Confirmation page that builds its view model, binds to it, and passes the view model's close
 * result on, as a bool, to the callback in OnClose.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class AlexaConfirmationPage : ContentPage
    {
        private Action<bool> onClose;
        public Action<bool> OnClose
        {
            get { return onClose; }
            set
            {
                // Assigning the same delegate again raises no property-changed notification.
                if (Equals(OnClose, value)) return;
                onClose = value;
                OnPropertyChanged();
            }
        }
        
        public AlexaConfirmationPage()
        {
            InitializeComponent();
            var viewModel = new AlexaConfirmationViewModel(Navigation);
            viewModel.Bind(this);
            // OnClose is read only at close time, so a callback assigned after construction still
            // gets the result.
            viewModel.OnClose += code => OnClose?.Invoke((bool)code);
        }
    }
}
