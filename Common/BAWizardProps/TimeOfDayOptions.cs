using System;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;

namespace BAWizardProps
{
    /// <summary>
    /// When drive times are computed for (traffic depends on it): whether a time of day is used,
    /// and the time and day of week. Default holds the data set's settings.
    /// </summary>
    public class TimeOfDayOptions
    {
        /// <summary>Names of the data set properties that hold the options.</summary>
        public static readonly string[] NamesOfPropeties = { "UseTimeOfDay", "TimeOfDay", "DayOfWeek" };

        private static TimeOfDayOptions s_default = new TimeOfDayOptions();

        public bool UseTimeOfDay;
        public TimeSpan TimeOfDay = new TimeSpan(8, 0, 0);
        public DayOfWeek DayOfWeek = DayOfWeek.Monday;

        public static TimeOfDayOptions Default
        {
            get { return s_default; }
            set { s_default = value ?? new TimeOfDayOptions(); }
        }

        /// <summary>The options held in the properties; absent or unreadable ones keep their defaults.</summary>
        public static TimeOfDayOptions FromProperties(IPropertySet properties)
        {
            TimeOfDayOptions options = new TimeOfDayOptions();
            object value = WizardUtilities.GetPropertyOrNull(properties, NamesOfPropeties[0]);
            if (value != null)
                options.UseTimeOfDay = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            TimeSpan time;
            value = WizardUtilities.GetPropertyOrNull(properties, NamesOfPropeties[1]);
            if (value != null && TimeSpan.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out time))
                options.TimeOfDay = time;
            DayOfWeek day;
            value = WizardUtilities.GetPropertyOrNull(properties, NamesOfPropeties[2]);
            if (value != null && Enum.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), true, out day))
                options.DayOfWeek = day;
            return options;
        }
    }
}
