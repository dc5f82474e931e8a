/*
 * Fills the shared tutorial base with four pages about barcode scanning and sets its own texts for
 * LeftText and RightText. The pages are built in the constructor and assigned to Items in one
 * step, so the base setter raises a single change notification.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace IlRifiutologo
{
	public class BarcodeTutorialViewModel : TutorialViewModel
	{
		public override string LeftText => "ESCI";
		public override string RightText => "FINE";

		public BarcodeTutorialViewModel(INavigation navigation) : base(navigation)
		{
			// On a tablet the suffix selects the _big image variant, e.g.
			// guida_scansione_1_big.jpg. On any other idiom the suffix is empty, which gives
			// guida_scansione_1.jpg.
			var prefix = Device.Idiom == TargetIdiom.Tablet ? "_big" : string.Empty;

			Items = new MvvmHelpers.ObservableRangeCollection<TutorialItem>()
			{
				new TutorialItem()
				{
					ImageSource = $"guida_scansione_1{prefix}.jpg",
					Title = "Scansiona",
					Text = "Selezionando l'icona scansiona puoi scoprire come smaltire un rifiuto attraverso il suo codice a barre"
				},
				new TutorialItem
				{
					ImageSource = $"guida_scansione_2{prefix}.jpg",
					Title = "Inquadra",
					Text = "Inquadra il codice posizionando la linea rossa prerpendicolare alle barre. Attendi che il sistema cerchi il prodotto."
				},
				new TutorialItem
				{
					ImageSource = $"guida_scansione_3{prefix}.jpg",
					Title = "Consulta",
					Text = "Nella scheda vengono indicati i materiali che compongono il prodotto. Ad ogni materiale corrisponde un conferimento."
				},
				new TutorialItem
				{
					ImageSource = $"guida_scansione_4{prefix}.jpg",
					Title = "Fai una segnalazione",
					Text = "Aiutaci a migliorare il servizio! Tocca l’icona per segnalare un errore o esprimere un suggerimento."
				},
			};
		}
	}
}
