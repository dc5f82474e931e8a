/*
 * Bindable item pairing a service with its child services for a list entry that can be expanded.
 * Toggling IsChildrenVisible swaps the two colour strings and switches the icon name to its
 * "_selected" form, raising change notifications for those derived properties so bound views
 * refresh. Each setter returns early on an equal value, which avoids redundant notifications.
 */
using Xamarin.Forms;
using System; 
using System.Collections.Generic; 

namespace IlRifiutologo.Net
{ 
    /// <summary> 
    /// Questo classe serve per la visualizzazione dei tipi di rifiuti presenti nella sezione AvailableTipologici 
    /// </summary> 
    public class AvailableServices : BindableObject
    { 
        private ServiziSapLookups _servizio;
        public ServiziSapLookups Servizio
        {
            get => _servizio; 
            set
            {
                if (Equals(_servizio, value)) 
                    return; 
                _servizio = value; 
                // IconElement is derived from Servizio, so it must be notified as well.
                OnPropertyChanged(nameof(IconElement)); 
                OnPropertyChanged(nameof(Servizio)); 
            }
        } 
        private IList<ServiziSapLookups> _serviziFigli = new List<ServiziSapLookups>();
        public IList<ServiziSapLookups> ServiziFigli
        {
            get => _serviziFigli; 
            set
            {
                if (Equals(ServiziFigli, value)) 
                    return; 
                _serviziFigli = value; 
                OnPropertyChanged(nameof(ServiziFigli)); 
            }
        } 
        private Boolean _isChildrenVisible;
        public bool IsChildrenVisible
        {
            get => _isChildrenVisible; 
            set
            {
                if (_isChildrenVisible == value) 
                    return; 
                _isChildrenVisible = value; 
                OnPropertyChanged(nameof(ColorElement));
                OnPropertyChanged(nameof(ColorLabel));
                OnPropertyChanged(nameof(IconElement)); 
                OnPropertyChanged(nameof(IsChildrenVisible)); 
            }
        }
        /// <summary>
        /// The two colours trade places between states, so the label always uses the colour the
        /// element does not.
        /// </summary>
        public string ColorElement => IsChildrenVisible ? "#67A720" : "#F1F3F4"; 
        public string ColorLabel => IsChildrenVisible ? "#F1F3F4" : "#67A720"; 
        public string IconElement { 
            get
            {
                // Needs Servizio to be set; an icon "x" becomes "x_selected" while the children
                // are visible.
                if(IsChildrenVisible)
                    return Servizio.Icona + "_selected";
                else
                    return Servizio.Icona; 
            } 
        } 
        public AvailableServices(ServiziSapLookups servizio, IList<ServiziSapLookups> serviziFigli) 
        { 
            Servizio = servizio; 
            ServiziFigli = serviziFigli; 
        } 
    }

}
