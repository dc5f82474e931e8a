/*
 * Creates a view model from the page's navigation and the category list, binds it to the page, and
 * forwards the view model's close event to OnClose.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class SelezioneCategoriaAziendePage : ContentPage
    {
        readonly SelezioneCategoriaAziendeViewModel _viewModel;

        public Action OnClose { get; set; }

        public SelezioneCategoriaAziendePage (IList<CategoriaAzienda> categories)
        {
            InitializeComponent ();
            _viewModel = new SelezioneCategoriaAziendeViewModel (this.Navigation,categories);
            _viewModel.Bind (this);
            // The event's argument is ignored, and nothing runs if the caller never sets OnClose.
            _viewModel.OnClose += (_) =>
            {
                OnClose?.Invoke ();
            };

        }
    }
}
