/*
 * Day entry with a date, a day index and its conferimenti list, plus a computed label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace IlRifiutologo
{
    public class GiornataPap
    {
        public int IdGiorno { get; set; }

        /// <summary>
        /// IdGiorno is treated as 1-based, so IdGiorno 3 picks index 2 of the it-IT day names. The
        /// label then appends Data formatted as dd/MM.
        /// </summary>
        public string Descrizione => StringUtility.CapitalizeFirstLetter(DateUtility.GetLocalizedDayOfWeekValues(new CultureInfo("it-IT"))[IdGiorno - 1]) + " " + Data.ToString("dd/MM");

        public DateTime Data { get; set; }
        
        public IList<ConferimentiPap> Conferimenti { get; set; } = new List<ConferimentiPap>();
    }
}
