using System;

namespace dalraRa.Controls.Controls
{
    /// <summary>Which fields of a field collection a FieldsCollectionCombobox offers.</summary>
    [Flags]
    public enum FCFieldsFilters
    {
        bfpAll = 0,
        /// <summary>Numeric fields only (integer, small integer, single, double).</summary>
        bfpNumeric = 1,
        /// <summary>Text fields only.</summary>
        bfpString = 2,
        /// <summary>Text fields only (the name 003's pages use).</summary>
        string_fields_only = bfpString
    }
}
