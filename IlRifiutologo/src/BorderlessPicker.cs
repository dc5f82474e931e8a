/*
 * Subclasses the Xamarin.Forms Picker without adding members, giving it a distinct type.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class BorderlessPicker : Picker
    {
    }
}
