/*
 * Sets up the page: loads its compiled XAML, binds a view model built with the page's navigation,
 * and adds a toolbar icon whose command opens a new profile page.
 */
using System;
using Syncfusion.XForms.ComboBox;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenotazioneRitiroPage : ContentPage
    {
        public PrenotazioneRitiroPage()
        {
            InitializeComponent();

            // The view model receives this page's Navigation object.
            var vm = new PrenotazioneRitiroViewModel(this.Navigation);
            vm.Bind(this);

            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () => await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.RitiroIngombranti)))
            });
        }
    }
}
