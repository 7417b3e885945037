/*
 * Holds the settings of one geography level for editing in a property grid: names, field choices,
 * thresholds and a BDS file picked from a supplied list. Setting the blocks layer or the BDS layer
 * resets the dependent field (OIDFieldInBlocks or FipsField) to the first value GetPropertyvalues
 * offers when the current one is empty or not offered. Choosing a BDS file name finds its full
 * path through the free-files callback, opens it as a Business Analyst file workspace and wraps
 * the feature class in a new layer. Name changes pass through the validity callback, and
 * DisplayName and Name raise PropertyChanged.
 */
namespace dalraRa.BDSWizard.BDSHierarchy
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;
  using ESRI.ArcGIS.Carto;
  using System.ComponentModel;
  using ESRI.ArcGIS.Geodatabase;
  using System.IO;

  [TypeConverter(typeof(PropertySorter))]
  public partial class GeographyLevelInfo : INotifyPropertyChanged, PropertyValuesList<string>
  {
    public string __displayName;
    public string __name;
    public ILayer __bdsFile;
    string __bdsFilePath = string.Empty;
    /// <summary>
    /// Supplies full paths of the BDS files that can be chosen; BDSFileName matches entries by file
    /// name only.
    /// </summary>
    Func<IEnumerable<string>> _freeBdsFiles;
    /// <summary>
    /// Decides whether a proposed Name is accepted; a rejected name is dropped without an error.
    /// </summary>
    Func<string, bool> _isNameValid;
    bool __isIndexed;
    ILayer __blocksLayer;

    GeographyLevelInfo()
    {
    }

    /// <summary>
    /// The callbacks are stored before BlocksLayer is assigned, so they are in place while its
    /// setter runs; a null blocksLayer throws from that setter.
    /// </summary>
    public GeographyLevelInfo(ILayer blocksLayer, Func<IEnumerable<string>> bdsFiles, Func<string, bool> isNameValid)
    {
      _freeBdsFiles = bdsFiles;
      _isNameValid = isNameValid;
      BlocksLayer = blocksLayer;
    }

    [Browsable(false)]
    public bool IsIndexed
    {
      get { return __isIndexed; }
      set { __isIndexed = value; }
    }

    [Browsable(false)]
    public ILayer BlocksLayer
    {
      get { return __blocksLayer; }
      set
      {
        if (value == null)
          throw new Exception("Dev exception");
        __blocksLayer = value;
        var possibleVals = GetPropertyvalues("OIDFieldInBlocks");
        // A kept OID field must still be among the offered values; otherwise, or when empty, the
        // first offered value is used, which is null if none are offered.
        if (!string.IsNullOrEmpty(OIDFieldInBlocks))
        {
          if (!possibleVals.Contains<string>(OIDFieldInBlocks))
            OIDFieldInBlocks = possibleVals.FirstOrDefault<string>();
        }
        else
        {
          OIDFieldInBlocks = possibleVals.FirstOrDefault<string>();
        }
      }
    }

    void OnPropertyChanged(string name)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(name));
    }

    [DisplayName("FIPS field name")]
    [Category("Geography Level")]
    [TypeConverter(typeof(FieldConverter))]
    public string FipsField { get; set; }

    [Category("Geography Level")]
    public int Weight { get; set; }

    [DisplayName("Display Name")]
    [PropertyOrder(0)]
    [Category("Geography Level")]
    public string DisplayName
    {
      get { return __displayName; }
      set
      {
        __displayName = value;
        OnPropertyChanged("DisplayName");
      }
    }

    [Category("Geography Level")]
    [DisplayName("Name")]
    [PropertyOrder(5)]
    public string Name
    {
      get
      {
        return __name;
      }
      set
      {
        // An unchanged value skips both validation and the PropertyChanged event.
        if (__name != value)
        {
          if (_isNameValid(value))
          {
            __name = value;
            OnPropertyChanged("Name");
          }
        }
      }
    }

    [Category("Geography Level")]
    [TypeConverter(typeof(FieldConverter))]
    [PropertyOrder(10)]
    [DisplayName("OID field in blocks layer")]
    public string OIDFieldInBlocks { get; set; }

    [PropertyOrder(20)]
    [DisplayName("Number of FIPS places")]
    [Category("Geography Level")]
    [Browsable(false)]
    public int NumOfFIPSPlaces { get; set; }

    [Category("Geography Level")]
    [DisplayName("Scale threshold")]
    [PropertyOrder(30)]
    public double ScaleThreshold { get; set; }

    [Category("Geography Level")]
    [PropertyOrder(40)]
    [DisplayName("Distance threshold")]
    public double DistanceThreshold { get; set; }

    [Browsable(false)]
    public ILayer BDSLayer
    {
      get { return __bdsFile; }
      protected set
      {
        if (value == null)
          throw new NullReferenceException();
        // FipsField is only re-derived when a different layer object is assigned, so reassigning
        // the same layer keeps the user's choice.
        if (__bdsFile != value)
        {
          __bdsFile = value;
          var possibleVals = GetPropertyvalues("FipsField");
          if (!string.IsNullOrEmpty(FipsField))
          {
            if (!possibleVals.Contains<string>(FipsField))
              FipsField = possibleVals.FirstOrDefault<string>();
          }
          else
          {
            FipsField = possibleVals.FirstOrDefault<string>();
          }
        }
      }
    }

    [Description("BDS file")]
    [TypeConverter(typeof(FieldConverter))]
    [Category("Geography Level")]
    [DisplayName("BDS file")]
    public string DisplayedBDSFileName
    {
      get
      {
        return Path.GetFileName(__bdsFilePath);
      }
    }

    [Browsable(false)]
    public string BDSFileName
    {
      get { return Path.GetFileName(__bdsFilePath); }
      set
      {
        if (Path.GetFileName(__bdsFilePath) != value)
        {
          var freebdss = _freeBdsFiles();
          // First throws InvalidOperationException when no free file has this name, so the value
          // must come from the callback's list.
          var s = freebdss.First<string>(x => Path.GetFileName(x) == value);
          __bdsFilePath = s;
          if (!string.IsNullOrEmpty(__bdsFilePath))
          {
            var wsProvider = new BABusinessObjectsLib.BAWorkspaceFactoryProviderClass();
            var wsFactory = wsProvider.GetWorkspaceFactory(BACommonInterfacesLib.esriBAWorkspaceFactoryTypes.esriBAFile);
            // The file's folder is opened as the workspace and its file name as the feature class,
            // e.g. a path ending in data\tracts.bds opens folder data and class tracts.bds.
            var workspace = wsFactory.OpenFromFile(Path.GetDirectoryName(__bdsFilePath), 0);
            var featCls = (workspace as IFeatureWorkspace).OpenFeatureClass(Path.GetFileName(__bdsFilePath));
            BDSLayer = new FeatureLayerClass() { FeatureClass = featCls };
          }
          else
          {
            BDSLayer = null;
          }
        }
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Offers feature layer names as an exclusive drop-down list for string properties in the grid.
    /// </summary>
    public class LayerConverter : StringConverter
    {
      public LayerConverter()
      {
        ctrl.Filter = 2052;
        ctrl.DatasetType = dalraRa.Common.DatasetTypes.Feature;
        ctrl.CanOpenFromFile = true;
        ctrl.ExpandGroupLayers = true;

      }

      public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
      {
        return true;
      }

      public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
      {
        return true;
      }
      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
        context.PropertyDescriptor.GetValue(context.Instance);

        // The shared control is given the current application on each call before its dataset list
        // is read.
        ctrl.Application = dalraRa.Common.Utilities.GetApplicationObject() as ESRI.ArcGIS.Framework.IApplication;

        var toret = new List<string>();
        foreach (IFeatureLayer item in ctrl.DatasetsList)
        {
          toret.Add(item.Name);
        }
        // Browse... is appended after the layer names as an extra choice in the list.
        toret.Add("Browse...");
        return new TypeConverter.StandardValuesCollection(toret);
      }

      /// <summary>
      /// Static, so every converter instance shares one control and the settings made in the
      /// constructor.
      /// </summary>
      public static dalraRa.Controls.Controls.LayersComboboxCtrl ctrl =
        new dalraRa.Controls.Controls.LayersComboboxCtrl();
    }

    /// <summary>
    /// Reports whether the BDS file lives in the model's BDS directory; both paths are made
    /// absolute and stripped of trailing backslashes, so C:\Data\ matches C:\Data, but the
    /// comparison is case-sensitive, so c:\data does not.
    /// </summary>
    public bool AppliesToModel(HierarchyInfoViewModel model)
    {
      bool isOK = true;
      var bdsDir = Path.GetDirectoryName(__bdsFilePath);
      bdsDir = Path.GetFullPath(bdsDir).TrimEnd('\\');
      var modeldir = model.BDSDirectory;
      modeldir = Path.GetFullPath(modeldir).TrimEnd('\\');
      if (modeldir != bdsDir)
        isOK = false;
      return isOK;
    }

  }
}
