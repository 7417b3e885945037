using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.Controls.Controls;

namespace dalraRa.Common
{
    /// <summary>
    /// A chapter kind of a segmentation study book. The book creation page creates it for a chapter
    /// (OnCreate with the chapter's metadata, the property set its results go to, and the
    /// parameters shared by the book's chapters), shows its CustomizeControl for the user's
    /// settings, and the book runs it (IBA9Component.Execute) to make the chapter's report.
    /// </summary>
    public interface ISegStudyItem
    {
        void OnCreate(IApplication app, SubReport metadata, IPropertySet results, IPropertySet commonInputParams);

        /// <summary>The control holding the chapter's settings in the book creation page.</summary>
        CustomizationControlBase CustomizeControl { get; }

        string Caption { get; }
    }
}
