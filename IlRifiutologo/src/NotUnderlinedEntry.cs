/*
 * An Entry subtype adding a ReadOnly flag that raises PropertyChanged only when its value changes.
 */
using Xamarin.Forms;
namespace IlRifiutologo
{
    public class NotUnderlinedEntry : Entry
    {
        private bool _readOnly;

        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {

                // Assigning the current value again returns before listeners are notified.
                if (_readOnly == value)
                    return;
                _readOnly = value;
                OnPropertyChanged("ReadOnly");
            }
        }

        public NotUnderlinedEntry()
        {
        }
    }
}
