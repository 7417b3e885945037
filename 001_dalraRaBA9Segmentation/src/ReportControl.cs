using System.Windows.Forms;
using dalraRa.Controls.Controls;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// The settings control of a chapter copied from an existing report or analysis (and of the
    /// table of contents): it has nothing to set and shows which report the chapter is.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ReportControl : CustomizationControlBase
    {
        private readonly Label m_captionLabel;
        private readonly Label m_reportLabel;

        public ReportControl()
        {
            m_captionLabel = new Label { AutoSize = true, Left = 8, Top = 8 };
            m_reportLabel = new Label { AutoSize = true, Left = 8, Top = 32 };
            Controls.Add(m_captionLabel);
            Controls.Add(m_reportLabel);
            Name = "ReportControl";
        }

        /// <summary>What the chapter is (e.g. "Existing report:").</summary>
        public string Caption
        {
            get { return m_captionLabel.Text; }
            set { m_captionLabel.Text = value; }
        }

        /// <summary>The report or analysis the chapter copies.</summary>
        public string ReportName
        {
            get { return m_reportLabel.Text; }
            set { m_reportLabel.Text = value; }
        }
    }
}
