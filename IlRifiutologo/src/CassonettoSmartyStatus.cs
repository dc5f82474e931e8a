/*
 * Three-state status enum with explicit values 0, 1 and 2, so Off is the default value.
 */
namespace IlRifiutologo 
{ 
    public enum CassonettoSmartyStatus 
    { 
        Off = 0, 
        On = 1, 
        OnOff = 2 
    } 
}
