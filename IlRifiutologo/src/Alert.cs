/*
 * Bindable notification item whose setters raise change notifications only when the value differs.
 * Status, Segnalazione and IsRead also notify the derived AlertImage, and IsRead also notifies
 * both colors, so bound views refresh icon and styling when read state or report status changes.
 * GetImage picks a base icon name from Segnalazione and Status and adds a suffix when read.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class Alert : BindableObject
    {
        private string _id;
        private string _title;
        private string _subtitle;
        private string _text;
        private System.DateTime _dateSent;
        private int? _status;
        private string _link;
        private bool _segnalazione;
        private bool _isRead;

        public string Id
        {
            get => _id;
            set
            {
                // The comparison is ordinal, so a change in letter case counts as a new value and
                // raises PropertyChanged.
                if (string.Equals(_id, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _id = value;
                OnPropertyChanged();
            }
        }
        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _title = value;
                OnPropertyChanged();
            }
        }
        public string Subtitle
        {
            get => _subtitle;
            set
            {
                if (string.Equals(_subtitle, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _subtitle = value;
                OnPropertyChanged();
            }
        }
        public string Text
        {
            get => _text;
            set
            {
                if (string.Equals(_text, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _text = value;
                OnPropertyChanged();
            }
        }
        public System.DateTime DateSent
        {
            get => _dateSent;
            set
            {
                if (System.DateTime.Equals(_dateSent, value))
                {
                    return;
                }
                _dateSent = value;
                OnPropertyChanged();
            }
        }
        public int? Status
        {
            get => _status;
            set
            {
                // Compares through the Status getter, which returns _status, so assigning null
                // over null or 2 over 2 raises nothing.
                if (System.Nullable.Equals(Status, value))
                {
                    return;
                }
                _status = value;
                // AlertImage is computed from Status, so its binding has to be told to re-read;
                // Segnalazione and IsRead follow the same pattern.
                OnPropertyChanged(nameof(AlertImage));
                OnPropertyChanged();
            }
        }
        public string Link
        {
            get => _link;
            set
            {
                if (string.Equals(_link, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _link = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// BoolConverter decides how the JSON value is mapped onto this flag.
        /// </summary>
        [JsonConverter(typeof(BoolConverter))]
        public bool Segnalazione
        {
            get => _segnalazione;
            set
            {
                if (_segnalazione == value)
                {
                    return;
                }
                _segnalazione = value;
                OnPropertyChanged(nameof(AlertImage));
                OnPropertyChanged();
            }
        }
        public bool IsRead
        {
            get => _isRead;
            set
            {
                if (_isRead == value)
                {
                    return;
                }
                _isRead = value;
                // Read state drives the border color, background color and image suffix, so all
                // three derived properties are notified.
                OnPropertyChanged(nameof(AlertBorderColor));
                OnPropertyChanged(nameof(AlertBackgroundColor));
                OnPropertyChanged(nameof(AlertImage));
                OnPropertyChanged();
            }
        }
        public Color AlertBorderColor => IsRead ? Color.White : Color.FromHex("#67a720");
        public Color AlertBackgroundColor => IsRead ? Color.FromHex("#F1F3F4") : Color.FromHex("#FFFFFF");
        /// <summary>
        /// Each read builds a new ImageSource from the name GetImage returns at that moment.
        /// </summary>
        public ImageSource AlertImage => ImageSource.FromFile(GetImage());
        public ImageSource ArrowImage => ImageSource.FromFile("arrow_grey");

        /// <summary>
        /// A read report with Status 2 gives "segnalazione_presa_letta", and an unread plain
        /// notification gives "notifica". A report whose Status is null or outside 1–3 keeps an
        /// empty base, giving "" or, when read, "_letta".
        /// </summary>
        private string GetImage()
        {
            var imageName = string.Empty;
            if (Segnalazione)
            {
                switch (Status)
                {
                    case 1:
                        imageName = "segnalazione_inviata";
                        break;
                    case 2:
                        imageName = "segnalazione_presa";
                        break;
                    case 3:
                        imageName = "segnalazione_evasa";
                        break;
                }
            }
            else
            {
                imageName = "notifica";
            }

            imageName += IsRead ? "_letta" : "";

            return imageName;
        }
    }
}
