namespace dalraRa.ReportingCoreBase
{
    /// <summary>The type of value a calculated field's script gives: text or a number.</summary>
    public enum DataType
    {
        Char = 0,
        Numeric = 1
    }
}
