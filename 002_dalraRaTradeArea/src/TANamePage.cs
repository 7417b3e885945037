/*
 * Extends the base name page with two options: viewing the report and deferring the job as a task.
 * Each is shown only as far as the owning component allows it. The defer box and the base page's
 * create-report box both drive options_Changed, which enables the dependent controls. Saved
 * choices go into fields, OnLoad moves them into the controls, and KeepControlValues reads them
 * back before OnNext and before saving. WriteResults then publishes the flags and a combined
 * report-action mask under the public key constants.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BAInterfaces;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.Reports;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Last page of the trade-area wizards: the name and comments of the new trade-area item (or
	/// of the item of the owner's folder, where it names one: an analysis, a model) and, where the
	/// component allows them, a report on the new areas (with what to do with it) and deferring
	/// the job as a task.
	/// </summary>
	[ComVisible(true)]
	[Guid("0B7E1C8A-3E44-4B5D-8E0B-5C7C9A1F2D11")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TANamePage : BaseNamePage
	{
		/// <summary>
		/// Keys of the result properties set in WriteResults; the page's own saved settings use
		/// separate keys prefixed with PageName.
		/// </summary>
		public const string DEFER_TASK = "DeferTask";
		public const string DEFER_TASK_NAME = "DeferTaskName";
		public const string CREATE_REPORTS = "CreateReports";
		public const string REPORT_NAME = "ReportName";
		public const string REPORT_TITLE = "ReportTitle";
		public const string REPORT_CREATION_ACTIONS = "ReportCreationActions";

		private bool m_allowTaskDeferring;
		private bool m_allowReportActions;

		private CheckBox chkViewReport;
		private CheckBox chkDefer;
		private TextBox txtTaskName;

		// Settings restored from the wizard parameters.
		private bool m_defer;
		private string m_taskName = "";
		/// <summary>
		/// Viewing the report starts ticked unless a saved setting says otherwise.
		/// </summary>
		private bool m_viewReport = true;

		public TANamePage()
		{
			this.chkViewReport = new CheckBox();
			this.chkDefer = new CheckBox();
			this.txtTaskName = new TextBox();
			this.SuspendLayout();

			this.chkViewReport.Name = "chkViewReport";
			this.chkViewReport.Text = "View the report when it is made";
			this.chkViewReport.Location = new Point(150, 236);
			this.chkViewReport.Size = new Size(340, 20);

			this.chkDefer.Name = "chkDefer";
			this.chkDefer.Text = "Defer the job as a task named:";
			this.chkDefer.Location = new Point(130, 262);
			this.chkDefer.Size = new Size(200, 20);
			this.chkDefer.CheckedChanged += new EventHandler(this.options_Changed);

			this.txtTaskName.Name = "txtTaskName";
			this.txtTaskName.Location = new Point(330, 262);
			this.txtTaskName.Size = new Size(160, 20);

			this.Controls.Add(this.chkViewReport);
			this.Controls.Add(this.chkDefer);
			this.Controls.Add(this.txtTaskName);
			// The base page's create-report box also drives options_Changed, so unticking it
			// disables the view-report box.
			this.chbCreateReport.CheckedChanged += new EventHandler(this.options_Changed);
			this.ResumeLayout(false);
		}

		public bool AllowTaskDeferring
		{
			get { return m_allowTaskDeferring; }
			set { m_allowTaskDeferring = value; }
		}

		/// <summary>Offered only for an owner that makes reports.</summary>
		public override bool AllowCreatingReport
		{
			// A null owner or a non-BaseComponent owner gives null through ?., and null is not
			// equal to false, so only an owner whose MakesReports is false turns the option off.
			get { return base.AllowCreatingReport && (Owner as BaseComponent)?.MakesReports != false; }
			set { base.AllowCreatingReport = value; }
		}

		/// <summary>Offers to view the report once it is made.</summary>
		public bool AllowReportActions
		{
			get { return m_allowReportActions; }
			set { m_allowReportActions = value; }
		}

		protected override void SpecializeDialog()
		{
			base.SpecializeDialog();
			// The trade-area wording and replace message apply only when the base page finds no
			// folder of its own.
			if (base.ItemsFolder(CurrentProject) != null)
				return; // an analysis or a model: the base page's question
			label1.Text = "What do you want to name the trade area?";
			MSG_ITEM_ALLREADY_EXISTS = "A trade area named \"{0}\" already exists. Do you want to replace it?";
		}

		protected override IBAFolder ItemsFolder(IBAProject project)
		{
			// When the base page finds no folder, names are checked against the project's
			// trade-areas folder.
			return base.ItemsFolder(project) ?? project.TradeAreasFolder;
		}

		/// <summary>The component's DefaultItemName, else its caption.</summary>
		protected override string DefaultItemNameBase
		{
			get
			{
				BaseComponent owner = Owner as BaseComponent;
				string name = owner != null ? owner.DefaultItemName : null;
				if (string.IsNullOrEmpty(name) && owner != null)
					name = owner.Caption;
				// The name falls back from DefaultItemName to the caption, then to "Trade Area";
				// RemoveOverlappingComponent with no DefaultName property gives "Non-overlapping
				// areas".
				return string.IsNullOrEmpty(name) ? "Trade Area" : name;
			}
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();

			// Visibility follows the permissions set on the page; a hidden defer box is also left
			// unchecked.
			chkDefer.Visible = txtTaskName.Visible = m_allowTaskDeferring;
			chkViewReport.Visible = AllowCreatingReport && m_allowReportActions;

			chkDefer.Checked = m_allowTaskDeferring && m_defer;
			txtTaskName.Text = m_taskName;
			chkViewReport.Checked = m_viewReport;
			// Brings the enabled state of the dependent controls in line with the loaded check
			// states.
			options_Changed(null, null);
			return retVal;
		}

		public override bool OnNext()
		{
			KeepControlValues();
			// A deferred job needs a task name; a name of only spaces counts as empty and keeps
			// the page open.
			if (m_defer && m_taskName.Trim() == "")
			{
				MsgUtilities.ShowErrorMessage(m_application, "Enter the name of the task.");
				return false;
			}
			return base.OnNext();
		}

		protected override void ReadFromPropertySet(IPropertySet propertySet)
		{
			base.ReadFromPropertySet(propertySet);
			if (propertySet == null)
				return;
			object value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".DeferTask");
			if (value is bool)
				m_defer = (bool)value;
			m_taskName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".DeferTaskName") as string ?? m_taskName;
			value = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".ViewReport");
			if (value is bool)
				m_viewReport = (bool)value;
		}

		protected override void WriteToPropertySet(IPropertySet propertySet)
		{
			base.WriteToPropertySet(propertySet);
			if (propertySet == null)
				return;
			KeepControlValues();
			propertySet.SetProperty(PageName + ".DeferTask", m_defer);
			propertySet.SetProperty(PageName + ".DeferTaskName", m_taskName);
			propertySet.SetProperty(PageName + ".ViewReport", m_viewReport);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			base.WriteResults(propertySet);
			if (propertySet == null)
				return;
			KeepControlValues();
			// The permission and the ticked box must both allow a report, so a ticked box on a
			// page that hides reports gives no report.
			bool createReport = AllowCreatingReport && chbCreateReport.Checked;
			propertySet.SetProperty(CREATE_REPORTS, createReport);
			propertySet.SetProperty(DEFER_TASK, m_defer);
			// The task name is passed, trimmed, only when deferring is on; otherwise an empty
			// string is passed.
			propertySet.SetProperty(DEFER_TASK_NAME, m_defer ? m_taskName.Trim() : "");
			// The actions are bit flags: a report with viewing and deferring on gives ActionView |
			// ActionCreateDeferred, while no report gives ActionNone whatever the other boxes say.
			int actions = (int)CreationAction.ActionNone;
			if (createReport && m_viewReport && m_allowReportActions)
				actions |= (int)CreationAction.ActionView;
			if (createReport && m_defer)
				actions |= (int)CreationAction.ActionCreateDeferred;
			propertySet.SetProperty(REPORT_CREATION_ACTIONS, actions);
		}

		private void KeepControlValues()
		{
			// Deferring counts only when it is allowed, so a checked but hidden box never defers.
			m_defer = m_allowTaskDeferring && chkDefer.Checked;
			m_taskName = txtTaskName.Text;
			m_viewReport = chkViewReport.Checked;
		}

		private void options_Changed(object sender, EventArgs e)
		{
			txtTaskName.Enabled = chkDefer.Checked;
			chkViewReport.Enabled = chbCreateReport.Checked;
		}
	}
}
