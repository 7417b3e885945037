/*
 * Lets the user enter ring radii either in up to three boxes or as one separated list, and
 * switches between the two with four option buttons whose Tag holds the style 1–4. The style lives
 * in m_style. UpdateStyle pushes it to the buttons, boxes, list box and picture, and RaiseChanged
 * fires OnRadiusSetChanged unless m_updating is set. Code-driven changes set m_updating so the
 * controls' own CheckedChanged and TextChanged events neither re-enter nor raise the event midway,
 * and then raise it at most once. Radii reads the texts of the current style, and AreRadiusesValid
 * and HaveDuplicatedRadiuses parse them with TryParse.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Entry of ring radii (or drive-time cut-offs, or percentages): one, two or three rings, each
    /// in its own box, or any number of rings typed as a list ("1; 3; 5"). Radii are kept as the
    /// text typed. AreRadiusesValid checks them and shows what is wrong under the boxes; SetError
    /// shows a message of the page's own checks beside the control.
    /// </summary>
    public class RingRadiusesCtrl : UserControl
    {
        /// <summary>
        /// The values match the style numbers kept in m_style and in the option buttons' Tag.
        /// </summary>
        public enum RingsInputStyles
        {
            esriUDRInputOneRing = 1,
            esriUDRInputTwoRings = 2,
            esriUDRInputThreeRings = 3,
            esriUDRInputFoureRings = 4
        }

        public delegate void RadiusSetChanged(object sender, EventArgs e);

        /// <summary>Raised when the rings' number or any radius changes.</summary>
        public event RadiusSetChanged OnRadiusSetChanged;

        private RadioButton[] m_options;
        private TextBox[] m_boxes;
        private TextBox m_listBox;
        private Label m_listLabel;
        private PictureBox m_picture;
        private Label lblMessage;
        private ErrorProvider m_errorProvider;

        private Image m_oneRingImage;
        private Image m_twoRingsImage;
        private Image m_threeRingsImage;
        /// <summary>
        /// Texts put back into the three boxes by the Radii setter when the value has no entry for
        /// a box, and into an empty box by SetDefValue.
        /// </summary>
        private string[] m_defValues = new string[] { "1", "3", "5" };
        private int m_style = (int)RingsInputStyles.esriUDRInputOneRing;
        private int m_indent;
        private bool m_usePercentageUnits;
        /// <summary>
        /// True while the code itself changes controls, so that RaiseChanged and
        /// option_CheckedChanged do nothing meanwhile.
        /// </summary>
        private bool m_updating;

        public RingRadiusesCtrl()
        {
            InitializeComponent();
            // Needs the controls built above. Because m_style starts at 1, it checks the first
            // option and enables only the first box.
            UpdateStyle();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            m_errorProvider = new ErrorProvider();

            string[] optionTexts = { "One ring", "Two rings", "Three rings", "More rings:" };
            m_options = new RadioButton[4];
            for (int i = 0; i < 4; i++)
            {
                RadioButton option = new RadioButton();
                option.Name = "optRings" + (i + 1);
                option.Text = optionTexts[i];
                option.Location = new Point(4, 4 + i * 24);
                option.Size = new Size(96, 20);
                option.Tag = i + 1;
                option.CheckedChanged += new EventHandler(this.option_CheckedChanged);
                m_options[i] = option;
                this.Controls.Add(option);
            }

            m_boxes = new TextBox[3];
            for (int i = 0; i < 3; i++)
            {
                TextBox box = new TextBox();
                box.Name = "txtRadius" + (i + 1);
                box.Location = new Point(108, 4 + i * 24);
                box.Size = new Size(70, 20);
                box.TextChanged += new EventHandler(this.radius_TextChanged);
                m_boxes[i] = box;
                this.Controls.Add(box);
            }

            m_listBox = new TextBox();
            m_listBox.Name = "txtRadii";
            m_listBox.Location = new Point(108, 76);
            m_listBox.Size = new Size(170, 20);
            m_listBox.TextChanged += new EventHandler(this.radius_TextChanged);
            this.Controls.Add(m_listBox);

            m_listLabel = new Label();
            m_listLabel.Location = new Point(282, 78);
            m_listLabel.Size = new Size(100, 16);
            m_listLabel.Text = "(e.g. 1; 3; 5)";
            this.Controls.Add(m_listLabel);

            m_picture = new PictureBox();
            m_picture.Location = new Point(190, 4);
            m_picture.Size = new Size(64, 64);
            m_picture.SizeMode = PictureBoxSizeMode.Zoom;
            this.Controls.Add(m_picture);

            lblMessage = new Label();
            lblMessage.Name = "lblMessage";
            lblMessage.ForeColor = Color.Red;
            lblMessage.Location = new Point(4, 102);
            lblMessage.Size = new Size(380, 30);
            this.Controls.Add(lblMessage);

            this.Name = "RingRadiusesCtrl";
            this.Size = new Size(390, 134);
            this.ResumeLayout(false);
        }

        #region Properties

        /// <summary>1, 2 or 3 rings in boxes, or 4: a list of any number of rings.</summary>
        public int RingsInputStyle
        {
            get { return m_style; }
            set
            {
                // Clamped to 1–4: 0 gives 1 and 7 gives 4.
                m_style = Math.Max(1, Math.Min(4, value));
                UpdateStyle();
                RaiseChanged();
            }
        }

        /// <summary>The radii as typed (strings), one per ring of the current style.</summary>
        public ArrayList Radii
        {
            get
            {
                ArrayList radii = new ArrayList();
                if (m_style >= (int)RingsInputStyles.esriUDRInputFoureRings)
                {
                    // Semicolons, spaces and commas all split, and empty pieces are dropped: "1;
                    // 3,5" gives "1", "3" and "5", so a comma can't act as a decimal separator in
                    // the list.
                    foreach (string part in m_listBox.Text.Split(new char[] { ';', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                        radii.Add(part.Trim());
                }
                else
                {
                    // Only the boxes of the current style count: style 2 reads boxes 1 and 2 even
                    // when box 3 holds text.
                    for (int i = 0; i < m_style; i++)
                        radii.Add(m_boxes[i].Text.Trim());
                }
                return radii;
            }
            set
            {
                // Stops each box's TextChanged from raising the event, so listeners hear once,
                // after all four texts are set.
                m_updating = true;
                try
                {
                    ArrayList radii = value ?? new ArrayList();
                    // A value of ["2"] sets box 1 to "2" and boxes 2 and 3 to their defaults,
                    // while the list box gets just "2".
                    for (int i = 0; i < 3; i++)
                        m_boxes[i].Text = i < radii.Count && radii[i] != null ? radii[i].ToString() : m_defValues[i];
                    string[] all = new string[radii.Count];
                    for (int i = 0; i < radii.Count; i++)
                        all[i] = radii[i] != null ? radii[i].ToString() : "";
                    m_listBox.Text = string.Join("; ", all);
                }
                finally
                {
                    m_updating = false;
                }
                RaiseChanged();
            }
        }

        public string FirstDefValue
        {
            get { return m_defValues[0]; }
            set { SetDefValue(0, value); }
        }

        public string SecondDefValue
        {
            get { return m_defValues[1]; }
            set { SetDefValue(1, value); }
        }

        public string ThirdDefValue
        {
            get { return m_defValues[2]; }
            set { SetDefValue(2, value); }
        }

        public Image OneRingImage
        {
            get { return m_oneRingImage; }
            set { m_oneRingImage = value; UpdateStyle(); }
        }

        public Image TwoRingsImage
        {
            get { return m_twoRingsImage; }
            set { m_twoRingsImage = value; UpdateStyle(); }
        }

        public Image ThreeRingsImage
        {
            get { return m_threeRingsImage; }
            set { m_threeRingsImage = value; UpdateStyle(); }
        }

        /// <summary>Help topic of the control (kept for the page's help button).</summary>
        public int HelpID { get; set; }

        /// <summary>Left indent of the option buttons.</summary>
        public int RadioButtonsIndent
        {
            get { return m_indent; }
            set
            {
                m_indent = value;
                for (int i = 0; i < m_options.Length; i++)
                    m_options[i].Left = 4 + value;
            }
        }

        /// <summary>The radii are percentages: each must lie in (0, 100].</summary>
        public bool UsePercentageUnits
        {
            get { return m_usePercentageUnits; }
            set { m_usePercentageUnits = value; }
        }

        /// <summary>True when two rings have the same radius.</summary>
        public bool HaveDuplicatedRadiuses
        {
            get
            {
                ArrayList values = new ArrayList();
                // Texts that don't parse are skipped. "1" and "1.0" both parse to 1 and count as a
                // duplicate.
                foreach (string text in Radii)
                {
                    double value;
                    if (!TryParse(text, out value))
                        continue;
                    if (values.Contains(value))
                        return true;
                    values.Add(value);
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Checks the radii: each ring needs one, a positive number (a percentage not over 100),
        /// and in the boxes each ring must be larger than the one inside it. What is wrong is shown
        /// under the boxes.
        /// </summary>
        public bool AreRadiusesValid()
        {
            string message = null;
            ArrayList radii = Radii;
            // With no radii the loop below doesn't run, because message is already set.
            if (radii.Count == 0)
            {
                message = "Enter the radius of at least one ring.";
            }
            double previous = 0;
            // Stops at the first problem, so only one message is shown.
            for (int i = 0; i < radii.Count && message == null; i++)
            {
                string text = (string)radii[i];
                double value;
                if (text.Length == 0)
                {
                    message = "Enter the radius of ring " + (i + 1) + ".";
                }
                else if (!TryParse(text, out value))
                {
                    message = "The radius of ring " + (i + 1) + " is not a number.";
                }
                else if (value <= 0)
                {
                    message = "The radius of ring " + (i + 1) + " must be greater than zero.";
                }
                else if (m_usePercentageUnits && value > 100)
                {
                    message = "The percentage of ring " + (i + 1) + " must not exceed 100.";
                }
                else if (m_style < (int)RingsInputStyles.esriUDRInputFoureRings && value <= previous)
                {
                    // The growing-order check applies only to the boxes, so list entries may come
                    // in any order. Boxes "3" and "2" fail at ring 2, and previous moves on only
                    // after a ring passes.
                    message = "The radius of ring " + (i + 1) + " must be greater than that of ring " + i + ".";
                }
                else
                {
                    previous = value;
                }
            }
            // An empty text clears the message when all radii pass.
            lblMessage.Text = message ?? "";
            return message == null;
        }

        /// <summary>Shows (or, with null, clears) a message of the page's own checks.</summary>
        public void SetError(string message)
        {
            m_errorProvider.SetError(this, message ?? "");
        }

        private static bool TryParse(string text, out double value)
        {
            // Tries the current culture first and then the invariant one, so "2.5" is still read
            // as 2.5 where the culture's decimal separator isn't '.'.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private void SetDefValue(int index, string value)
        {
            // Null is kept as "". The box is filled only when it is empty, and that fill raises
            // OnRadiusSetChanged through radius_TextChanged.
            m_defValues[index] = value ?? "";
            if (m_boxes[index].Text.Length == 0)
                m_boxes[index].Text = m_defValues[index];
        }

        private void UpdateStyle()
        {
            m_updating = true;
            try
            {
                // Setting Checked raises option_CheckedChanged, which returns at once because
                // m_updating is true.
                for (int i = 0; i < 4; i++)
                    m_options[i].Checked = (i + 1) == m_style;
                for (int i = 0; i < 3; i++)
                    m_boxes[i].Enabled = m_style < 4 && i < m_style;
                m_listBox.Enabled = m_style >= 4;
                switch (m_style)
                {
                    case 1: m_picture.Image = m_oneRingImage; break;
                    case 2: m_picture.Image = m_twoRingsImage; break;
                    case 3: m_picture.Image = m_threeRingsImage; break;
                    // The list style has no picture.
                    default: m_picture.Image = null; break;
                }
            }
            finally
            {
                m_updating = false;
            }
        }

        private void RaiseChanged()
        {
            if (m_updating)
                return;
            if (OnRadiusSetChanged != null)
                OnRadiusSetChanged(this, EventArgs.Empty);
        }

        private void option_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton option = (RadioButton)sender;
            // Unchecking the previous button also raises CheckedChanged, but only the newly
            // checked button is acted on.
            if (m_updating || !option.Checked)
                return;
            // Tag holds 1–4, set when the buttons were built.
            m_style = (int)option.Tag;
            UpdateStyle();
            RaiseChanged();
        }

        private void radius_TextChanged(object sender, EventArgs e)
        {
            RaiseChanged();
        }
    }
}
