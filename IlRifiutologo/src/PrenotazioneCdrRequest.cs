/*
 * Internal booking payload: start time, end time and date as strings, the IdCdr, and IdProdotti,
 * which starts empty.
 */
namespace IlRifiutologo
{
    using System.Collections.Generic;

    internal class PrenotazioneCdrRequest
    {
        public string OraInizio { get; set; }

        public string OraFine { get; set; }

        public string Data { get; set; }

        public int IdCdr { get; set; }

        public List<int> IdProdotti { get; set; } = new List<int>();
    }
}
