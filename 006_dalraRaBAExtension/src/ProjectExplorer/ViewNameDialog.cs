/*
 * A fixed-size modal dialog with one text box. OK and Cancel close it through their DialogResult,
 * and Enter and Escape press them. The caller reads ViewName afterwards; the name is not checked
 * here.
 */
using System.Drawing;
using System.Windows.Forms;
using dalraRa.Common;

namespace dalraRa.BAExtension.ProjectExplorer
{
	/// <summary>
	/// Asks for the name of a saved view of the project explorer (new or renamed).
	/// </summary>
	public class ViewNameDialog : Form
	{
		private Label m_label;
		private TextBox m_name;
		private Button m_btnOK;
		private Button m_btnCancel;

		public ViewNameDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The name typed, without surrounding blanks.
		/// </summary>
		public string ViewName
		{
			get { return m_name.Text.Trim(); }
		}

		private void InitializeComponent()
		{
			m_label = new Label();
			m_name = new TextBox();
			m_btnOK = new Button();
			m_btnCancel = new Button();
			SuspendLayout();

			m_label.AutoSize = true;
			m_label.Location = new Point(12, 12);
			m_label.Text = "View name:";

			m_name.Location = new Point(12, 30);
			m_name.Size = new Size(260, 20);

			m_btnOK.DialogResult = DialogResult.OK;
			m_btnOK.Location = new Point(116, 62);
			m_btnOK.Size = new Size(75, 23);
			m_btnOK.Text = res.localization.IDS_OK;

			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new Point(197, 62);
			m_btnCancel.Size = new Size(75, 23);
			m_btnCancel.Text = res.localization.IDS_CANCEL;

			AcceptButton = m_btnOK;
			CancelButton = m_btnCancel;
			ClientSize = new Size(284, 97);
			Controls.Add(m_label);
			Controls.Add(m_name);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = RMW.GetStr("IDS_BUSINESSANALYST", this);
			ResumeLayout(false);
		}
	}
}
