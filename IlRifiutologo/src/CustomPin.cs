/*
 * Extends the Xamarin.Forms map Pin with a note, an attached map element and selection events. The
 * Note and MapElement setters return early when the value is unchanged, so no PropertyChanged
 * fires. The selection events fire only when other code calls the two Raise methods.
 */
using Xamarin.Forms.Maps;
using System;

namespace IlRifiutologo
{
    public class CustomPin : Pin
    {
        private string _note;

        private IMapElement _mapElement;

        public event EventHandler OnSelectedPin;

        public event EventHandler OnUnselectedPin;

        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                // Ordinal comparison is case-sensitive, so changing only the letter case still
                // notifies.
                if (string.Equals(_note, value, StringComparison.Ordinal))
                    return;

                _note = value;
                OnPropertyChanged("Note");
            }
        }

        public IMapElement MapElement
        {
            get
            {
                return _mapElement;
            }
            set
            {
                if (object.Equals(_mapElement, value))
                    return;

                _mapElement = value;
                OnPropertyChanged();
            }
        }

        public void RaiseSelectedPinEvent()
        {
            OnSelectedPin?.Invoke(this, new EventArgs());
        }

        public void RaiseUnselectedEvent()
        {
            OnUnselectedPin?.Invoke(this, new EventArgs());
        }
    }
}
