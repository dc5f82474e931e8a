/*
 * Has the same shape as DataUpdatedHandler: a generic callback that takes one T and returns
 * nothing.
 */
namespace IlRifiutologo.Data
{
    public delegate void LookupsUpdatedHandler<T>(T data);
}
