// Stand-in for the host GIS application's API (SystemUI): a command (button or menu item) that the application
// creates with OnCreate(application) and runs with OnClick().
namespace ESRI.ArcGIS.SystemUI
{
    public interface ICommand
    {
        int Bitmap { get; }
        string Caption { get; }
        string Category { get; }
        bool Checked { get; }
        bool Enabled { get; }
        int HelpContextID { get; }
        string HelpFile { get; }
        string Message { get; }
        string Name { get; }
        string Tooltip { get; }
        void OnClick();
        void OnCreate(object hook);
    }

    /// <summary>A command that stands for several items of one class, told apart by a subtype number (1..GetCount()).</summary>
    public interface ICommandSubType
    {
        int GetCount();
        void SetSubType(int SubType);
    }
}
