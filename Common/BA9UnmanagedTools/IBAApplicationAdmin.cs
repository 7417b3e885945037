using ESRI.ArcGIS.Framework;

namespace BA9UnmanagedTools
{
    /// <summary>
    /// Controls where the application keeps customization changes made by code (docking a
    /// toolbar, ...): in temporary mode they are not saved; the document context tells which
    /// template gets them (0: the normal template, -1: the application's choice).
    /// </summary>
    public interface IBAApplicationAdmin
    {
        IApplication Application { get; set; }
        void SetTemporaryMode(bool temporary);
        void SetDocContext(int context);
    }

    /// <summary>
    /// Keeps the modes for the application it is given. The host here saves no templates, so
    /// the modes change nothing it stores.
    /// </summary>
    public class BAApplicationAdmin : IBAApplicationAdmin
    {
        public IApplication Application { get; set; }

        public bool TemporaryMode { get; private set; }

        public int DocContext { get; private set; }

        public void SetTemporaryMode(bool temporary)
        {
            TemporaryMode = temporary;
        }

        public void SetDocContext(int context)
        {
            DocContext = context;
        }
    }

    public class BAApplicationAdminClass : BAApplicationAdmin
    {
    }
}
