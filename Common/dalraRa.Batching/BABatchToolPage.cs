using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.Batching
{
	/// <summary>
	/// The batch tab of the BA window: the tasks that components deferred in the active project
	/// (their trade areas and analyses) instead of running them at once. The window refreshes it
	/// while the tab shows.
	/// </summary>
	public class BABatchToolPage : TabPage
	{
		private readonly ListView m_tasks = new ListView();

		public BABatchToolPage()
		{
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
				if (project != null)
				{
					AddTasks(project.TradeAreasFolder, "Trade areas");
					AddTasks(project.AnalysesFolder, "Analyses");
				}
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

		private void AddTasks(IBAFolder folder, string folderCaption)
		{
			if (folder == null)
				return;
			IArray names = folder.GetItemsNames(null);
			for (int i = 0; i < names.Count; i++)
			{
				string name = names.get_Element(i) as string;
				if (folder.GetItem(name, null) is IBADeferredTaskItem)
					m_tasks.Items.Add(new ListViewItem(new[] { name, folderCaption }));
			}
		}
	}
}
