/*
 * Computes the count, minimum, maximum and mean of one numeric field over a feature layer's
 * features and shows them as text in a label. Setting FeatureLayer or FieldName clears the shown
 * figures, so figures from an earlier layer or field are never left on screen. UpdateFigures,
 * called by the owner or by the Update button, first checks CanCalculateStatistics and then walks
 * every feature with a cursor.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Statistics of a numeric field of a layer (count, minimum, maximum, mean), computed when
    /// asked (UpdateFigures, or the control's own Update button when it is shown).
    /// </summary>
    public class FieldStatisticCtrl : UserControl
    {
        private readonly Label m_figures;
        private readonly Button m_update;
        private IFeatureLayer m_layer;
        /// <summary>
        /// Starts as "" and the FieldName setter turns null into "", so the Length test in
        /// CanCalculateStatistics never meets null.
        /// </summary>
        private string m_fieldName = "";

        public FieldStatisticCtrl()
        {
            m_figures = new Label();
            m_figures.Name = "lblFigures";
            m_figures.Location = new Point(0, 0);
            m_figures.Size = new Size(260, 64);
            m_update = new Button();
            m_update.Name = "btnUpdate";
            m_update.Text = "Update";
            m_update.Location = new Point(266, 0);
            m_update.Size = new Size(70, 23);
            // The button runs the same UpdateFigures an owner can call; ShowUpdateButton only
            // hides it.
            m_update.Click += delegate { UpdateFigures(); };
            this.Controls.Add(m_figures);
            this.Controls.Add(m_update);
            this.Size = new Size(340, 66);
        }

        public IFeatureLayer FeatureLayer
        {
            get { return m_layer; }
            set { m_layer = value; m_figures.Text = ""; }
        }

        public string FieldName
        {
            get { return m_fieldName; }
            set { m_fieldName = value ?? ""; m_figures.Text = ""; }
        }

        public bool ShowUpdateButton
        {
            get { return m_update.Visible; }
            set { m_update.Visible = value; }
        }

        /// <summary>True when the layer has the field and it is numeric.</summary>
        public bool CanCalculateStatistics
        {
            get
            {
                // Checks the layer, its feature class and the name before FindField, which returns
                // -1 for an absent field.
                if (m_layer == null || m_layer.FeatureClass == null || m_fieldName.Length == 0)
                    return false;
                int index = m_layer.FeatureClass.FindField(m_fieldName);
                if (index < 0)
                    return false;
                esriFieldType type = m_layer.FeatureClass.Fields.get_Field(index).Type;
                // Only these four types count, so OID, string or date fields give false.
                return type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeSingle
                    || type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSmallInteger;
            }
        }

        /// <summary>Reads the field's values of all features and shows their statistics.</summary>
        public void UpdateFigures()
        {
            if (!CanCalculateStatistics)
            {
                m_figures.Text = "";
                return;
            }
            int index = m_layer.FeatureClass.FindField(m_fieldName);
            int count = 0;
            // Min starts at double.MaxValue and max at double.MinValue, so the first value
            // replaces both: values 3 then 7 give min 3 and max 7.
            double min = double.MaxValue, max = double.MinValue, sum = 0;
            IFeatureCursor cursor = m_layer.Search(null, false);
            for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
            {
                object value = feature.get_Value(index);
                // Null and DBNull values are skipped and not counted, so the mean covers only
                // features that hold a value.
                if (value == null || value == DBNull.Value)
                    continue;
                double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                count++;
                sum += number;
                min = Math.Min(min, number);
                max = Math.Max(max, number);
            }
            Marshal.ReleaseComObject(cursor);
            // A count of zero shows "No values" instead of dividing by zero; for values 2, 4 and 9
            // the text reads Count 3, Minimum 2, Maximum 9, Mean 5.
            m_figures.Text = count == 0 ? "No values" : string.Format(CultureInfo.CurrentCulture,
                "Count: {0}\nMinimum: {1:G6}\nMaximum: {2:G6}\nMean: {3:G6}", count, min, max, sum / count);
        }
    }
}
