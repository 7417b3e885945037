/*
 * Lists the active project's task names each time the page loads. The checked names are handed on
 * as a string array under BABatchToolComponent.TASKS, the property that component's Execute runs.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;

namespace dalraRa.Batching
{
	/// <summary>
	/// The page of the batch component: the active project's tasks, the ones to run checked.
	/// Next is refused while none is checked.
	/// </summary>
	public class BABatchTasksPage : BaseWizardPage
	{
		public const string MSG_NO_TASK = "Check the tasks to run.";

		private readonly CheckedListBox lstTasks = new CheckedListBox();
		private readonly Label lblMessage = new Label();

		public BABatchTasksPage()
		{
			lstTasks.Name = "lstTasks";
			lstTasks.CheckOnClick = true;
			lstTasks.Location = new Point(10, 10);
			lstTasks.Size = new Size(480, 220);
			lblMessage.Name = "lblMessage";
			lblMessage.ForeColor = Color.Red;
			lblMessage.Location = new Point(10, 240);
			lblMessage.Size = new Size(480, 20);
			Controls.Add(lstTasks);
			Controls.Add(lblMessage);
		}

		public override bool OnLoad()
		{
			// Cleared first so a second load doesn't list the tasks twice.
			lstTasks.Items.Clear();
			lstTasks.Items.AddRange(BABatchToolComponent.GetTaskNames(Utilities.GetActiveProject(m_application)));
			return base.OnLoad();
		}

		public override bool OnNext()
		{
			// The message is cleared again once at least one task is checked.
			lblMessage.Text = lstTasks.CheckedItems.Count == 0 ? MSG_NO_TASK : "";
			// With none checked the page stays, and base.OnNext isn't called.
			return lstTasks.CheckedItems.Count > 0 && base.OnNext();
		}

		protected override void WriteResults(IPropertySet propertySet)
		{
			if (propertySet != null)
				propertySet.SetProperty(BABatchToolComponent.TASKS, lstTasks.CheckedItems.Cast<string>().ToArray());
		}
	}
}
