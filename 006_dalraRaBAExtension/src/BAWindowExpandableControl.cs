/*
 * A collapsible WinForms section: a caption strip painted in CaptionBackgroundColor holds a label
 * and a plus/minus button, with a content panel below. When the button reports checked, the panel
 * is hidden and the control shrinks to the caption height; when unchecked, the panel returns and
 * the saved height is restored. Each toggle then raises OnExpand with the new expanded state. The
 * control in InnerControl is moved into the panel once, when the control is created, so it has to
 * be assigned before then.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace dalraRa.BAExtension
{
    public class BAWindowExpandableControl : UserControl
    {
        /// <summary>
        /// The argument is true when the content panel has just become visible and false when it
        /// has been hidden.
        /// </summary>
        public delegate void BAWindowExpandableControlExpand(bool expand);

        public event BAWindowExpandableControlExpand OnExpand;
        private Label label1;
        private Panel panel1;
        private BAWindowPlusMinusButton baWindowPlusMinusButton1;
        /// <summary>
        /// Height saved at the moment of collapsing and put back on the next expand.
        /// </summary>
        private int m_oldHeight;
        /// <summary>
        /// Height in pixels of the caption band that OnPaint fills, and the base of the collapsed
        /// height.
        /// </summary>
        private int m_height = 20;

        public BAWindowExpandableControl()
        {
            // UserPaint lets OnPaint draw the caption band, and double buffering avoids flicker
            // when the control repaints.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            InitializeComponent();

            this.CaptionBackgroundColor = SystemColors.GradientActiveCaption;
        }

        /// <summary>
        /// A checked button means collapse and an unchecked button means expand.
        /// </summary>
        private void baWindowPlusMinusButton1_OnChecked(bool buttonChecked)
        {

            if (buttonChecked == true)
            {
                this.m_oldHeight = this.Height;
                this.panel1.Visible = false;
                // The control keeps one pixel more than the caption, so with a caption of 20 it
                // becomes 21 pixels high.
                this.Height = this.CaptionHeight + 1;
            }
            else
            {
                this.panel1.Visible = true;
                this.Height = this.m_oldHeight;

            }

            if (this.OnExpand != null)
            {
                // The checked state is inverted so subscribers get the expanded state rather than
                // the button state.
                this.OnExpand(!buttonChecked);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // The button is right-aligned with a 5-pixel margin; with a width of 200 and a button
            // 16 wide it goes to x = 179.
            this.baWindowPlusMinusButton1.Location = new Point(this.Width - this.baWindowPlusMinusButton1.Width - 5, this.baWindowPlusMinusButton1.Location.Y);
            this.panel1.Width = this.Width;
            // The panel stretches from its own top down to the control's bottom edge.
            this.panel1.Height = this.Height - this.panel1.Top;

            // Only an InnerControl assigned before creation is placed in the panel; one assigned
            // later is not added by this code.
            if (this.InnerControl != null)
            {
                this.panel1.SuspendLayout();
                this.panel1.Controls.Add(this.InnerControl);
                this.InnerControl.Location = new Point(0, 0);
                this.InnerControl.Width = panel1.Width;
                this.InnerControl.Height = panel1.Height;
                // Anchoring on all four sides makes the inner control follow the panel's size.
                this.InnerControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.panel1.ResumeLayout(false);
                this.panel1.PerformLayout();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Only the top band, CaptionHeight pixels high, is filled; the label and the button
            // have transparent backgrounds, so this color shows behind them.
            e.Graphics.FillRectangle(new SolidBrush(this.CaptionBackgroundColor), 0, 0, this.Width, this.m_height);
        }

        [Browsable(false)]
        public bool IsExpanded
        {
            get
            {
                return this.panel1.Visible;
            }
        }

        [Browsable(false)]
        public Label CaptionLabel
        {
            get
            {
                return this.label1;
            }
        }

        [Browsable(false)]
        public Panel InnerControlPanel
        {
            get
            {
                return this.panel1;
            }
        }

        public int CaptionHeight
        {
            get
            {
                return this.m_height;
            }
            set
            {
                this.m_height = value;
                this.Invalidate();
            }
        }

        public Color CaptionForeColor
        {
            get
            {
                return this.label1.ForeColor;
            }
            set
            {
                this.label1.ForeColor = value;
            }
        }

        /// <summary>
        /// Read only in OnPaint, so a new value appears at the next repaint.
        /// </summary>
        public Color CaptionBackgroundColor
        {
            get;
            set;
        }

        public Font CaptionFont
        {
            get
            {
                return this.label1.Font;
            }
            set
            {
                this.label1.Font = value;
            }
        }

        public string CaptionText
        {
            get
            {
                return this.label1.Text;
            }
            set
            {
                this.label1.Text = value;
            }
        }

        public Control InnerControl
        {
            get;
            set;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BAWindowExpandableControl));
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.baWindowPlusMinusButton1 = new BAWindowPlusMinusButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // baWindowPlusMinusButton1
            // 
            resources.ApplyResources(this.baWindowPlusMinusButton1, "baWindowPlusMinusButton1");
            this.baWindowPlusMinusButton1.BackColor = System.Drawing.Color.Transparent;
            this.baWindowPlusMinusButton1.Name = "baWindowPlusMinusButton1";
            this.baWindowPlusMinusButton1.OnChecked += new BAWindowPlusMinusButton.BAWindowPlusMinusButtonChecked(this.baWindowPlusMinusButton1_OnChecked);
            // 
            // BAWindowExpandableControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.baWindowPlusMinusButton1);
            this.Controls.Add(this.label1);
            this.Name = "BAWindowExpandableControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
