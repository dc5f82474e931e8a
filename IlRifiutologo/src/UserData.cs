/*
 * Gathers per-user data around a ComuneUtente: boolean flags, lists of products, stations,
 * collection and distribution points and Onlus entries, plus menu and banner content. The Json.NET
 * attributes route each flag through BoolConverter on reading and writing. Most list properties
 * start empty, so a JSON document that omits an array leaves an empty list rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class UserData
    {
        /// <summary>
        /// Comune has no initializer and stays null when the JSON lacks it. The same holds for
        /// InformativaTQRIF.
        /// </summary>
        public ComuneUtente Comune { get; set; }
        public List<Prodotto> Prodotti { get; set; } = new List<Prodotto>();
        public string NotePap { get; set; }
        public string SegnalazioneServiziNonCompresi { get; set; }
        public List<MaterialeIllustrativo> MaterialiIllustrativi { get; set; } = new List<MaterialeIllustrativo>();
        public List<AllegatoPap> AllegatiPap { get; set; } = new List<AllegatoPap>();
        /// <summary>
        /// Every bool flag in this class carries BoolConverter. A new flag added without the
        /// attribute would fall back to Json.NET's default bool handling.
        /// </summary>
        [JsonConverter(typeof(BoolConverter))]
        public bool HasPap { get; set; }
        [JsonConverter(typeof(BoolConverter))]
        public bool IsTcp { get; set; }
        public int StatoRitiro { get; set; }
        public List<IsolaInterrata> IsoleInterrate { get; set; } = new List<IsolaInterrata>();
        public List<StazioneEcologica> StazioniEcologiche { get; set; } = new List<StazioneEcologica>();
        public List<PuntoDiRaccoltaItinerante> PuntiDiRaccolta { get; set; } = new List<PuntoDiRaccoltaItinerante>();
        public List<PuntoDiDistribuzione> PuntiDiDistribuzione { get; set; } = new List<PuntoDiDistribuzione>();
        public List<Onlus> Onlus { get; set; } = new List<Onlus>();
        [JsonConverter(typeof(BoolConverter))]
        public bool HasCambiaFinale { get; set; }
        public List<PuntoDiRaccoltaFisso> PuntiDiRaccoltaFissi { get; set; } = new List<PuntoDiRaccoltaFisso>();
        /// <summary>
        /// Several lists share the PuntoDiRaccoltaFisso type, so the list an item sits in, not its
        /// type, tells the kinds apart.
        /// </summary>
        public List<PuntoDiRaccoltaFisso> PuntiDiRaccoltaFissiFarmaci { get; set; } = new List<PuntoDiRaccoltaFisso>();
        public List<PuntoDiRaccoltaFisso> PuntiDiRaccoltaFissiOliAlimentari { get; set; } = new List<PuntoDiRaccoltaFisso>();
        public List<PuntoDiRaccoltaFisso> PuntiDiRaccoltaFissiAbitiUsati { get; set; } = new List<PuntoDiRaccoltaFisso>();
        [JsonConverter(typeof(BoolConverter))]
        public bool HasCartaSmeraldo { get; set; }
        [JsonConverter(typeof(BoolConverter))]
        public bool HasBiomasse { get; set; }
        public List<PuntoDiRaccoltaFisso> PuntiDiRaccoltaFissiRaee { get; set; } = new List<PuntoDiRaccoltaFisso>();
        public List<PuntoDiRaccoltaFisso> CasetteSmartyNonResidenti { get; set; } = new List<PuntoDiRaccoltaFisso>();
        public List<Onlus> BoxRiusoCambiaFinale { get; set; } = new List<Onlus>();
        /// <summary>
        /// Menu, Banner and BannerList are public fields with no initializer. They stay null unless
        /// the JSON supplies them, since Json.NET fills public fields as well as properties.
        /// </summary>
        public Menu Menu;
        public Banner Banner;
        public List<Banner> BannerList;
        public List<StazioneEcologica> StazioniEcologichePrenotabili { get; set; } = new List<StazioneEcologica>();
        [JsonConverter(typeof(BoolConverter))]
        public bool HasSpazzinoQuartiere { get; set; }
        public InformativaTQRIF InformativaTQRIF { get; set; }
        [JsonConverter(typeof(BoolConverter))]
        public bool HasCassonettiSmartyCompatibiliIOS { get; set; }
        public string TestoPopupInformativoCassonettiSmartyCompatibiliIOS { get; set; }
    }
    public class Menu
    {
        /// <summary>
        /// The menu is two levels deep: sections, each holding its links. Each link carries a
        /// general Url plus separate store Urls for Android and iOS.
        /// </summary>
        public List<Sezione> Sezioni { get; set; } = new List<Sezione>();
    }
    public class Sezione
    {
        public string Descrizione { get; set; }
        public List<LinkMenu> LinkMenu { get; set; } = new List<LinkMenu>();
    }
    public class LinkMenu
    {
        public string Descrizione { get; set; }
        public string Url { get; set; }
        public string UrlStoreAndroid { get; set; }
        public string UrlStoreIos { get; set; }
        public string Image { get; set; }
    }
    public class Banner
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public string Url { get; set; }		
		public string Image { get; set; }
    }
}
