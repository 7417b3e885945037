using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// Picks commands and components for the Favorites section. The left list holds the command
	/// categories and the component categories, the right list the items of the chosen category.
	/// The dialog is modeless: Shortcuts reads SelectedCommandItems when it closes with OK, and
	/// items can also be dragged from the list straight into the Favorites section.
	/// </summary>
	public class SelectCommandDialog : Form
	{
		private ListBox m_categories;
		private ListView m_commands;
		private Button m_btnOK;
		private Button m_btnCancel;
		private ImageList m_images;

		public SelectCommandDialog()
		{
			InitializeComponent();

			foreach (CommandCategory category in CommandCategory.CommandCategories)
				m_categories.Items.Add(category);
			foreach (CommandCategory category in CommandCategory.BAComponentCategories)
				m_categories.Items.Add(category);
			if (m_categories.Items.Count > 0)
				m_categories.SelectedIndex = 0;
		}

		/// <summary>
		/// The items checked in the right-hand list, in list order.
		/// </summary>
		public IEnumerable<CommandItemWrapper> SelectedCommandItems
		{
			get
			{
				List<CommandItemWrapper> items = new List<CommandItemWrapper>();
				foreach (ListViewItem item in m_commands.SelectedItems)
					items.Add((CommandItemWrapper)item.Tag);
				return items;
			}
		}

		/// <summary>
		/// Called once dragged items have been added to the Favorites section, so that OK does not
		/// add them a second time.
		/// </summary>
		public void ClearSelection()
		{
			m_commands.SelectedItems.Clear();
		}

		private void Categories_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_commands.BeginUpdate();
			m_commands.Items.Clear();
			m_images.Images.Clear();
			CommandCategory category = m_categories.SelectedItem as CommandCategory;
			if (category != null)
			{
				foreach (CommandItemWrapper command in category.Commands)
				{
					ListViewItem item = new ListViewItem(command.Caption);
					item.Tag = command;
					if (command.Bitmap != null)
					{
						m_images.Images.Add(command.Bitmap);
						item.ImageIndex = m_images.Images.Count - 1;
					}
					m_commands.Items.Add(item);
				}
			}
			m_commands.EndUpdate();
		}

		private void Commands_ItemDrag(object sender, ItemDragEventArgs e)
		{
			List<CommandItemWrapper> dragged = new List<CommandItemWrapper>(SelectedCommandItems);
			if (dragged.Count > 0)
				m_commands.DoDragDrop(dragged, DragDropEffects.Copy);
		}

		private void InitializeComponent()
		{
			m_categories = new ListBox();
			m_commands = new ListView();
			m_btnOK = new Button();
			m_btnCancel = new Button();
			m_images = new ImageList();
			SuspendLayout();

			m_categories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			m_categories.Location = new Point(12, 12);
			m_categories.Size = new Size(180, 290);
			m_categories.SelectedIndexChanged += Categories_SelectedIndexChanged;

			m_images.ImageSize = new Size(16, 16);
			m_commands.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_commands.Location = new Point(200, 12);
			m_commands.Size = new Size(280, 290);
			m_commands.View = View.List;
			m_commands.SmallImageList = m_images;
			m_commands.ItemDrag += Commands_ItemDrag;

			m_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnOK.DialogResult = DialogResult.OK;
			m_btnOK.Location = new Point(324, 312);
			m_btnOK.Size = new Size(75, 23);
			m_btnOK.Text = res.localization.IDS_OK;
			m_btnOK.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };

			m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new Point(405, 312);
			m_btnCancel.Size = new Size(75, 23);
			m_btnCancel.Text = res.localization.IDS_CANCEL;
			m_btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };

			AcceptButton = m_btnOK;
			CancelButton = m_btnCancel;
			ClientSize = new Size(492, 347);
			Controls.Add(m_categories);
			Controls.Add(m_commands);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);
			MinimizeBox = false;
			ShowInTaskbar = false;
			Text = dalraRa.Common.RMW.GetStr("IDS_TITLE_OF_ADD_NEW_SHORTCUT", this);
			ResumeLayout(false);
		}
	}
}
