/*
 * Builds a target group across two pages and writes it into the project. TargetGroupSegmentsPage
 * collects segment IDs from the project's segmentation profiles, turns the checked ones into named
 * targets inside one TargetGroupDataClass, and passes that object on as result
 * SegmentationTargetGroup. TargetGroupNamePage follows and collects the name and comments. Execute
 * then recreates the group's folder, serializes the group and a system tag file into it, and saves
 * the comments on the folder item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.CommonPages;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// The wizard of the Segmentation Target Groups command: a target group made of named targets
    /// (e.g. core and developmental), each a set of segments chosen among those of the project's
    /// profiles, written as the project's "Target Groups/&lt;name&gt;/TargetGroup.xml".
    /// </summary>
    [ComVisible(true)]
    [Guid("B5E7D2F3-4C6A-4B89-8D1E-2F3A4B5C6D72")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SegmentationTGsMainComponent : BaseComponent
    {
        public override string Caption
        {
            get { return "Target Groups"; }
        }

        public override string DefaultItemName
        {
            get { return "Target Group"; }
        }

        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            // The targets page has no previous page, so it opens the wizard, and the name page is
            // chained after it.
            IBA9WizardPage targetsPage = AddPage(new TargetGroupSegmentsPage(), null, Caption);
            AddPage(new TargetGroupNamePage(), targetsPage, Caption);
            return 0;
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            string name, comments;
            GetBaseParams(resultProperties, out name, out comments);
            // This is the page's own m_group instance, so every target added on the segments page
            // is what gets serialized here.
            TargetGroupDataClass group = (TargetGroupDataClass)GetProperty("SegmentationTargetGroup", resultProperties);

            IBAFolder folder = Utilities.GetActiveProject(m_application).TargetGroupsFolder;
            string path = Path.Combine(folder.Path, name);
            // The name page asked before an existing group of the name is replaced.
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            // The folder is created fresh and empty, so it holds only the two files written next.
            Directory.CreateDirectory(path);
            group.SerializeToFile(Path.Combine(path, TargetGroupMetadataClass.TargetGroupFileName));
            // The tag value is read from the segmentation UI setting "SegmentationSystemTag" and
            // stored beside the group file.
            File.WriteAllText(Path.Combine(path, TargetGroupMetadataClass.SystemTagFileName),
                DatasetUtilities.ReadSegmentationUIValue("SegmentationSystemTag"));

            // The item is looked up only after its files exist on disk, and it then receives the
            // name page's comments.
            dalraRa.Repository.BAFolderItem item = (dalraRa.Repository.BAFolderItem)folder.GetItem(name, "");
            item.Comments = comments;
            item.Save();
        }
    }

    /// <summary>
    /// The targets of a target group: the segments checked form a target of the name given (Add
    /// target keeps it and starts the next one). The segments offered are those of the project's
    /// profiles. Result SegmentationTargetGroup (a TargetGroupDataClass).
    /// </summary>
    [ComVisible(false)]
    public class TargetGroupSegmentsPage : BaseWizardPage
    {
        private TextBox tbTarget;
        private CheckedListBox clbSegments;
        private Button btnAddTarget;
        private ListBox lbTargets;
        /// <summary>
        /// One group lives as long as the page, so going back and forward keeps adding to it; no
        /// code here removes a target.
        /// </summary>
        private readonly TargetGroupDataClass m_group = new TargetGroupDataClass();

        private void InitializeComponent()
        {
            this.tbTarget = new TextBox { Name = "tbTarget", Text = "Core", Location = new Point(8, 28), Size = new Size(180, 20) };
            this.clbSegments = new CheckedListBox { Name = "clbSegments", CheckOnClick = true, Location = new Point(8, 74), Size = new Size(180, 176) };
            this.btnAddTarget = new Button { Name = "btnAddTarget", Text = "Add target >", Location = new Point(196, 74), Size = new Size(90, 23) };
            this.lbTargets = new ListBox { Name = "lbTargets", Location = new Point(294, 74), Size = new Size(180, 176) };
            this.btnAddTarget.Click += delegate { AddTarget(); };
            this.Controls.Add(new Label { Text = "Target name:", Location = new Point(8, 8), Size = new Size(180, 16) });
            this.Controls.Add(this.tbTarget);
            this.Controls.Add(new Label { Text = "Segments of the target:", Location = new Point(8, 54), Size = new Size(180, 16) });
            this.Controls.Add(this.clbSegments);
            this.Controls.Add(this.btnAddTarget);
            this.Controls.Add(new Label { Text = "Targets of the group:", Location = new Point(294, 54), Size = new Size(180, 16) });
            this.Controls.Add(this.lbTargets);
            this.Name = "TargetGroupSegmentsPage";
            this.Size = new Size(480, 260);
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            InitializeComponent();
            base.Init(application, wizardParams, resultProperties);
        }

        /// <summary>The segments of the project's profiles, in order.</summary>
        public override bool OnLoad()
        {
            // The list fills only once, so returning to the page keeps the check states and does
            // not read the profiles again.
            if (clbSegments.Items.Count == 0)
            {
                // The ordinal set drops IDs shared by several profiles and orders them by
                // character code, so "10", "2" and "A" are listed in that order.
                SortedSet<string> segments = new SortedSet<string>(StringComparer.Ordinal);
                IBAFolder folder = (IBAFolder)Utilities.GetActiveProject(m_application).SegmentationProfilesFolder;
                IArray names = folder.GetItemsNames("");
                for (int i = 0; i < names.Count; i++)
                {
                    // A profile that deserializes to null or has no profile data adds no segments.
                    SegProfileMetadataClass profile = SegProfileMetadataClass.Deserialize(Path.Combine(folder.Path, names.get_Element(i).ToString()));
                    if (profile != null && profile.ProfileData != null)
                        foreach (ProfileDataClass.ClusterDataClass cluster in profile.ProfileData.Clusters)
                            segments.Add(cluster.ID);
                }
                foreach (string segment in segments)
                    clbSegments.Items.Add(segment);
            }
            return base.OnLoad();
        }

        /// <summary>Keeps the checked segments as a target; false (with a message) when the target has no name or no segment.</summary>
        private bool AddTarget()
        {
            string error = tbTarget.Text.Trim().Length == 0 ? "Name the target."
                : clbSegments.CheckedItems.Count == 0 ? "Choose the segments of the target." : null;
            if (error != null)
            {
                MsgUtilities.ShowErrorMessage(m_application, error);
                return false;
            }
            TargetGroupDataClass.TargetInfo target = new TargetGroupDataClass.TargetInfo { Name = tbTarget.Text.Trim() };
            // Each checked segment becomes a cluster whose code and name are both the segment's
            // text.
            foreach (object segment in clbSegments.CheckedItems)
                target.Clusters.Add(new TargetGroupDataClass.ClusterInfo { ClusterCode = segment.ToString(), Name = segment.ToString() });
            m_group.Targets.Add(target);
            lbTargets.Items.Add(target.Name);
            // Clearing the name and the checks readies the controls for the next target.
            tbTarget.Text = "";
            for (int i = 0; i < clbSegments.Items.Count; i++)
                clbSegments.SetItemChecked(i, false);
            return true;
        }

        /// <summary>Segments still checked make the last target.</summary>
        public override bool OnNext()
        {
            // A target is added when segments are still checked, or when the group has none yet,
            // so the wizard cannot move on with an empty group. With one target kept and nothing
            // checked, the page simply moves on; with no targets and nothing checked, AddTarget
            // shows its message and Next is refused.
            if ((clbSegments.CheckedItems.Count > 0 || m_group.Targets.Count == 0) && !AddTarget())
                return false;
            return base.OnNext();
        }

        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet != null)
                propertySet.SetProperty("SegmentationTargetGroup", m_group);
        }
    }

    /// <summary>The name of the target group, an item of the project's target groups.</summary>
    [ComVisible(false)]
    public class TargetGroupNamePage : BaseNamePage
    {
        protected override void SpecializeDialog()
        {
            label1.Text = "What do you want to name the target group?";
        }

        protected override IBAFolder ItemsFolder(IBAProject project)
        {
            // The name page checks the chosen name against this folder's existing items.
            return project.TargetGroupsFolder;
        }
    }
}
