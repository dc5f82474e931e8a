/*
 * Bindable Value holder fixed to Pittogramma, adding nothing to the base.
 */
namespace IlRifiutologo
{
    public class GenericPittogrammaBinderObject : GenericBinderObject<Pittogramma>
    {

    }
}
