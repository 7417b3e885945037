using System.Windows.Forms.Integration;

namespace dalraRa.Controls
{
    /// <summary>Hosts a WPF control (Child) in a WinForms form or control.</summary>
    public class ControlHost : ElementHost
    {
    }
}
