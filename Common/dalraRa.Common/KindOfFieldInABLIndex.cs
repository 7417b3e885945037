namespace dalraRa.Common
{
    /// <summary>
    /// How a field's values are kept in a business index: as plain values (text, dates), as
    /// numbers classified into ranges, or as codes looked up in a type (dictionary) table.
    /// </summary>
    public enum KindOfFieldInABLIndex
    {
        Str_Date = 0,
        Int_Dbl_Flt = 1,
        ValueInRange = Int_Dbl_Flt,
        Enum2ValueIdx_Str = 2,
        ValueInDictionary = Enum2ValueIdx_Str
    }
}
