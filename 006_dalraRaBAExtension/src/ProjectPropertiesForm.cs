/*
 * Shows a project's name, folder and metadata comments, and lets the user edit the comments.
 * Setting Project fills every field; a null project leaves them empty. Cancel closes the form
 * without writing anything. OK writes the comments back and saves before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// The properties of a project: its name, its folder and the comments kept in its metadata.
	/// OK saves the comments with the project.
	/// </summary>
	public class ProjectPropertiesForm : Form
	{
		private Label m_nameLabel;
		private Label m_folderLabel;
		private Label m_commentsLabel;
		private TextBox m_comments;
		private Button m_btnOK;
		private Button m_btnCancel;
		private IBAProject m_project;

		public ProjectPropertiesForm()
		{
			InitializeComponent();
		}

		public IBAProject Project
		{
			get { return m_project; }
			set
			{
				m_project = value;
				m_nameLabel.Text = "Name: " + (value == null ? "" : value.ProjectName);
				IBAFolder stores = value == null ? null : value.StoresFolder;
				// The folder shown is the parent directory of the stores folder's path. For
				// example, a stores path of C:\P\Stores shows C:\P.
				m_folderLabel.Text = "Folder: " + (stores == null ? "" : System.IO.Path.GetDirectoryName(stores.Path));
				IBAPersistentItem item = value as IBAPersistentItem;
				m_comments.Text = item != null && item.Metadata != null ? item.Metadata.Comments ?? "" : "";
			}
		}

		/// <summary>
		/// Comments are saved only when the project is a persistent item with metadata. Otherwise
		/// OK closes the form without saving.
		/// </summary>
		private void OK_Click(object sender, EventArgs e)
		{
			IBAPersistentItem item = m_project as IBAPersistentItem;
			if (item != null && item.Metadata != null)
			{
				item.Metadata.Comments = m_comments.Text;
				item.Save();
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			m_nameLabel = new Label();
			m_folderLabel = new Label();
			m_commentsLabel = new Label();
			m_comments = new TextBox();
			m_btnOK = new Button();
			m_btnCancel = new Button();
			SuspendLayout();

			m_nameLabel.AutoSize = true;
			m_nameLabel.Location = new Point(12, 12);
			m_folderLabel.AutoEllipsis = true;
			m_folderLabel.Location = new Point(12, 32);
			m_folderLabel.Size = new Size(340, 16);
			m_commentsLabel.AutoSize = true;
			m_commentsLabel.Location = new Point(12, 56);
			m_commentsLabel.Text = "Comments:";
			m_comments.Location = new Point(12, 74);
			m_comments.Multiline = true;
			m_comments.ScrollBars = ScrollBars.Vertical;
			m_comments.Size = new Size(340, 100);

			m_btnOK.Location = new Point(196, 184);
			m_btnOK.Size = new Size(75, 23);
			m_btnOK.Text = res.localization.IDS_OK;
			m_btnOK.Click += OK_Click;

			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new Point(277, 184);
			m_btnCancel.Size = new Size(75, 23);
			m_btnCancel.Text = res.localization.IDS_CANCEL;

			AcceptButton = m_btnOK;
			CancelButton = m_btnCancel;
			ClientSize = new Size(364, 219);
			Controls.Add(m_nameLabel);
			Controls.Add(m_folderLabel);
			Controls.Add(m_commentsLabel);
			Controls.Add(m_comments);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Project Properties";
			ResumeLayout(false);
		}
	}
}
