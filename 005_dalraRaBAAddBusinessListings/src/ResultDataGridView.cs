/*
 * A grid that double-buffers its drawing and keeps a multi-row selection when the user
 * right-clicks inside it. Callers can also batch changes by wrapping them in BeginUpdateSelection
 * and EndUpdateSelection, which holds back SelectionChanged until the outermost End call raises it
 * once.
 */
using System;
using System.Windows.Forms;

namespace dalraRa.BAAddBusinessListings
{
    internal class ResultDataGridView : DataGridView
    {
        /// <summary>
        /// Nesting depth of BeginUpdateSelection calls; SelectionChanged stays suppressed while
        /// this is above zero.
        /// </summary>
        private int updateSelection;

        public ResultDataGridView()
        {
            // to get rid of flickering
            DoubleBuffered = true;
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDown(e);

            // Header clicks have a RowIndex of -1, so they leave the selection alone.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                // if click is in the selection, do not clear the selection
                DataGridViewElementStates rowState = Rows.GetRowState(e.RowIndex);

                if ((rowState & DataGridViewElementStates.Selected) == DataGridViewElementStates.None)
                {
                    ClearSelection();
                    SetSelectedRowCore(e.RowIndex, true);
                }
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (updateSelection == 0)
                base.OnSelectionChanged(e);
        }

        public void BeginUpdateSelection()
        {
            updateSelection++;
        }

        public void EndUpdateSelection()
        {
            // Extra End calls are ignored, so the count never goes negative. The event is raised
            // even if nothing changed, and it only passes through once the count is back at zero.
            if (updateSelection > 0)
            {
                updateSelection--;
                OnSelectionChanged(EventArgs.Empty);
            }
        }
    }
}
