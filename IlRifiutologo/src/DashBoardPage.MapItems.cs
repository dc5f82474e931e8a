/*
 * Holds bindable view-model objects for the dashboard map: one describes the currently selected
 * pin and the other a map filter toggle. Each setter stores a value only when it differs from the
 * current one and then raises change notifications, so bound views refresh only on real changes.
 * Derived flags such as HasNotes, HasPhoneNumber, Image and TextColor have no backing field.
 * Instead, the setters of the properties they derive from raise notifications for them just before
 * raising their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akavache;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.CustomControls;
namespace IlRifiutologo
{
    public partial class DashboardPage : ContentPage
    {
    } // class

    /// <summary>
    /// Data shown for the selected map pin. String setters compare ordinally, so values that differ
    /// only in case still count as changes.
    /// </summary>
    public class SelectedPinItem : BindableObject
    {
        private string _title;
        private string _address;
        private string _color;
        private List<GenericPittogrammaBinderObject> _pittogrammas = new List<GenericPittogrammaBinderObject>();
        private string _notes;
        private string _phoneNumber;
        private System.Windows.Input.ICommand _tapCommand;
        private string _icon;
        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal)) { return; }
                _title = value;
                OnPropertyChanged();
            }
        }
        public string Address
        {
            get => _address;
            set
            {
                if (string.Equals(_address, value, StringComparison.Ordinal)) { return; }
                _address = value;
                OnPropertyChanged();
            }
        }
        public string Color
        {
            get => _color;
            set
            {
                if (string.Equals(_color, value, StringComparison.Ordinal)) { return; }
                _color = value;
                OnPropertyChanged();
            }
        }
        public List<GenericPittogrammaBinderObject> Pittogrammas
        {
            get => _pittogrammas;
            set
            {
                // For a List, Equals compares references, so adding items to the existing list
                // raises no notification; assign a new list to refresh bindings. The value is
                // expected to be non-null because HasPittogrammas calls Any on it.
                if (!Equals(Pittogrammas, value))
                {
                    _pittogrammas = value;
                    // HasPittogrammas is notified before Pittogrammas itself, since it is computed
                    // from this list.
                    OnPropertyChanged(nameof(HasPittogrammas));
                    OnPropertyChanged();
                }
            }
        }
        public string Notes
        {
            get => _notes;
            set
            {
                if (string.Equals(_notes, value, StringComparison.Ordinal)) { return; }
                _notes = value;
                // HasNotes depends on Notes, so it is refreshed whenever Notes changes.
                OnPropertyChanged(nameof(HasNotes));
                OnPropertyChanged();
            }
        }
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (string.Equals(_phoneNumber, value, StringComparison.Ordinal)) { return; }
                _phoneNumber = value;
                OnPropertyChanged(nameof(HasPhoneNumber));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Requires the whole number to parse as a long. For example, "0612345678" and
        /// "+390612345678" give true, but "06 1234 5678" or "06-1234" give false, as does a digit
        /// string too long to fit in a long.
        /// </summary>
        public bool HasPhoneNumber
        {
            get
            {
                return !string.IsNullOrEmpty(PhoneNumber) && long.TryParse(PhoneNumber, out _);
            }
        }
        public bool HasDetail
        {
            // True once a TapCommand is assigned; the TapCommand setter raises the notification
            // for this flag.
            get => TapCommand != null;
        }
        public bool HasPittogrammas
        {
            get => Pittogrammas.Any();
        }
        public bool HasNotes
        {
            get => !string.IsNullOrEmpty(Notes);
        }
        /// <summary>
        /// Assigning null clears HasDetail; the setter notifies HasDetail before TapCommand.
        /// </summary>
        public System.Windows.Input.ICommand TapCommand
        {
            get => _tapCommand;
            set
            {
                if (Equals(_tapCommand, value)) { return; }
                _tapCommand = value;
                OnPropertyChanged(nameof(HasDetail));
                OnPropertyChanged();
            }
        }
        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (string.Equals(_icon, value, StringComparison.Ordinal)) { return; }
                _icon = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// A filter toggle for the map. It starts enabled, and both its text colour and its image
    /// switch with IsEnabled.
    /// </summary>
    public class FilterElement : BindableObject
    {
        private string _text;
        private ImageSource _icon;
        private ImageSource _disabledIcon;
        private bool _isEnabled = true;
        private ElementMapType _elementType;
        private System.Windows.Input.ICommand _tapCommand;
        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal)) { return; }
                _text = value;
                OnPropertyChanged();
            }
        }
        public Color TextColor
        {
            // When enabled, the text is white; when disabled, it uses a fixed hex colour.
            get => IsEnabled ? Color.White : Color.FromHex("#d0d7dd");
        }
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value) { return; }
                _isEnabled = value;
                // TextColor and Image are computed from IsEnabled, so both must be notified here
                // or bound views would keep the old look.
                OnPropertyChanged(nameof(TextColor));
                OnPropertyChanged(nameof(Image));
                OnPropertyChanged();
            }
        }
        public ImageSource Image
        {
            // If DisabledImage was never set, a disabled filter shows no image.
            get => IsEnabled ? EnabledImage : DisabledImage;
        }
        public ImageSource EnabledImage
        {
            get { return _icon; }
            set
            {
                if (Equals(_icon, value)) { return; }
                _icon = value;
                // Image is notified even while the filter is disabled, when this change doesn't
                // alter what is shown; bound views simply re-read the same value.
                OnPropertyChanged(nameof(Image));
                OnPropertyChanged();
            }
        }

        public ImageSource DisabledImage
        {
            get { return _disabledIcon; }
            set
            {
                if (Equals(_disabledIcon, value)) { return; }
                _disabledIcon = value;
                // Image is notified even while the filter is enabled, for the same reason as in
                // EnabledImage.
                OnPropertyChanged(nameof(Image));
                OnPropertyChanged();
            }
        }
        public ElementMapType Type
        {
            get => _elementType;
            set
            {
                if (_elementType == value) { return; }
                _elementType = value;
                OnPropertyChanged();
            }
        }
        public System.Windows.Input.ICommand TapCommand
        {
            get => _tapCommand;
            set
            {
                if (Equals(_tapCommand, value)) { return; }
                _tapCommand = value;
                OnPropertyChanged();
            }
        }
    }
}
