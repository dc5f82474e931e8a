/*
 * Loads the page's XAML layout, then gives a view model the page's Navigation and the supplied
 * products and binds that view model to the page.
 */
namespace IlRifiutologo {
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class RitiroRiepilogoOrdinePage : global::Xamarin.Forms.ContentPage {
        
        public RitiroRiepilogoOrdinePage(IEnumerable<BindableProdottoRitiro> prodotti)
        {
            InitializeComponent();
            RitiroRiepilogoOrdineVieModel VM = new RitiroRiepilogoOrdineVieModel(Navigation, prodotti);
            // The page keeps no field for the view model; only this local variable refers to it.
            VM.Bind(this);
            
        }
    }
}
