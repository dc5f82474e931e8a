/*
 * Display model for one row of waste accepted at an ecological station, where macro rows serve as
 * group headers with a darker background and a top gap.
 */
using IlRifiutologo.Net;
using Xamarin.Forms;


namespace IlRifiutologo
{
    public class RifiutiConferibiliStazioneEcologica
    {
        public string Nome { get; set; }
        public string Sconto { get; set; }
        public string Limite { get; set; }
        public string Keywords { get; set; }

        public bool IsMacro { get; set; }
        public bool IsFirstMacro { get; set; }

        /// <summary>
        /// Blank or whitespace-only text counts as no discount, and HasLimite below uses the same
        /// rule.
        /// </summary>
        public bool HasSconto
        {
            get { return !string.IsNullOrWhiteSpace(Sconto); }
        }

        public bool HasLimite
        {
            get { return !string.IsNullOrWhiteSpace(Limite); }
        }

        /// <summary>
        /// Macro header rows get the darker grey and ordinary rows the lighter one.
        /// </summary>
        public Xamarin.Forms.Color Colore
        {
            get
            {
                if (!IsMacro)
                    return Xamarin.Forms.Color.FromHex("#f1f3f4");
                else
                    return Xamarin.Forms.Color.FromHex("#CCCECF");
            }
        }

        public Thickness MarginTop
        {
            get
            {
                // Only macro rows after the first get a gap, so the list starts with no space
                // above it.
                if(!IsMacro || IsFirstMacro)
                {
                    return new Thickness(0);
                }
                else
                {
                    // Thickness takes left, top, right and bottom in that order, so this gives a
                    // 20-unit top margin only.
                    return new Thickness(0, 20, 0, 0);
                }
            }

        }
    }
}
