using System.IO;
using System.Windows.Forms;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
    /// <summary>Checks the segmentation profile chosen in a combo box (its items are the profiles' names).</summary>
    public class ProfileSegmSystemTagChecker : BaseSegmSystemTagChecker
    {
        public ProfileSegmSystemTagChecker(ComboBox comboBox, Control owner, ErrorProvider errorProvider)
            : base(comboBox, owner, errorProvider)
        {
        }

        /// <summary>Checks the profile chosen in the combo box (of the active project's profiles).</summary>
        public void Check()
        {
            object selected = ComboBox == null ? null : ComboBox.SelectedItem;
            if (selected == null)
            {
                RemoveError();
                return;
            }
            SegProfileMetadataClass metadata = null;
            IBAProject project = dalraRa.Common.Utilities.GetActiveProject();
            if (project != null)
                metadata = SegProfileMetadataClass.Deserialize(Path.Combine(((IBAFolder)project.SegmentationProfilesFolder).Path, selected.ToString()));
            Check(metadata, selected.ToString());
        }

        /// <summary>Checks the given profile; null (no profile chosen) passes.</summary>
        public void Check(SegProfileMetadataClass metadata)
        {
            Check(metadata, ComboBox != null && ComboBox.SelectedItem != null ? ComboBox.SelectedItem.ToString() : "");
        }

        private void Check(SegProfileMetadataClass metadata, string name)
        {
            CheckTag(name, metadata == null ? null : (metadata.SegmentationSystemTag ?? ""));
        }
    }
}
