/*
 * Lets the user pick reports, segmentation analyses and segmentation studies from the active
 * project. OnLoad builds a tree with one root and up to two child nodes. Each child's Tag holds an
 * ArrayList of StudyItemWraper values. Selecting a node copies that list, sorts it by caption and
 * shows it in a multi-select list box. OK copies the selected wrappers into m_items, which
 * GetSelectedItems returns. A tooltip shows an item's caption when the text is wider than its row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using dalraRa.Common;

using BAInterfaces;

namespace dalraRa.BA9Segmentation
{
	/// <summary>
	/// Dialog for selecting reports, segmentation analyses and segmentation studies.
	/// </summary>
	[ComVisible(false)]
	public class SegStudyItemSelectionDialog : System.Windows.Forms.Form
	{
		#region Private data
		private ToolTip _toolTip = new ToolTip();
		/// <summary>
		/// Filled only by btnOk_Click, so it is empty if the dialog was cancelled. GetSelectedItems
		/// hands out this same instance, so each OK clears and refills it.
		/// </summary>
		private ArrayList m_items = new ArrayList();
		private IBAFolder m_reportsFolder = null;
		private IBAFolder m_segAnalysesFolder = null;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TreeView treeCats;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ListBox lbItems;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		#region	Ctors
		public SegStudyItemSelectionDialog()
		{
			Utilities.InitUICulture();
			InitializeComponent();
			// Wheel scrolling moves rows under a still pointer; lbItems_MouseWheel re-sets the
			// cursor so the tooltip is re-evaluated for the row now under it.
			this.lbItems.MouseWheel += new MouseEventHandler(lbItems_MouseWheel);
		}
		#endregion

		#region Public functions
		public ArrayList GetSelectedItems()
		{
			return this.m_items;
		}
		#endregion

		#region		Overrriden methods
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			this.treeCats.Nodes.Clear();

			// A folder is fetched only while still null. If the fetch fails, an error message is
			// shown and the field stays null, so the tree still loads from whatever sources
			// remain.
			if(this.m_segAnalysesFolder == null)
			{
				try
				{
					this.m_segAnalysesFolder = (IBAFolder)Utilities.GetActiveProject().SegmentationAnalysesFolder;
				}
				catch
				{
					this.m_segAnalysesFolder = null;
					Utilities.ShowMessage(this.Handle, RMW.GetStr("IDS_ERR_SA_OPEN", this), 0);
				}
			}	

			if(this.m_reportsFolder == null)
			{
				try
				{
					this.m_reportsFolder = (IBAFolder)Utilities.GetActiveProject().ReportsFolder;
				}
				catch
				{
					this.m_reportsFolder = null;
					Utilities.ShowMessage(this.Handle, RMW.GetStr("IDS_ERR_GET_REPORTS_FOLDER", this), 0);
				}
			}

			// Holds the child index that receives the next list. The existing-items child is
			// created only when at least one folder was obtained. When both folders are null, the
			// segmentation-studies list therefore goes to child 0 instead of child 1.
			int nIndex = 0;
			this.treeCats.Nodes.Add(RMW.GetStr("IDS_REPORTS", this));
			if(this.m_reportsFolder != null || this.m_segAnalysesFolder != null)
			{
				this.treeCats.Nodes[0].Nodes.Add(RMW.GetStr("IDS_EXIST_REPORTS", this));
				ArrayList reportsItems = new ArrayList();

				if(this.m_reportsFolder != null)
				{
					ESRI.ArcGIS.esriSystem.IArray namesArr = (ESRI.ArcGIS.esriSystem.IArray)this.m_reportsFolder.GetItemsNames("");
					for(int nElement = 0; nElement < namesArr.Count; ++nElement)
					{
						try
						{
							string name = (string)namesArr.get_Element(nElement);
							ESRI.ArcGIS.Catalog.IGxObject gxObj = this.m_reportsFolder.GetItem(name, "") as ESRI.ArcGIS.Catalog.IGxObject;
							// A GxObject that reports itself invalid is skipped. A result that is
							// not a GxObject at all gives null here and is still listed.
							// Exceptions for one name are swallowed so the remaining names still
							// load.
							if(gxObj !=  null && !gxObj.IsValid) //Broken item - not include in list
								continue;

							StudyItemWraper wrp = new StudyItemWraper(name, SourceTypes.Report);
							reportsItems.Add(wrp);
						}
						catch
						{
						}
					}
				}
				if(this.m_segAnalysesFolder != null)
				{
					ESRI.ArcGIS.esriSystem.IArray namesArr = (ESRI.ArcGIS.esriSystem.IArray)this.m_segAnalysesFolder.GetItemsNames("");
					for(int nElement = 0; nElement < namesArr.Count; ++nElement)
					{
						try
						{
							string name = (string)namesArr.get_Element(nElement);
							// Names whose item is not a segmentation analysis are skipped.
							IBASegmentationAnalysisItem segAnalysisObj =  this.m_segAnalysesFolder.GetItem(name, "") as IBASegmentationAnalysisItem;
							if (segAnalysisObj == null) 
								continue;	

							StudyItemWraper wrp = new StudyItemWraper(name, SourceTypes.SegmentationAnalysis);
							reportsItems.Add(wrp);
						}
						catch
						{
						}
					}
				}

				// Reports and analyses share one list under the same node; only their SourceType
				// tells them apart.
				this.treeCats.Nodes[0].Nodes[nIndex++].Tag = reportsItems;
			}

			this.treeCats.Nodes[0].Nodes.Add(RMW.GetStr("IDS_SEG_REPORTS", this));
			CategoryServer categoryServer = new CategoryServer();
			ESRI.ArcGIS.esriSystem.IArray segStudyOptions = categoryServer.GetAllOptions(ba9CategoryType.BA9CAT_SEGSTUDIES, false);
			System.Collections.ArrayList studyList = new ArrayList();
			for (int nOption = 0; nOption < segStudyOptions.Count; ++nOption)
			{
				try
				{
					// The wrapper copies Name and Caption before the component is disposed, so the
					// list keeps only strings.
					IBA9Component component = (IBA9Component)segStudyOptions.get_Element(nOption);
					if(component is ISegStudyItem)
					{
						StudyItemWraper wrp = new StudyItemWraper((IBA9Component)component, SourceTypes.SegmentationStudy);
						studyList.Add(wrp);
					}
					((IDisposable)component).Dispose();
				}
				catch
				{
				}
			}
			this.treeCats.Nodes[0].Nodes[nIndex].Tag = studyList;
			this.treeCats.ExpandAll();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region		Implementation		
		#region		Event handlers
		/// <summary>
		/// The selection must be copied before lbItems is cleared, because clearing the list also
		/// empties SelectedItems.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.m_items.Clear();

			for (int nItem = 0; nItem < this.lbItems.SelectedItems.Count; ++nItem)
			{
				this.m_items.Add(this.lbItems.SelectedItems[nItem]);
			}

			this.lbItems.Items.Clear();
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void treeCats_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			this.lbItems.Items.Clear();
			try 
			{
				FillListBox(this.treeCats.SelectedNode);
			}
			catch(Exception exc)
			{
				Utilities.ShowMessage(UtilitiesDesktop.GetErrorMessage(exc));
			}
		}

		private void FillListBox(TreeNode node)
		{
			// The Tag list is copied before sorting so the list stored on the node keeps its
			// order. The root node has no Tag and so yields an empty list box.
			ArrayList items = new ArrayList();
			if (node.Tag != null)
			{
				ArrayList nodeTag = (ArrayList)node.Tag;
				for (int nItem = 0; nItem < nodeTag.Count; ++nItem)
				{
					items.Add(nodeTag[nItem]);
				}
			}

			items.Sort(new StudyItemWraperComparer());

			this.lbItems.Items.AddRange(items.ToArray());
		}

		#region		Custom work with ListBox items
		private class StudyItemWraperComparer : IComparer
		{
			public int	Compare(object x, object y)
			{
				StudyItemWraper wrpX = (StudyItemWraper)x;
				StudyItemWraper wrpY = (StudyItemWraper)y;

				// Orders by the displayed caption using the current culture's ordering; a null
				// caption sorts before any other.
				return String.Compare(wrpX.Caption, wrpY.Caption);
			}
		}

		/// <summary>
		/// Сlass for wrap studies for output in lbCaption do not output names
		/// </summary>
		[ComVisible(false)]
		public struct StudyItemWraper
		{
			/// <summary>
			/// ToString returns Caption, so the list box shows Caption and the comparer sorts by
			/// it. Items built from a folder name use that name for both fields.
			/// </summary>
			public string Name;
			public string Caption;
			public SourceTypes SourceType;
			public StudyItemWraper(string name, SourceTypes sourceType)
			{
				this.Name = name;
				this.Caption = name;
				this.SourceType = sourceType;
			}
			public StudyItemWraper(IBA9Component component, SourceTypes sourceType)
			{
				// If the component does not implement IBA9ComponentInfo, the next line throws. The
				// catch in OnLoad then skips that option.
				IBA9ComponentInfo componentInfo = component as IBA9ComponentInfo;
				this.Name		= componentInfo.Name;
				this.Caption	= componentInfo.Caption;
				this.SourceType = sourceType;
			}
			public StudyItemWraper(string name, string caption, SourceTypes sourceType)
			{
				this.Name = name;
				this.Caption = caption;
				this.SourceType = sourceType;
			}
			public override string ToString()	{return this.Caption;}
		}
		#endregion
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegStudyItemSelectionDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.treeCats = new System.Windows.Forms.TreeView();
            this.lbItems = new System.Windows.Forms.ListBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // treeCats
            // 
            resources.ApplyResources(this.treeCats, "treeCats");
            this.treeCats.ItemHeight = 16;
            this.treeCats.Name = "treeCats";
            this.treeCats.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeCats_AfterSelect);
            // 
            // lbItems
            // 
            resources.ApplyResources(this.lbItems, "lbItems");
            this.lbItems.Name = "lbItems";
            this.lbItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbItems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbItems_MouseMove);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeCats);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lbItems);
            // 
            // SegStudyItemSelectionDialog
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SegStudyItemSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		
		/// <summary>
		/// Show tooltip for list box item
		/// </summary>
		private void ShowTooltip(ListBox listBox, Point mouseLocation)
		{
			// Capturing the mouse keeps MouseMove events arriving after the pointer leaves the
			// items, so the tip can be cleared there.
			if (!listBox.Capture)
				listBox.Capture = true;
			
			// IndexFromPoint gives -1 when the point is over no item, for example the blank space
			// below the last row.
			int idx = listBox.IndexFromPoint(mouseLocation);
			
			if (idx != -1)
			{
				string tip = listBox.Items[idx].ToString();
				
				using (Graphics g = listBox.CreateGraphics())
				{
					SizeF textSize = g.MeasureString(tip, listBox.Font);
					Rectangle itemRect = listBox.GetItemRectangle(idx);
					
					//Show tip area only if it did not fit to the item area
					if (itemRect.Width < textSize.Width)
						_toolTip.Show(tip, listBox, itemRect.Location, 3);
					else
						_toolTip.SetToolTip(listBox, "");
				}
			}
			else
			{
				listBox.Capture = false;
				_toolTip.SetToolTip(listBox, "");
			}
		}

        private void lbItems_MouseMove(object sender, MouseEventArgs e)
        {
            this.ShowTooltip(this.lbItems, e.Location);
        }
		#endregion
		
		#region Overrides

		private void lbItems_MouseWheel(object sender, MouseEventArgs e)
		{
			// Assigning the cursor its own position raises a mouse move, which re-runs ShowTooltip
			// for the row now under the pointer.
			Cursor.Position = Cursor.Position;
		}

		#endregion //Overrides

        #endregion
	}
}
