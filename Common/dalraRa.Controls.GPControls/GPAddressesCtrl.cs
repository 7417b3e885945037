/*
 * Shows an address collection in a grid and keeps the two in step. Fill builds columns from the
 * collection's FieldNames and rows from its string[] items. OnGridChanged rebuilds the items from
 * the grid after each cell change or row removal and then raises ListChangedHandler. m_filling
 * stops that rebuild while Fill itself changes the grid.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.Controls.GPControls
{
	/// <summary>
	/// A grid for typing addresses: one column per address field of the locator, one row per
	/// address. Addresses holds the complete rows (those with any value).
	/// </summary>
	public class GPAddressesCtrl : UserControl
	{
		public delegate void ListChanged();

		public event ListChanged ListChangedHandler;

		private readonly DataGridView grid;
		private ILocator m_locator;
		private AddressesCollection m_addresses = new AddressesCollection();
		private bool m_filling;

		public GPAddressesCtrl()
		{
			grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true, RowHeadersWidth = 24, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
			Controls.Add(grid);
			grid.CellValueChanged += (s, e) => OnGridChanged();
			grid.RowsRemoved += (s, e) => OnGridChanged();
			Fill();
		}

		public ILocator Locator
		{
			get { return m_locator; }
			set
			{
				m_locator = value;
				m_addresses.Locator = value;
				Fill();
			}
		}

		public AddressesCollection Addresses
		{
			get { return m_addresses; }
			set
			{
				// A collection without a locator is given the control's own.
				m_addresses = value ?? new AddressesCollection();
				if (m_addresses.Locator == null)
					m_addresses.Locator = m_locator;
				Fill();
			}
		}

		private void Fill()
		{
			m_filling = true;
			try
			{
				grid.Rows.Clear();
				grid.Columns.Clear();
				foreach (string name in m_addresses.FieldNames)
					grid.Columns.Add(name, name);
				foreach (object item in m_addresses.Items)
				{
					string[] values = item as string[];
					if (values != null)
						grid.Rows.Add(values);
				}
			}
			finally
			{
				m_filling = false;
			}
		}

		private void OnGridChanged()
		{
			if (m_filling)
				return;
			// Items are rebuilt from scratch. A row of "" and " " is dropped, while a row with one
			// non-blank cell is kept, with its empty cells as "".
			m_addresses.Items.Clear();
			foreach (DataGridViewRow row in grid.Rows)
			{
				if (row.IsNewRow)
					continue;
				string[] values = new string[grid.Columns.Count];
				bool any = false;
				for (int i = 0; i < values.Length; i++)
				{
					values[i] = Convert.ToString(row.Cells[i].Value) ?? "";
					any |= values[i].Trim().Length > 0;
				}
				if (any)
					m_addresses.Items.Add(values);
			}
			if (ListChangedHandler != null)
				ListChangedHandler();
		}
	}
}
