using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
    /// <summary>
    /// Helpers shared by the wizard pages and dialogs.
    /// </summary>
    public static class WizardUtilities
    {
        /// <summary>Title of the wizards' message boxes.</summary>
        public const string BAMessageBoxTitle = "BA";

        /// <summary>The "none" choice of field lists, as the GP functions read it.</summary>
        public const string NoneStringLowercased = "<none>";

        private const string DistanceUnitsKey = ".DistanceUnits";

        /// <summary>The property's value; null when the set is null or has no such property (whether the set answers null or throws).</summary>
        public static object GetPropertyOrNull(IPropertySet propertySet, string name)
        {
            if (propertySet == null)
                return null;
            try
            {
                return propertySet.GetProperty(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Vertical resolution of the screen in dots per inch.</summary>
        public static float DpiY
        {
            get
            {
                try
                {
                    using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                        return g.DpiY;
                }
                catch
                {
                    return 96;
                }
            }
        }

        /// <summary>
        /// The distance units a page saved under "PageName.DistanceUnits" (the esriUnits number as
        /// text), else the MeasureUnits result of an earlier page, else miles.
        /// </summary>
        public static esriUnits GetDistanceUnits(IPropertySet wizardParams, IPropertySet resultProperties, string pageName)
        {
            object saved = GetPropertyOrNull(wizardParams, pageName + DistanceUnitsKey);
            int number;
            if (saved is esriUnits)
                return (esriUnits)saved;
            if (saved != null && int.TryParse(Convert.ToString(saved, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return (esriUnits)number;
            object result = GetPropertyOrNull(resultProperties, "MeasureUnits");
            if (result is esriUnits)
                return (esriUnits)result;
            if (result is int)
                return (esriUnits)(int)result;
            return esriUnits.esriMiles;
        }

        /// <summary>Saves the page's distance units under "PageName.DistanceUnits".</summary>
        public static void SetDistanceUnits(IPropertySet propertySet, string pageName, esriUnits units)
        {
            if (propertySet != null)
                propertySet.SetProperty(pageName + DistanceUnitsKey, ((int)units).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Gives the group boxes of a form or page the system look (flat style).</summary>
        public static void SetGroupBoxStyleForControl(Control control)
        {
            if (control == null)
                return;
            foreach (Control child in control.Controls)
            {
                GroupBox box = child as GroupBox;
                if (box != null)
                    box.FlatStyle = FlatStyle.System;
                SetGroupBoxStyleForControl(child);
            }
        }

        /// <summary>The controls of type T that share the control's parent (the control itself left out).</summary>
        public static IEnumerable<T> GetSiblingControlsOfType<T>(Control control) where T : Control
        {
            List<T> siblings = new List<T>();
            if (control == null || control.Parent == null)
                return siblings;
            foreach (Control c in control.Parent.Controls)
            {
                if (c != control && c is T)
                    siblings.Add((T)c);
            }
            return siblings;
        }
    }
}
