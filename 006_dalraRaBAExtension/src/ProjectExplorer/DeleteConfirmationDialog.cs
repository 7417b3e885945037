/*
 * A modal question shown before a delete. The answer is the DialogResult of the clicked button:
 * Yes, No, or Retry for Yes to all. Enter answers Yes and Escape answers No.
 */
using System.Drawing;
using System.Windows.Forms;
using dalraRa.Common;

namespace dalraRa.BAExtension.ProjectExplorer
{
	/// <summary>
	/// Asks before deleting: Yes, No and, when several items are deleted, Yes to all (DialogResult
	/// Retry stands for it, since there is no such result).
	/// </summary>
	public class DeleteConfirmationDialog : Form
	{
		private Label m_prompt;
		private Button m_btnYes;
		private Button m_btnYesToAll;
		private Button m_btnNo;

		public DeleteConfirmationDialog()
		{
			InitializeComponent();
		}

		public string Prompt
		{
			get { return m_prompt.Text; }
			set { m_prompt.Text = value; }
		}

		public bool DisplayYesToAll
		{
			get { return m_btnYesToAll.Visible; }
			set { m_btnYesToAll.Visible = value; }
		}

		private void InitializeComponent()
		{
			m_prompt = new Label();
			m_btnYes = new Button();
			m_btnYesToAll = new Button();
			m_btnNo = new Button();
			SuspendLayout();

			m_prompt.Location = new Point(12, 12);
			m_prompt.Size = new Size(336, 50);

			m_btnYes.DialogResult = DialogResult.Yes;
			m_btnYes.Location = new Point(111, 72);
			m_btnYes.Size = new Size(75, 23);
			m_btnYes.Text = "Yes";

			m_btnYesToAll.DialogResult = DialogResult.Retry;
			m_btnYesToAll.Location = new Point(192, 72);
			m_btnYesToAll.Size = new Size(75, 23);
			m_btnYesToAll.Text = "Yes to all";

			m_btnNo.DialogResult = DialogResult.No;
			m_btnNo.Location = new Point(273, 72);
			m_btnNo.Size = new Size(75, 23);
			m_btnNo.Text = "No";

			AcceptButton = m_btnYes;
			CancelButton = m_btnNo;
			ClientSize = new Size(360, 107);
			Controls.Add(m_prompt);
			Controls.Add(m_btnYes);
			Controls.Add(m_btnYesToAll);
			Controls.Add(m_btnNo);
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
