using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// A named list of the fields to show (a field list of report templates, of the user or a
    /// preset of the data set).
    /// </summary>
    public interface IFieldList
    {
        string Name { get; }
        /// <summary>The list's category as a number (see dalraRa.Common.FieldList.FieldListCategory).</summary>
        int CategoryNumber { get; }
        /// <summary>The names (strings) of the fields to show.</summary>
        IArray ListVisibleFields { get; }
    }
}
