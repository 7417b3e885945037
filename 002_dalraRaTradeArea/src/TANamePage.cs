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
	/// Last page of the trade-area wizards: the name and comments of the new trade-area item, and,
	/// where the component allows them, deferring the job as a task and a report on the new areas.
	/// </summary>
	[ComVisible(true)]
	[Guid("0B7E1C8A-3E44-4B5D-8E0B-5C7C9A1F2D11")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TANamePage : BaseNamePage
	{
		public const string DEFER_TASK = "DeferTask";
		public const string DEFER_TASK_NAME = "DeferTaskName";
		public const string CREATE_REPORTS = "CreateReports";
		public const string REPORT_NAME = "ReportName";
		public const string REPORT_TITLE = "ReportTitle";
		public const string REPORT_CREATION_ACTIONS = "ReportCreationActions";

		private bool m_allowTaskDeferring;
		private bool m_allowCreatingReport;
		private bool m_allowReportActions;

		private Panel pnlOptions;
		private CheckBox chkDefer;
		private TextBox txtTaskName;
		private CheckBox chkReport;
		private Label lblReportTitle;
		private TextBox txtReportTitle;
		private CheckBox chkViewReport;

		// Settings restored from the wizard parameters.
		private bool m_defer;
		private string m_taskName = "";
		private bool m_createReport;
		private string m_reportTitle = "";
		private bool m_viewReport = true;

		public TANamePage()
		{
		}

		public bool AllowTaskDeferring
		{
			get { return m_allowTaskDeferring; }
			set { m_allowTaskDeferring = value; }
		}

		public override bool AllowCreatingReport
		{
			get { return m_allowCreatingReport; }
			set { m_allowCreatingReport = value; }
		}

		public bool AllowReportActions
		{
			get { return m_allowReportActions; }
			set { m_allowReportActions = value; }
		}

		private void InitializeOptions()
		{
			this.pnlOptions = new Panel();
			this.chkDefer = new CheckBox();
			this.txtTaskName = new TextBox();
			this.chkReport = new CheckBox();
			this.lblReportTitle = new Label();
			this.txtReportTitle = new TextBox();
			this.chkViewReport = new CheckBox();
			this.pnlOptions.SuspendLayout();

			this.chkDefer.Location = new Point(8, 4);
			this.chkDefer.Size = new Size(200, 18);
			this.chkDefer.Text = "Defer the job as a task named:";
			this.chkDefer.CheckedChanged += new EventHandler(this.options_Changed);

			this.txtTaskName.Location = new Point(210, 2);
			this.txtTaskName.Size = new Size(180, 20);

			this.chkReport.Location = new Point(8, 30);
			this.chkReport.Size = new Size(380, 18);
			this.chkReport.Text = "Create a report on the new trade areas";
			this.chkReport.CheckedChanged += new EventHandler(this.options_Changed);

			this.lblReportTitle.Location = new Point(24, 54);
			this.lblReportTitle.Size = new Size(80, 16);
			this.lblReportTitle.Text = "Report title:";

			this.txtReportTitle.Location = new Point(110, 52);
			this.txtReportTitle.Size = new Size(280, 20);

			this.chkViewReport.Location = new Point(24, 78);
			this.chkViewReport.Size = new Size(360, 18);
			this.chkViewReport.Text = "View the report when it is made";

			this.pnlOptions.Controls.Add(this.chkDefer);
			this.pnlOptions.Controls.Add(this.txtTaskName);
			this.pnlOptions.Controls.Add(this.chkReport);
			this.pnlOptions.Controls.Add(this.lblReportTitle);
			this.pnlOptions.Controls.Add(this.txtReportTitle);
			this.pnlOptions.Controls.Add(this.chkViewReport);
			this.pnlOptions.Dock = DockStyle.Bottom;
			this.pnlOptions.Height = 104;
			this.Controls.Add(this.pnlOptions);
			this.pnlOptions.ResumeLayout(false);
		}

		public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
		{
			InitializeOptions();
			base.Init(application, wizardParams, resultProperties);
		}

		protected override void SpecializeDialog()
		{
			base.SpecializeDialog();
			MSG_ITEM_ALLREADY_EXISTS = "A trade area with this name already exists in the project. Replace it?";
		}

		protected override IBAFolder ItemsFolder(IBAProject project)
		{
			return project.TradeAreasFolder;
		}

		protected override string DefaultItemNameBase
		{
			get
			{
				string name = null;
				IBA9ComponentInfo info = Owner as IBA9ComponentInfo;
				if (Owner is BaseComponent)
					name = ((BaseComponent)Owner).DefaultItemName;
				if (string.IsNullOrEmpty(name) && info != null)
					name = info.Caption;
				return string.IsNullOrEmpty(name) ? "Trade Area" : name;
			}
		}

		public override bool OnLoad()
		{
			bool retVal = base.OnLoad();

			chkDefer.Visible = txtTaskName.Visible = m_allowTaskDeferring;
			chkReport.Visible = lblReportTitle.Visible = txtReportTitle.Visible = m_allowCreatingReport;
			chkViewReport.Visible = m_allowCreatingReport && m_allowReportActions;

			chkDefer.Checked = m_allowTaskDeferring && m_defer;
			txtTaskName.Text = m_taskName;
			chkReport.Checked = m_allowCreatingReport && m_createReport;
			txtReportTitle.Text = m_reportTitle;
			chkViewReport.Checked = m_viewReport;
			options_Changed(null, null);
			return retVal;
		}

		public override bool OnNext()
		{
			KeepControlValues();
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
			object value = propertySet.GetProperty(PageName + ".DeferTask");
			if (value is bool)
				m_defer = (bool)value;
			m_taskName = propertySet.GetProperty(PageName + ".DeferTaskName") as string ?? m_taskName;
			value = propertySet.GetProperty(PageName + ".CreateReport");
			if (value is bool)
				m_createReport = (bool)value;
			m_reportTitle = propertySet.GetProperty(PageName + ".ReportTitle") as string ?? m_reportTitle;
			value = propertySet.GetProperty(PageName + ".ViewReport");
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
			// The report-template pages of some wizards follow on this value.
			propertySet.SetProperty(PageName + ".CreateReport", m_createReport);
			propertySet.SetProperty(PageName + ".ReportTitle", m_reportTitle);
			propertySet.SetProperty(PageName + ".ViewReport", m_viewReport);
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			base.WriteResults(propertySet);
			if (propertySet == null)
				return;
			KeepControlValues();
			string itemName = propertySet.GetProperty("ItemName") as string ?? "";
			propertySet.SetProperty(DEFER_TASK, m_defer);
			propertySet.SetProperty(DEFER_TASK_NAME, m_defer ? m_taskName.Trim() : "");
			propertySet.SetProperty(CREATE_REPORTS, m_createReport);
			propertySet.SetProperty(REPORT_NAME, m_createReport ? itemName : "");
			propertySet.SetProperty(REPORT_TITLE, m_createReport ? m_reportTitle : "");
			int actions = (int)CreationAction.ActionNone;
			if (m_createReport && m_viewReport && m_allowReportActions)
				actions |= (int)CreationAction.ActionView;
			if (m_createReport && m_defer)
				actions |= (int)CreationAction.ActionCreateDeferred;
			propertySet.SetProperty(REPORT_CREATION_ACTIONS, actions);
		}

		private void KeepControlValues()
		{
			if (chkDefer == null)
				return;
			m_defer = m_allowTaskDeferring && chkDefer.Checked;
			m_taskName = txtTaskName.Text;
			m_createReport = m_allowCreatingReport && chkReport.Checked;
			m_reportTitle = txtReportTitle.Text;
			m_viewReport = chkViewReport.Checked;
		}

		private void options_Changed(object sender, EventArgs e)
		{
			txtTaskName.Enabled = chkDefer.Checked;
			txtReportTitle.Enabled = chkReport.Checked;
			chkViewReport.Enabled = chkReport.Checked;
		}
	}
}
