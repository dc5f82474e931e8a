/*
 * Builds the page, binds a new view model to it, and routes both exits, the toolbar close button
 * and the view model's close event, into one OnClose callback.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AggiungiCartaVirtualePage : ContentPage
    {

        private System.Action<bool> onClose;
        public System.Action<bool> OnClose { get {
            return onClose;
        } set {
            // Assigning the same delegate again returns early, so no redundant property-change
            // notification is raised.
            if (object.Equals(OnClose, value)) return;
            onClose = value;
            OnPropertyChanged();
        } }

        public AggiungiCartaVirtualePage()
        {
            InitializeComponent();

            var vm = new AggiungiCartaVirtualeViewModel(Navigation);
            vm.Bind(this);

            ToolbarItems.Add(new ToolbarItem
            {
                IconImageSource = "chiudi",
                Text = "Chiudi",
                Command = new Command(() => {
                    // Closing from the toolbar always reports false.
                    OnClose?.Invoke(false);
                }),
            });

           vm.OnClose += (result) =>
            {
                // The null-conditional call means a close with no subscriber does nothing.
                this.OnClose?.Invoke((bool)result);
            };
        }
    }
}
