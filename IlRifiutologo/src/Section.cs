/*
 * Four sections are numbered implicitly from zero, so declaration order sets each value.
 */
namespace IlRifiutologo
{
	public enum Section
	{
        Dashboard,
        ListaRifiuti,
        Mappa,
        Segnalazioni
	}
}
