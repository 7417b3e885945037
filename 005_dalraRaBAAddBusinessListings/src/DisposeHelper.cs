/*
 * Releases an arbitrary object by the strongest means it supports: IDisposable.Dispose first, then
 * the object's own IWrapperOfComObject release, otherwise a direct Marshal release of a COM
 * wrapper.
 */
using System;
using System.Runtime.InteropServices;

namespace dalraRa.BAAddBusinessListings
{
    class DisposeHelper
    {
        public static void Dispose(object obj, bool finalReleaseIfCOMObject = true)
        {
            // IDisposable wins, so an object implementing both interfaces is disposed and
            // finalReleaseIfCOMObject is ignored.
            var idisp = obj as IDisposable;
            if (idisp != null)
                idisp.Dispose();
            else
            {
                var cwr = obj as IWrapperOfComObject;
                if (cwr != null)
                    cwr.ReleaseComObject(finalReleaseIfCOMObject);
                else if (finalReleaseIfCOMObject)
                    Marshal.FinalReleaseComObject(obj);
                else
                    Marshal.ReleaseComObject(obj);
            }
        }
    }
}
