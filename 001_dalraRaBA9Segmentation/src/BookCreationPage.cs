/*
 * Manages a wizard page on which the user builds an ordered list of study items, each shown in a
 * list box and backed by a component whose customize control is hosted in the panel beside it.
 * Five lists are kept in step by index: the list box items, Owner.Components, m_componentsState,
 * Metadata.SubReports and ResultPropColl. Every add, delete and move changes all five at the same
 * position. Selecting an item deactivates and unloads the previous control, then loads and
 * activates the new one, and records each outcome in m_componentsState. OnNext refuses to leave
 * the page unless every recorded outcome is true.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;
using dalraRa.CommonDesktop;
using dalraRa.BAChart.Controls;

using BAInterfaces;
using BAAddInFunctions;

namespace dalraRa.BA9Segmentation
{
	[ClassInterface(ClassInterfaceType.None), Guid("5E4C4F45-8959-4c9d-BB85-208025E43D25")]
	public class BookCreationPage : BaseWizardPage
	{
		# region methods
		#region constructor
		public BookCreationPage()
		{
            Utilities.InitUICulture();

            InitializeComponent();
            
            // Scales the fixed row height by the vertical system DPI relative to 96, so at 144 DPI
            // a 16-pixel row becomes 24.
            Point sysDpi = Win32.GetSystemDpi();
            lbReports.ItemHeight = (int)(lbReports.ItemHeight * (sysDpi.Y / 96d));

			// If the selection dialog cannot be built, the field stays null and UpdateEnable then
			// keeps the Add button disabled.
			try
			{
				// Create a item selection dialog
				m_itemSelectionDialog = new SegStudyItemSelectionDialog();
			}
			catch(Exception)
			{
				m_itemSelectionDialog = null;
			}
        }
        #endregion
        #region public overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The save-as dialog is created in a field initializer rather than in the
                // components container, so it is disposed separately here.
                m_saveAsDialog.Dispose();
            }
            base.Dispose(disposing);
        }
        #region page navigation methods

        /// <summary>
        /// Rebuilds the list from Owner.Components, then applies the index given through
        /// SelectedIndex. Since m_storedIndex starts at -1 and -1 is below any count, a page with
        /// no stored index ends with no selection and no control shown. A stored index past the end
        /// falls back to the first item, so 5 with three items selects index 0.
        /// </summary>
        public override bool OnLoad()
        {
            bool bLoad = base.OnLoad();

            LoadItems();
            if (m_storedIndex < lbReports.Items.Count)
            {
                lbReports.SelectedIndex = m_storedIndex;
            }
            else if (lbReports.Items.Count > 0)
            {
                lbReports.SelectedIndex = 0;
            }
            UpdateEnable();

            // Shows the metadata flag in the check box; its CheckedChanged handler writes the same
            // value back.
            chkGenerateContents.Checked = ((SegStudyComponent)Owner).Metadata.GenerateContents;

            return bLoad;
        }

        /// <summary>
        /// Deactivates the shown control to refresh its state, then requires the base result and
        /// every item's recorded state to be true. On failure the user is warned and the current
        /// control is selected again so the page looks as before. On success the list box is
        /// emptied, so the next OnLoad rebuilds it from Owner.Components.
        /// </summary>
        public override bool OnNext()
        {
            bool bNext = base.OnNext();

            if (m_currentIndex != -1)
            {
                m_componentsState[m_currentIndex] = OnDeselect(m_currentIndex);
            }
            for (int i = 0; i < m_componentsState.Count; i++)
            {
                bNext = bNext && m_componentsState[i];
            }

            if (!bNext)
            {
                Utilities.ShowMessage(Handle,
					RMW.GetStr("IDS_SEG_STUDY_CREATION_PAGE_INVALID_ITEMS", this), MessageBoxIcon.Exclamation);
				if (m_currentIndex != -1)
                {
                    m_componentsState[m_currentIndex] = OnSelect(m_currentIndex);
                }
			}
            
            if (bNext)
            {
                lbReports.Items.Clear();
            }

            return bNext;
        }


        /// <summary>
        /// Going back deactivates and unloads the shown control but does not require valid items;
        /// the list is emptied only when the base allows the move.
        /// </summary>
        public override bool OnBack()
        {
            bool bBack = base.OnBack();
            if (m_currentIndex != -1)
            {
                m_componentsState[m_currentIndex] = OnDeselect(m_currentIndex);
            }
            if (bBack)
            {
                lbReports.Items.Clear();
            }
            return bBack;
        }

        #endregion
        #endregion
        #region protected override
        #endregion
        #endregion
        #region properties

        public override IBA9Component Owner
        {
			get
			{
				return base.Owner;
			}
			set
			{
				base.Owner = value;
			}
		}

        /// <summary>
        /// Wizard parameter: reading returns the index currently shown, while writing only stores
        /// the value for the next OnLoad to apply.
        /// </summary>
        [WizardParamProperty]
        public int SelectedIndex
        {
            get
            {
                return m_currentIndex;
            }
            set
            {
                m_storedIndex = value;
            }
        }

		#endregion
		#region action requested handlers
		/// <summary>
		/// Adds each item chosen in the selection dialog, appending its component, property set,
		/// state, list entry and sub-report at the same index. Selecting that index then loads its
		/// control through the selection handler.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A failure to show the dialog is reported and nothing is added.
				if(m_itemSelectionDialog.ShowDialog(Wizard)!=DialogResult.OK)
					return;
			}
			catch(Exception ex)
			{
				Utilities.ShowMessage(UtilitiesDesktop.GetErrorMessage(ex));
				return;
			}

            SegStudyComponentsFactory factory = new SegStudyComponentsFactory();

            ArrayList selectedItems = m_itemSelectionDialog.GetSelectedItems();

			SegStudyComponent segStudyComponent = (SegStudyComponent)Owner;

			SegStudyMetadata metadata = segStudyComponent.Metadata;

			for(int i = 0;  i< selectedItems.Count; i++)
			{
				SegStudyItemSelectionDialog.StudyItemWraper item = (SegStudyItemSelectionDialog.StudyItemWraper)selectedItems[i];

				string itemName = item.Name;
				// A name already among the sub-reports gets the first free suffix from 1 to 100.
				// With Sales and Sales_1 taken, the new one is Sales_2; if all 100 are taken, the
				// name is kept as is.
				if(metadata.SubReports.Contains(itemName))
				{
					for(int j = 1; j <= 100; j++)
					{
						if(!metadata.SubReports.Contains(itemName+"_"+j))
						{
							itemName = itemName + "_" + j;
							break;
						}
					}
				}
				
				SubReport subReport = new SubReport(itemName, item.Name, item.SourceType );

                subReport.Project = Utilities.GetActiveProject().ProjectName;

                try
				{
					ISegStudyItem segStudyItem = null;

					
					// Only these three source types produce an item; any other type leaves it null
					// and the entry is skipped without a message.
					switch(item.SourceType)
					{
						case SourceTypes.atPSet:
							segStudyItem = new SegReportStudyItem();
							break;

						case SourceTypes.atBAPkg:
							segStudyItem = (ISegStudyItem)factory.CreateComponent(item.Name);
							break; 

						case SourceTypes.atBARmd:
							segStudyItem = new ReportStudyItem();      
							break;
					}

					if(segStudyItem!=null)
					{
                        IPropertySet propSet = new PropertySetClass();
                        // OnCreate fills propSet, which becomes this item's entry in
                        // ResultPropColl.
                        segStudyItem.OnCreate(m_application, subReport, propSet, segStudyComponent.CommonParameters);
						((BaseComponent)Owner).Components.Add((IBA9Component)segStudyItem);

						segStudyComponent.ResultPropColl.Add(propSet);

						// The state slot is appended before the item is selected, because the
						// selection handler writes to the slot at the new index.
						int itemIndex = lbReports.Items.Add(segStudyItem);
                        m_componentsState.Add(false);

						segStudyComponent.Metadata.SubReports.Add(subReport);
						
						lbReports.SelectedIndex = itemIndex;
                    }
                }
				catch(Exception)
				{
					// A failure for one item is reported with its caption, and the loop continues
					// with the next.
					Utilities.ShowMessage(RMW.GetStr("IDS_SEG_STUDY_CREATION_PAGE_CANT_CREATE", this)+ " "+ item.Caption);
				}
			}

			selectedItems.Clear();
            UpdateEnable();
		}

		/// <summary>
		/// Removes the selected item from all five parallel lists at the same index and disposes
		/// its component. The deselect result is dropped because its state entry is removed. The
		/// same index is then selected again, or the last one when the removed item was at the end,
		/// so deleting index 2 of three items selects index 1.
		/// </summary>
		private void btnDel_Click(object sender, System.EventArgs e)
		{
			int index = lbReports.SelectedIndex;
			if(index!=-1)
			{
				OnDeselect(index);
				lbReports.Items.RemoveAt(index);
				IDisposable obj = (IDisposable)((BaseComponent)Owner).Components[index];
				((BaseComponent)Owner).Components.RemoveAt(index);
				obj.Dispose();

                m_componentsState.RemoveAt(index);

                ((SegStudyComponent)Owner).Metadata.SubReports.RemoveAt(index);
				((SegStudyComponent)Owner).ResultPropColl.RemoveAt(index);

				if(lbReports.Items.Count > 0)
				{
					if(lbReports.Items.Count > index)
					{
						lbReports.SelectedIndex = index;
					}
					else
						lbReports.SelectedIndex = lbReports.Items.Count - 1;
				}
			}
            UpdateEnable();
        }

		private void btnUp_Click(object sender, System.EventArgs e)
		{
            if (lbReports.SelectedIndex <= 0)
            {
                return;
            }
            // m_cancelLBEvents keeps the selection handler from deactivating and reloading
            // controls while MoveItem reorders the list, so the shown control stays in the panel.
            m_cancelLBEvents = true;
            MoveItem(true);
            m_cancelLBEvents = false;
        }

		private void btnDn_Click(object sender, System.EventArgs e)
		{
			// There is nothing to move when no item is selected or the last one is.
			if(lbReports.SelectedIndex == -1 || lbReports.SelectedIndex == lbReports.Items.Count - 1)
			{
				return;
			}
            m_cancelLBEvents = true;
            MoveItem(false);
            m_cancelLBEvents = false;
        }

		/// <summary>
		/// Deactivates the previously shown item and activates the newly selected one, storing each
		/// result in m_componentsState so that failed items are drawn red. It then subscribes to
		/// the new item's profile-change event, so edits in its control re-run UpdateEnable.
		/// Finally it repaints the list so the text colours follow the new state.
		/// </summary>
		private void lbReports_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            if (m_cancelLBEvents)
            {
                return;
            }
            if (m_currentIndex != -1)
            {
                m_componentsState[m_currentIndex] = OnDeselect(m_currentIndex);
            }

            m_currentIndex = lbReports.SelectedIndex;
            if (m_currentIndex != -1)
            {
                m_componentsState[m_currentIndex] = OnSelect(m_currentIndex);
            }

			int index = m_currentIndex;

			if(index >= 0 && lbReports.Items.Count > 0)
			{
				// An index past the end is clamped to the last item.
				if(lbReports.Items.Count <= index)
				{
					index = lbReports.Items.Count - 1;
				}
				ISegStudyItem subReport = (ISegStudyItem)lbReports.Items[index];
				subReport.CustomizeControl.SelectedTGOrProfileChanged += new Action(delegate()
				{
					this.UpdateEnable();
				});
			}
			lbReports.Refresh();
			UpdateEnable();
		}

        /// <summary>
        /// The shown control is deactivated and unloaded while the save-as dialog and the template
        /// save run, then selected again, and both outcomes update its state. Only BAException is
        /// caught and shown here.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            if (m_currentIndex != -1)
            {
                m_componentsState[m_currentIndex] = OnDeselect(m_currentIndex);
            }
            if (m_saveAsDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    ((SegStudyComponent)Owner).SaveAsTemplate(m_saveAsDialog.TemplateName, m_saveAsDialog.Comments, m_saveAsDialog.SaveParameters);
                }
                catch (BAException ex)
                {
                    Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(ex));
                }
            }
            if (m_currentIndex != -1)
            {
                m_componentsState[m_currentIndex] = OnSelect(m_currentIndex);
            }
        }

        /// <summary>
        /// Writes the check box value straight into the metadata on every change.
        /// </summary>
        private void chkGenerateContents_CheckedChanged(object sender, EventArgs e)
        {
            ((SegStudyComponent)Owner).Metadata.GenerateContents = chkGenerateContents.Checked;
        }

        /// <summary>
        /// Text colour, from highest priority down: blue for items whose control is a
        /// ReportControl, red for items whose last select or deselect failed, white for the current
        /// item and black for the rest. Any exception while drawing is caught and ignored.
        /// </summary>
        private void lbReports_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            try
            {
                ISegStudyItem item = (ISegStudyItem)lbReports.Items[e.Index];
                bool bIsReport = item.CustomizeControl is ReportControl;
                lbReports.DrawMode = DrawMode.OwnerDrawFixed;
                Brush brush;
                if (e.Index == m_currentIndex)
                {
                    brush = Brushes.White;
                }
                else
                {
                    brush = Brushes.Black;
                }
                e.DrawBackground();
                if (e.Index == -1)
                {
                    return;
                }
                if (!m_componentsState[e.Index])
                {
                    brush = Brushes.Red;
                }

                if (bIsReport)
                {
                    brush = Brushes.Blue;
                }

                e.Graphics.DrawString(item.Caption, e.Font, brush, e.Bounds, StringFormat.GenericDefault);
                e.DrawFocusRectangle();
            }
            catch
            {
            }
        }
        #endregion
        #region private methods

        /// <summary>
        /// Loads the item's control, puts it in the panel, makes it visible and activates it. A
        /// failed activation is undone by deactivating, hiding, clearing the panel and unloading,
        /// and a failed load is followed by an unload. Exceptions are shown as messages and count
        /// as failure. Returns true only when the control is left loaded and active.
        /// </summary>
        private bool OnSelect(int index)
		{
			bool bRet = true;
			ISegStudyItem item = (ISegStudyItem)lbReports.Items[index];
			item.CustomizeControl.Visible = false;
            try
            {
                bRet = item.CustomizeControl.OnLoad();
            }
            catch (Exception exc)
            {
                bRet = false;
                Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(exc));
            }
			if(bRet)
			{
				panel.Controls.Add((Control)item.CustomizeControl);
				item.CustomizeControl.Visible = true;	
				try
				{
					bRet = item.CustomizeControl.OnActivate();
				}
                catch (Exception e)
                {
                    bRet = false;
                    Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(e));
                }
                if (!bRet)
                {
                    try
                    {
                        item.CustomizeControl.OnDeactivate();
                    }
                    catch (Exception exc)
                    {
                        Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(exc));
                    }

                    item.CustomizeControl.Visible = false;
                    panel.Controls.Clear();
                    try
                    {
                        item.CustomizeControl.OnUnload();
                    }
                    catch (Exception e)
                    {
                        Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(e));
                    }
                }
            }
            else
			{
				try
				{
					item.CustomizeControl.OnUnload();
                }
                catch (Exception e)
                {
                    Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(e));
                }
            }
            return bRet;
        }

        /// <summary>
        /// Deactivates, hides and unloads the item's control and empties the panel, trying every
        /// step even after one fails. Returns true for an empty list; otherwise it returns false if
        /// deactivation or unload failed.
        /// </summary>
        private bool OnDeselect(int index)
		{
			bool bRet = true;

			if(lbReports.Items.Count == 0)
			{
				return bRet;
			}
			
			// An index left past the end, such as after a removal, is clamped to the last item.
			if(lbReports.Items.Count <= index)
			{
				index = lbReports.Items.Count - 1;
			}
			
			ISegStudyItem item = (ISegStudyItem)lbReports.Items[index];  
			try
			{
				bRet = item.CustomizeControl.OnDeactivate();
			}
			catch(Exception ex)
			{
				bRet = false;
				Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(ex));
			}
			item.CustomizeControl.Visible = false;
			panel.Controls.Clear();
			try
			{
				item.CustomizeControl.OnUnload();
			}
			catch(Exception ex)
			{
                bRet = false;
				Utilities.ShowMessage(Handle, UtilitiesDesktop.GetErrorMessage(ex));
			}
            // reset UI approach
            item.CustomizeControl.UseCommonParameters = true;
            return bRet;
        }

        /// <summary>
        /// Refills the list box from Owner.Components. m_currentIndex is reset first so the
        /// selection handler has no stale item to deselect. Each state slot is added before its
        /// item because selecting the item writes to that slot. Selecting each item in turn loads
        /// and then unloads every control but the last, which stays selected.
        /// </summary>
        private void LoadItems()
        {
            IBA9ComponentCollection bacol = ((BaseComponent)Owner).Components;
            m_currentIndex = -1;
            lbReports.Items.Clear();
            m_componentsState.Clear();
            for (int i = 0; i < bacol.Count; i++)
            {
                m_componentsState.Add(false);
                int index = lbReports.Items.Add((BAInterfaces.IBA9Component)bacol[i]);
                lbReports.SelectedIndex = index;
            }       
        }

        /// <summary>
        /// Enables Add only when the selection dialog exists, and Next only when the list is
        /// non-empty and, if an item is current, its control reports a valid state.
        /// </summary>
        private void UpdateEnable()
        {
            bool bIsOK = true;
            int index = m_currentIndex;

            // Validation is checked only when there is a current index. At -1, Next
            // depends only on the list being non-empty.
            if (index >= 0 && lbReports.Items.Count > 0)
            {
                if (lbReports.Items.Count <= index)
                {
                    index = lbReports.Items.Count - 1;
                }

                ISegStudyItem subReport = (ISegStudyItem)lbReports.Items[index];
                bIsOK = subReport.CustomizeControl.ValidateState();
            }

            btnAdd.Enabled = (m_itemSelectionDialog != null);
            Wizard.EnableNext(lbReports.Items.Count > 0 ? bIsOK : false);
        }

        /// <summary>
        /// Swaps the selected item with its neighbour in all five parallel lists by removing it and
        /// reinserting it one step up or down. Moving index 2 up places it at 1 and shifts the
        /// former index 1 to 2. m_currentIndex is set directly because the callers suppress the
        /// selection handler.
        /// </summary>
        private void MoveItem(bool moveUp)
		{
            int increment = 1;
            if (moveUp)
            {
                increment = -1;
            }
			int itemIndex = lbReports.SelectedIndex;
			//Deactivate panel
			lbReports.ClearSelected();
			//Swap IBA9 components
			object tmp = lbReports.Items[itemIndex];

			lbReports.Items.RemoveAt(itemIndex);
			lbReports.Items.Insert(itemIndex + increment,tmp);
			m_currentIndex = itemIndex + increment;
			lbReports.SelectedIndex = itemIndex + increment;

			IBA9ComponentCollection coll = ((BaseComponent)Owner).Components;
			IBA9Component tmpIBA9Component = coll [itemIndex];
			coll.RemoveAt(itemIndex);
			coll.Insert(itemIndex + increment, tmpIBA9Component);

            IPropertySetCollection psc = ((SegStudyComponent)Owner).ResultPropColl;
			IPropertySet tmpPSet = psc[itemIndex];
			psc.RemoveAt(itemIndex);
			psc.Insert(itemIndex + increment, tmpPSet);

            bool tmpBool = m_componentsState[itemIndex];
            m_componentsState.RemoveAt(itemIndex);
            m_componentsState.Insert(itemIndex + increment, tmpBool);

            SegStudyMetadata stMeta = ((SegStudyComponent)Owner).Metadata;
			SubReport tmpSR = stMeta.SubReports[itemIndex];

			stMeta.SubReports.RemoveAt(itemIndex);
			stMeta.SubReports.Insert(itemIndex + increment, tmpSR);
        }
        

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookCreationPage));
            this.panel = new System.Windows.Forms.Panel();
            this.IL = new System.Windows.Forms.ImageList(this.components);
            this.lbReports = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDn = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkGenerateContents = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel.Name = "panel";
            // 
            // IL
            // 
            this.IL.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL.ImageStream")));
            this.IL.TransparentColor = System.Drawing.Color.White;
            this.IL.Images.SetKeyName(0, "");
            this.IL.Images.SetKeyName(1, "");
            this.IL.Images.SetKeyName(2, "");
            this.IL.Images.SetKeyName(3, "");
            this.IL.Images.SetKeyName(4, "");
            // 
            // lbReports
            // 
            this.lbReports.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.lbReports, "lbReports");
            this.lbReports.Name = "lbReports";
            this.lbReports.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbReports_DrawItem);
            this.lbReports.SelectedIndexChanged += new System.EventHandler(this.lbReports_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.ImageList = this.IL;
            this.btnAdd.Name = "btnAdd";
            this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDel
            // 
            resources.ApplyResources(this.btnDel, "btnDel");
            this.btnDel.ImageList = this.IL;
            this.btnDel.Name = "btnDel";
            this.toolTip1.SetToolTip(this.btnDel, resources.GetString("btnDel.ToolTip"));
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnUp
            // 
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.ImageList = this.IL;
            this.btnUp.Name = "btnUp";
            this.toolTip1.SetToolTip(this.btnUp, resources.GetString("btnUp.ToolTip"));
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDn
            // 
            resources.ApplyResources(this.btnDn, "btnDn");
            this.btnDn.ImageList = this.IL;
            this.btnDn.Name = "btnDn";
            this.toolTip1.SetToolTip(this.btnDn, resources.GetString("btnDn.ToolTip"));
            this.btnDn.Click += new System.EventHandler(this.btnDn_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.ImageList = this.IL;
            this.btnSave.Name = "btnSave";
            this.toolTip1.SetToolTip(this.btnSave, resources.GetString("btnSave.ToolTip"));
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkGenerateContents
            // 
            this.chkGenerateContents.Checked = true;
            this.chkGenerateContents.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkGenerateContents, "chkGenerateContents");
            this.chkGenerateContents.Name = "chkGenerateContents";
            this.chkGenerateContents.CheckedChanged += new System.EventHandler(this.chkGenerateContents_CheckedChanged);
            // 
            // BookCreationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkGenerateContents);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDn);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lbReports);
            this.Controls.Add(this.panel);
            this.Name = "BookCreationPage";
            this.ResumeLayout(false);

        }
        #endregion
        #region fields
        /// <summary>
        /// Null when the dialog could not be created in the constructor.
        /// </summary>
        SegStudyItemSelectionDialog m_itemSelectionDialog;
        /// <summary>
        /// True while MoveItem runs, so the selection handler returns at once.
        /// </summary>
        private bool m_cancelLBEvents = false;

        private System.Windows.Forms.Panel panel;

        private System.Windows.Forms.ListBox lbReports;
		/// <summary>
		/// Index whose control is shown in the panel, or -1 for none.
		/// </summary>
		private int m_currentIndex = -1;

		/// <summary>
		/// Selection received through the SelectedIndex setter and applied in OnLoad.
		/// </summary>
		private int m_storedIndex = -1;

		private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ImageList IL;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button btnDn;
        private System.Windows.Forms.Button btnSave;
        private SaveAsTemplateDialog m_saveAsDialog = new SaveAsTemplateDialog();
        private System.Windows.Forms.ToolTip toolTip1;
        private CheckBox chkGenerateContents;

        /// <summary>
        /// List that accepts only bool values; the CollectionBase hooks throw ArgumentException for
        /// any other type.
        /// </summary>
        private class BoolCollection : CollectionBase
        {
            public bool this[int index]
            {
                get
                {
                    return (bool)this.List[index];
                }
                set
                {
                    this.List[index] = value;
                }
            }
            public int Add(bool value)
            {
                return (this.List.Add(value));
            }
            public int IndexOf(bool value)
            {
                return (this.List.IndexOf(value));
            }
            public void Insert(int index, bool value)
            {
                this.List.Insert(index, value);
            }
            public void Remove(bool value)
            {
                this.List.Remove(value);
            }
            public bool Contains(bool value)
            {
                return (this.List.Contains(value));
            }
            protected override void OnInsert(int index, Object value)
            {
                if (!value.GetType().Equals(typeof(System.Boolean)))
                {
                    throw new ArgumentException("value must be of type bool.", "value");
                }
            }
            protected override void OnRemove(int index, Object value)
            {
                if (!value.GetType().Equals(typeof(System.Boolean)))
                {
                    throw new ArgumentException("value must be of type bool.", "value");
                }
            }
            protected override void OnSet(int index, Object oldValue, Object newValue)
            {
                if (!newValue.GetType().Equals(typeof(System.Boolean)))
                {
                    throw new ArgumentException("newValue must be of type bool.", "newValue");
                }
            }
            protected override void OnValidate(Object value)
            {
                if (!value.GetType().Equals(typeof(System.Boolean)))
                {
                    throw new System.ArgumentException("value must be of type bool.");
                }
            }
        }

        /// <summary>
        /// One entry per list item, parallel to the list box, true when the item's last select or
        /// deselect succeeded. An entry is drawn red when false, and all entries must be true for
        /// OnNext.
        /// </summary>
        private BoolCollection m_componentsState = new BoolCollection();
	    #endregion
    }
}
