/*
 * Declares a generic callback that takes one value of type T and returns nothing.
 */
namespace IlRifiutologo.Data
{
    public delegate void DataUpdatedHandler<T>(T data);
}
