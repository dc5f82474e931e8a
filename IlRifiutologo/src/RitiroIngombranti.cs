/*
 * Record of InformazioniRitiro text plus landline, mobile, email and link contacts.
 */
namespace IlRifiutologo
{
    public class RitiroIngombranti
    {
        public string InformazioniRitiro { get; set; }

        public string NumeroTelefonoFisso { get; set; }

        public string NumeroTelefonoCellulare { get; set; }

        public string Email { get; set; }

        public string Link { get; set; }
    }
}
