/*
 * A ScrollView subclass that adds no behaviour of its own here.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class ZoomableScrollView : ScrollView
    {
        public ZoomableScrollView()
        {
        }
    }
}
