/*
 * A modal dialog for choosing a percentage base field and an index base value. Init fills the
 * percentage tree from the summarized sum records it is given, under one category node per
 * category, with a "none" entry placed first and selected by default. The index tree loads its own
 * values in the constructor. Each selection in either tree refreshes its read-only display box and
 * re-evaluates whether OK is enabled. The selected names are read and written through properties,
 * and setting the percentage name depends on the lookup table that Init builds.
 */
using System.Windows.Forms;
using System.Collections;
using dalraRa.Common;
using dalraRa.Shared;

namespace dalraRa.BDSWizard
{
	/// <summary>
	/// Summary description for EditIndexDialog.
	/// </summary>
	public class EditIndexDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Maps a sum record name (a leaf node's Tag) to its node, with the empty string mapped to
		/// the none node; category nodes are never added. Init clears and rebuilds it, and the
		/// SelectedPercentageValueName setter reads it, so a duplicate name leaves only the last
		/// node findable.
		/// </summary>
		Hashtable m_hashPercantageNameToNode = new Hashtable();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
        private GroupBox gbxPercField;
        private GroupBox gbxIndex;
        private dalraRa.Controls.Controls.IndexBaseValueNameTreeView ibvIndex;
        private TreeView tvPercFields;
        private TextBox txtPercentage;
        private TextBox txtIndex;
        private GroupBox gbxBaseField;
        private TextBox txtBaseField;
        public EditIndexDialog()
		{
            dalraRa.Common.Utilities.InitUICulture();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            ibvIndex.LoadIndexBaseValues();
            // The display boxes start blank and are filled only by the AfterSelect handlers below.
            txtIndex.Text = string.Empty;
            txtPercentage.Text = string.Empty;
            txtBaseField.Text = string.Empty;
		}

        public void Init(ArrayList FieldRecords)
        {
            // Clearing both the nodes and the lookup table lets Init be called again without
            // leaving stale entries.
            tvPercFields.Nodes.Clear();
            m_hashPercantageNameToNode.Clear();
            //Add a "NONE" node
            TreeNode noneNode = new TreeNode(Utilities.NONE_STRING_LOCALIZED);
            // The none node's Tag is the empty string rather than null, so it counts as a valid
            // selection in UpdateBtnOkEnabled and reads back as an empty name.
            noneNode.Tag = string.Empty;
            tvPercFields.Nodes.Add(noneNode);
            m_hashPercantageNameToNode[string.Empty] = noneNode;
            //Add grouping categories from BDS
            Hashtable hashNameToTreeNode = new Hashtable();
            foreach (FieldRecord fieldRecord in FieldRecords)
            {
                if (!fieldRecord.Summarized)
                    continue;
                System.Collections.Generic.List<SumRecord> crntSRsList = fieldRecord.Sums;
                foreach (SumRecord sr in crntSRsList)
                {
                    if (sr == null)
                        continue;
                    TreeNode tnCategory = hashNameToTreeNode[sr.Category] as TreeNode;
                    if (tnCategory == null)
                    {//Create new category node
                        tnCategory = new TreeNode(sr.Category);
                        tvPercFields.Nodes.Add(tnCategory);
                        hashNameToTreeNode[sr.Category] = tnCategory;
                    }
                    // Leaves show the alias but carry the name in Tag, which is what
                    // SelectedPercentageValueName returns.
                    TreeNode tn = new TreeNode(sr.Alias);
                    tn.Tag = sr.Name;
                    tnCategory.Nodes.Add(tn);
                    m_hashPercantageNameToNode[tn.Tag] = tn;
                }
            }
            // The default is "no percentage base", not a blank selection.
            tvPercFields.SelectedNode = noneNode;
        }

        public string SelectedPercentageValueName
        {
            get
            {
                TreeNode selNode = tvPercFields.SelectedNode;
                if (selNode == null)
                    return string.Empty;
                // Category nodes have no Tag, so selecting a category reads the same as none: an
                // empty string.
                string name = selNode.Tag as string;
                if (name != null)
                    return name;
                else
                    return string.Empty;
            }
            set
            {
                // Null clears the selection; a name not in the table also yields null from the
                // Hashtable and clears it.
                if (value == null)
                {
                    tvPercFields.SelectedNode = null;
                    return;
                }
                TreeNode node = m_hashPercantageNameToNode[value] as TreeNode;
                tvPercFields.SelectedNode = node;
            }
        }

        public string SelectedIndexBaseValueName
        {
            get
            {
                return this.ibvIndex.SelectedIndexBaseValueName;
            }
            set
            {
                this.ibvIndex.SelectedIndexBaseValueName = value;
            }
        }

        public string BaseFieldAlias
        {
            set
            {
                // A null alias leaves the previous text in place.
                if (value != null)
                {
                    txtBaseField.Text = value;
                }
            }
        }

        private void tvPercFields_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateBtnOkEnabled();
            // A category node has a null Tag and shows nothing, while the none node shows its
            // localized text.
            if (tvPercFields.SelectedNode == null || tvPercFields.SelectedNode.Tag == null)
            {
                txtPercentage.Text = string.Empty;
                return;
            }
            txtPercentage.Text = tvPercFields.SelectedNode.Text;
        }

