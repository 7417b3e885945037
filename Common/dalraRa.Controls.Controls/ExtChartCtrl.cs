using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using dalraRa.Common;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// The extension's chart control. ChartText is the chart's data (a SegChartData XML: profile 0
    /// the base, 1 the target); RefreshChart draws it as ChartType says. The composition/index
    /// bubble chart shows each segment at its composition (target share, %) and index (target share
    /// / base share x 100) with the two threshold lines of SetAxesPositions; with EnableSelection a
    /// click moves both lines to the point clicked, and GetAxesPositions reads them back.
    /// </summary>
    public class ExtChartCtrl : UserControl
    {
        private class Bubble
        {
            public string ID;
            public double Composition;
            public double Index;
            public double Size;
        }

        private readonly List<Bubble> m_bubbles = new List<Bubble>();
        private double m_xPosition;
        private double m_index;
        private double m_composition;
        private double m_maxComposition = 1;
        private double m_maxIndex = 1;

        public ExtChartCtrl()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            ChartText = "";
        }

        public BA9ChartLib.ChartTypes ChartType { get; set; }

        /// <summary>The chart's data (a SegChartData XML).</summary>
        public string ChartText { get; set; }

        /// <summary>The profile (0 base, 1 target) whose shares size the bubbles.</summary>
        public int Profile { get; set; }

        /// <summary>Whether a click moves the threshold lines.</summary>
        public bool EnableSelection { get; set; }

        /// <summary>Reads ChartText and draws the chart again.</summary>
        public void RefreshChart()
        {
            m_bubbles.Clear();
            SegChartData data = null;
            if (!string.IsNullOrEmpty(ChartText))
            {
                using (StringReader reader = new StringReader(ChartText))
                    data = (SegChartData)new XmlSerializer(typeof(SegChartData)).Deserialize(reader);
            }
            Dictionary<string, double> baseShares = Shares(data, 0);
            Dictionary<string, double> targetShares = Shares(data, 1);
            foreach (KeyValuePair<string, double> target in targetShares)
            {
                double b;
                baseShares.TryGetValue(target.Key, out b);
                m_bubbles.Add(new Bubble
                {
                    ID = target.Key,
                    Composition = target.Value,
                    Index = b > 0 ? target.Value / b * 100 : 0,
                    Size = Profile == 1 ? target.Value : b
                });
            }
            m_maxComposition = 1;
            m_maxIndex = 1;
            foreach (Bubble bubble in m_bubbles)
            {
                m_maxComposition = Math.Max(m_maxComposition, bubble.Composition * 1.1);
                m_maxIndex = Math.Max(m_maxIndex, bubble.Index * 1.1);
            }
            Invalidate();
        }

        /// <summary>Sets the threshold lines: the index and the composition (%).</summary>
        public void SetAxesPositions(double xPosition, double index, double composition)
        {
            m_xPosition = xPosition;
            m_index = index;
            m_composition = composition;
            m_maxComposition = Math.Max(m_maxComposition, composition * 1.1);
            m_maxIndex = Math.Max(m_maxIndex, index * 1.1);
            Invalidate();
        }

        /// <summary>Reads the threshold lines back (as the user may have moved them).</summary>
        public void GetAxesPositions(ref double xPosition, ref double index, ref double composition)
        {
            xPosition = m_xPosition;
            index = m_index;
            composition = m_composition;
        }

        private static Dictionary<string, double> Shares(SegChartData data, int profileIndex)
        {
            Dictionary<string, double> shares = new Dictionary<string, double>();
            if (data == null)
                return shares;
            SegChartData.ProfileSeries series = data.Profiles.Find(p => p.Index == profileIndex);
            if (series == null || series.Clusters == null)
                return shares;
            double total = 0;
            foreach (ProfileDataClass.ClusterDataClass cluster in series.Clusters)
                total += cluster.Weight;
            foreach (ProfileDataClass.ClusterDataClass cluster in series.Clusters)
            {
                double share;
                shares.TryGetValue(cluster.ID ?? "", out share);
                shares[cluster.ID ?? ""] = share + (total > 0 ? cluster.Weight / total * 100 : 0);
            }
            return shares;
        }

        private PointF ToScreen(double composition, double index)
        {
            return new PointF((float)(composition / m_maxComposition * (Width - 1)), (float)((1 - index / m_maxIndex) * (Height - 1)));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!EnableSelection || Width < 2 || Height < 2)
                return;
            m_composition = Math.Round((double)e.X / (Width - 1) * m_maxComposition, 2);
            m_index = Math.Round((1 - (double)e.Y / (Height - 1)) * m_maxIndex, 0);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Bubble bubble in m_bubbles)
            {
                PointF p = ToScreen(bubble.Composition, bubble.Index);
                float r = (float)Math.Max(3, Math.Sqrt(bubble.Size) * 4);
                bool core = bubble.Composition >= m_composition && bubble.Index >= m_index;
                using (Brush brush = new SolidBrush(core ? Color.SteelBlue : Color.LightGray))
                    e.Graphics.FillEllipse(brush, p.X - r, p.Y - r, 2 * r, 2 * r);
                e.Graphics.DrawString(bubble.ID, Font, Brushes.Black, p);
            }
            PointF t = ToScreen(m_composition, m_index);
            e.Graphics.DrawLine(Pens.Red, t.X, 0, t.X, Height);
            e.Graphics.DrawLine(Pens.Red, 0, t.Y, Width, t.Y);
        }
    }
}
