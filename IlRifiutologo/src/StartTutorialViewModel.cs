/*
 * Supplies the introductory tutorial by giving the shared base six pages and its own texts for
 * LeftText and RightText. All pages are created in the constructor and assigned to Items at once,
 * so the base setter raises one property change for the whole set.
 */
namespace IlRifiutologo
{
	using MvvmHelpers;
	using Xamarin.Forms;

	public class StartTutorialViewModel : TutorialViewModel
	{
		public override string LeftText => "SALTA";
		public override string RightText => "INIZIA";

		public StartTutorialViewModel(INavigation navigation) : base(navigation)
		{
			Items = new ObservableRangeCollection<TutorialItem>
			{
				new TutorialItem
				{
					// Unlike the barcode tutorial, these image names carry no file extension and
					// no tablet suffix. The same names are therefore used on every device idiom.
					ImageSource = "intro1",
					Title = "Dove lo butto?",
					Text = "Con la funzione \"cerca\" trovi subito il posto giusto per ogni rifiuto.",
				},
				new TutorialItem
				{
					ImageSource = "intro2",
					Title = "Usa il codice a barre",
					Text = "Trova velocemente le informazioni attraverso il codice a barre del rifiuto.",
				},
				new TutorialItem
				{
					ImageSource = "intro3",
					Title = "Fai una segnalazione",
					Text = "Rifiuti abbandonati?\nCassonetti rotti?\nMandaci una foto.",
				},
				new TutorialItem
				{
					ImageSource = "intro4",
					Title = "Trova la stazione ecologica più vicina",
					Text = "Scopri sulla mappa tutte le informazioni sulle stazioni ecologiche.",
				},
				new TutorialItem
				{
					ImageSource = "intro5",
					Title = "Calendario porta a porta",
					Text = "Consulta i giorni della raccolta differenziata a domicilio.",
				},
				new TutorialItem
				{
					ImageSource = "intro6",
					Title = "Prenota un ritiro ingombranti",
					Text = "Prenota direttamente dall’app il ritiro gratuito a domicilio. Vai nella sezione Ritiro ingombranti e registrati in pochi passaggi.",
				}
			};
		}
	}
}
