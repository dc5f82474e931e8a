/*
 * A Label subtype adding no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class HyperLinkLabel : Label
    {
        public HyperLinkLabel()
        {
        
        }
    }
}
