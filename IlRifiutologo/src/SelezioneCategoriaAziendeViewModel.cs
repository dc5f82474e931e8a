/*
 * Backs the modal category picker for business users. The constructor fills Categorie and
 * preselects any stored choice. OkCommand validates the selection, writes it to Settings, logs a
 * configuration event, and then fires OnClose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class SelezioneCategoriaAziendeViewModel : ViewModelBase
    {
        private ICommand _okCommand;
        private CategoriaAzienda selectedCategoria;

        public ICommand OkCommand => _okCommand ??
          (_okCommand = new Command(async () => await Save()));

        public CategoriaAzienda SelectedCategoria
        {
            get => selectedCategoria;
            set
            {
                // Uses reference comparison, so selecting another instance with the same data
                // still notifies.
                if (selectedCategoria == value)
                    return;

                selectedCategoria = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<CategoriaAzienda> Categorie {get;}= new ObservableRangeCollection<CategoriaAzienda>();


        public SelezioneCategoriaAziendeViewModel(INavigation navigation, IList<CategoriaAzienda> categories) : base(navigation)
        {
            Categorie.ReplaceRange(categories);

            // The stored category is applied after the list is filled, so the binding can find it.
            if (Settings.Current.CategoriaAziendaSelezionata != null)
                SelectedCategoria = Settings.Current.CategoriaAziendaSelezionata;
        }

        private async Task Save()
        {
            // Without a selection the user is alerted and the page stays open.
            if (SelectedCategoria == null)
            {
                await App.DisplayAlert("Selezionare una categoria", "", "OK");
                return;
            }

            try
            {
                Settings.CategoriaAziendaSelezionata = SelectedCategoria;
                App.Logger?.TrackEvent("configurazione", new Dictionary<string, string>
                {
                    {"selezione_categoria_azienda", SelectedCategoria.Descrizione}
                });

                // OnClose runs only after the save and the logging succeed; an exception leaves
                // the page open.
                OnClose?.Invoke(null);
            }
            catch (Exception e)
            {
                App.Logger?.Report(e, Settings.GetConfigData());
                await App.DisplayAlert("Si è verificato un errore imprevisto, controllare la connessione alla rete e riprovare", "Errore", "OK");
            }
        }
    }
}
