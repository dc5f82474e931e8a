/*
 * Holds a user's biomass-pickup data for binding: identity and contact fields, pickup zone, day
 * and address lines, the list of requests, whether a new request may be sent, and the request
 * type. String setters compare ordinally, so only an exact change raises PropertyChanged. Setters
 * that feed a computed property (ColoreInfoRitiro, GiornoRitiroEspScrittoBene,
 * CanNotSendNewRequest) notify it as well, so bound views stay in step.
 */
namespace IlRifiutologo
{
    using System;
    using System.Collections.Generic;
    using MvvmHelpers;

    public class BiomasseResponse : ObservableObject
    {
        #region Fields

        private string idUtente;

        private string telefono;

        private string codiceFiscale;

        private string zonaRitiro;

        private string giornoRitiro;

        private string giornoRitiroEsp;

        private string indirizzoRitiro;

        private string indirizzoRitiro1;

        private string indirizzoRitiro2;

        /// <summary>
        /// Starts as an empty list, so bindings and loops see no requests rather than null until a
        /// list is assigned.
        /// </summary>
        private IList<BioMasseRichiesta> richieste = new List<BioMasseRichiesta>();

        private bool canSendNewRequest;

        private TipologiaRichiestaBiomasse tipologiaRichiesta;

        #endregion

        #region Properties

        public string IdUtente
        {
            get => this.idUtente;
            set
            {
                // Ordinal comparison: a difference only in letter case counts as a change. Null
                // and empty are also different, so switching from null to "" raises an event.
                if (string.Equals(this.idUtente, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.idUtente = value;
                this.OnPropertyChanged(nameof(this.IdUtente));
            }
        }

        public string Telefono
        {
            get => this.telefono;
            set
            {
                if (string.Equals(this.telefono, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.telefono = value;
                this.OnPropertyChanged(nameof(this.Telefono));
            }
        }

        public string CodiceFiscale
        {
            get => this.codiceFiscale;
            set
            {
                if (string.Equals(this.codiceFiscale, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.codiceFiscale = value;
                this.OnPropertyChanged(nameof(this.CodiceFiscale));
            }
        }

        public string ZonaRitiro
        {
            get => this.zonaRitiro;
            set
            {
                if (string.Equals(this.zonaRitiro, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.zonaRitiro = value;
                // ColoreInfoRitiro depends only on ZonaRitiro, so it is refreshed here first.
                this.OnPropertyChanged(nameof(this.ColoreInfoRitiro));
                this.OnPropertyChanged(nameof(this.ZonaRitiro));
            }
        }

        public string GiornoRitiro
        {
            get => this.giornoRitiro;
            set
            {
                if (string.Equals(this.giornoRitiro, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.giornoRitiro = value;
                this.OnPropertyChanged(nameof(this.GiornoRitiro));
            }
        }

        public string GiornoRitiroEsp
        {
            get => this.giornoRitiroEsp;
            set
            {
                if (string.Equals(this.giornoRitiroEsp, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.giornoRitiroEsp = value;
                // The cleaned-up copy is computed from this field, so it has to be notified too.
                this.OnPropertyChanged(nameof(this.GiornoRitiroEspScrittoBene));
                this.OnPropertyChanged(nameof(this.GiornoRitiroEsp));
            }
        }

        /// <summary>
        /// Removes a space after "(" and before ")": "A ( b )" becomes "A (b)". Replace makes a
        /// single pass, so "(  b" with two spaces becomes "( b". Null or empty input gives an empty
        /// string.
        /// </summary>
        public string GiornoRitiroEspScrittoBene => !string.IsNullOrEmpty(this.GiornoRitiroEsp) ? this.GiornoRitiroEsp.Replace("( ", "(").Replace(" )", ")") : string.Empty;

        public string IndirizzoRitiro
        {
            get => this.indirizzoRitiro;
            set
            {
                if (string.Equals(this.indirizzoRitiro, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.indirizzoRitiro = value;
                this.OnPropertyChanged(nameof(this.IndirizzoRitiro));
            }
        }

        public string IndirizzoRitiro1
        {
            get => this.indirizzoRitiro1;
            set
            {
                if (string.Equals(this.indirizzoRitiro1, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.indirizzoRitiro1 = value;
                this.OnPropertyChanged(nameof(this.IndirizzoRitiro1));
            }
        }

        public string IndirizzoRitiro2
        {
            get => this.indirizzoRitiro2;
            set
            {
                if (string.Equals(this.indirizzoRitiro2, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.indirizzoRitiro2 = value;
                this.OnPropertyChanged(nameof(this.IndirizzoRitiro2));
            }
        }

        public bool CanSendNewRequest
        {
            get => this.canSendNewRequest;
            set
            {
                if (this.canSendNewRequest == value)
                {
                    return;
                }

                this.canSendNewRequest = value;
                // The negated flag is a separate property for bindings that need it, so both are
                // raised together.
                this.OnPropertyChanged(nameof(this.CanNotSendNewRequest));
                this.OnPropertyChanged(nameof(this.CanSendNewRequest));
            }
        }

        public bool CanNotSendNewRequest => !this.CanSendNewRequest;

        public TipologiaRichiestaBiomasse TipologiaRichiesta
        {
            get => this.tipologiaRichiesta;
            set
            {
                if (this.tipologiaRichiesta == value)
                {
                    return;
                }

                this.tipologiaRichiesta = value;
                this.OnPropertyChanged(nameof(this.TipologiaRichiesta));
            }
        }

        public IList<BioMasseRichiesta> Richieste
        {
            get => this.richieste;
            set
            {
                // object.Equals on lists compares references. Assigning the same instance raises
                // nothing, and neither do Add or Remove on the list. A new list with identical
                // contents still raises.
                if (object.Equals(this.Richieste, value))
                {
                    return;
                }

                this.richieste = value;
                this.OnPropertyChanged(nameof(this.Richieste));
            }
        }

        /// <summary>
        /// Green hex when a zone is present, red when it is null or empty. A whitespace-only zone
        /// counts as present.
        /// </summary>
        public string ColoreInfoRitiro => !string.IsNullOrEmpty(this.ZonaRitiro) ? "#67a720" : "#ff0000";

        #endregion
    }
}
