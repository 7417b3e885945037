using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.CommonPages
{
    /// <summary>
    /// First page of a category's main wizard (trade areas, analyses): lists the components that
    /// the category server finds in the category, under their group headings, and goes on with the
    /// pages of the one chosen. The main component executes the chosen component at the end.
    /// </summary>
    [ComVisible(true)]
    [Guid("6D0F3B52-8C1E-4F57-9E23-2A7B4C6D8E91")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ComponentSelectionPage : BaseWizardPage
    {
        private Label lblPrompt;
        private TreeView tvComponents;
        private Label lblHint;

        private ba9CategoryType m_category;
        private string m_selectedName = "";
        private IBA9Component m_selectedComponent;

        public ComponentSelectionPage()
        {
        }

        /// <summary>The category whose components the page lists.</summary>
        public ba9CategoryType Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        /// <summary>Which of the category's components the page lists (null: all).</summary>
        public Predicate<IBA9Component> Filter { get; set; }

        /// <summary>The chosen component, initialised with its pages once the user went on.</summary>
        public IBA9Component SelectedComponent
        {
            get { return m_selectedComponent; }
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.tvComponents = new TreeView();
            this.lblHint = new Label();
            this.SuspendLayout();

            this.lblPrompt.Location = new Point(8, 8);
            this.lblPrompt.Size = new Size(380, 16);
            this.lblPrompt.Text = "What do you want to create?";

            this.tvComponents.Name = "tvComponents";
            this.tvComponents.Location = new Point(8, 28);
            this.tvComponents.Size = new Size(380, 170);
            this.tvComponents.HideSelection = false;
            this.tvComponents.AfterSelect += new TreeViewEventHandler(this.tvComponents_AfterSelect);

            this.lblHint.Location = new Point(8, 204);
            this.lblHint.Size = new Size(380, 48);

            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.tvComponents);
            this.Controls.Add(this.lblHint);
            this.Name = "ComponentSelectionPage";
            this.Size = new Size(400, 260);
            this.ResumeLayout(false);
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
            // FillComponents comes after base.Init so that a component name restored from the
            // saved settings can preselect its node.
            FillComponents();
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            // A missing or non-string value keeps the current name.
            m_selectedName = WizardUtilities.GetPropertyOrNull(propertySet, PageName + ".SelectedComponent") as string ?? m_selectedName;
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            TreeNode node = SelectedNode;
            // With a group heading or nothing selected, the last chosen name is saved unchanged.
            if (node != null)
                m_selectedName = ((IBA9ComponentInfo)node.Tag).Name;
            propertySet.SetProperty(PageName + ".SelectedComponent", m_selectedName);
        }

        public override bool OnLoad()
        {
            UpdateNext();
            return base.OnLoad();
        }

        public override bool OnNext()
        {
            // A selected group heading counts as no choice.
            if (SelectedNode == null)
            {
                MsgUtilities.ShowErrorMessage(m_application, "Choose one of the options.");
                return false;
            }
            return base.OnNext();
        }

        public override bool HasChildPages()
        {
            // Always reports child pages. They are the chosen component's pages, added in
            // DefferedSubTreeLoading.
            return true;
        }

        /// <summary>A fresh instance of the chosen component adds its pages after this page.</summary>
        protected override void DefferedSubTreeLoading()
        {
            TreeNode node = SelectedNode;
            if (node == null)
                return;
            // A new instance of the listed component's type, so the listed object stays untouched.
            // The type needs a public parameterless constructor.
            m_selectedComponent = (IBA9Component)Activator.CreateInstance(node.Tag.GetType());
            BaseComponent owner = Owner as BaseComponent;
            BaseComponent selected = m_selectedComponent as BaseComponent;
            if (selected != null && owner != null)
                selected.ResultProperties = owner.ResultProperties ?? m_resultProperties;
            m_selectedComponent.Init(m_application, new PropertySetClass());
            // A component without a first page adds no pages.
            if (m_selectedComponent.FirstWizardPage != null)
                AddPageInternally(m_selectedComponent.FirstWizardPage);
        }

        /// <summary>Components under their group headings (category objects), in the server's order.</summary>
        private void FillComponents()
        {
            tvComponents.Nodes.Clear();
            IArray options = new CategoryServer().GetAllOptions(m_category, true);

            // Keyed by the group class GUID. Guid.ToString() gives lowercase with no braces, so
            // ParentGUID "{6D0F...}" is trimmed to "6D0F..." and compared ignoring case.
            Dictionary<string, TreeNode> groups = new Dictionary<string, TreeNode>(StringComparer.OrdinalIgnoreCase);
            // Two passes: all headings exist before any component looks for its group, whatever
            // the order of the array.
            for (int i = 0; i < options.Count; i++)
            {
                BaseCategoryObject group = options.get_Element(i) as BaseCategoryObject;
                if (group == null)
                    continue;
                TreeNode groupNode = new TreeNode(group.Caption);
                groups[group.GetType().GUID.ToString()] = groupNode;
                tvComponents.Nodes.Add(groupNode);
            }

            TreeNode toSelect = null;
            for (int i = 0; i < options.Count; i++)
            {
                IBA9Component component = options.get_Element(i) as IBA9Component;
                IBA9ComponentInfo info = component as IBA9ComponentInfo;
                if (component == null || info == null || !component.Enabled || (Filter != null && !Filter(component)))
                    continue;
                // Every '&' is removed from the caption.
                TreeNode node = new TreeNode(info.Caption.Replace("&", ""));
                node.Tag = component;
                node.ToolTipText = info.Hint;

                TreeNode groupNode = null;
                BaseComponent bc = component as BaseComponent;
                if (bc != null && !string.IsNullOrEmpty(bc.ParentGUID))
                    groups.TryGetValue(bc.ParentGUID.Trim('{', '}'), out groupNode);
                if (groupNode != null)
                    groupNode.Nodes.Add(node);
                else
                    tvComponents.Nodes.Add(node);

                // If several components share the saved name, the last one is selected.
                if (info.Name == m_selectedName)
                    toSelect = node;
            }
            foreach (TreeNode groupNode in groups.Values)
            {
                // Headings whose components were all disabled or filtered out are dropped.
                if (groupNode.Nodes.Count == 0)
                    tvComponents.Nodes.Remove(groupNode);
            }
            tvComponents.ExpandAll();
            // The saved choice, else the first component.
            if (toSelect == null)
                toSelect = FirstComponentNode(tvComponents.Nodes);
            if (toSelect != null)
                tvComponents.SelectedNode = toSelect;
        }

        /// <summary>
        /// Depth-first, in tree order, so a top-level component before the first heading wins over
        /// the heading's children.
        /// </summary>
        private static TreeNode FirstComponentNode(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is IBA9Component)
                    return node;
                TreeNode child = FirstComponentNode(node.Nodes);
                if (child != null)
                    return child;
            }
            return null;
        }

        private TreeNode SelectedNode
        {
            get
            {
                TreeNode node = tvComponents.SelectedNode;
                // Group headings have no component in Tag and read as null here.
                return node != null && node.Tag is IBA9Component ? node : null;
            }
        }

        private void tvComponents_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = SelectedNode;
            IBA9ComponentInfo info = node != null ? node.Tag as IBA9ComponentInfo : null;
            m_selectedName = info != null ? info.Name : "";
            lblHint.Text = info != null ? info.Hint : "";
            UpdateNext();
        }

        private void UpdateNext()
        {
            if (Wizard != null)
                Wizard.EnableNext(SelectedNode != null);
        }
    }
}
