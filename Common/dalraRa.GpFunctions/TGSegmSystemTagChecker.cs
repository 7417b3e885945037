using System.IO;
using System.Windows.Forms;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
    /// <summary>Checks the target group chosen in a combo box (its items are the groups' names).</summary>
    public class TGSegmSystemTagChecker : BaseSegmSystemTagChecker
    {
        public TGSegmSystemTagChecker(ComboBox comboBox, Control owner, ErrorProvider errorProvider)
            : base(comboBox, owner, errorProvider)
        {
        }

        /// <summary>A checker that marks the combo in the owner's error provider.</summary>
        public TGSegmSystemTagChecker(ComboBox comboBox, Control owner)
            : base(comboBox, owner, null)
        {
        }

        /// <summary>Checks the group chosen in the combo box (of the active project's target groups).</summary>
        public void Check()
        {
            object selected = ComboBox == null ? null : ComboBox.SelectedItem;
            if (selected == null)
            {
                RemoveError();
                return;
            }
            TargetGroupMetadataClass metadata = null;
            IBAProject project = dalraRa.Common.Utilities.GetActiveProject();
            if (project != null)
            {
                string folder = Path.Combine(project.TargetGroupsFolder.Path, selected.ToString());
                if (File.Exists(Path.Combine(folder, TargetGroupMetadataClass.TargetGroupFileName)))
                    metadata = TargetGroupMetadataClass.Deserialize(folder);
            }
            Check(metadata);
        }

        /// <summary>Checks the given group; null (no group chosen) passes.</summary>
        public void Check(TargetGroupMetadataClass metadata)
        {
            string name = ComboBox != null && ComboBox.SelectedItem != null ? ComboBox.SelectedItem.ToString() : "";
            CheckTag(name, metadata == null ? null : (metadata.SegmentationSystemTag ?? ""));
        }
    }
}
