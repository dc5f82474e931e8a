namespace IlRifiutologo {
    
    
    public partial class RecuperoPasswordPage : global::Xamarin.Forms.ContentPage {
        public RecuperoPasswordPage() {
            this.InitializeComponent();
            RecuperoPasswordViewModel context = new RecuperoPasswordViewModel(this.Navigation);
            context.Bind(this);
        }
    }
}