        private void ibvIndex_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateBtnOkEnabled();
            txtIndex.Text = ibvIndex.SelectedIndexBaseValueAlias;
        }

        private bool UpdateBtnOkEnabled()
        {
            // OK needs a name node in the index tree and a percentage node with a non-null Tag,
            // which is either the none node or a field leaf but never a category.
            bool nowEnabled = ibvIndex.IsNameNodeSelected &&
                tvPercFields.SelectedNode != null && tvPercFields.SelectedNode.Tag != null;
            this.btnOk.Enabled = nowEnabled;
            return nowEnabled;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditIndexDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbxPercField = new System.Windows.Forms.GroupBox();
            this.txtPercentage = new System.Windows.Forms.TextBox();
            this.tvPercFields = new System.Windows.Forms.TreeView();
            this.gbxIndex = new System.Windows.Forms.GroupBox();
            this.txtIndex = new System.Windows.Forms.TextBox();
            this.ibvIndex = new dalraRa.Controls.Controls.IndexBaseValueNameTreeView();
            this.gbxBaseField = new System.Windows.Forms.GroupBox();
            this.txtBaseField = new System.Windows.Forms.TextBox();
            this.gbxPercField.SuspendLayout();
            this.gbxIndex.SuspendLayout();
            this.gbxBaseField.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbxPercField
            // 
            this.gbxPercField.Controls.Add(this.txtPercentage);
            this.gbxPercField.Controls.Add(this.tvPercFields);
            resources.ApplyResources(this.gbxPercField, "gbxPercField");
            this.gbxPercField.Name = "gbxPercField";
            this.gbxPercField.TabStop = false;
            // 
            // txtPercentage
            // 
            resources.ApplyResources(this.txtPercentage, "txtPercentage");
            this.txtPercentage.Name = "txtPercentage";
            this.txtPercentage.ReadOnly = true;
            this.txtPercentage.TabStop = false;
            // 
            // tvPercFields
            // 
            resources.ApplyResources(this.tvPercFields, "tvPercFields");
            this.tvPercFields.Name = "tvPercFields";
            this.tvPercFields.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvPercFields_AfterSelect);
            // 
            // gbxIndex
            // 
            this.gbxIndex.Controls.Add(this.txtIndex);
            this.gbxIndex.Controls.Add(this.ibvIndex);
            resources.ApplyResources(this.gbxIndex, "gbxIndex");
            this.gbxIndex.Name = "gbxIndex";
            this.gbxIndex.TabStop = false;
            // 
            // txtIndex
            // 
            resources.ApplyResources(this.txtIndex, "txtIndex");
            this.txtIndex.Name = "txtIndex";
            this.txtIndex.ReadOnly = true;
            this.txtIndex.TabStop = false;
            // 
            // ibvIndex
            // 
            resources.ApplyResources(this.ibvIndex, "ibvIndex");
            this.ibvIndex.Name = "ibvIndex";
            this.ibvIndex.SelectedIndexBaseValueAlias = null;
            this.ibvIndex.SelectedIndexBaseValueName = null;
            this.ibvIndex.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ibvIndex_AfterSelect);
            // 
            // gbxBaseField
            // 
            this.gbxBaseField.Controls.Add(this.txtBaseField);
            resources.ApplyResources(this.gbxBaseField, "gbxBaseField");
            this.gbxBaseField.Name = "gbxBaseField";
            this.gbxBaseField.TabStop = false;
            // 
            // txtBaseField
            // 
            resources.ApplyResources(this.txtBaseField, "txtBaseField");
            this.txtBaseField.Name = "txtBaseField";
            this.txtBaseField.ReadOnly = true;
            this.txtBaseField.TabStop = false;
            // 
            // EditIndexDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.gbxBaseField);
            this.Controls.Add(this.gbxIndex);
            this.Controls.Add(this.gbxPercField);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditIndexDialog";
            this.ShowInTaskbar = false;
            this.gbxPercField.ResumeLayout(false);
            this.gbxPercField.PerformLayout();
            this.gbxIndex.ResumeLayout(false);
            this.gbxIndex.PerformLayout();
            this.gbxBaseField.ResumeLayout(false);
            this.gbxBaseField.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
    }

}
