/*
 * Code-behind for a page built around one StazioneEcologica: a view model, given the page's
 * Navigation, binds to the page, list selections go to its command, and a toolbar item opens
 * ProfiloUtentePage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SceltaOrariPage : ContentPage
    {
        private SceltaOrariViewModel _viewModel;

        public SceltaOrariPage(StazioneEcologica cdrPrenotato)
        {
            InitializeComponent();

            _viewModel = new SceltaOrariViewModel(Navigation, cdrPrenotato);
            _viewModel.Bind(this);

            this.ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "profilo",
                Command = new Command(async () => { await Navigation.OpenPageSingleClickAsync(new ProfiloUtentePage(LoginKeys.PrenotazioneCDR)); })
            });
        }

        /// <summary>
        /// Clearing SelectedItem raises ItemSelected again with a null item, so SelectItemCommand
        /// also runs with null; the null-conditional call covers only a missing command.
        /// </summary>
        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // do something with e.SelectedItem
            _viewModel.SelectItemCommand?.Execute(e.SelectedItem);
            ((ListView)sender).SelectedItem = null; // de-select the row
        }
    }
}
