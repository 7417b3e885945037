using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAInterfaces;
using dalraRa.Common;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Chooses one of the saved field lists (a combo) and saves the fields chosen now as a list of the
    /// user's own (Save). Choosing a list raises onChangeIndex (the owner reads CurrentFieldList);
    /// Save raises onSaveUserList, and the owner hands the fields over through SetListSelectedFields.
    /// </summary>
    public class FieldsListsControl : UserControl
    {
        public delegate void MyHandler();

        public event MyHandler onChangeIndex;
        public event MyHandler onSaveUserList;

        private readonly ComboBox m_lists = new ComboBox();
        private readonly Button m_save = new Button();
        private readonly List<IFieldList> m_fieldLists = new List<IFieldList>();

        public FieldsListsControl()
        {
            m_lists.DropDownStyle = ComboBoxStyle.DropDownList;
            m_lists.Dock = DockStyle.Fill;
            m_lists.SelectedIndexChanged += (s, e) =>
            {
                if (onChangeIndex != null)
                    onChangeIndex();
            };
            m_save.Text = "Save...";
            m_save.Dock = DockStyle.Right;
            m_save.Width = 70;
            m_save.Click += (s, e) =>
            {
                if (onSaveUserList != null)
                    onSaveUserList();
            };
            Controls.Add(m_lists);
            Controls.Add(m_save);
            Height = 23;
        }

        /// <summary>The lists offered.</summary>
        public IList<IFieldList> FieldLists
        {
            get { return m_fieldLists; }
        }

        /// <summary>The chosen list, or null.</summary>
        public IFieldList CurrentFieldList
        {
            get { return m_lists.SelectedItem as IFieldList; }
        }

        /// <summary>Saves the fields (names) as a new list of the user's own and chooses it.</summary>
        public IArray SetListSelectedFields
        {
            set
            {
                FieldList list = new FieldList("User list " + (m_fieldLists.Count + 1), FieldList.FieldListCategory.Custom);
                list.ListVisibleFields = value;
                m_fieldLists.Add(list);
                m_lists.Items.Add(list);
                m_lists.SelectedItem = list;
            }
        }
    }
}
