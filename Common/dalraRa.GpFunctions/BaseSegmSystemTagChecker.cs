using System.Reflection;
using System.Windows.Forms;
using dalraRa.Common;

namespace dalraRa.GpFunctions
{
    /// <summary>
    /// Checks that the profile or target group chosen in a combo box was made with the
    /// segmentation system of the current data set, and marks the combo with an error when not
    /// (or when there is no segmentation data to compare with: the data is licensed per data set).
    /// Without an error provider of its own it marks the combo in the owner's (its first one), so
    /// that the owner refuses the item as with one.
    /// </summary>
    public abstract class BaseSegmSystemTagChecker
    {
        private readonly ComboBox m_comboBox;
        private readonly Control m_owner;
        private readonly ErrorProvider m_errorProvider;
        private bool m_ok = true;

        protected BaseSegmSystemTagChecker(ComboBox comboBox, Control owner, ErrorProvider errorProvider)
        {
            m_comboBox = comboBox;
            m_owner = owner;
            m_errorProvider = errorProvider ?? OwnersErrorProvider(owner);
        }

        private static ErrorProvider OwnersErrorProvider(Control owner)
        {
            for (System.Type type = owner == null ? null : owner.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(ErrorProvider).IsAssignableFrom(field.FieldType) && field.GetValue(owner) != null)
                        return (ErrorProvider)field.GetValue(owner);
            return null;
        }

        protected ComboBox ComboBox
        {
            get { return m_comboBox; }
        }

        /// <summary>Whether the last check passed.</summary>
        public bool IsOK()
        {
            return m_ok;
        }

        /// <summary>Clears the mark of the last check.</summary>
        public void RemoveError()
        {
            m_ok = true;
            if (m_errorProvider != null && m_comboBox != null)
                m_errorProvider.SetError(m_comboBox, "");
        }

        /// <summary>
        /// Checks an item made with the given segmentation system tag: it must be the current data
        /// set's segmentation system. Nothing chosen (null tag) passes.
        /// </summary>
        protected void CheckTag(string itemName, string tag)
        {
            if (tag == null)
            {
                RemoveError();
                return;
            }
            string current = DatasetUtilities.ReadSegmentationUIValue("SegmentationSystemTag");
            string error = null;
            if (!DatasetUtilities.SegmentationTaskExists())
                error = "No segmentation data is available to use '" + itemName + "' with.";
            else if (tag.Length > 0 && current.Length > 0 && tag != current)
                error = "'" + itemName + "' was made with another segmentation system.";
            m_ok = error == null;
            if (m_errorProvider != null && m_comboBox != null)
                m_errorProvider.SetError(m_comboBox, error ?? "");
        }
    }
}
