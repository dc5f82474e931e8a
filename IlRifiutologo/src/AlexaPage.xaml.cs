using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    /// <summary>
    /// Schermata assistenza alexa
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlexaPage : ContentPage
    {
        /// <summary>
        /// Inizializza la schermata assistenza alexa.
        /// </summary>
        public AlexaPage()
        {
            InitializeComponent();

            var viewModel = new AlexaViewModel(this.Navigation);
            // The XAML's compiled bindings (x:DataType) expect an AlexaViewModel as this page's
            // binding context.
            viewModel.Bind(this);
        }
    }
}
