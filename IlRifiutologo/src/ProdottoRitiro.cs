/*
 * Describes one product in a pickup booking, with NumeroColli and Volume as doubles.
 */
namespace IlRifiutologo
{
    public class ProdottoRitiro
    {
        public int Id { get; set; }

        public string Descrizione { get; set; }

        public double NumeroColli { get; set; }

        public double Volume { get; set; }

        public bool IsRaee { get; set; }

        public bool ExceedsVolume { get; set; }

        public string CellIcon => this.IsRaee ? "img6655" : "img6651";
        /// <summary>
        /// ExceedsVolume is stored, not computed from Volume here. It only switches CellColor
        /// between two hex colours, just as IsRaee picks CellIcon.
        /// </summary>
        public string CellColor => this.ExceedsVolume ? "#fcf4e4" : "#fff";
    }
}
