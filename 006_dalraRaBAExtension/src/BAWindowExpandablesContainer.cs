/*
 * Stacks an array of expandable sections from top to bottom at full width when the container is
 * created. The last entry is stretched to fill the remaining height and anchored to the bottom.
 * Each section's OnExpand is wired to a handler that re-stacks the whole array. As a result,
 * sections below a collapsed one move up, and the last one takes whatever space is left.
 * ExpandableControls must be set before the container is created, because the layout is built only
 * then.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
    public class BAWindowExpandablesContainer : UserControl
    {
        public BAWindowExpandablesContainer()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            this.InitControls();
        }

        /// <summary>
        /// Resizing does not re-stack the sections; the last section's bottom anchor absorbs height
        /// changes.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Array order is top-to-bottom order; null entries are skipped but still count toward
        /// indexes.
        /// </summary>
        public BAWindowExpandableControl[] ExpandableControls
        {
            get;
            set;
        }

        private void InitControls()
        {
            if (this.ExpandableControls != null)
            {
                this.SuspendLayout();
                // Clearing first means that only the array's sections remain as children.
                this.Controls.Clear();
                int yoffset = 0;

                for (int i = 0; i < this.ExpandableControls.Length; i++)
                {
                    BAWindowExpandableControl bc = this.ExpandableControls[i];

                    if (bc == null)
                    {
                        continue;
                    }

                    if (!this.Controls.Contains(bc))
                    {
                        this.Controls.Add(bc);
                    }

                    bc.Location = new Point(0, yoffset);
                    bc.Width = this.Width;
                    bc.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

                    // The fill is tied to the array's last index, so a null last entry leaves no
                    // section stretched.
                    if (i == this.ExpandableControls.Length - 1)
                    {
                        bc.Anchor |= AnchorStyles.Bottom;
                        // In a container 300 high, with sections of 50 and 60 above, the last
                        // section gets a height of 190.
                        bc.Height = this.Height - yoffset;
                    }

                    // The handler is attached here, once for every pass through InitControls.
                    bc.OnExpand += new BAWindowExpandableControl.BAWindowExpandableControlExpand(curControl_OnExpand);
                    // The array index is stored in Tag, although nothing in this class reads it.
                    bc.Tag = i;

                    yoffset += bc.Height;

                }
                this.ResumeLayout(false);
                this.PerformLayout();
            }

        }

        /// <summary>
        /// The expand flag is ignored; positions are recomputed from the current heights, so
        /// collapsed sections, at caption height plus one, pull later ones up.
        /// </summary>
        private void curControl_OnExpand(bool expand)
        {
            int yoffset = 0;

            for (int i = 0; i < this.ExpandableControls.Length; i++)
            {
                BAWindowExpandableControl bc = this.ExpandableControls[i];

                if (bc != null)
                {
                    bc.Location = new Point(0, yoffset);

                    if (i == this.ExpandableControls.Length - 1)
                    {
                        bc.Height = this.Height - yoffset;
                    }

                    yoffset += bc.Height;
                }
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BAWindowExpandablesContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BAWindowExpandablesContainer";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
