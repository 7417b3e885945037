/*
 * Keeps a multi-selection in a WinForms tree by marking chosen nodes with the system highlight
 * back colour, so that colour is the only selection state. Clicks go through select and
 * deselectAll, which keep marked nodes limited to siblings under one parent. Owner-drawn node text
 * paints that colour, and SelectedNodes reads it back by walking the tree. Drawing is skipped
 * while the control has redraw switched off through WM_SETREDRAW.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using dalraRa.Common;

namespace dalraRa.BAExtension.ProjectExplorer
{
      public class MultiSelectTreeView : TreeView
        {
            private bool suspendDrawing = false;
            private StringFormat format = new StringFormat();
            public MultiSelectTreeView()
            {
                // OwnerDrawText makes the control raise OnDrawNode for each node's label, so the
                // highlight colour becomes visible there.
                this.DrawMode = TreeViewDrawMode.OwnerDrawText;
                this.format.LineAlignment = StringAlignment.Center;
                this.format.FormatFlags |= StringFormatFlags.NoWrap;
                this.format.Trimming = StringTrimming.None;
            }
            /// <summary>
            /// A new list is built on every read, in pre-order: each root comes before its marked
            /// descendants.
            /// </summary>
            public List<TreeNode> SelectedNodes
            {
                get
                {
                    var lnodes = new List<TreeNode>();
                    foreach (TreeNode item in this.Nodes)
                    {
                        lnodes.AddRange(getSelected(item));
                    }
                    return lnodes;
                }
            }
            /// <summary>
            /// Walks the node and its whole subtree, collecting each node whose back colour is the
            /// highlight.
            /// </summary>
            private List<TreeNode> getSelected(TreeNode node)
            {
                var nodes = new List<TreeNode>();
                if (isSelected(node))
                {
                    nodes.Add(node);
                }
                foreach (TreeNode item in node.Nodes)
                {
                    nodes.AddRange(getSelected(item));
                }
                return nodes;
            }

            protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
            {
                // Clicks on the expand glyph or the indent are ignored, because only the label
                // rectangle counts.
                if (e.Node.Bounds.Contains(e.Location))
                {
                    // A right-click on a node that is already marked leaves the selection as it
                    // is, so a group can be right-clicked as a whole.
                    if (e.Button == MouseButtons.Left || !isSelected(e.Node))
                    {
                        if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
                        {
                            deselectAll(null);
                        }
                        select(e.Node);
                        // Shift-range only works among siblings. With SelectedNode at index 2 and
                        // the click at index 5, the loop marks indices 3 and 4; the two ends are
                        // not marked here.
                        if ((ModifierKeys & Keys.Shift) != 0 && e.Node.Parent != null)
                        {
                            if (this.SelectedNode != null)
                            {
                                if (e.Node.Parent == this.SelectedNode.Parent)
                                {
                                    int start = Math.Min(e.Node.Index, this.SelectedNode.Index);
                                    int end = Math.Max(e.Node.Index, this.SelectedNode.Index);
                                    for (int i = start + 1; i < end; i++)
                                        select(e.Node.Parent.Nodes[i]);
                                }
                            }


                        }
                    }
                }
                base.OnNodeMouseClick(e);
            }

            protected override void OnDrawNode(DrawTreeNodeEventArgs e)
            {
                // Set by WndProc while redraw is off, so no node is painted until redraw is
                // switched back on.
                if (suspendDrawing)
                    return;

                Boolean selected = isSelected(e.Node);
                Brush backgroundBrush = selected ? SystemBrushes.Highlight : SystemBrushes.Window;
                Color foringColor = selected ? SystemColors.HighlightText :
                    (e.Node.ForeColor != Color.Empty ? e.Node.ForeColor : this.ForeColor);
                Font nodeFont = e.Node.NodeFont ?? this.Font;
                string text = e.Node.Text;
                Size textSize = TextRenderer.MeasureText(text, nodeFont);
                Rectangle r = e.Bounds;
                // Only the text width is filled, so the highlight covers the label and not the
                // full row.
                r.Width = textSize.Width;
                e.Graphics.FillRectangle(backgroundBrush, r);

                // On displays above 96 dpi, a label taller than its row is shrunk to fit. With
                // size 9, row height 18 and text height 24, the font size becomes 6.75.
                if (textSize.Height > r.Height && r.Height > 0 && WizardUtilities.DpiY > 96)
                {
                    float emfSize;
                    emfSize = nodeFont.Size * r.Height / textSize.Height;
                    using (Font customFont = new System.Drawing.Font(nodeFont.FontFamily, emfSize))
                    {
                        TextRenderer.DrawText(e.Graphics, text, customFont, r, foringColor,
                           TextFormatFlags.Default);
                    }
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, text, nodeFont, r, foringColor,
                       TextFormatFlags.Default);
                }

                base.OnDrawNode(e);

            }
            protected override void WndProc(ref Message m)
            {
                const int WM_SETREDRAW = 11;

                if (m.Msg == WM_SETREDRAW)
                    suspendDrawing = (m.WParam == IntPtr.Zero);

                base.WndProc(ref m);
            }
            /// <summary>
            /// Clears all descendants, then every node outside the parent's subtree, including the
            /// parent itself. Siblings keep their marks. For a root node the parent is null, so
            /// every node is cleared.
            /// </summary>
            private void select(TreeNode node)
            {
                foreach (TreeNode item in node.Nodes)
                {
                    deselect(item, null);
                }
                deselectAll(node.Parent);
                node.BackColor = SystemColors.Highlight;
            }
            private void deselectAll(TreeNode exceptNode)
            {
                foreach (TreeNode item in this.Nodes)
                {
                    deselect(item, exceptNode);
                }

            }
            private void deselect(TreeNode node, TreeNode exceptNode)
            {
                // The stop node is also reset before returning; only its descendants keep their
                // colour.
                node.BackColor = SystemColors.Window;
                if (node == exceptNode)
                    return;
                foreach (TreeNode item in node.Nodes)
                {
                    deselect(item, exceptNode);
                }
            }
            private Boolean isSelected(TreeNode node)
            {
                return node.BackColor == SystemColors.Highlight;
            }
        }
}
