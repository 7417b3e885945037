/*
 * Models filtering on one numeric field: it holds (feature ID, value) pairs, buckets them into a
 * 50-bin histogram, keeps lower and upper bounds inside the data's minimum and maximum, and
 * publishes the IDs of values within the bounds as FilteredValues. The object listens to its own
 * PropertyChanged, so assigning Values recomputes range, histogram, bounds and filter, and moving
 * a bound recomputes the filter. SetValues loads raw values and percentages together; the set not
 * shown is kept aside with its bounds and swapped in by SwitchToPercentage or
 * SwitchFromPercentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace SmartMapSearchControl
{
    public class SmartMapSummarizationManager : INotifyPropertyChanged
    {
        public string FieldName { get; protected set; }

        public string FieldAlias { get; protected set; }

        public bool PercentageAllowed { get { return !string.IsNullOrEmpty(PercentageField); } }
        public string PercentageField { get; protected set; }

        public SmartMapSummarizationManager(string fName, string fAlias, string percentageField)
            : this()
        {
            FieldName = fName;
            FieldAlias = fAlias;
            PercentageField = percentageField;
        }

        public event EventHandler DataUpdated;

        public void DataUpdateCompleted()
        {
            if (DataUpdated != null)
                DataUpdated(this, new EventArgs());
        }

        protected SmartMapSummarizationManager()
        {
            InitPropertyChangedProcessing();
        }

        private void InitPropertyChangedProcessing()
        {
            // Added in the constructor, this handler runs before any handler added later by
            // outside code, so derived properties are already updated when other listeners see a
            // Values or bound change.
            PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case "Values":
                        OnValuesChanged();
                        break;
                    case "UpperValue":
                    case "LowerValue":
                        OnBoundsChanged();
                        break;
                }
            };
        }

        private void OnBoundsChanged()
        {
            if (Values != null)
            {
                // Both bounds are inclusive and the result holds IDs, not values: with pairs (7,
                // 3.0), (8, 5.0), (9, 9.0) and bounds 3 to 5, FilteredValues is {7, 8}.
                FilteredValues = (from val in Values
                                  where val.Value >= LowerValue && val.Value <= UpperValue
                                  select val.Key).ToArray();
            }
        }

        private int[] __groups;
        public int[] Groups
        {
            get
            {
                return __groups;
            }
            set
            {
                SetPropertyValue("Groups", ref __groups, value);
            }
        }

        private const int SEGMENTS_NUMBER = 50;
        private void OnValuesChanged()
        {
            int[] groups = new int[SEGMENTS_NUMBER];
            if (Values.Length > 0)
            {
                MinValue = Values.Min((val) => val.Value);
                MaxValue = Values.Max((val) => val.Value);
                foreach (var val in Values)
                {
                    double value = val.Value;
                    // Each value is scaled into 0..50 over the data range; with minimum 10 and
                    // maximum 20, a value of 15 lands in bin 25, while the maximum 20 computes to
                    // 50 and is clamped into the last bin, 49.
                    int group = (int)Math.Floor((double)SEGMENTS_NUMBER * ((value - MinValue) / (MaxValue - MinValue)));
                    if (group >= groups.Length)
                        group = groups.Length - 1;
                    else if (group < 0)
                        group = 0;
                    groups[group]++;
                }
            }
            else
            {
                MinValue = 0;
                MaxValue = 0;
            }
            Groups = groups;
            // Re-clamps the existing bounds into the new range; OnBoundsChanged then runs
            // explicitly because the bound setters raise nothing when a value is unchanged, yet
            // the filter must follow the new data.
            SetBoundaries(LowerValue, UpperValue);
            OnBoundsChanged();
        }

        /// <summary>
        /// Assigns and notifies without comparing; range and equality checks live in the public
        /// setters that call this.
        /// </summary>
        private void SetPropertyValue<T>(string propertyName, ref T oldValue, T newValue)
        {
            oldValue = newValue;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private int[] __filteredValues;
        public int[] FilteredValues
        {
            get { return __filteredValues; }
            set { SetPropertyValue("FilteredValues", ref __filteredValues, value); }
        }

        public void SetValues(double[] newValues, int[] newIDs, double[] newPercents)
        {
            // Save backup values to restore it later
            var valuesBackup = new List<KeyValuePair<int, double>>();
            var percentageBackup = new List<KeyValuePair<int, double>>();
            // The three arrays are read by the same index, so newIDs and newPercents must be at
            // least as long as newValues.
            for (int i = 0; i < newValues.Length; i++)
            {
                valuesBackup.Add(new KeyValuePair<int, double>( newIDs[i], newValues[i] ));
                percentageBackup.Add(new KeyValuePair<int, double>(newIDs[i], newPercents[i]));
            }
            // The set matching the current mode goes into Values, which triggers the
            // recomputation; the other waits in backupValues. Bounds saved by an earlier switch
            // are left in place.
            if (PercentState)
            {
                backupValues = valuesBackup.ToArray();
                Values = percentageBackup.ToArray();
            }
            else
            {
                Values = valuesBackup.ToArray();
                backupValues = percentageBackup.ToArray();
            }
        }

        private int[] __ids;
        public int[] IDs
        {
            get { return __ids; }
            protected set { __ids = value; }
        }

        private KeyValuePair<int, double>[] __values;
        public KeyValuePair<int, double>[] Values
        {
            get
            {
                return __values;
            }
            protected set
            {
                SetPropertyValue("Values", ref __values, value);
            }
        }

        private double __upperValue = 0;
        public double UpperValue
        {
            get
            {
                return __upperValue;
            }
            set
            {
                // Values outside the current range, below the lower bound or equal to the current
                // one are silently ignored and raise no notification; LowerValue applies the
                // mirror rule.
                if (value >= MinValue && value <= MaxValue && value >= LowerValue && value != UpperValue)
                    SetPropertyValue("UpperValue", ref __upperValue, value);
            }
        }

        private double __lowerValue = 0;
        public double LowerValue
        {
            get
            {
                return __lowerValue;
            }
            set
            {
                if (value >= MinValue && value <= MaxValue && value <= UpperValue && value != LowerValue)
                    SetPropertyValue("LowerValue", ref __lowerValue, value);
            }
        }

        private double __minValue = 0;
        public double MinValue
        {
            get
            {
                return __minValue;
            }
            set
            {
                SetPropertyValue("MinValue", ref __minValue, value);
            }
        }

        private double __maxValue = 0;
        public double MaxValue
        {
            get
            {
                return __maxValue;
            }
            set
            {
                SetPropertyValue("MaxValue", ref __maxValue, value);
            }
        }

        public bool PercentState { get; protected set; }
        private KeyValuePair<int, double>[] backupValues;
        /// <summary>
        /// Bounds that belong to the set in backupValues; null until the first switch.
        /// </summary>
        private double? lowerBackup = null;
        private double? upperBackup = null;
        public void SwitchToPercentage()
        {
            if (PercentState)
                throw new Exception("Already in percent state");
            PercentState = true;
            LoadFromBackup();
        }

        private void LoadFromBackup()
        {
            // Current data and bounds are captured first because assigning Values re-clamps the
            // bounds to the new range. SetValues must have run before, since Values is taken from
            // backupValues.
            var tempValuesBackup = Values;
            var tempLower = LowerValue;
            var tempUpper = UpperValue;
            Values = backupValues;
            // Restores the bounds last used with this set, or spans its full range on the first
            // switch.
            if (lowerBackup != null && upperBackup != null)
                SetBoundaries(lowerBackup.Value, upperBackup.Value);
            else
                SetBoundaries(MinValue, MaxValue);
            backupValues = tempValuesBackup;
            lowerBackup = tempLower;
            upperBackup = tempUpper;
        }

        public void SwitchFromPercentage()
        {
            if (!PercentState)
                throw new Exception("Already in percent state");
            PercentState = false;
            LoadFromBackup();
        }

        public void SetBoundaries(double lower, double upper)
        {
            if (lower < MinValue) lower = MinValue;
            if (lower > MaxValue) lower = MaxValue;
            if (upper > MaxValue) upper = MaxValue;
            if (upper < MinValue) upper = MinValue;
            // Order matters because LowerValue rejects values above UpperValue and UpperValue
            // rejects values below LowerValue. From bounds 2 to 5 in a range of 0 to 10, a call
            // with 7 and 9 skips this assignment since 7 is not below 5, sets the upper bound to
            // 9, then sets the lower bound to 7 below.
            if (lower < UpperValue)
            {
                LowerValue = lower;
            }
            UpperValue = upper;
            if (LowerValue != lower)
                LowerValue = lower;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
