using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Repository;

namespace dalraRa.Batching
{
	/// <summary>
	/// The batch tab of the BA window: the tasks that components deferred in the active project
	/// (its Tasks folder) instead of running them at once. The list is read again when the tab
	/// shows.
	/// </summary>
	public class BABatchToolPage : TabPage
	{
		private readonly ListView m_tasks = new ListView();
		private static BABatchToolPage s_page;

		public BABatchToolPage()
		{
			s_page = this;
			m_tasks.Dock = DockStyle.Fill;
			m_tasks.View = View.Details;
			m_tasks.FullRowSelect = true;
			m_tasks.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			m_tasks.Columns.Add("Task", 160);
			m_tasks.Columns.Add("Folder", 90);
			Controls.Add(m_tasks);
		}

		/// <summary>
		/// Lists the deferred task items of the active project again. Without an active project
		/// the list is empty.
		/// </summary>
		public void RefreshList()
		{
			m_tasks.BeginUpdate();
			m_tasks.Items.Clear();
			try
			{
				IBAProject project = Utilities.GetActiveProject(UtilitiesDesktop.GetApplication());
				foreach (string name in BABatchToolComponent.GetTaskNames(project))
					m_tasks.Items.Add(new ListViewItem(new[] { name, BADeferredTaskItem.TasksFolderName }));
			}
			catch (System.Exception ex)
			{
				Logger.Trace(ex.ToString());
			}
			finally
			{
				m_tasks.EndUpdate();
			}
		}

		/// <summary>Lists the tasks again after one was saved, when the window's batch tab shows.</summary>
		public static void RefreshShown()
		{
			if (s_page != null && s_page.Visible)
				s_page.RefreshList();
		}

		/// <summary>The list is read again each time the tab is shown.</summary>
		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
				RefreshList();
		}
	}
}
