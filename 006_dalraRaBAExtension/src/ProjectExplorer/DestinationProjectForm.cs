/*
 * A dialog that lists a repository's project names so the user can pick a destination for items
 * being copied or moved. The caller sets BARepository to fill the list and may set
 * ProjectValidator. After an OK result, the caller reads SelectedProjectName. OK, Enter and a
 * double-click on the list all run the same handler, which sets the result itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.BAExtension.ProjectExplorer
{
	/// <summary>
	/// Lists the projects of the repository to copy or move items to. OK closes the form only when
	/// the validator accepts the chosen project; a refusal with a message shows the message, a
	/// refusal without one (the user already answered) just keeps the form open.
	/// </summary>
	public class DestinationProjectForm : Form
	{
		/// <summary>
		/// Returns false to refuse the project. Set errorMessage to null or empty when the refusal
		/// needs no message box.
		/// </summary>
		public delegate bool ProjectValidation(IBAProject project, out string errorMessage);

		private ListBox m_projects;
		private Button m_btnOK;
		private Button m_btnCancel;
		private IBARepository m_repository;

		public DestinationProjectForm()
		{
			InitializeComponent();
		}

		public IBARepository BARepository
		{
			get { return m_repository; }
			set
			{
				m_repository = value;
				m_projects.Items.Clear();
				if (m_repository == null)
					return;
				// Each element of the repository's name array becomes one list item, in the
				// array's order.
				IArray names = m_repository.GetProjectsNames();
				for (int i = 0; i < names.Count; i++)
					m_projects.Items.Add(names.get_Element(i));
			}
		}

		public ProjectValidation ProjectValidator { get; set; }

		public string SelectedProjectName
		{
			// Null when nothing is selected, or when the selected item is not a string.
			get { return m_projects.SelectedItem as string; }
		}

		/// <summary>
		/// With no selection or no repository, nothing happens and the form stays open. The OK
		/// button has no DialogResult of its own, so a refusal from the validator also leaves the
		/// form open.
		/// </summary>
		private void OK_Click(object sender, EventArgs e)
		{
			string name = SelectedProjectName;
			if (name == null || m_repository == null)
				return;
			if (ProjectValidator != null)
			{
				string errorMessage;
				if (!ProjectValidator(m_repository.GetProject(name), out errorMessage))
				{
					if (!string.IsNullOrEmpty(errorMessage))
						MessageBox.Show(this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			m_projects = new ListBox();
			m_btnOK = new Button();
			m_btnCancel = new Button();
			SuspendLayout();

			m_projects.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_projects.Location = new Point(12, 12);
			m_projects.Size = new Size(260, 200);
			m_projects.DoubleClick += OK_Click;

			m_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnOK.Location = new Point(116, 222);
			m_btnOK.Size = new Size(75, 23);
			m_btnOK.Text = res.localization.IDS_OK;
			m_btnOK.Click += OK_Click;

			m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new Point(197, 222);
			m_btnCancel.Size = new Size(75, 23);
			m_btnCancel.Text = res.localization.IDS_CANCEL;

			AcceptButton = m_btnOK;
			CancelButton = m_btnCancel;
			ClientSize = new Size(284, 257);
			Controls.Add(m_projects);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = RMW.GetStr("IDS_CHOOSE_PROJECT_TO_MOVE_ITEMS", this);
			ResumeLayout(false);
		}
	}
}
