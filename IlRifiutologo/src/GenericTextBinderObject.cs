/*
 * Bindable Value holder fixed to string, adding nothing to the base.
 */
namespace IlRifiutologo
{
    public class GenericTextBinderObject : GenericBinderObject<string>
    {

    }
}
