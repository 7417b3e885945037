// Stand-in (host API): Marshal for the project's code. The COM release calls throw on managed
// objects under Mono, and the host's objects are managed here: they forward to the real Marshal
// for COM objects only.
namespace ESRI.ArcGIS.ADF
{
    public static class ComReleaseMarshal
    {
        public static int ReleaseComObject(object o)
        {
            return o != null && System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
        }

        public static int FinalReleaseComObject(object o)
        {
            return o != null && System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.FinalReleaseComObject(o) : 0;
        }
    }
}
