/*
 * Bindable wrapper around one value of any type. The setter skips values that Equals reports as
 * equal and otherwise raises PropertyChanged for Value.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class GenericBinderObject<T> : BindableObject
    {
        public T Value
        {
            get => _value;
            set
            {
                if (Equals(_value, value))
                {
                    return;
                }

                _value = value;
                OnPropertyChanged();
            }
        }

        private T _value;
    }
}
