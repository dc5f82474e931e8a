/*
 * Holds one alert for a detail page; setting Alert notifies both Alert and the derived HasLink,
 * and setting the same value again raises nothing.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class DettaglioAlertViewModel : ViewModelBase
    {
        private Alert alert;
        public Alert Alert
        {
            get { return alert; }
            set
            {
                if (object.Equals(alert, value)) return;
                alert = value;
                OnPropertyChanged(nameof(HasLink));
                OnPropertyChanged(nameof(Alert));
            }
        }

        /// <summary>
        /// Reads Alert.Link directly, so Alert must be set first.
        /// </summary>
        public bool HasLink => !string.IsNullOrWhiteSpace(Alert.Link);

        public DettaglioAlertViewModel(Alert alert, INavigation navigation) : base(navigation)
        {
            Alert = alert;
        }
    }
}
