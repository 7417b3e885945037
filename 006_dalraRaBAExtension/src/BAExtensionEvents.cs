/*
 * Declares a COM-visible dispatch event interface with one spatial reference notification, plus
 * delegate types for spatial reference, toolbar visibility, swipe tool and territory design
 * changes.
 */
using System.Runtime.InteropServices;

namespace dalraRa.BAExtension
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("5A55FB7D-51AB-4aad-815A-5C23B8906857")]
    [ComVisible(true)]
    public interface BAExtensionEvents
    {
        void OnSpatialReferenceUpdated();
    }
    public delegate void OnSpatialReferenceUpdated();
    public delegate void BAToolbarVisibleChanged(bool isVisible);
    public delegate void SwipeToolCheckedChanged(bool toolChecked);
    public delegate void TerritoryDesignCheckedChanged(bool toolChecked);
}
