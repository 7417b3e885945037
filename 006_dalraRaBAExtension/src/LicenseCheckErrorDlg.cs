using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Tells the user that the data licence check failed: either the required layers of the
	/// current dataset are not licensed, or some layers of the document use unlicensed data
	/// (those are listed).
	/// </summary>
	public class LicenseCheckErrorDlg : Form
	{
		private Label m_label;
		private ListBox m_layersList;
		private Button m_btnOK;

		public LicenseCheckErrorDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Names of the layers whose data is not licensed. An empty or null set hides the list and
		/// leaves only the general message.
		/// </summary>
		public HashSet<string> UnlicensedLayers
		{
			set
			{
				m_layersList.Items.Clear();
				if (value != null)
					foreach (string layerName in value)
						m_layersList.Items.Add(layerName);
				m_layersList.Visible = m_layersList.Items.Count > 0;
			}
		}

		private void InitializeComponent()
		{
			m_label = new Label();
			m_layersList = new ListBox();
			m_btnOK = new Button();
			SuspendLayout();

			m_label.Location = new Point(12, 9);
			m_label.Size = new Size(360, 45);
			m_label.Text = "The data licence check failed. The layers below (or the required layers of the current dataset) can't be used until the data is licensed.";

			m_layersList.Location = new Point(12, 57);
			m_layersList.Size = new Size(360, 95);
			m_layersList.Visible = false;

			m_btnOK.DialogResult = DialogResult.OK;
			m_btnOK.Location = new Point(297, 160);
			m_btnOK.Size = new Size(75, 23);
			m_btnOK.Text = res.localization.IDS_OK;

			AcceptButton = m_btnOK;
			ClientSize = new Size(384, 192);
			Controls.Add(m_label);
			Controls.Add(m_layersList);
			Controls.Add(m_btnOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = res.localization.IDS_BUSINESSANALYST;
			ResumeLayout(false);
		}
	}
}
