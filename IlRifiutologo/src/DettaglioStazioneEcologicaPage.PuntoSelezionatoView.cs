/*
 * Shows the details of the station held in Variabili.PuntoSelezionato, which the constructor
 * reads, so it must be set before the page is created. After filling the name, town, manager,
 * notes and address labels, the constructor starts intiGiorniApertura to fill a Monday-to-Sunday
 * table. The table comes from the per-day schedule when any day has text. Otherwise, for opening
 * category 13 only, it comes from a fetched free-text description that is parsed into day names
 * and hours. Tap handlers share the station as text, open a maps URL built from the coordinates,
 * or push SegnalaEventoPage. The nested template class builds a bound description label and a day
 * grid in code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IlRifiutologo.Controls;
using IlRifiutologo.Services;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
	//===================================================================================================================================
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DettaglioStazioneEcologicaPage : ContentPage
	{
		//-----------------------------------------------------------------------------------------------------------------------------
		public DettaglioStazioneEcologicaPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			lblNomeComune.Text = Variabili.PuntoSelezionato.Comune;
			lblNomeStazione.Text = Variabili.PuntoSelezionato.Nome;
			lblResponsabile.Text = Variabili.PuntoSelezionato.ResponsabileStazione;
			// Notes that are empty or only whitespace hide the label instead of leaving a blank
			// line.
			if(!String.IsNullOrWhiteSpace(Variabili.PuntoSelezionato.Note))
				lblInformazioni.Text = Variabili.PuntoSelezionato.Note.Trim();
			else
				lblInformazioni.IsVisible = false;

			// Only the text after the first ')' is shown. For example, "Centro (zona nord) Via
			// Roma 1" splits into "Centro (zona nord" and " Via Roma 1", which gives "Via Roma 1".
			// With no ')', the whole address is used. With a second ')', text after it is dropped.
			string[] parti_indirizzo = Variabili.PuntoSelezionato.Indirizzo.Split(')');
			lblIndirizzoStazione.Text = parti_indirizzo[parti_indirizzo.Length > 1 ? 1 : 0].Trim();
			// An address that ends with ')' leaves an empty part, so the whole address frame is
			// hidden.
			if(String.IsNullOrWhiteSpace(lblIndirizzoStazione.Text))
				frameIndirizzoStazione.IsVisible = false;

			// Not awaited and async void, so the constructor returns at the first await; the
			// category-13 branch fills its labels later.
			intiGiorniApertura();
		}

		//-----------------------------------------------------------------------------------------------------------------------------
		async void btnCondividi_Tapped(object sender, EventArgs e)
		{
			// Stays null when any step of the lookup throws, including a null result reaching
			// Replace, and the shared text then has no link line.
			string link_immagine_mappa = null;

			// Prendo il link al file della mappa
			try
			{
				var cubo = await App.apriCuboMapImageStazioni();
				var esito = await cubo.Key.GetAnObjectAsync<String>(Variabili.PuntoSelezionato.Comune, null);
				// Rewrites the stored link's "_s." to "_c.", e.g. "mappa_s.png" becomes
				// "mappa_c.png".
				link_immagine_mappa = esito.Replace("_s.", "_c.");
			}
			catch { }

			// The shared text is ordered as page title, name, full unsplit address, optional map
			// link, "di" plus town, then the info link.
			await Sharing.RequestAsync(new ShareTextRequest
			{
				Text =
					NomiPagine.StazioneEcologica + "\n" +
					Variabili.PuntoSelezionato.Nome + "\n" +
					Variabili.PuntoSelezionato.Indirizzo + "\n" +
					((link_immagine_mappa != null) ? link_immagine_mappa + "\n" : "") +
					"di " + Variabili.PuntoSelezionato.Comune + "\n" +
					"Per maggiori informazioni, vedi https://info.example/k9Zx5/s3\n",
				Subject = "Stazione Ecologica"
			});
		}

		//-----------------------------------------------------------------------------------------------------------------------------
		void btnGoogleMaps_Tapped(object sender, EventArgs e)
		{
			try
			{
				// this will open google maps with an entered e.g. from variable
				var uri = "http://maps.google.com/?daddr=" + Variabili.PuntoSelezionato.Latitudine.ToString().Replace(",", ".") + "," + Variabili.PuntoSelezionato.Longitudine.ToString().Replace(",", ".");
				Device.OpenUri(new Uri(uri));
			}
			catch(Exception ex)
			{
				// Any failure building or opening the URI shows the exception message in a popup;
				// the push is not awaited.
				PopupNavigation.Instance.PushAsync(new Avviso("Errore", ex.Message));
			}
		}

		//-----------------------------------------------------------------------------------------------------------------------------
		void btnSegnalaEvento_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new SegnalaEventoPage());
		}

		//-----------------------------------------------------------------------------------------------------------------------------
		async void intiGiorniApertura()
		{
			// Assumes every day string is non-null when ga exists, since Length is read on each
			// one. The structured schedule wins whenever at least one day has text.
			var ga = Variabili.PuntoSelezionato.GiorniAperturaProgrammata;
			// Stazione in categoria PermanentProgrammed, la descrizione dell'apertura è programmata
			if(ga != null && (ga.Lunedi.Length > 0 || ga.Martedi.Length > 0 || ga.Mercoledi.Length > 0 || ga.Giovedi.Length > 0 || ga.Venerdi.Length > 0 || ga.Sabato.Length > 0 || ga.Domenica.Length > 0))
			{
				// Only days with text get the tick, the normal colour and their hours; the other
				// days keep the values set in XAML.
				if(ga.Lunedi.Length > 0)
				{
					lblLun.Text = "✓";
					lblLun.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
					lblLunOrari.Text = ga.Lunedi;
				}
				if(ga.Martedi.Length > 0)
				{
					lblMar.Text = "✓";
					lblMar.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
					lblMarOrari.Text = ga.Martedi;
				}
				if(ga.Mercoledi.Length > 0)
				{
					lblMer.Text = "✓";
					lblMer.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
					lblMerOrari.Text = ga.Mercoledi;
				}
				if(ga.Giovedi.Length > 0)
				{
					lblGio.Text = "✓";
					lblGio.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
					lblGioOrari.Text = ga.Giovedi;
				}
				if(ga.Venerdi.Length > 0)
				{
					lblVen.Text = "✓";
					lblVen.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
					lblVenOrari.Text = ga.Venerdi;
				}

				if(ga.Sabato.Length > 0)
				{
					lblSab.Text = "✓";
					lblSab.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
					lblSabOrari.Text = ga.Sabato;
				}

				if(ga.Domenica.Length > 0)
				{
					lblDom.Text = "✓";
					lblDom.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
					lblDomOrari.Text = ga.Domenica;
				}

				// Seasonal and special hours are filled only when present, each prefixed by an
				// introductory line.
				if(!String.IsNullOrWhiteSpace(ga.Stagionali))
				{
					lblStagionaliOrari.Text = "di seguito riportati:\n" + ga.Stagionali;
				}

				if(!String.IsNullOrWhiteSpace(ga.Speciali))
				{
					lblSpecialiOrari.Text = "di seguito riportati:\n" + ga.Speciali;
				}

				// Returning here skips the parsed-description fallback entirely.
				return;
			}

			// Mostro le regole se la stazione è in categoria PermanentProgrammed
			if(Variabili.PuntoSelezionato.IdCategoriaApertura == 13) // Permanent Programmed
			{
				var x = await Variabili.PuntoSelezionato.GiorniaperturaRecupero();

				// Only the fourth comma-separated part is used, so text after a later comma is
				// lost. For "a,b,c, lunedì dalle 8 alle 12. sabato dalle 9 alle 12", removing
				// newlines and splitting on '.' gives two blocks, one per sentence.
				var parti = x.DescrizioneApertura.Split(',');
				if(parti.Length > 3)
				{
					var blocchi = parti[3].Replace("\n", "").Split('.');

					foreach(var blocco in blocchi)
					{
						var giorni = new List<string>();
						var orari = blocco;
						// Each space-separated word that GiorniSettimana.EstraiGiorno recognises
						// is treated as a day and removed from the hours text. Replace removes
						// every occurrence of that word in the block.
						var parti_secondarie = blocco.Split(' ');
						foreach(var pc in parti_secondarie)
						{
							if(GiorniSettimana.EstraiGiorno(pc) != null)
							{
								giorni.Add(pc);
								orari = orari.Replace(pc, "");
							}
						}

						// Duplicates are dropped, so a block that names all seven days takes the
						// shortcut below. Accented and unaccented spellings of one day still count
						// as two entries.
						giorni = giorni.Distinct().OrderBy(q => q).ToList();

						// Calcolo il testo degli orari nella forma più semplice, il testo con le , è costruito piuttosto male
						orari = orari.Replace(",", "\n").Replace(" e ", "\n").Replace(" dalle ", " dalle ").Replace("   ", " ").Replace("  ", " ").Trim();

						bool tutti_i_giorni = giorni.Count == 7;

						if(tutti_i_giorni)
						{
							lblLun.Text = "✓";
							lblLun.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
							lblLunOrari.Text = orari;

							lblMar.Text = "✓";
							lblMar.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
							lblMarOrari.Text = orari;

							lblMer.Text = "✓";
							lblMer.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
							lblMerOrari.Text = orari;

							lblGio.Text = "✓";
							lblGio.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
							lblGioOrari.Text = orari;

							lblVen.Text = "✓";
							lblVen.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
							lblVenOrari.Text = orari;

							lblSab.Text = "✓";
							lblSab.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
							lblSabOrari.Text = orari;

							lblDom.Text = "✓";
							lblDom.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
							lblDomOrari.Text = orari;
						}
						else
						{
							foreach(var g in giorni)
							{
								// Days are matched by prefix, with or without the accent, ignoring
								// case under the current culture. A day named in a later block
								// overwrites the hours set by an earlier one.
								if(g.StartsWith("lunedì", StringComparison.CurrentCultureIgnoreCase) || g.StartsWith("lunedi", StringComparison.CurrentCultureIgnoreCase))
								{
									lblLun.Text = "✓";
									lblLun.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
									lblLunOrari.Text = orari;
								}
								else if(g.StartsWith("martedì", StringComparison.CurrentCultureIgnoreCase) || g.StartsWith("martedi", StringComparison.CurrentCultureIgnoreCase))
								{
									lblMar.Text = "✓";
									lblMar.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
									lblMarOrari.Text = orari;
								}
								else if(g.StartsWith("mercoledì", StringComparison.CurrentCultureIgnoreCase) || g.StartsWith("mercoledi", StringComparison.CurrentCultureIgnoreCase))
								{
									lblMer.Text = "✓";
									lblMer.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
									lblMerOrari.Text = orari;
								}
								else if(g.StartsWith("giovedì", StringComparison.CurrentCultureIgnoreCase) || g.StartsWith("giovedi", StringComparison.CurrentCultureIgnoreCase))
								{
									lblGio.Text = "✓";
									lblGio.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
									lblGioOrari.Text = orari;
								}
								else if(g.StartsWith("venerdì", StringComparison.CurrentCultureIgnoreCase) || g.StartsWith("venerdi", StringComparison.CurrentCultureIgnoreCase))
								{
									lblVen.Text = "✓";
									lblVen.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
									lblVenOrari.Text = orari;
								}
								else if(g.StartsWith("sabato", StringComparison.CurrentCultureIgnoreCase))
								{
									lblSab.Text = "✓";
									lblSab.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
									lblSabOrari.Text = orari;
								}
								else if(g.StartsWith("domenica", StringComparison.CurrentCultureIgnoreCase))
								{
									lblDom.Text = "✓";
									lblDom.TextColor = Color.FromHex(Variabili.COLORE_NORMALE);
									lblDomOrari.Text = orari;
								}
							}
						}
					}

					return;
				}
			}
		}

		//===============================================================================================================================
		// Modello per la descrizione dell'apertura e la tabella settimanale degli orari
		private sealed class TemplateGiorniApertura
		{
			/// <summary>
			/// Parallel arrays indexed from Monday at 0 to Sunday at 6; NOMI_GIORNI supplies the
			/// binding paths for the row below.
			/// </summary>
			static readonly string[] SIGLE_GIORNI = { "LUN", "MAR", "MER", "GIO", "VEN", "SAB", "DOM" };
			static readonly string[] NOMI_GIORNI = { "Lunedi", "Martedi", "Mercoledi", "Giovedi", "Venerdi", "Sabato", "Domenica" };

			//-------------------------------------------------------------------------------------------------------------------------
			internal object LoadDataTemplate()
			{
				var coloreTesto = Color.FromHex("#3B4D5E");
				var coloreSeparatore = Color.FromHex("#889DB1");

				var contenitore = new StackLayout();

				var lblDescrizione = new Label
				{
					FontSize = 16,
					TextColor = coloreTesto
				};
				lblDescrizione.SetBinding(Label.TextProperty, "DescrizioneApertura");
				contenitore.Children.Add(lblDescrizione);

				var griglia = new Grid { ColumnSpacing = 2 };
				// 13 columns: even ones hold the seven day cells at star width, and odd ones are
				// 1-unit separator columns, so day i sits in column 2i.
				for(int c = 0; c < 13; c++)
					griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = (c % 2 == 0) ? GridLength.Star : new GridLength(1) });
				griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
				griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

				// Intestazioni dei giorni e separatori
				for(int i = 0; i < 7; i++)
				{
					var lblGiorno = new Label
					{
						FontAttributes = FontAttributes.Bold,
						FontSize = 14,
						HorizontalOptions = LayoutOptions.Center,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = SIGLE_GIORNI[i]
					};
					// Each heading colour binds to a path such as "LunediColor", so the bound
					// object decides how each day's heading looks.
					lblGiorno.SetBinding(Label.TextColorProperty, NOMI_GIORNI[i] + "Color");
					Grid.SetRow(lblGiorno, 0);
					Grid.SetColumn(lblGiorno, i * 2);
					griglia.Children.Add(lblGiorno);

					// Six separators sit in columns 1 to 11 and span both rows, splitting the
					// seven days.
					if(i < 6)
					{
						var separatore = new BoxView { Color = coloreSeparatore };
						Grid.SetRowSpan(separatore, 2);
						Grid.SetColumn(separatore, i * 2 + 1);
						griglia.Children.Add(separatore);
					}
				}

				// Orari dei giorni
				for(int i = 0; i < 7; i++)
				{
					var lblOrari = new Label
					{
						FontSize = 12,
						HorizontalOptions = LayoutOptions.Center,
						HorizontalTextAlignment = TextAlignment.Center,
						TextColor = coloreTesto
					};
					// Hours bind to the plain day name, e.g. "Lunedi", in row 1 under the heading.
					lblOrari.SetBinding(Label.TextProperty, NOMI_GIORNI[i]);
					Grid.SetRow(lblOrari, 1);
					Grid.SetColumn(lblOrari, i * 2);
					griglia.Children.Add(lblOrari);
				}

				var cornice = new Frame
				{
					Padding = new Thickness(3, 6),
					BackgroundColor = Color.FromHex("#F1F3F4"),
					BorderColor = Color.Transparent,
					CornerRadius = 5,
					HasShadow = false,
					Content = griglia
				};
				contenitore.Children.Add(cornice);

				// The returned layout has no binding context of its own, so its bindings resolve
				// against whatever object it is given where it is used.
				return contenitore;
			}
		}
	}
}
