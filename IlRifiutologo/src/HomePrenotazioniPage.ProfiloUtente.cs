/*
 * Adds a handler to this page that opens a new ProfiloUtentePage, built with
 * LoginKeys.RitiroIngombranti, through Navigation.OpenPageSingleClickAsync.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;
using MvvmHelpers;

namespace IlRifiutologo
{
    public partial class HomePrenotazioniPage : ContentPage
    {

       
        async void ApriProfiloUtente()
        {
            await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti));
        }

    }
}
