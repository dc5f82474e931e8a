/*
 * Address record from the lookup data, with a derived IndirizzoAlternativo that rewrites Italian
 * street spellings into a second form of the same address.
 */
using System;
using System.Text.RegularExpressions;

namespace IlRifiutologo
{
    public class Address
    {
        public int Id { get; set; }
        public string Indirizzo { get; set; }
        public string IndirizzoGoogle { get; set; }
        public string IndirizzoAlternativo => GetIndirizzoAlternativo(Indirizzo);

        /// <summary>
        /// The replacements run in order, and the order matters. Typographic apostrophes become
        /// ASCII first so the accent-plus-apostrophe rules can match, e.g. "Via Università’"
        /// becomes "Via Università'" and then "Via Universita". "S. ISAIA" is handled before the
        /// general "s." rule, which would otherwise give "san ISAIA". A value with neither, such as
        /// "Via S. Vitale", becomes "Via san Vitale".
        /// </summary>
        public static string GetIndirizzoAlternativo(string indirizzo)
        {
            if (string.IsNullOrEmpty(indirizzo))
            {
                return string.Empty;
            }

            indirizzo = Regex.Replace(indirizzo, "’", "'", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "S\\. ISAIA", "SANT'ISAIA", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "s\\.", "san", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "à'", "a", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "è'", "e", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "é'", "e", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "ì'", "i", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "ò'", "o", RegexOptions.IgnoreCase);
            indirizzo = Regex.Replace(indirizzo, "ù'", "u", RegexOptions.IgnoreCase);

            return indirizzo;
        }

        public override string ToString()
        {
            return $"{Indirizzo}, Id: {Id}";
        }
    }
}
