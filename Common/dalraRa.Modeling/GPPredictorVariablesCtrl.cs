/*
 * Edits a Huff model's distance exponent in a text box and its attraction variables in a grid,
 * whose field column offers the numeric fields of the store layer. The grid's columns are added
 * only by Init, so until a subclass calls it, only the distance exponent is shown or read.
 * HMVariables is set from a stored model object and read back as a fresh one built from what is on
 * screen. UpdateCtrl loads a calibrated model's variables through HuffModelUtilities and locks
 * editing while they are in use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.Modeling
{
    /// <summary>
    /// The variables of a Huff model: the exponent of distance and the store attraction
    /// variables (numeric fields of the store layer, CompetitiveStoreLayer) with their exponents.
    /// With a calibrated model's parameters the variables are the model's and can't be edited.
    /// </summary>
    public class GPPredictorVariablesCtrl : UserControl
    {
        private readonly TextBox m_distanceExponent;
        private readonly DataGridView m_grid;
        /// <summary>
        /// Created here but added to the grid only in Init.
        /// </summary>
        private readonly DataGridViewComboBoxColumn m_fieldColumn;
        private readonly DataGridViewTextBoxColumn m_exponentColumn;
        private IFeatureLayer m_storeLayer;
        /// <summary>
        /// The variables last set; the getter takes the RMS errors, the distance name and a
        /// fallback distance exponent from it.
        /// </summary>
        private HuffModelVariables m_variables = new HuffModelVariables();

        public GPPredictorVariablesCtrl()
        {
            Label distanceLabel = new Label { Text = "Distance exponent:", Location = new Point(0, 3), Size = new Size(130, 18) };
            m_distanceExponent = new TextBox { Location = new Point(134, 0), Size = new Size(80, 20) };
            m_grid = new DataGridView
            {
                Location = new Point(0, 28),
                Size = new Size(360, 150),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom,
                AllowUserToAddRows = true,
                AllowUserToDeleteRows = true,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            m_fieldColumn = new DataGridViewComboBoxColumn { HeaderText = "Attraction variable", Name = "Field" };
            m_exponentColumn = new DataGridViewTextBoxColumn { HeaderText = "Exponent", Name = "Exponent" };
            this.Controls.Add(distanceLabel);
            this.Controls.Add(m_distanceExponent);
            this.Controls.Add(m_grid);
            this.Size = new Size(360, 180);
        }

        /// <summary>Builds the table's columns (with a column marking the potential site when asked).</summary>
        protected void Init(bool potentialSiteColumn)
        {
            // Clearing first lets Init run again without doubling the columns; the optional
            // PotentialSite column is not read by HMVariables.
            m_grid.Columns.Clear();
            m_grid.Columns.Add(m_fieldColumn);
            m_grid.Columns.Add(m_exponentColumn);
            if (potentialSiteColumn)
                m_grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Potential site", Name = "PotentialSite" });
            ShowVariables();
        }

        /// <summary>The store layer whose numeric fields are offered as attraction variables.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFeatureLayer CompetitiveStoreLayer
        {
            get { return m_storeLayer; }
            set
            {
                m_storeLayer = value;
                // The field list is rebuilt for the new layer; a null layer or feature class
                // leaves it empty.
                m_fieldColumn.Items.Clear();
                IFeatureClass fc = value == null ? null : value.FeatureClass;
                if (fc != null)
                {
                    for (int i = 0; i < fc.Fields.FieldCount; i++)
                    {
                        IField storeField = fc.Fields.get_Field(i);
                        esriFieldType type = storeField.Type;
                        // Only double, single, integer and small integer fields are offered as
                        // attraction variables.
                        if (type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeSingle
                            || type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSmallInteger)
                            m_fieldColumn.Items.Add(storeField.Name);
                    }
                }
                // Redrawing puts back any current variable whose field the new layer lacks.
                ShowVariables();
            }
        }

        /// <summary>The variables shown (as edited).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HuffModelVariables HMVariables
        {
            get
            {
                HuffModelVariables variables = new HuffModelVariables();
                variables.RMSError = m_variables.RMSError;
                variables.RMSErrorLinear = m_variables.RMSErrorLinear;
                double exponent;
                // Parsed with the invariant culture and Float style, matching how ShowVariables
                // writes it: "1.5" gives 1.5, while "1,5" or empty text fails and keeps the stored
                // exponent, or 0 without a stored distance.
                variables.Distance = new HuffModelVariables.DistanceVariable
                {
                    Name = m_variables.Distance == null ? "Distance" : m_variables.Distance.Name,
                    Exponent = double.TryParse(m_distanceExponent.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out exponent)
                        ? exponent : (m_variables.Distance == null ? 0 : m_variables.Distance.Exponent)
                };
                foreach (DataGridViewRow row in m_grid.Rows)
                {
                    // The grid's trailing new row holds no entry, and without columns there are no
                    // cells to read.
                    if (row.IsNewRow || m_grid.Columns.Count == 0)
                        continue;
                    string fieldName = row.Cells[m_fieldColumn.Index].Value as string;
                    string text = Convert.ToString(row.Cells[m_exponentColumn.Index].Value, CultureInfo.InvariantCulture);
                    // Rows without a field, or with an exponent that isn't a number, are dropped;
                    // two rows naming the same field both stay.
                    if (string.IsNullOrEmpty(fieldName) || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out exponent))
                        continue;
                    variables.Attractions.Add(new HuffModelVariables.AttractionVariable { Name = fieldName, Exponent = exponent });
                }
                return variables;
            }
            set
            {
                // The given object is kept, not copied, and null becomes an empty set of
                // variables.
                m_variables = value ?? new HuffModelVariables();
                ShowVariables();
            }
        }

        /// <summary>
        /// Takes the store layer and where the parameters come from: a calibrated model's
        /// variables (read from the models' folder) are shown and locked, else they stay editable.
        /// </summary>
        public void UpdateCtrl(IFeatureLayer storeLayer, HMParamsSelectorModel model, object reserved, string huffModelFolder)
        {
            // The layer is set first so the field list exists before calibrated variables are
            // drawn into it.
            CompetitiveStoreLayer = storeLayer;
            bool calibrated = model != null && model.UseParamsFromCalibratedModel;
            if (calibrated)
            {
                // A model with no stored variables, or no active project, gives null, and the
                // variables already shown are kept.
                HuffModelVariables variables = HuffModelUtilities.GetHuffModelVariables(model.CalibratedHuffModel);
                if (variables != null)
                    HMVariables = variables;
            }
            // Editing is unlocked again when manual entry is chosen.
            m_distanceExponent.ReadOnly = calibrated;
            m_grid.ReadOnly = calibrated;
            m_grid.AllowUserToAddRows = !calibrated;
        }

        private void ShowVariables()
        {
            m_distanceExponent.Text = m_variables.Distance == null ? "" : m_variables.Distance.Exponent.ToString(CultureInfo.InvariantCulture);
            if (m_grid.Columns.Count == 0)
                return;
            m_grid.Rows.Clear();
            foreach (HuffModelVariables.AttractionVariable attraction in m_variables.Attractions)
            {
                // A DataGridView combo box cell must hold one of its column's items, so a missing
                // name is added first.
                if (!m_fieldColumn.Items.Contains(attraction.Name))
                    m_fieldColumn.Items.Add(attraction.Name);
                int index = m_grid.Rows.Add();
                m_grid.Rows[index].Cells[m_fieldColumn.Index].Value = attraction.Name;
                m_grid.Rows[index].Cells[m_exponentColumn.Index].Value = attraction.Exponent.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
