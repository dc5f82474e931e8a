/*
 * Holds an opening-hours description plus one text per weekday, each defaulting to empty, and
 * pairs each day with a read-only colour worked out from that text. Each colour getter recomputes
 * on every read: a non-empty day string gives InactiveColor and an empty one gives ActiveColor.
 */
namespace IlRifiutologo
{
    public class GiorniApertura
    {

        public string DescrizioneApertura { get; set; }
        /// <summary>
        /// Defaulting to empty rather than null means an unset day picks ActiveColor; assigning
        /// null has the same effect, since IsNullOrEmpty treats both alike.
        /// </summary>
        public string Lunedi { get; set; } = string.Empty;
        public Xamarin.Forms.Color LunediColor {
            get {
                // Example: Lunedi = "8-12" picks InactiveColor, while Lunedi = "" picks
                // ActiveColor.
                return (!string.IsNullOrEmpty(Lunedi)) ? InactiveColor : ActiveColor;
            }
        }
        public string Martedi { get; set; } = string.Empty;

        public Xamarin.Forms.Color MartediColor
        {
            get
            {
                return (!string.IsNullOrEmpty(Martedi)) ? InactiveColor : ActiveColor;
            }
        }

        public string Mercoledi { get; set; } = string.Empty;
        public Xamarin.Forms.Color MercolediColor
        {
            get
            {
                return (!string.IsNullOrEmpty(Mercoledi)) ? InactiveColor : ActiveColor;
            }
        }
        public string Giovedi { get; set; } = string.Empty;
        public Xamarin.Forms.Color GiovediColor
        {
            get
            {
                return (!string.IsNullOrEmpty(Giovedi)) ? InactiveColor : ActiveColor;
            }
        }
        public string Venerdi { get; set; } = string.Empty;
        public Xamarin.Forms.Color VenerdiColor
        {
            get
            {
                return (!string.IsNullOrEmpty(Venerdi)) ? InactiveColor : ActiveColor;
            }
        }
        public string Sabato { get; set; } = string.Empty;
        public Xamarin.Forms.Color SabatoColor
        {
            get
            {
                return (!string.IsNullOrEmpty(Sabato)) ? InactiveColor : ActiveColor;
            }
        }
        public string Domenica { get; set; } = string.Empty;
        public Xamarin.Forms.Color DomenicaColor
        {
            get
            {
                return (!string.IsNullOrEmpty(Domenica)) ? InactiveColor : ActiveColor;
            }
        }

        #region DESIGN
        /// <summary>
        /// Both colours are readonly and fixed from hex strings when the instance is built.
        /// </summary>
        readonly Xamarin.Forms.Color ActiveColor = Xamarin.Forms.Color.FromHex("#889db1");
        readonly Xamarin.Forms.Color InactiveColor = Xamarin.Forms.Color.FromHex("#3b4d5e");
        #endregion
    }
}
