/*
 * A Windows Forms control that shows one summarization manager through a hosted WPF numeric filter
 * with histogram, a field name label, a label with the filtered count and percentage, and
 * value/percent radio buttons. Changes flow both ways: when the user finishes moving the filter,
 * the bounds go to the manager and DataUpdateCompleted is called; when the manager raises
 * PropertyChanged, the matching part of the display is refreshed. The updating flag blocks the
 * opposite direction while one is in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartMapSearchControl
{
    public partial class SummarizationFilterControl : UserControl
    {
        public SummarizationFilterControl()
        {
            this.InitializeComponent();
            this.numericFilterControl.ValueChangingCompleted += numericFilterControl_ValueChangingCompleted;
        }

        private void numericFilterControl_ValueChangingCompleted(object sender, EventArgs e)
        {
            // Skips while manager values are being pushed into the filter, so they are not written
            // straight back.
            if (updating || Manager == null)
                return;
            
            // The manager's setters silently ignore out-of-range bounds, so a rejected value
            // leaves the manager unchanged while the filter still shows it.
            if (Manager.LowerValue != numericFilterControl.LowerValue)
                Manager.LowerValue = numericFilterControl.LowerValue;
            if (Manager.UpperValue != numericFilterControl.UpperValue)
                Manager.UpperValue = numericFilterControl.UpperValue;
            // Raised even when neither bound changed.
            Manager.DataUpdateCompleted();
        }

        SmartMapSummarizationManager __manager;
        public SmartMapSummarizationManager Manager
        {
            get { return __manager; }
            set
            {
                if (__manager != value)
                {
                    // The old manager is detached first, and the new one is loaded into the
                    // display before its events are subscribed.
                    if (__manager != null)
                        __manager.PropertyChanged -= Manager_PropertyChanged;
                    __manager = value;
                    if (value != null)
                    {
                        LoadManagerValues();
                        Manager.PropertyChanged += Manager_PropertyChanged;
                    }
                }
            }
        }

        private void SetFeaturesNumberText()
        {
            string resultText = string.Empty;
            if (Manager != null)
            {
                int featuresCount = 0;
                if (Manager.FilteredValues != null)
                    featuresCount = Manager.FilteredValues.Length;
                int rowsCount = 0;
                if (Manager.Values != null)
                    rowsCount = Manager.Values.Length;
                double ratio = 0;
                if (rowsCount > 0)
                    ratio = System.Math.Round(
                                (100.0 * featuresCount / rowsCount),
                            1);
                // With 30 of 120 rows inside the bounds the label reads 30 (25%); with no rows the
                // ratio stays 0 and it reads 0 (0%).
                resultText = featuresCount + " (" + ratio + "%)";
            }
            m_labelFilteredFeatures.Text = resultText;

        }

        private bool updating = false;
        private void LoadManagerValues()
        {
            if (!updating)
            {
                updating = true;
                numericFilterControl.Minimum = Manager.MinValue;
                numericFilterControl.Maximum = Manager.MaxValue;
                numericFilterControl.LowerValue = Manager.LowerValue;
                numericFilterControl.UpperValue = Manager.UpperValue;
                numericFilterControl.Histogram = (IList<int>)Manager.Groups;
                SetFeaturesNumberText();
                m_labelFieldName.Text = Manager.FieldAlias;
                m_radioButtonPercent.Enabled = Manager.PercentageAllowed;
                m_radioButtonValue.Checked = true;
                updating = false;
            }
        }

        private void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (updating) return;
            updating = true;
            // Values itself is not handled: its change makes the manager raise MinValue, MaxValue,
            // Groups and FilteredValues, which update the display one by one.
            switch (e.PropertyName)
            {
                case "LowerValue":
                    numericFilterControl.LowerValue = Manager.LowerValue;
                    break;
                case "UpperValue":
                    numericFilterControl.UpperValue = Manager.UpperValue;
                    break;
                case "FilteredValues":
                    SetFeaturesNumberText();
                    break;
                case "Groups":
                    numericFilterControl.Histogram = (IList<int>)Manager.Groups;
                    break;
                case "MinValue":
                    numericFilterControl.Minimum = Manager.MinValue;
                    break;
                case "MaxValue":
                    numericFilterControl.Maximum = Manager.MaxValue;
                    break;
            }
            updating = false;
        }

        /// <summary>
        /// Checking the percent button unchecks this one, so this single handler covers both
        /// directions.
        /// </summary>
        private void m_radioButtonValue_CheckedChanged(object sender, EventArgs e)
        {
            if (Manager != null) {
                if (m_radioButtonValue.Checked)
                    Manager.SwitchFromPercentage();
                else
                    Manager.SwitchToPercentage();
            }
        }
    }
}
