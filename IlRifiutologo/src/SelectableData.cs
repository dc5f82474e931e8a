/*
 * Wraps a value of any type with a Selected flag that starts false.
 */
namespace IlRifiutologo
{
    public class SelectableData<T>
    {
        public T Data { get; set; }
        public bool Selected { get; set; }
    }
}
