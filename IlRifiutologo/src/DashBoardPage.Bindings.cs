/*
 * Gives the dashboard page static accessors for properties of a DashboardViewModel, next to a
 * constructor that does nothing but build the page's controls. Each bound value has a getter that
 * walks its property path with a null check at every step and returns the value plus a success
 * flag. Some values also have a setter that walks the same path and writes only when every link
 * exists. Each value also has one or more functions that return objects along that path. Paths are
 * either one property deep or three deep (Settings, ComuneSelezionato, Name), and numbered
 * duplicates read and write the same property.
 */
using System.Net.NetworkInformation;
using IlRifiutologo.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel.Design;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// The constructor sets no BindingContext itself, so these accessors only see a view model
        /// once one is attached to the page by other means.
        /// </summary>
        public DashboardPage()
        {
            InitializeComponent();

        }


        /// <summary>
        /// The flag separates a broken path from an empty value. If e.Settings is null this returns
        /// (null, false). If ComuneSelezionato exists but its Name is null, it returns (null,
        /// true).
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetComuneName1(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { var __parent1 = __parent0.Settings; if (__parent1 != null) { var __parent2 = __parent1.ComuneSelezionato; if (__parent2 != null) { return (__parent2.Name, true); } } } return (default, false); }
        /// <summary>
        /// If e, Settings or ComuneSelezionato is null, the assignment is skipped without any
        /// error. The new name is written onto the selected comune object itself, not onto a copy
        /// held by the view model.
        /// </summary>
        static void SetComuneName1(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { var __parent1 = __parent0.Settings; if (__parent1 != null) { var __parent2 = __parent1.ComuneSelezionato; if (__parent2 != null) { __parent2.Name = s; return; } } } }
        /// <summary>
        /// Returns the view model itself as the root object of the Settings.ComuneSelezionato.Name
        /// path.
        /// </summary>
        static object ComuneName1Source(DashboardViewModel e) => e;

        /// <summary>
        /// Unlike the getter, this has no null check: a null e throws NullReferenceException, so
        /// callers must pass a non-null view model.
        /// </summary>
        static object ComuneName1Settings(DashboardViewModel e) => e.Settings;

        /// <summary>
        /// Throws if e or e.Settings is null. A null ComuneSelezionato is simply returned as null,
        /// which marks the end of a usable path.
        /// </summary>
        static object ComuneName1Comune(DashboardViewModel e) => e.Settings.ComuneSelezionato;

        /// <summary>
        /// Commands get no setter, so they are read-only from here. A non-null view model whose
        /// command is null still yields (null, true).
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToScegliComuneCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToScegliComuneCommand, true); } return (default, false); }
        static object GoToScegliComuneCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// The logo value is read-only through these accessors; a null e gives (null, false).
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetAziendaLogo(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.AziendaLogo, true); } return (default, false); }

        static object AziendaLogoSource(DashboardViewModel e) => e;

        static (string ValueInCaseOfSuccess, bool Result) GetHomeOrBusiness(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.HomeOrBusiness, true); } return (default, false); }
        /// <summary>
        /// The write goes through the HomeOrBusiness property setter, so whatever that setter does
        /// on assignment runs here too.
        /// </summary>
        static void SetHomeOrBusiness(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { __parent0.HomeOrBusiness = s; return; } }
        static object HomeOrBusinessSource(DashboardViewModel e) => e;

        /// <summary>
        /// Same path and null handling as GetComuneName1: Settings, then ComuneSelezionato, then
        /// Name, with the same result for each broken link.
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetComuneName2(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { var __parent1 = __parent0.Settings; if (__parent1 != null) { var __parent2 = __parent1.ComuneSelezionato; if (__parent2 != null) { return (__parent2.Name, true); } } } return (default, false); }
        static void SetComuneName2(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { var __parent1 = __parent0.Settings; if (__parent1 != null) { var __parent2 = __parent1.ComuneSelezionato; if (__parent2 != null) { __parent2.Name = s; return; } } } }
        static object ComuneName2Source(DashboardViewModel e) => e;

        /// <summary>
        /// Same precondition as ComuneName1Settings: e must not be null.
        /// </summary>
        static object ComuneName2Settings(DashboardViewModel e) => e.Settings;

        /// <summary>
        /// Same precondition as ComuneName1Comune: e and e.Settings must both be non-null.
        /// </summary>
        static object ComuneName2Comune(DashboardViewModel e) => e.Settings.ComuneSelezionato;

        /// <summary>
        /// AlertText has two accessor sets (1 and 2) that behave identically on the same property.
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetAlertText1(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.AlertText, true); } return (default, false); }
        static void SetAlertText1(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { __parent0.AlertText = s; return; } }
        static object AlertText1Source(DashboardViewModel e) => e;

        /// <summary>
        /// For bool values the flag matters most. A null e gives (false, false), while a hidden
        /// alert on a real view model gives (false, true).
        /// </summary>
        static (bool ValueInCaseOfSuccess, bool Result) GetIsAlertTextVisible(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.IsAlertTextVisible, true); } return (default, false); }
        static void SetIsAlertTextVisible(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.IsAlertTextVisible = s; return; } }
        static object IsAlertTextVisibleSource(DashboardViewModel e) => e;

        /// <summary>
        /// Read-only command. As with the other command getters, only a null view model makes the
        /// flag false.
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToAlertsCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToAlertsCommand, true); } return (default, false); }
        static object GoToAlertsCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// Second accessor set for AlertText, identical to GetAlertText1 and SetAlertText1.
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetAlertText2(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.AlertText, true); } return (default, false); }
        static void SetAlertText2(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { __parent0.AlertText = s; return; } }
        static object AlertText2Source(DashboardViewModel e) => e;

        /// <summary>
        /// Read-only command, with the same null handling as GetGoToAlertsCommand.
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetCercaRifiutoCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.CercaRifiutoCommand, true); } return (default, false); }
        static object CercaRifiutoCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// Read-only command, with the same null handling as GetGoToAlertsCommand.
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetSegnalaProblemaCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.SegnalaProblemaCommand, true); } return (default, false); }
        static object SegnalaProblemaCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// Bool with setter. A null e gives (false, false) and makes the setter a no-op.
        /// </summary>
        static (bool ValueInCaseOfSuccess, bool Result) GetHasRitiroDomicilio(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.HasRitiroDomicilio, true); } return (default, false); }
        static void SetHasRitiroDomicilio(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.HasRitiroDomicilio = s; return; } }
        static object HasRitiroDomicilioSource(DashboardViewModel e) => e;

        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToRifiutiIngombrantiCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToRifiutiIngombrantiCommand, true); } return (default, false); }
        static object GoToRifiutiIngombrantiCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// TestoRitiro has no setter here, so the text can only be read through these accessors.
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetTestoRitiro(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.TestoRitiro, true); } return (default, false); }
        static object TestoRitiroSource(DashboardViewModel e) => e;

        /// <summary>
        /// IsBusy has three identical accessor sets (1, 2 and 3). Each reads and writes the same
        /// view-model property, so setting one is seen by all.
        /// </summary>
        static (bool ValueInCaseOfSuccess, bool Result) GetIsBusy1(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.IsBusy, true); } return (default, false); }
        static void SetIsBusy1(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.IsBusy = s; return; } }
        static object IsBusy1Source(DashboardViewModel e) => e;

        static (bool ValueInCaseOfSuccess, bool Result) GetIsBusy2(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.IsBusy, true); } return (default, false); }
        static void SetIsBusy2(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.IsBusy = s; return; } }
        static object IsBusy2Source(DashboardViewModel e) => e;

        static (bool ValueInCaseOfSuccess, bool Result) GetIsBusy3(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.IsBusy, true); } return (default, false); }
        static void SetIsBusy3(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.IsBusy = s; return; } }
        static object IsBusy3Source(DashboardViewModel e) => e;

        /// <summary>
        /// Bool with setter; null handling matches GetIsBusy1.
        /// </summary>
        static (bool ValueInCaseOfSuccess, bool Result) GetIsPapVisible(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.IsPapVisible, true); } return (default, false); }
        static void SetIsPapVisible(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.IsPapVisible = s; return; } }
        static object IsPapVisibleSource(DashboardViewModel e) => e;

        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToPapCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToPapCommand, true); } return (default, false); }
        static object GoToPapCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// String with setter. A null return with a true flag means the view model has no
        /// next-pickup text, not that the path failed.
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetGiornoProssimoRitiro(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GiornoProssimoRitiro, true); } return (default, false); }
        static void SetGiornoProssimoRitiro(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { __parent0.GiornoProssimoRitiro = s; return; } }
        static object GiornoProssimoRitiroSource(DashboardViewModel e) => e;

        /// <summary>
        /// Returns whatever collection reference the property yields. There is no setter, so the
        /// collection instance cannot be swapped through these accessors, though its items may
        /// still change.
        /// </summary>
        static (MvvmHelpers.ObservableRangeCollection<ConferimentiPap> ValueInCaseOfSuccess, bool Result) GetConferimentiPap(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.ConferimentiPap, true); } return (default, false); }
        static object ConferimentiPapSource(DashboardViewModel e) => e;

        /// <summary>
        /// Read-only command; only a null view model makes the flag false.
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToMapCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToMapCommand, true); } return (default, false); }
        static object GoToMapCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// Bool with setter; null handling matches the other single-level bool accessors.
        /// </summary>
        static (bool ValueInCaseOfSuccess, bool Result) GetHasCartaSmeraldo(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.HasCartaSmeraldo, true); } return (default, false); }
        static void SetHasCartaSmeraldo(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.HasCartaSmeraldo = s; return; } }
        static object HasCartaSmeraldoSource(DashboardViewModel e) => e;

        /// <summary>
        /// Read-only command; only a null view model makes the flag false.
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToCassonettoNfcCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToCassonettoNfcCommand, true); } return (default, false); }
        static object GoToCassonettoNfcCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// Bool with setter; a null e makes the setter skip the write.
        /// </summary>
        static (bool ValueInCaseOfSuccess, bool Result) GetHasSpazzinoQuartiere(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.HasSpazzinoQuartiere, true); } return (default, false); }
        static void SetHasSpazzinoQuartiere(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.HasSpazzinoQuartiere = s; return; } }
        static object HasSpazzinoQuartiereSource(DashboardViewModel e) => e;

        /// <summary>
        /// Read-only command; only a null view model makes the flag false.
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToSpazzinoQuartiereCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToSpazzinoQuartiereCommand, true); } return (default, false); }
        static object GoToSpazzinoQuartiereCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// The assistance page title has two identical accessor sets (1 and 2) on the same
        /// property.
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetTitoloPageAssistenza1(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.TitoloPageAssistenza, true); } return (default, false); }
        static void SetTitoloPageAssistenza1(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { __parent0.TitoloPageAssistenza = s; return; } }
        static object TitoloPageAssistenza1Source(DashboardViewModel e) => e;

        /// <summary>
        /// Bool with setter; a null e gives (false, false) and makes the setter a no-op.
        /// </summary>
        static (bool ValueInCaseOfSuccess, bool Result) GetHasPageAssistenza(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.HasPageAssistenza, true); } return (default, false); }
        static void SetHasPageAssistenza(DashboardViewModel e, bool s) { var __parent0 = e; if (__parent0 != null) { __parent0.HasPageAssistenza = s; return; } }
        static object HasPageAssistenzaSource(DashboardViewModel e) => e;

        /// <summary>
        /// Read-only command; only a null view model makes the flag false.
        /// </summary>
        static (System.Windows.Input.ICommand ValueInCaseOfSuccess, bool Result) GetGoToPageAssistenzaCommand(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.GoToPageAssistenzaCommand, true); } return (default, false); }
        static object GoToPageAssistenzaCommandSource(DashboardViewModel e) => e;

        /// <summary>
        /// Second accessor set for TitoloPageAssistenza, identical to GetTitoloPageAssistenza1 and
        /// SetTitoloPageAssistenza1.
        /// </summary>
        static (string ValueInCaseOfSuccess, bool Result) GetTitoloPageAssistenza2(DashboardViewModel e) { var __parent0 = e; if (__parent0 != null) { return (__parent0.TitoloPageAssistenza, true); } return (default, false); }
        static void SetTitoloPageAssistenza2(DashboardViewModel e, string s) { var __parent0 = e; if (__parent0 != null) { __parent0.TitoloPageAssistenza = s; return; } }
        static object TitoloPageAssistenza2Source(DashboardViewModel e) => e;
    }
}
