/*
 * Backs a yes/no confirmation page: each command reports the choice by invoking OnClose with true
 * for confirm and false for cancel.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class AlexaConfirmationViewModel : ViewModelBase
    {
        public ICommand ConfirmCommand => GetCommand("ConfirmCommand");
        public ICommand CancelCommand => GetCommand("CancelCommand");

        public AlexaConfirmationViewModel(INavigation navigation) : base(navigation)
        {
            AddCommand("ConfirmCommand", new Command(Confirm));
            AddCommand("CancelCommand", new Command(Cancel));
        }

        void Confirm()
        {
            OnClose?.Invoke(true);
        }

        void Cancel() {
            OnClose?.Invoke(false);
        }
    }
}
