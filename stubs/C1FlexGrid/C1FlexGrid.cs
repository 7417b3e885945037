// Replacement for the third-party grid C1.Win.C1FlexGrid (ComponentOne, commercial, not served): a WinForms DataGridView
// showing an outline tree in one column (node rows indented by level, collapsible), with only the members that the
// extension's pages call. Rows are kept in display order; a node's children are the rows below it of a deeper level.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowDraggingEnum { None, Columns, Rows, Both }
    public enum AllowResizingEnum { None, Columns, Rows, Both }
    public enum AllowSortingEnum { None, Free }
    public enum SelectionModeEnum { Default, Cell, CellRange, Row, RowRange, ListBox }
    /// <summary>Where a node is looked for or added: Subtotal adds a child after the node's last descendant.</summary>
    public enum NodeTypeEnum { FirstChild, LastChild, Next, Previous, Parent, Subtotal }

    public class C1FlexGrid : DataGridView
    {
        private readonly List<Row> m_rows = new List<Row>();
        private readonly RowCollection m_rowCollection;

        public C1FlexGrid()
        {
            m_rowCollection = new RowCollection(this);
            Tree = new GridTree();
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            ColumnHeadersVisible = false;
            ReadOnly = true;
            Columns.Add(new DataGridViewTextBoxColumn { AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, SortMode = DataGridViewColumnSortMode.NotSortable });
            base.SelectionChanged += (sender, e) => { if (SelChange != null) SelChange(this, e); };
        }

        public event EventHandler SelChange;

        public AllowDraggingEnum AllowDragging { get; set; }
        public bool AllowEditing { get { return !ReadOnly; } set { ReadOnly = !value; } }
        public AllowResizingEnum AllowResizing
        {
            get { return AllowUserToResizeRows ? AllowResizingEnum.Both : AllowResizingEnum.None; }
            set { AllowUserToResizeRows = AllowUserToResizeColumns = value != AllowResizingEnum.None; }
        }
        public AllowSortingEnum AllowSorting { get; set; }
        public bool ExtendLastCol { get; set; }
        public string StyleInfo { get; set; }
        public GridTree Tree { get; private set; }
        /// <summary>Whether the grid repaints while rows change (kept only: the replacement shows each change at once).</summary>
        public bool Redraw { get; set; }

        public new RowCollection Rows { get { return m_rowCollection; } }

        public new SelectionModeEnum SelectionMode
        {
            get { return MultiSelect ? SelectionModeEnum.ListBox : SelectionModeEnum.Row; }
            set
            {
                base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                MultiSelect = value == SelectionModeEnum.ListBox;
            }
        }

        /// <summary>The selected rows' range (TopRow -1 when none).</summary>
        public CellRange Selection
        {
            get
            {
                int top = base.SelectedRows.Count == 0 ? (CurrentCell == null ? -1 : CurrentCell.RowIndex) : base.SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index);
                return new CellRange { TopRow = top };
            }
        }

        /// <summary>Makes the cell current and its row the only one selected.</summary>
        public void Select(int row, int col)
        {
            ClearSelection();
            CurrentCell = base.Rows[row].Cells[col];
            base.Rows[row].Selected = true;
        }

        internal List<Row> List { get { return m_rows; } }

        internal Row Insert(int index)
        {
            Row row = new Row(this);
            m_rows.Insert(index, row);
            base.Rows.Insert(index, 1);
            return row;
        }

        internal void RemoveAt(int index)
        {
            m_rows.RemoveAt(index);
            base.Rows.RemoveAt(index);
        }

        /// <summary>Shows the row's text indented by its level (with + or - on a node that has children).</summary>
        internal void Show(Row row)
        {
            Node node = row.Node;
            string mark = node.GetNode(NodeTypeEnum.FirstChild) == null ? "  " : node.Expanded ? "- " : "+ ";
            base.Rows[row.Index].Cells[0].Value = new string(' ', 2 * Math.Max(0, row.Level)) + (row.IsNode ? mark : "") + row.Data;
        }

        internal void SetVisible(Row row, bool visible)
        {
            base.Rows[row.Index].Visible = visible;
        }
    }

    public class GridTree
    {
        /// <summary>The column that shows the tree.</summary>
        public int Column { get; set; }
    }

    public struct CellRange
    {
        public int TopRow;
    }

    public class RowCollection
    {
        private readonly C1FlexGrid m_grid;

        internal RowCollection(C1FlexGrid grid)
        {
            m_grid = grid;
        }

        public int Count
        {
            get { return m_grid.List.Count; }
            set
            {
                while (m_grid.List.Count < value)
                    m_grid.Insert(m_grid.List.Count);
                while (m_grid.List.Count > value)
                    m_grid.RemoveAt(m_grid.List.Count - 1);
            }
        }

        public int DefaultSize
        {
            get { return m_grid.RowTemplate.Height; }
            set { m_grid.RowTemplate.Height = value; }
        }

        /// <summary>The number of fixed (header) rows.</summary>
        public int Fixed
        {
            get { return m_grid.ColumnHeadersVisible ? 1 : 0; }
            set { m_grid.ColumnHeadersVisible = value > 0; }
        }

        public Row this[int index]
        {
            get { return m_grid.List[index]; }
        }

        /// <summary>The selected rows, top to bottom.</summary>
        public IList<Row> Selected
        {
            get { return m_grid.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => m_grid.List[r.Index]).ToList(); }
        }

        public Row Add()
        {
            Row row = m_grid.Insert(m_grid.List.Count);
            m_grid.Show(row);
            return row;
        }

        public void RemoveRange(int index, int count)
        {
            for (int i = 0; i < count; i++)
                m_grid.RemoveAt(index);
        }
    }

    public class Row
    {
        private readonly C1FlexGrid m_grid;
        private bool m_isNode;
        private int m_level;
        private object m_data;

        internal Row(C1FlexGrid grid)
        {
            m_grid = grid;
            Node = new Node(this);
        }

        internal C1FlexGrid Grid { get { return m_grid; } }

        public int Index { get { return m_grid.List.IndexOf(this); } }
        public object UserData { get; set; }
        public Node Node { get; private set; }

        public bool IsNode
        {
            get { return m_isNode; }
            set { m_isNode = value; m_grid.Show(this); }
        }

        internal int Level
        {
            get { return m_level; }
            set { m_level = value; m_grid.Show(this); }
        }

        internal object Data
        {
            get { return m_data; }
            set { m_data = value; m_grid.Show(this); }
        }
    }

    public class Node
    {
        private readonly Row m_row;
        private bool m_expanded = true;

        internal Node(Row row)
        {
            m_row = row;
        }

        public Row Row { get { return m_row; } }
        public int Level { get { return m_row.Level; } set { m_row.Level = value; } }
        public object Data { get { return m_row.Data; } set { m_row.Data = value; } }

        /// <summary>Shows or hides the rows below the node (a collapsed child keeps its own rows hidden).</summary>
        public bool Expanded
        {
            get { return m_expanded; }
            set
            {
                m_expanded = value;
                m_row.Grid.Show(m_row);
                SetChildrenVisible(value);
            }
        }

        private void SetChildrenVisible(bool visible)
        {
            for (Node child = GetNode(NodeTypeEnum.FirstChild); child != null; child = child.GetNode(NodeTypeEnum.Next))
            {
                m_row.Grid.SetVisible(child.Row, visible);
                child.SetChildrenVisible(visible && child.m_expanded);
            }
        }

        /// <summary>Adds a node row below this node's last descendant, one level deeper.</summary>
        public Node AddNode(NodeTypeEnum position, object data)
        {
            Row row = m_row.Grid.Insert(EndIndex());
            row.IsNode = true;
            row.Level = Level + 1;
            row.Data = data;
            m_row.Grid.Show(m_row);
            return row.Node;
        }

        /// <summary>The first child, the next sibling, the previous sibling or the parent; null when there is none.</summary>
        public Node GetNode(NodeTypeEnum position)
        {
            List<Row> rows = m_row.Grid.List;
            int index = m_row.Index;
            switch (position)
            {
                case NodeTypeEnum.FirstChild:
                    return index + 1 < rows.Count && rows[index + 1].Level > Level ? rows[index + 1].Node : null;
                case NodeTypeEnum.Next:
                    int end = EndIndex();
                    return end < rows.Count && rows[end].Level == Level ? rows[end].Node : null;
                case NodeTypeEnum.Previous:
                    for (int i = index - 1; i >= 0 && rows[i].Level >= Level; i--)
                        if (rows[i].Level == Level)
                            return rows[i].Node;
                    return null;
                case NodeTypeEnum.Parent:
                    for (int i = index - 1; i >= 0; i--)
                        if (rows[i].Level < Level)
                            return rows[i].Node;
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>The index after the node's last descendant.</summary>
        private int EndIndex()
        {
            List<Row> rows = m_row.Grid.List;
            int end = m_row.Index + 1;
            while (end < rows.Count && rows[end].Level > Level)
                end++;
            return end;
        }
    }
}
