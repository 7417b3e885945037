// Stand-in for the host GIS application's API (SystemUI): a menu entry that expands to a variable list of items when its menu opens.
namespace ESRI.ArcGIS.SystemUI
{
    public interface IMultiItem
    {
        string Caption { get; }
        int HelpContextID { get; }
        string HelpFile { get; }
        string Message { get; }
        string Name { get; }
        /// <summary>Called when the menu opens; returns the number of items.</summary>
        int OnPopup(object hook);
        void OnItemClick(int index);
        int get_ItemBitmap(int index);
        string get_ItemCaption(int index);
        bool get_ItemChecked(int index);
        bool get_ItemEnabled(int index);
    }
}
