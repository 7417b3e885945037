/*
 * Shows the main layer's result fields in a WPF grid hosted in an ElementHost, with the page
 * itself as the grid's DataContext, so the grid binds to the rows, summary types, base types and
 * weight variables. On load the page reads BDS.MainLayer from the shared results and builds the
 * summary type choices. It rebuilds the grid rows only if the layer differs from the one they were
 * last built from, then rebuilds the weight choices. A check in the grid rebuilds the weight
 * choices again. WriteResults publishes the included rows as BDS.ResultFields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using dalraRa.Reports.ReportTemplates;
using ESRI.ArcGIS.Carto;
using dalraRa.Common;
using dalraRa.BDSWizard.BDSHierarchy;
using ESRI.ArcGIS.esriSystem;
using System.Linq;
using System.Windows.Forms.Integration;




namespace dalraRa.BDSWizard
{
    public class VariablesAdvancedPropertiesPage : BaseWizardPage

    {
		#region Windows Form Designer generated code
#pragma warning disable 1591
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariablesAdvancedPropertiesPage));
            this.labelSelectAdvancedProperties = new System.Windows.Forms.Label();
            this.gridHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // labelSelectAdvancedProperties
            // 
            resources.ApplyResources(this.labelSelectAdvancedProperties, "labelSelectAdvancedProperties");
            this.labelSelectAdvancedProperties.Name = "labelSelectAdvancedProperties";
            // 
            // gridHost
            // 
            resources.ApplyResources(this.gridHost, "gridHost");
            this.gridHost.Name = "gridHost";
            this.gridHost.Child = null;



            this.Controls.Add(this.gridHost);
            this.Controls.Add(this.labelSelectAdvancedProperties);
            this.Name = "VariablesAdvancedPropertiesPage";
            resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();

		}
#pragma warning restore 1591
		#endregion

		#region Construction and Destruction

        #region Variable Declaration

        /// <summary>
        /// Each is used as both name and alias of a fixed weight entry, added before the
        /// field-based ones.
        /// </summary>
        public readonly string GEOM_AREA = "GEOM AREA";
        public readonly string POP_WEIGHT = "POP WEIGHT";

        #endregion//member variables

        #region Private variables
        
        Label labelSelectAdvancedProperties;
        ElementHost gridHost;
        ILayer mainLayer;
        ObservableCollection<AdvancedPropertiesGridRow> gridRows;
        BDSLib.IBDSSummarizations summarizations;
        ILayer initializationaLayer;
        /// <summary>
        /// Created with the page; the constructor hosts it and hooks its OnChecked event.
        /// </summary>
        VariablesAdvancedPropertiesGrid variablesPropertiesGrid = new VariablesAdvancedPropertiesGrid();
        /// <summary>
        /// Class constructor
        /// </summary>
        public VariablesAdvancedPropertiesPage()
        {
            // InitializeComponent must run first because it creates gridHost, whose Child stays
            // null until the grid is attached here.
            InitializeComponent();
            variablesPropertiesGrid.OnChecked += UpdateWeightVariables;
            gridHost.Child = variablesPropertiesGrid;
        }

        /// <summary>
        /// Adapts the grid's routed OnChecked event to the parameterless rebuild, so a check in the
        /// grid refreshes the weight choices.
        /// </summary>
        private void UpdateWeightVariables(object o, RoutedEventArgs ea)
        {
            UpdateWeightVariables();
        }

        #endregion//private variables

        #region Properties

        /// <summary>
        /// Gets or sets the grid rows describing the result fields.
        /// </summary>
        [SharedResultProperty(LinkedTo = "BDS.AllFieldRecords")]
        [WizardParamProperty]
        public ObservableCollection<AdvancedPropertiesGridRow> GridRows
        {
            get
            {
                return gridRows;
            }
            set
            {
                // A null value is replaced by an empty collection.
                gridRows = value ?? new ObservableCollection<AdvancedPropertiesGridRow>();
            }
        }
        public BDSLib.IBDSSummarizations Summarizations
        {
            get
            {
                return summarizations;
            }
            set
            {
                summarizations = value;
            }
        }
        public ObservableCollection<string> SummaryTypes { get; set; }

        public static ObservableCollection<string> BaseTypes
        {
            get { return baseTypes; }
        }
        public ObservableCollection<WeightVariable> WeightVariables
        {
            get;
            set;
        }
        /// <summary>
        /// Static and shared by every page instance. InitializeSummaryTypes copies it before adding
        /// CALC, so this list itself is left unchanged.
        /// </summary>
        static readonly ObservableCollection<string> summaryTypesArray = new ObservableCollection<string> { Utilities.BARE_NONE_STRING_UPPERCASED, "SUM", "AVE", "MAX", "MIN" };
        static readonly ObservableCollection<string> baseTypes = new ObservableCollection<string> { Utilities.BARE_NONE_STRING_UPPERCASED, "POP", "GEOM" };

        #endregion

        #region Trivial functions
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // The order matters: summary types depend on mainLayer, and the weight choices are
            // built from the grid rows rebuilt just before. The as cast yields null if the result
            // is missing or not an ILayer.
            mainLayer = base.GetResultProperty("BDS.MainLayer") as ILayer;
            InitializeSummaryTypes();
            InitializeGridRows();
            UpdateWeightVariables();
        }

        private void InitializeSummaryTypes()
        {
            var types = new ObservableCollection<string>(summaryTypesArray);
            // CALC is offered only when the main layer is itself a BDS layer.
            if (Utilities.IsLayerBDS(mainLayer))
                types.Add("CALC");
            SummaryTypes = types;
            
        }

        /// <summary>
        /// Gets or sets the layer the grid rows were last built from.
        /// </summary>
        [WizardParamProperty]
        public ILayer InitializationaLayer
        {
            get
            {
                return initializationaLayer;
            }
            set
            {
                initializationaLayer = value;
            }
        }

        /// <summary>
        /// Rebuilds the grid rows when the main layer has changed.
        /// </summary>
        private void InitializeGridRows()
        {
            // Reference comparison against the layer saved through the InitializationaLayer wizard
            // parameter. Revisiting the page with the same layer keeps the existing rows and their
            // edits. A different layer discards them and loads its rows from
            // BDSWizardComponent.GetGridRows.
            if (initializationaLayer == mainLayer)
                return;
            GridRows.Clear();
            GridRows.AddRange(BDSWizardComponent.GetGridRows(mainLayer));
            initializationaLayer = mainLayer;
        }

        private void UpdateWeightVariables()
        {
            // The existing collection is cleared and refilled, so each rebuild starts from the
            // fixed entries.
            if (WeightVariables == null)
                WeightVariables = new ObservableCollection<WeightVariable>();
            else
                WeightVariables.Clear();

            // Example: with rows A (included, alias Pop A) and B (excluded), the list becomes the
            // none entry, POP WEIGHT and GEOM AREA, then A with alias Pop A.
            WeightVariables.Add(new WeightVariable(Utilities.BARE_NONE_STRING_UPPERCASED, Utilities.BARE_NONE_STRING_UPPERCASED));
            WeightVariables.Add(new WeightVariable(POP_WEIGHT, POP_WEIGHT));
            WeightVariables.Add(new WeightVariable(GEOM_AREA, GEOM_AREA));

            WeightVariables.AddRange(GridRows.Where(gr => gr.Include).Select(gr => new WeightVariable(gr.VariableName, gr.Alias)));
        }
        #endregion
        #endregion

        #region Overriden functions
        /// <summary>
        /// Called when [load].
        /// </summary>
        /// <returns></returns>
        public override bool OnLoad()
        {
            bool bLoad = base.OnLoad();
            // Initialize runs before the DataContext is set, so the grid binds to the freshly
            // built rows and choices. UpdateLayout then lays the grid out immediately.
            Initialize();
            variablesPropertiesGrid.DataContext = this;
            variablesPropertiesGrid.UpdateLayout();
            return bLoad;
        }
        /// <summary>
        /// Called to write Results parameters.  Destination pages should overide this to write pages
        /// wizard parameters to be passed to Geoprocessing for execution.
        /// </summary>
        /// <param name="propertySet">The property set.</param>
        protected override void WriteResults(IPropertySet propertySet)
        {
            base.WriteResults(propertySet);
            // Only rows with Include set are written, as a new List rather than the bound
            // collection.
            propertySet.SetProperty("BDS.ResultFields", GridRows.Where(gr => gr.Include).ToList());
        }
        #endregion//overriden
    }

    /// <summary>
    /// A name and alias pair offered as a weight choice; the fixed entries use the same text for
    /// both.
    /// </summary>
    public class WeightVariable
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public WeightVariable(string name, string alias)
        {
            Name = name;
            Alias = alias;
        }
    }
}
