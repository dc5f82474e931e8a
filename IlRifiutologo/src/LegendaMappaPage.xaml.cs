using System;
using System.Linq;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;

namespace IlRifiutologo
{
    /// <summary>
    /// Legend of the smart bin map: what each pin colour means.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegendaMappaPage : PopupPage
    {
        public LegendaMappaPage()
        {
            InitializeComponent();
        }

        private async void Exit_Clicked(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
