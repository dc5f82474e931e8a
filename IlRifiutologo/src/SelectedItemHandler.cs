/*
 * Declares an event-style delegate that takes the sender and a SelectedItemEventArgs<T> argument.
 */
namespace IlRifiutologo
{
    public delegate void SelectedItemHandler<T>(object sender, SelectedItemEventArgs<T> e);
}
