/*
 * Holds a BDS geography hierarchy as one editable model and carries it between pages and disk as
 * XML text. GetHierarchyAsText writes the blocks layer, levels, base types, defaults and block
 * index as one XML document, and SetHierarchyAsText rebuilds the model from it; the two methods
 * must keep the same element and attribute names. The levels collection drives the change events,
 * so the free BDS file list and the level choices follow every add, remove or clear. Defaults read
 * from text wait in m_loadedDefaults until the Defaults object is first asked for.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.BDSWizard.BDSHierarchy
{
    /// <summary>
    /// The BDS geography hierarchy that the hierarchy pages of the BDS wizard edit together: the
    /// blocks layer, the geography levels (each a BDS file of BDSDirectory), the base types, the
    /// block index parameters and the hierarchy's name. The pages hand it on as the result
    /// "GLvlsModel" and keep it in the wizard parameters as text (GetHierarchyAsText); on Finish
    /// SaveHierarchy writes it as "&lt;Name&gt;.xml" into SaveDirectory.
    /// </summary>
    public class HierarchyInfoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Appended to Name by SaveHierarchy to make the file name.
        /// </summary>
        public const string HierarchyFileExtension = ".xml";
        /// <summary>
        /// Used with Directory.GetFiles to list the BDS files in BDSDirectory.
        /// </summary>
        private const string BDSFilePattern = "*.bds";

        private string m_bdsDirectory = string.Empty;
        private GeographyLevelInfo m_selectedInfo;
        private string m_selectedBDS;
        private Defaults m_defaults;
        /// <summary>
        /// Defaults read by SetHierarchyAsText; they are held here until the Defaults property
        /// builds its object, and are written back unchanged if it never does.
        /// </summary>
        private BDSLib.BDSHierarchyDefaults m_loadedDefaults;

        public HierarchyInfoViewModel()
        {
            Name = string.Empty;
            Alias = string.Empty;
            SaveDirectory = string.Empty;
            CustomBDSPath = string.Empty;
            BlocksInfo = new BABlocksLayerInfo();
            GeographyLevelInfos = new ObservableCollection<GeographyLevelInfo>();
            BaseTypes = new ObservableCollection<BaseTypeInfo>();
            BDIParams = new BDIParameters();
            // Every change to the collection, including each Clear and Add in SetHierarchyAsText,
            // raises FreeBDSFilePathsChanged and a PropertyChanged for "GeographyLevelInfos".
            GeographyLevelInfos.CollectionChanged += (s, e) => OnGeoLevelsChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the BDS files not yet taken by a level may have changed.</summary>
        public event EventHandler FreeBDSFilePathsChanged;

        public string Name { get; set; }
        public string Alias { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>The folder the hierarchy file is saved into.</summary>
        public string SaveDirectory { get; set; }

        /// <summary>The folder of the custom BDS layers when the blocks come from the user's own BDS.</summary>
        public string CustomBDSPath { get; set; }

        public BlocksLayerSource SourceOfBlocksLayer { get; set; }

        public BABlocksLayerInfo BlocksInfo { get; set; }

        public ObservableCollection<GeographyLevelInfo> GeographyLevelInfos { get; private set; }

        public ObservableCollection<BaseTypeInfo> BaseTypes { get; private set; }

        public BDIParameters BDIParams { get; private set; }

        /// <summary>
        /// The default calculation method per level (made when first asked for: its view is WPF's).
        /// </summary>
        public Defaults Defaults
        {
            get
            {
                if (m_defaults == null)
                {
                    // The read-only wrapper views the live collection, so the Defaults object sees
                    // levels added or removed later. The loaded defaults are applied only when the
                    // object is first built.
                    m_defaults = new Defaults(new ReadOnlyObservableCollection<GeographyLevelInfo>(GeographyLevelInfos));
                    if (m_loadedDefaults != null)
                        m_defaults.LoadFromHierarchyDefaults(m_loadedDefaults);
                }
                return m_defaults;
            }
        }

        /// <summary>The folder whose BDS files (*.bds) the levels are made of.</summary>
        public string BDSDirectory
        {
            get { return m_bdsDirectory; }
            set
            {
                // Null becomes an empty string, so BDSDirIsOK and GetHierarchyAsText never see
                // null here. Both events fire on every set, even when the value is unchanged.
                m_bdsDirectory = value ?? string.Empty;
                OnPropertyChanged("BDSDirectory");
                RaiseFreeBDSFilePathsChanged();
            }
        }

        /// <summary>The level shown in the property grid.</summary>
        public GeographyLevelInfo SelectedInfo
        {
            get { return m_selectedInfo; }
            set
            {
                m_selectedInfo = value;
                OnPropertyChanged("SelectedInfo");
            }
        }

        /// <summary>The BDS file that a new level is made of.</summary>
        public string SelectedBDS
        {
            get { return m_selectedBDS; }
            set
            {
                m_selectedBDS = value;
                OnPropertyChanged("SelectedBDS");
            }
        }

        /// <summary>The BDS files of BDSDirectory that no level uses yet (full paths).</summary>
        public List<string> FreeBDSFilePaths()
        {
            if (!BDSDirIsOK())
                return new List<string>();
            // Level file names are matched case-insensitively against bare file names, because
            // GetFiles returns full paths. For example, with a level on "Tracts.bds" and files
            // C:\d\tracts.bds and C:\d\zip.bds, only C:\d\zip.bds is returned.
            HashSet<string> used = new HashSet<string>(GeographyLevelInfos.Select(l => l.BDSFileName), StringComparer.OrdinalIgnoreCase);
            return Directory.GetFiles(m_bdsDirectory, BDSFilePattern)
                .Where(f => !used.Contains(Path.GetFileName(f)))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>A level name must be given and not be taken by another level.</summary>
        public bool IsGeographyLevelNameValid(string name)
        {
            // The check runs against every level in the collection without exception. For example,
            // "ottawa" is refused when a level named "Ottawa" exists.
            return !string.IsNullOrEmpty(name) &&
                !GeographyLevelInfos.Any(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool BDSDirIsOK()
        {
            // Both an empty path and a path to a missing folder count as not OK, and
            // FreeBDSFilePaths then returns an empty list.
            return !string.IsNullOrEmpty(m_bdsDirectory) && Directory.Exists(m_bdsDirectory);
        }

        /// <summary>The blocks layer must be a polygon layer with the FIPS field named in BlocksInfo.</summary>
        public bool ValidateBlocksLayer()
        {
            // A missing BlocksInfo, a missing layer or a layer without a feature class each fail
            // the check.
            IFeatureLayer layer = BlocksInfo == null ? null : BlocksInfo.BlocksLayer;
            if (layer == null || layer.FeatureClass == null)
                return false;
            if (layer.FeatureClass.ShapeType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                return false;
            // An empty Fipsfield passes. Otherwise FindField returns -1 for an absent field, which
            // fails.
            return string.IsNullOrEmpty(BlocksInfo.Fipsfield) || layer.FeatureClass.FindField(BlocksInfo.Fipsfield) >= 0;
        }

        /// <summary>
        /// Called when levels were added, removed or edited: the free BDS files and the base types'
        /// choices follow the levels.
        /// </summary>
        public void OnGeoLevelsChanged()
        {
            // The free-file event fires first, then the property change.
            RaiseFreeBDSFilePathsChanged();
            OnPropertyChanged("GeographyLevelInfos");
        }

        /// <summary>Reads a saved hierarchy file; its folder becomes the BDS folder unless the file names one.</summary>
        public void LoadHierarchyAndBDSFolder(string hierarchyFile, ITrackCancel trackCancel)
        {
            string text = File.ReadAllText(hierarchyFile);
            // BDSDirectory is set before the text is read, so levels are resolved against the
            // hierarchy file's own folder. The file's bdsDirectory attribute is then used only
            // when that folder came out empty.
            BDSDirectory = Path.GetDirectoryName(Path.GetFullPath(hierarchyFile));
            SetHierarchyAsText(text);
            // SetHierarchyAsText never sets SaveDirectory, so an earlier value is kept. Only an
            // empty one falls back to the file's folder.
            if (string.IsNullOrEmpty(SaveDirectory))
                SaveDirectory = Path.GetDirectoryName(Path.GetFullPath(hierarchyFile));
            // Raises the change events once more after the whole load, so listeners see the final
            // state.
            OnGeoLevelsChanged();
        }

        /// <summary>Writes the hierarchy as "&lt;Name&gt;.xml" into SaveDirectory; returns the file's path.</summary>
        public string SaveHierarchy()
        {
            // Name is used directly as the file name. For example, "Metro" with SaveDirectory C:\h
            // gives C:\h\Metro.xml, and an existing file of that name is overwritten.
            if (string.IsNullOrEmpty(Name))
                throw new BAException("The hierarchy has no name.");
            if (string.IsNullOrEmpty(SaveDirectory))
                throw new BAException("The folder to save the hierarchy into is not set.");
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(SaveDirectory);
            string path = Path.Combine(SaveDirectory, Name + HierarchyFileExtension);
            File.WriteAllText(path, GetHierarchyAsText());
            return path;
        }

        #region Text form

        public string GetHierarchyAsText()
        {
            // Every value is stored as an attribute, and null strings are written as empty
            // strings. SetHierarchyAsText reads the missing attributes back as empty too.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("BDSHierarchy");
            doc.AppendChild(root);
            root.SetAttribute("name", Name ?? "");
            root.SetAttribute("alias", Alias ?? "");
            // bool.ToString gives "True" or "False", which the reader compares case-insensitively.
            root.SetAttribute("isDefault", IsDefault.ToString());
            root.SetAttribute("bdsDirectory", m_bdsDirectory);
            root.SetAttribute("customBDSPath", CustomBDSPath ?? "");
            // The enum is stored by name and read back with Enum.TryParse.
            root.SetAttribute("blocksSource", SourceOfBlocksLayer.ToString());

            XmlElement blocks = Add(root, "Blocks");
            blocks.SetAttribute("name", BlocksInfo.Name ?? "");
            blocks.SetAttribute("fileName", BlocksInfo.Filename ?? "");
            blocks.SetAttribute("fipsField", BlocksInfo.Fipsfield ?? "");

            XmlElement levels = Add(root, "GeographyLevels");
            foreach (GeographyLevelInfo level in GeographyLevelInfos)
            {
                XmlElement e = Add(levels, "GeographyLevel");
                e.SetAttribute("name", level.Name ?? "");
                e.SetAttribute("displayName", level.DisplayName ?? "");
                e.SetAttribute("bdsFile", level.BDSFileName ?? "");
                e.SetAttribute("fipsField", level.FipsField ?? "");
                e.SetAttribute("oidFieldInBlocks", level.OIDFieldInBlocks ?? "");
                // Invariant culture keeps numbers readable across locales: a weight is written as
                // digits, and 0.5 stays "0.5" rather than "0,5". For the doubles, "R" writes
                // enough digits to read back the same value.
                e.SetAttribute("weight", level.Weight.ToString(CultureInfo.InvariantCulture));
                e.SetAttribute("fipsPlaces", level.NumOfFIPSPlaces.ToString(CultureInfo.InvariantCulture));
                e.SetAttribute("scaleThreshold", level.ScaleThreshold.ToString("R", CultureInfo.InvariantCulture));
                e.SetAttribute("distanceThreshold", level.DistanceThreshold.ToString("R", CultureInfo.InvariantCulture));
                e.SetAttribute("indexed", level.IsIndexed.ToString());
            }

            XmlElement baseTypes = Add(root, "BaseTypes");
            foreach (BaseTypeInfo baseType in BaseTypes)
            {
                XmlElement e = Add(baseTypes, "BaseType");
                e.SetAttribute("name", baseType.Name ?? "");
                e.SetAttribute("alias", baseType.Alias ?? "");
                e.SetAttribute("type", baseType.BaseTypeType.ToString());
                e.SetAttribute("baseField", baseType.BaseField ?? "");
                e.SetAttribute("glField", baseType.GLField ?? "");
                foreach (BaseTypeFieldsInfo fields in baseType.FieldsInfos)
                {
                    XmlElement f = Add(e, "LevelFields");
                    // Per-level fields refer to their level by name; the reader matches that name
                    // exactly, with case.
                    f.SetAttribute("level", fields.GeoLevelInfo == null ? "" : fields.GeoLevelInfo.Name);
                    f.SetAttribute("baseField", fields.BaseField ?? "");
                    f.SetAttribute("weightField", fields.WeightField ?? "");
                    f.SetAttribute("glField", fields.GLField ?? "");
                }
            }

            XmlElement defaults = Add(root, "Defaults");
            // Once the Defaults object exists, its current methods are written. Otherwise the
            // loaded defaults pass straight through, so a load and save that never opens the
            // defaults keeps them.
            if (m_defaults != null)
            {
                foreach (MethodType method in m_defaults.MethodTypesView)
                {
                    XmlElement e = Add(defaults, "Method");
                    e.SetAttribute("level", method.GeographyLevel == null ? "" : method.GeographyLevel.Name);
                    e.SetAttribute("calculation", method.CalcMethodAsBDS ?? "");
                    e.SetAttribute("threshold", method.Threshold ?? "");
                }
            }
            else if (m_loadedDefaults != null)
            {
                foreach (BDSLib.BDSCalculationMethodInfo method in m_loadedDefaults.Method)
                {
                    XmlElement e = Add(defaults, "Method");
                    e.SetAttribute("level", method.LayerName ?? "");
                    e.SetAttribute("calculation", method.CalculationType ?? "");
                    e.SetAttribute("threshold", method.ThresholdArea ?? "");
                }
            }

            XmlElement index = Add(root, "BlockIndex");
            index.SetAttribute("fileName", BDIParams.IndexFileName ?? "");
            index.SetAttribute("timeToBuild", BDIParams.TimeToBuild.ToString(CultureInfo.InvariantCulture));
            index.SetAttribute("diskSpace", BDIParams.DiskSpaceRequired.ToString(CultureInfo.InvariantCulture));
            return doc.OuterXml;
        }

        /// <summary>
        /// Reads the hierarchy from its text form. Levels are rebuilt over the blocks layer (opened
        /// from its file) and the BDS files of BDSDirectory; a level whose BDS file is gone is left out.
        /// </summary>
        public void SetHierarchyAsText(string text)
        {
            // Null or empty text leaves the model untouched.
            if (string.IsNullOrEmpty(text))
                return;
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in the text are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(text);
            XmlElement root = doc.DocumentElement;
            // GetAttribute returns an empty string for a missing attribute, so absent values
            // become empty, 0 or false below.
            Name = root.GetAttribute("name");
            Alias = root.GetAttribute("alias");
            IsDefault = string.Equals(root.GetAttribute("isDefault"), "True", StringComparison.OrdinalIgnoreCase);
            // Only an empty BDSDirectory takes the stored folder. A folder already set, for
            // example by LoadHierarchyAndBDSFolder, wins.
            if (string.IsNullOrEmpty(m_bdsDirectory) && !string.IsNullOrEmpty(root.GetAttribute("bdsDirectory")))
                BDSDirectory = root.GetAttribute("bdsDirectory");
            CustomBDSPath = root.GetAttribute("customBDSPath");
            BlocksLayerSource source;
            // A missing or unknown value leaves SourceOfBlocksLayer as it was.
            if (Enum.TryParse(root.GetAttribute("blocksSource"), out source))
                SourceOfBlocksLayer = source;

            XmlElement blocks = root.SelectSingleNode("Blocks") as XmlElement;
            // BlocksInfo is always replaced, so an earlier blocks layer is dropped even when the
            // text has no Blocks element.
            BlocksInfo = new BABlocksLayerInfo();
            if (blocks != null)
            {
                BlocksInfo.Name = blocks.GetAttribute("name");
                BlocksInfo.Filename = blocks.GetAttribute("fileName");
                BlocksInfo.Fipsfield = blocks.GetAttribute("fipsField");
                if (!string.IsNullOrEmpty(BlocksInfo.Filename))
                {
                    try
                    {
                        IFeatureClass blocksClass = DBUtilities.OpenDataset(BlocksInfo.Filename) as IFeatureClass;
                        if (blocksClass != null)
                            BlocksInfo.BlocksLayer = new FeatureLayerClass { FeatureClass = blocksClass, Name = BlocksInfo.Name };
                    }
                    catch (Exception ex)
                    {
                        // A blocks file that fails to open is only logged. BlocksLayer then stays
                        // null, and no levels are read below.
                        Logger.Trace("BDS hierarchy: can't open the blocks layer " + BlocksInfo.Filename + ": " + ex.Message);
                    }
                }
            }

            GeographyLevelInfos.Clear();
            // The old selection belongs to a level that was just cleared away.
            SelectedInfo = null;
            // Without a blocks layer every level is skipped. Base types are still read, but
            // against an empty level list.
            if (BlocksInfo.BlocksLayer != null)
            {
                foreach (XmlElement e in root.SelectNodes("GeographyLevels/GeographyLevel"))
                {
                    // The model's own FreeBDSFilePaths and IsGeographyLevelNameValid are handed to
                    // each level as delegates, so the level can ask the model for choices and
                    // checks later.
                    GeographyLevelInfo level = new GeographyLevelInfo(BlocksInfo.BlocksLayer, FreeBDSFilePaths, IsGeographyLevelNameValid);
                    try
                    {
                        // The BDS file is set first. If its setter throws
                        // InvalidOperationException, the level is logged and skipped before any
                        // other value is set or it is added.
                        level.BDSFileName = e.GetAttribute("bdsFile");
                    }
                    catch (InvalidOperationException)
                    {
                        Logger.Trace("BDS hierarchy: BDS file " + e.GetAttribute("bdsFile") + " is not in " + m_bdsDirectory);
                        continue;
                    }
                    level.Name = e.GetAttribute("name");
                    level.DisplayName = e.GetAttribute("displayName");
                    level.FipsField = e.GetAttribute("fipsField");
                    level.OIDFieldInBlocks = e.GetAttribute("oidFieldInBlocks");
                    // A missing or malformed number becomes 0 through ParseInt and ParseDouble.
                    level.Weight = ParseInt(e.GetAttribute("weight"));
                    level.NumOfFIPSPlaces = ParseInt(e.GetAttribute("fipsPlaces"));
                    level.ScaleThreshold = ParseDouble(e.GetAttribute("scaleThreshold"));
                    level.DistanceThreshold = ParseDouble(e.GetAttribute("distanceThreshold"));
                    level.IsIndexed = string.Equals(e.GetAttribute("indexed"), "True", StringComparison.OrdinalIgnoreCase);
                    // Each Add raises the change events, so listeners see the levels arrive one by
                    // one.
                    GeographyLevelInfos.Add(level);
                }
            }

            BaseTypes.Clear();
            ReadOnlyObservableCollection<GeographyLevelInfo> levels = new ReadOnlyObservableCollection<GeographyLevelInfo>(GeographyLevelInfos);
            foreach (XmlElement e in root.SelectNodes("BaseTypes/BaseType"))
            {
                BaseTypeInfo baseType = new BaseTypeInfo(e.GetAttribute("name"), levels);
                baseType.Alias = e.GetAttribute("alias");
                BaseTypeInfo.BaseTypeTypeEnum type;
                if (Enum.TryParse(e.GetAttribute("type"), out type))
                    baseType.BaseTypeType = type;
                // The base and GL fields of the base type itself are read only for the simple
                // type, although the writer stores them for every type.
                if (baseType.BaseTypeType == BaseTypeInfo.BaseTypeTypeEnum.simple)
                {
                    baseType.BaseField = e.GetAttribute("baseField");
                    baseType.GLField = e.GetAttribute("glField");
                }
                foreach (XmlElement f in e.SelectNodes("LevelFields"))
                {
                    // A LevelFields entry is applied only to the field set whose level has the
                    // same name. Entries for a level that is not found, such as one skipped above,
                    // are ignored.
                    BaseTypeFieldsInfo fields = baseType.FieldsInfos.FirstOrDefault(x => x.GeoLevelInfo != null && x.GeoLevelInfo.Name == f.GetAttribute("level"));
                    if (fields == null)
                        continue;
                    fields.BaseField = f.GetAttribute("baseField");
                    fields.WeightField = f.GetAttribute("weightField");
                    fields.GLField = f.GetAttribute("glField");
                }
                BaseTypes.Add(baseType);
            }

            // Clearing m_defaults makes the next read of Defaults build a fresh object from the
            // defaults read here.
            m_defaults = null;
            m_loadedDefaults = new BDSLib.BDSHierarchyDefaults();
            foreach (XmlElement e in root.SelectNodes("Defaults/Method"))
            {
                m_loadedDefaults.Method.Add(new BDSLib.BDSCalculationMethodInfo
                {
                    LayerName = e.GetAttribute("level"),
                    CalculationType = e.GetAttribute("calculation"),
                    ThresholdArea = e.GetAttribute("threshold")
                });
            }

            XmlElement index = root.SelectSingleNode("BlockIndex") as XmlElement;
            // BDIParams is kept, not replaced. Without a BlockIndex element its earlier values
            // stay.
            if (index != null)
            {
                BDIParams.IndexFileName = index.GetAttribute("fileName");
                BDIParams.TimeToBuild = ParseInt(index.GetAttribute("timeToBuild"));
                BDIParams.DiskSpaceRequired = ParseInt(index.GetAttribute("diskSpace"));
            }
        }

        /// <summary>
        /// Creates the child element in the parent's own document and appends it, returning it for
        /// its attributes to be set.
        /// </summary>
        private static XmlElement Add(XmlElement parent, string name)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(e);
            return e;
        }

        /// <summary>
        /// NumberStyles.Integer allows only a sign and surrounding spaces. For example, "12" gives
        /// 12, while "", "abc" and "1,000" give 0.
        /// </summary>
        private static int ParseInt(string s)
        {
            int v;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        /// <summary>
        /// NumberStyles.Float allows a decimal point and an exponent but no thousands separator.
        /// For example, "1.5E3" gives 1500 and "1,5" gives 0.
        /// </summary>
        private static double ParseDouble(string s)
        {
            double v;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        #endregion

        private void RaiseFreeBDSFilePathsChanged()
        {
            if (FreeBDSFilePathsChanged != null)
                FreeBDSFilePathsChanged(this, EventArgs.Empty);
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
