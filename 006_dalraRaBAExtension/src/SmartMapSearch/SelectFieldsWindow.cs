using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using dalraRa.Common;

namespace dalraRa.BAExtension.SmartMapSearch
{
	/// <summary>
	/// Picks the fields that Smart Map Search filters on: every field offered, checked when it is
	/// among SelectedNames. OK hands back the checked names in list order.
	/// </summary>
	public class SelectFieldsWindow : Form
	{
		private CheckedListBox m_fields;
		private Button m_btnOK;
		private Button m_btnCancel;

		public SelectFieldsWindow()
		{
			InitializeComponent();
		}

		public void AddItems(IEnumerable<Variable> fields)
		{
			foreach (Variable variable in fields)
				m_fields.Items.Add(variable);
		}

		/// <summary>
		/// The names of the checked fields. Setting it checks exactly the fields of those names.
		/// </summary>
		public string[] SelectedNames
		{
			get
			{
				List<string> names = new List<string>();
				foreach (Variable variable in m_fields.CheckedItems)
					names.Add(variable.Name);
				return names.ToArray();
			}
			set
			{
				HashSet<string> names = new HashSet<string>(value ?? new string[0]);
				for (int i = 0; i < m_fields.Items.Count; i++)
					m_fields.SetItemChecked(i, names.Contains(((Variable)m_fields.Items[i]).Name));
			}
		}

		private void InitializeComponent()
		{
			m_fields = new CheckedListBox();
			m_btnOK = new Button();
			m_btnCancel = new Button();
			SuspendLayout();

			m_fields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_fields.CheckOnClick = true;
			m_fields.Location = new Point(12, 12);
			m_fields.Size = new Size(300, 280);

			m_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnOK.DialogResult = DialogResult.OK;
			m_btnOK.Location = new Point(156, 302);
			m_btnOK.Size = new Size(75, 23);
			m_btnOK.Text = res.localization.IDS_OK;

			m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new Point(237, 302);
			m_btnCancel.Size = new Size(75, 23);
			m_btnCancel.Text = res.localization.IDS_CANCEL;

			AcceptButton = m_btnOK;
			CancelButton = m_btnCancel;
			ClientSize = new Size(324, 337);
			Controls.Add(m_fields);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Select Fields";
			ResumeLayout(false);
		}
	}
}
