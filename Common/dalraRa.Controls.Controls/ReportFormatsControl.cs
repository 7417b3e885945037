using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Chooses the formats a report is written in (pdf, xlsx ...) and whether the reports are
    /// stitched into one.
    /// </summary>
    public class ReportFormatsControl : UserControl
    {
        private readonly CheckedListBox m_formats;
        private readonly CheckBox m_stitch;

        public ReportFormatsControl()
        {
            m_formats = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            m_stitch = new CheckBox { Dock = DockStyle.Bottom, Text = "Stitch the reports into one" };
            // The formats reports can be written in; the default ones are chosen.
            foreach (dalraRa.ReportingRuntime.FormatDescription format in dalraRa.ReportingRuntime.ReportFormatDescriptions.Formats)
                m_formats.Items.Add(format.Name, Array.IndexOf(dalraRa.ReportingRuntime.ReportFormatDescriptions.DefaultReportFormats, format.Name) >= 0);
            this.Controls.Add(m_formats);
            this.Controls.Add(m_stitch);
            this.Size = new Size(200, 100);
        }

        /// <summary>
        /// The chosen formats. Setting them checks those reports can be written in (the listed
        /// ones); when none of them can be, the default formats are checked instead.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] Formats
        {
            get
            {
                List<string> formats = new List<string>();
                foreach (object o in m_formats.CheckedItems)
                    formats.Add(o.ToString());
                return formats.ToArray();
            }
            set
            {
                for (int i = 0; i < m_formats.Items.Count; i++)
                    m_formats.SetItemChecked(i, false);
                if (value == null)
                    return;
                bool any = false;
                foreach (string format in value)
                {
                    int index = m_formats.Items.IndexOf(format);
                    if (index < 0)
                        continue;
                    m_formats.SetItemChecked(index, true);
                    any = true;
                }
                if (!any && value.Length > 0)
                {
                    foreach (string format in dalraRa.ReportingRuntime.ReportFormatDescriptions.DefaultReportFormats)
                        m_formats.SetItemChecked(m_formats.Items.IndexOf(format), true);
                }
            }
        }

        public bool StitchReport
        {
            get { return m_stitch.Checked; }
            set { m_stitch.Checked = value; }
        }
    }
}
