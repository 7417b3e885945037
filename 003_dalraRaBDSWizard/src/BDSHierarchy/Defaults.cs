/*
 * Keeps an editable list of threshold rules, shown through a WPF collection view sorted by numeric
 * threshold. Each rule pairs a geography level with a calculation method and a threshold. Rules
 * can be loaded from a BDSHierarchyDefaults object or copied from another instance. When the set
 * of allowed geography levels changes, rules whose level has left the set are removed. A rule
 * marked "larger" has an infinite threshold and cannot be edited, so the sort places it last. Two
 * nested commands add a rule at the first allowed level and remove the selected rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using dalraRa.Common;
using System.Windows.Data;
using System.Windows.Threading;
using System.Collections.ObjectModel;
//using dalraRa.BDSWizard.Common;
using BDSLib;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    public class Defaults : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as "Linear", the first entry of MeasureTypes.
        /// </summary>
        string __measureType = Defaults.MeasureTypes[0];

        /// <summary>
        /// Items added through AddItem get a handler that re-sorts the view when their DThreshold
        /// changes, and RemoveItem detaches it again.
        /// </summary>
        ObservableCollection<MethodType> __methodTypes = new ObservableCollection<MethodType>();
        AddMethodTypeCommand __addCommand;
        /// <summary>
        /// The command is created on first access and reused after that. Its constructor subscribes
        /// to this object's PropertyChanged, so creating it once keeps that to one subscription.
        /// </summary>
        public AddMethodTypeCommand AddMethodType { 
            get 
            {
                if (__addCommand == null)
                    __addCommand = new AddMethodTypeCommand(this);
                return __addCommand;
            } 
        }
        RemoveMethodTypeCommand __RemoveCommand;
        public RemoveMethodTypeCommand RemoveMethodType
        {
            get 
            {
                if (__RemoveCommand == null)
                    __RemoveCommand = new RemoveMethodTypeCommand(this);
                return __RemoveCommand;
            }
        }
        
        /// <summary>
        /// Builds a new array on each call, so a caller that changes the returned array does not
        /// affect later calls.
        /// </summary>
        public static string[] MeasureTypes { get { return new string[] { Linear, Area }; } }
        const string Linear = "Linear";
        const string Area = "Area";

        /// <summary>
        /// Replaces all rules with those in defs. Each entry's LayerName must match the Name of an
        /// allowed level, or First throws and stops the load, keeping only the rules added before
        /// it.
        /// </summary>
        public void LoadFromHierarchyDefaults(BDSLib.BDSHierarchyDefaults defs)
        {
            MethodTypes.Clear();
            for (int i = 0; i < defs.MethodCount; i++)
            {
                BDSLib.BDSCalculationMethodInfo mt = (BDSLib.BDSCalculationMethodInfo)defs.Method[i];
                var geoLvl = PossibleGeoLevels.First(x => x.Name == mt.LayerName);
                MethodType m = new MethodType(geoLvl);
                m.CalcMethodAsBDS = mt.CalculationType;
                // The Threshold setter accepts only text that parses to a positive number. For any
                // other text the rule keeps "0" and 0.
                m.Threshold = mt.ThresholdArea;
                // A threshold equal to the larger marker turns this entry into the catch-all rule,
                // with an infinite DThreshold and a non-editable threshold.
                if (mt.ThresholdArea == dalraRa.Common.PublicResources.SpecialThreshold_Larger)
                    m.SetToLarger();
                MethodTypes.Add(m);
            }
        }

        /// <summary>
        /// Rebuilds this list from another instance, looking up each level by name in this
        /// instance's own allowed levels. A rule whose level name has no match throws inside First
        /// and is skipped by the empty catch, so the copy can hold fewer rules than the source.
        /// </summary>
        public void CopyFrom(Defaults defs)
        {
            MethodTypes.Clear();
            foreach (var mt in defs.__methodTypes)
            {
                try
                {
                    var geoLvl = PossibleGeoLevels.First(x => x.Name == mt.GeographyLevel.Name);
                    MethodType m = new MethodType(geoLvl);
                    m.CalcMethodAsBDS = mt.CalcMethodAsBDS;
                    m.Threshold = mt.Threshold;
                    // The larger state is read from the infinite DThreshold. SetToLarger then sets
                    // the marker text, the number and the read-only flag on the copy.
                    if (double.IsPositiveInfinity(mt.DThreshold))
                        m.SetToLarger();
                    MethodTypes.Add(m);
                }
                catch { }
            }
        }

        /// <summary>
        /// Levels are compared by reference or equality, not by name. Example: with levels A and B
        /// and rules [A 100, B larger], dropping B removes the larger rule, so a new larger rule is
        /// added at A. If no levels remain, FirstOrDefault returns null and the new larger rule has
        /// a null level.
        /// </summary>
        public void ClearItemsWithBadLevels()
        {
            // ToList takes a snapshot first, because removing items from MethodTypes while the
            // Where query is still enumerating it would throw.
            var badLevels = MethodTypes.Where(mt => !_possibleGeoLevels.Any(gl => gl == mt.GeographyLevel)).ToList();
            bool hadLarger = false;
            foreach (var item in badLevels)
            {
                if (item.Threshold == PublicResources.SpecialThreshold_Larger)
                    hadLarger = true;
                RemoveItem(item);
            }
            if (hadLarger)
                AddLargerMethodType(_possibleGeoLevels.FirstOrDefault());
            // IndexOf also returns -1 for a null selection, so a missing selection falls back to
            // the first rule, or to null when the list is empty.
            if (MethodTypes.IndexOf(SelectedMethodType) == -1)
                SelectedMethodType = MethodTypes.Any() ? MethodTypes[0] : null;
        }

        /// <summary>
        /// The event comes from MethodType through the dispatcher queue. Refresh re-applies the
        /// ascending DThreshold sort, so an edited threshold moves its row.
        /// </summary>
        void OnMethodTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DThreshold")
            {
                _view.Refresh();
            }
        }

        private void AddItem(MethodType mt)
        {
            mt.PropertyChanged += new PropertyChangedEventHandler(OnMethodTypePropertyChanged);
            MethodTypes.Add(mt);
        }

        private void RemoveItem(MethodType mt)
        {
            MethodTypes.Remove(mt);
            mt.PropertyChanged -= OnMethodTypePropertyChanged;
        }

        public string ThresholdMeasureType { get { return __measureType; } set { __measureType = value; } }

        /// <summary>
        /// The nested commands read this collection directly to decide whether they are enabled and
        /// which level to use.
        /// </summary>
        readonly ReadOnlyObservableCollection<GeographyLevelInfo> _possibleGeoLevels;
        public ReadOnlyObservableCollection<GeographyLevelInfo> PossibleGeoLevels { get { return _possibleGeoLevels; } }

        ICollectionView _view;

        public Defaults(System.Collections.ObjectModel.ReadOnlyObservableCollection<GeographyLevelInfo> possibleLevels)
        {
            _possibleGeoLevels = possibleLevels;
            // The subscribed handler is empty, so this subscription has no effect.
            MethodTypes.CollectionChanged += MethodTypes_CollectionChanged;
            // GetDefaultView returns the view shared by every binding to this same collection, so
            // the sort added below applies to all of them. The sort must be in place before any
            // rule is added.
            _view = CollectionViewSource.GetDefaultView(MethodTypes);
            _view.SortDescriptions.Add(new SortDescription("DThreshold", ListSortDirection.Ascending));
            
            ((System.Collections.Specialized.INotifyCollectionChanged)_possibleGeoLevels).CollectionChanged += Defaults_CollectionChanged;
            if (_possibleGeoLevels.Any())
                AddLargerMethodType(_possibleGeoLevels.First());
        }

        void AddLargerMethodType(GeographyLevelInfo lvl)
        {
            MethodType mt = new MethodType(lvl);
            mt.SetToLarger();
            AddItem(mt);
        }

        /// <summary>
        /// Runs on every change to the allowed levels. If the list is empty afterwards but levels
        /// exist, it is seeded with a larger rule. Example: an instance built with no levels has no
        /// rules, and the first level added gets a larger rule.
        /// </summary>
        void Defaults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ClearItemsWithBadLevels();
            if (_possibleGeoLevels.Count > 0 && MethodTypes.Count == 0)
                AddLargerMethodType(_possibleGeoLevels[0]);
        }

        public ICollectionView MethodTypesView { get { return this._view; } }
        void MethodTypes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Enabled whenever at least one allowed level exists. Execute adds a rule at the first
        /// level, with method "Block apportion" and threshold "0". CanExecuteChanged is raised only
        /// when SelectedMethodType changes.
        /// </summary>
        public class AddMethodTypeCommand : ICommand
        {
            Defaults _defaults;
            public AddMethodTypeCommand(Defaults defaults)
            {
                _defaults = defaults;
                _defaults.PropertyChanged +=            
                    (sender, e) => 
                    { 
                        if (e.PropertyName == "SelectedMethodType") 
                            if (CanExecuteChanged != null) 
                                CanExecuteChanged(this, new EventArgs());
                    };
            }
            public bool CanExecute(object parameter)
            {
                return _defaults._possibleGeoLevels.Count > 0;
            }
            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                MethodType nmt = new MethodType(_defaults._possibleGeoLevels.First());
                _defaults.AddItem(nmt);
            }
        }

        /// <summary>
        /// Enabled only for a selected rule whose threshold is editable, so the larger rule cannot
        /// be removed. After removal, the rule now at the same position is selected, or the one
        /// before it if the last rule was removed.
        /// </summary>
        public class RemoveMethodTypeCommand : ICommand
        {
            Defaults _defaults;
            public RemoveMethodTypeCommand(Defaults defaults)
            {
                _defaults = defaults;
                _defaults.PropertyChanged +=
                    (sender, e) =>
                    {
                        if (e.PropertyName == "SelectedMethodType")
                            if (CanExecuteChanged != null)
                                CanExecuteChanged(this, new EventArgs());
                    };
            }
            public bool CanExecute(object parameter)
            {
                return _defaults.SelectedMethodType != null && _defaults.SelectedMethodType.IsThresholdEditable; 
            }
            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // The index is the position in the underlying collection in insertion order, not
                // the row position in the sorted view.
                int index = _defaults.MethodTypes.IndexOf(_defaults.SelectedMethodType);
                _defaults.RemoveItem(_defaults.SelectedMethodType);
                // Example: with three rules and the one at index 2 removed, Count becomes 2, so
                // index 1 is selected. With one rule removed the index becomes -1 and the
                // selection is not changed.
                if (index == _defaults.MethodTypes.Count)
                    --index;
                if (index >= 0 && _defaults.MethodTypes.Count > 0)
                {
                    var mt = _defaults.MethodTypes[index];
                    _defaults.SelectedMethodType = mt;
                }
            }
        }

        /// <summary>
        /// Kept private, so outside code reaches the rules only through MethodTypesView and the two
        /// commands.
        /// </summary>
        ObservableCollection<MethodType> MethodTypes { get { return __methodTypes; } }

        MethodType __selectedMethodType;
        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged. Both commands listen
        /// for it to refresh their enabled state.
        /// </summary>
        public MethodType SelectedMethodType { 
            get { return __selectedMethodType; }
            set 
            { 
                __selectedMethodType = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedMethodType"));
            } 
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One threshold rule: a geography level, a calculation method display name, and the threshold
    /// as both text and number. DThreshold and Threshold changes are queued with BeginInvoke on
    /// Dispatcher.CurrentDispatcher, so listeners run later on that thread's dispatcher, not inside
    /// the setter.
    /// </summary>
    public class MethodType : INotifyPropertyChanged
    {
        /// <summary>
        /// Becomes false only through SetToLarger. RemoveMethodTypeCommand checks it to keep the
        /// catch-all rule in place.
        /// </summary>
        public bool IsThresholdEditable { get { return __isThresholdEditable; } private set { __isThresholdEditable = value; } }
        bool __isThresholdEditable = true;

        /// <summary>
        /// Defaults to "Block apportion", the first display name.
        /// </summary>
        string __calculationMethod = CalculationMethods[0];
        string __type;
        public string Type { get { return __type; } set { __type = value; } }
        public GeographyLevelInfo GeographyLevel { get; set; }

        /// <summary>
        /// The text and the number start as "0" and 0. The Threshold setter updates them together
        /// only when the input is a positive number.
        /// </summary>
        string __threshold = "0";
        double __dThreshold;

        public static string[] CalculationMethods { get { return new string[] { Method_BlockApportion, Method_CentroidsInPolygon }; } }
        const string RoutineName_BlockApportion = "BlockApportion";
        const string RoutineName_CenterInPolygon = "CentroidsInPolygon";
        const string Method_BlockApportion = "Block apportion";
        const string Method_CentroidsInPolygon = "Centroids in polygon";

        public MethodType(GeographyLevelInfo geoLvl)
        {
            this.GeographyLevel = geoLvl;
        }

        /// <summary>
        /// Converts between display names and routine names: "Block apportion" to "BlockApportion",
        /// and "Centroids in polygon" to "CentroidsInPolygon". Any other value passes through
        /// unchanged in both directions.
        /// </summary>
        public string CalcMethodAsBDS
        {
            get
            {
                switch(CalculationMethod)
                {
                    case Method_BlockApportion:
                        return RoutineName_BlockApportion;
                    case Method_CentroidsInPolygon:
                        return RoutineName_CenterInPolygon;
                    default:
                        return this.CalculationMethod;
                }
            }
            set
            {
                switch (value)
                {
                    case RoutineName_BlockApportion:
                        this.CalculationMethod = Method_BlockApportion;
                        break;
                    case RoutineName_CenterInPolygon:
                        this.CalculationMethod = Method_CentroidsInPolygon;
                        break;
                    default:
                        this.CalculationMethod = value;
                        break;
                }
            }
        }
        public string CalculationMethod { get { return __calculationMethod; } set { __calculationMethod = value; } }
        public double DThreshold
        {
            get { return __dThreshold; }
            // DThreshold is the view's sort key, and Defaults refreshes the view when this queued
            // event arrives.
            set
            {
                __dThreshold = value;

                if (PropertyChanged != null)
                {
                    // Interesting note for debugging...
                    // If I fire an event, on the same thread (where no dispatcher required), then
                    // the datagrid gets weird when it tries to resort when something has changed.
                    //
                    // After hours of debugging, I finally put this here :D
                    Dispatcher.CurrentDispatcher.BeginInvoke(PropertyChanged, this, new PropertyChangedEventArgs("DThreshold"));
                }
            }
        }

        /// <summary>
        /// Marks this rule as the catch-all. The DThreshold assignment queues its own event, and
        /// the Threshold event is queued after it.
        /// </summary>
        public void SetToLarger()
        {
            __threshold = PublicResources.SpecialThreshold_Larger;
            DThreshold = Double.PositiveInfinity;
            IsThresholdEditable = false;
            if (PropertyChanged != null)
                Dispatcher.CurrentDispatcher.BeginInvoke(PropertyChanged, this, new PropertyChangedEventArgs("Threshold"));
        }

        public string Threshold 
        { 
            get { return __threshold; } 
            // Accepts only non-empty text that parses, under the current culture, to a number
            // above zero. Example: "250" sets the text to "250" and DThreshold to 250, while "-5"
            // or "abc" leave both unchanged. The Threshold event is raised in every case, so a
            // bound editor reads back the value actually kept.
            set 
            {
                double d;
                if (!String.IsNullOrEmpty(value) && double.TryParse(value, out d) && d > 0)
                {
                    __threshold = value;
                    DThreshold = d;
                }
                if (PropertyChanged != null)
                    Dispatcher.CurrentDispatcher.BeginInvoke(PropertyChanged, this, new PropertyChangedEventArgs("Threshold"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
