/*
 * Bindable model that pairs a day label with its list of time slots. Each setter ignores a value
 * equal to the current one; otherwise it stores the value and raises PropertyChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class AgendaCdr : BindableObject
    {
        private string _giorno;

        public string Giorno
        {
            get => _giorno;
            set
            {
                if (string.Equals(_giorno, value, StringComparison.Ordinal))
                {
                    return;
                }

                _giorno = value;
                OnPropertyChanged();
            }
        }

        private IList<FasciaOraria> _fasciaOraria = new List<FasciaOraria>();
        public IList<FasciaOraria> FasciaOraria
        {
            get => _fasciaOraria;
            set
            {
                // The static Equals defers to the list's own Equals, which for List<T> is
                // reference identity. A new list holding identical slots therefore still notifies.
                if (Equals(FasciaOraria, value))
                {
                    return;
                }

                _fasciaOraria = value;
                OnPropertyChanged();
            }
        }
    }
}
