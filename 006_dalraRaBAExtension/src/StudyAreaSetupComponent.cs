/*
 * Defines a two-page wizard: a source page chooses where the polygon comes from, then a name page
 * names the new study area. The source page stores its choice in the result properties. At
 * Execute, GetPolygon reads that choice and rebuilds the polygon from the map as it is then.
 * Execute writes the polygon as the single feature of the item's feature class, saves the item and
 * adds it to the map. If adding to the map fails, the new item is deleted again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;

namespace dalraRa.BAExtension
{
    /// <summary>
    /// Saves a polygon as a study area of the active project: the map's current extent, the
    /// selected polygon features, or all features of a polygon layer (several are joined into one
    /// polygon, since the analysis extent is the study area's first feature). The item holds the
    /// polygon as a feature class with its main layer, which is added to the map.
    /// </summary>
    [ComVisible(true)]
    [Guid("5A9E3C27-6F1B-4D48-8B0A-2C7D4E9F1A56")]
    public class StudyAreaSetupComponent : BaseComponent
    {
        /// <summary>
        /// The source page is added first. The name page takes it as its predecessor, so the wizard
        /// shows source, then name.
        /// </summary>
        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            string caption = RMW.GetStr("IDS_STUDY", this);
            IBA9WizardPage source = AddPage(new StudyAreaSourcePage(), null, caption);
            AddPage(new StudyAreaNamePage(), source, caption);
            return HR_OK;
        }

        public override string DefaultItemName
        {
            get { return "Study Area"; }
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            // The study area is created in the project that is active when Execute runs. With
            // none, the user is told so through a BAUserInfoException.
            IBAProject project = Utilities.GetActiveProject(m_application);
            if (project == null)
                throw new BAUserInfoException("There is no active project.");
            string name, comments;
            GetBaseParams(resultProperties, out name, out comments);
            // This depends on the SOURCE and LAYER properties that StudyAreaSourcePage.OnNext
            // stored.
            IGeometry polygon = StudyAreaSourcePage.GetPolygon(m_application, resultProperties);

            IBAFolder folder = project.StudyAreasFolder;
            // The empty second argument matches the one StudyAreaNamePage passes to ItemExists, so
            // the name check and the creation look at the same item.
            IBAMultiLayerItem item = (IBAMultiLayerItem)folder.CreateItem(name, "");
            // The feature class sits at the path derived from the item's main layer. It has only
            // an OID field and a polygon shape field, in the polygon's own spatial reference.
            IFeatureClass featureClass = TradeAreaFunctionUtilities.CreateOutputFeatureClass(
                DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath),
                TradeAreaFunctionUtilities.OidAndShapeFields(esriGeometryType.esriGeometryPolygon, polygon.SpatialReference));
            // The study area is exactly one feature, because later analysis uses the first
            // feature's shape as the extent.
            IFeature feature = featureClass.CreateFeature();
            feature.Shape = polygon;
            feature.Store();

            // The item is saved before it is added to the map, so the map layer refers to a stored
            // item.
            item.Comments = comments;
            ((IBAPersistentItem)item).Save();
            // A failed add removes the item just created, so the folder keeps no half-made study
            // area, and the error is reported.
            if (!MultiLayerItemUtilities.AddItemToMap(item, m_application))
            {
                MultiLayerItemUtilities.DeleteItem(name, folder, m_application);
                throw new BAException("Failed to create the study area " + name);
            }
        }
    }

    /// <summary>The name of the new study area; a name in use is refused.</summary>
    public class StudyAreaNamePage : BaseNamePage
    {
        /// <summary>
        /// Returned by ValidateName; the base page shows it as the reason the name is refused.
        /// </summary>
        public const string MSG_NAME_IN_USE = "A study area with this name already exists.";

        protected override void SpecializeDialog()
        {
            base.SpecializeDialog();
            label1.Text = "What do you want to name the study area?";
        }

        /// <summary>
        /// With no project there is no folder to check names against.
        /// </summary>
        protected override IBAFolder ItemsFolder(IBAProject project)
        {
            return project == null ? null : project.StudyAreasFolder;
        }

        /// <summary>
        /// A name already used in the study areas folder is refused first. An empty name, or no
        /// folder, goes straight to the base page's own rules.
        /// </summary>
        protected override string ValidateName(string name)
        {
            IBAFolder folder = ItemsFolder(CurrentProject);
            if (!string.IsNullOrEmpty(name) && folder != null && folder.ItemExists(name, ""))
                return MSG_NAME_IN_USE;
            return base.ValidateName(name);
        }
    }

    /// <summary>
    /// Where the study area's polygon comes from: the map's extent, the selected polygon
    /// features, or a polygon layer's features. Next is refused when there is no such polygon.
    /// </summary>
    public class StudyAreaSourcePage : BaseWizardPage
    {
        /// <summary>
        /// Result-property key holding the source as an int: 0 for the extent, 1 for the selected
        /// features, 2 for a layer.
        /// </summary>
        public const string SOURCE = "StudyAreaSource";
        /// <summary>
        /// Result-property key holding the chosen IFeatureLayer, or null.
        /// </summary>
        public const string LAYER = "StudyAreaLayer";
        public const string MSG_NO_SELECTION = "Select a polygon feature on the map.";
        public const string MSG_NO_LAYER = "Choose a polygon layer with features.";

        /// <summary>
        /// The extent is checked by default, so Next always passes unless the user picks another
        /// source.
        /// </summary>
        private readonly RadioButton optExtent = new RadioButton { Name = "optExtent", Text = "The map's current extent", Checked = true };
        private readonly RadioButton optSelected = new RadioButton { Name = "optSelected", Text = "The selected polygon features" };
        private readonly RadioButton optLayer = new RadioButton { Name = "optLayer", Text = "All features of a polygon layer:" };
        private readonly ComboBox cboLayers = new ComboBox { Name = "cboLayers", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label lblMessage = new Label { Name = "lblMessage", ForeColor = Color.Red };

        public StudyAreaSourcePage()
        {
            // Controls are stacked 26 pixels apart from y = 10. The layer combo, at index 3, is
            // indented to x = 30 and is 300 wide. For example, the combo lands at (30, 88) and the
            // message at (10, 114).
            Control[] controls = { optExtent, optSelected, optLayer, cboLayers, lblMessage };
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].Location = new System.Drawing.Point(i == 3 ? 30 : 10, 10 + 26 * i);
                controls[i].Size = new Size(i == 3 ? 300 : 480, 20);
            }
            Controls.AddRange(controls);
        }

        /// <summary>
        /// The layer list is rebuilt each time the page loads, so it matches the map's current
        /// polygon layers. Items are the layers themselves, shown by their Name.
        /// </summary>
        public override bool OnLoad()
        {
            cboLayers.Items.Clear();
            cboLayers.DisplayMember = "Name";
            cboLayers.Items.AddRange(PolygonLayers(m_application).Cast<object>().ToArray());
            return base.OnLoad();
        }

        /// <summary>
        /// Maps the checked radio button to the codes 0, 1 and 2. The extent source is never
        /// refused. Each check calls Any, which stops at the first non-empty shape, so at most one
        /// matching row is read.
        /// </summary>
        public override bool OnNext()
        {
            int source = optExtent.Checked ? 0 : optSelected.Checked ? 1 : 2;
            IFeatureLayer layer = cboLayers.SelectedItem as IFeatureLayer;
            // Cleared before checking, so an earlier refusal's message disappears. A non-empty
            // message afterwards means Next is refused.
            lblMessage.Text = "";
            if (source == 1 && !Shapes(m_application, 1, null).Any())
                lblMessage.Text = MSG_NO_SELECTION;
            else if (source == 2 && (layer == null || !Shapes(m_application, 2, layer).Any()))
                lblMessage.Text = MSG_NO_LAYER;
            if (lblMessage.Text != "")
                return false;
            // The layer is stored whatever the source. Shapes reads it only for source 2.
            m_resultProperties.SetProperty(SOURCE, source);
            m_resultProperties.SetProperty(LAYER, layer);
            return base.OnNext();
        }

        /// <summary>The polygon the page's choice stands for (several shapes joined into one).</summary>
        public static IGeometry GetPolygon(object application, IPropertySet resultProperties)
        {
            // The shapes are read again from the map at Execute time, so a selection changed after
            // Next is what gets used.
            int source = (int)resultProperties.GetProperty(SOURCE);
            List<IGeometry> shapes = Shapes(application, source, WizardUtilities.GetPropertyOrNull(resultProperties, LAYER) as IFeatureLayer).ToList();
            // Starts from the first shape and unions each following one in turn. For example,
            // three shapes give (s0 ∪ s1) ∪ s2.
            IGeometry polygon = shapes[0];
            for (int i = 1; i < shapes.Count; i++)
                polygon = ((ITopologicalOperator)polygon).Union(shapes[i]);
            return polygon;
        }

        private static IEnumerable<IFeatureLayer> PolygonLayers(object application)
        {
            // Takes the layers of the focus map of the application's document. Feature layers
            // without a feature class are skipped, and only polygon shape types are kept.
            IMap map = ((IMxDocument)((ESRI.ArcGIS.Framework.IApplication)application).Document).FocusMap;
            return map.GetLayers(true).OfType<IFeatureLayer>()
                .Where(l => l.FeatureClass != null && l.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon);
        }

        /// <summary>The shapes of the source: the extent as a polygon, the selected polygons, or the layer's polygons.</summary>
        private static IEnumerable<IGeometry> Shapes(object application, int source, IFeatureLayer layer)
        {
            // The extent becomes a four-corner polygon: lower-left, upper-left, upper-right,
            // lower-right. For example, x 0 to 10 and y 0 to 5 gives (0,0), (0,5), (10,5), (10,0).
            // It takes the extent's spatial reference and is the only shape returned.
            if (source == 0)
            {
                IEnvelope extent = (IEnvelope)UtilitiesDesktop.GetMapExtent((ESRI.ArcGIS.Framework.IApplication)application);
                IPointCollection ring = new PolygonClass();
                object missing = Type.Missing;
                ring.AddPoint(new PointClass { X = extent.XMin, Y = extent.YMin }, ref missing, ref missing);
                ring.AddPoint(new PointClass { X = extent.XMin, Y = extent.YMax }, ref missing, ref missing);
                ring.AddPoint(new PointClass { X = extent.XMax, Y = extent.YMax }, ref missing, ref missing);
                ring.AddPoint(new PointClass { X = extent.XMax, Y = extent.YMin }, ref missing, ref missing);
                ((IGeometry)ring).SpatialReference = extent.SpatialReference;
                yield return (IGeometry)ring;
                yield break;
            }
            // Source 1 looks through every polygon layer of the map. Source 2 looks only at the
            // given layer.
            foreach (IFeatureLayer polygons in source == 1 ? PolygonLayers(application) : new[] { layer })
            {
                // For the selected features, layers with no selection are skipped. For a whole
                // layer, the feature class is searched with no filter.
                ISelectionSet selection = source == 1 ? ((IFeatureSelection)polygons).SelectionSet : null;
                if (source == 1 && (selection == null || selection.Count == 0))
                    continue;
                ICursor cursor;
                if (selection != null)
                    selection.Search(null, false, out cursor);
                else
                    cursor = (ICursor)polygons.FeatureClass.Search(null, false);
                // Shapes that are null or empty are left out. ShapeCopy is returned so that unions
                // do not change the features' own geometry.
                for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                    if (((IFeature)row).Shape != null && !((IFeature)row).Shape.IsEmpty)
                        yield return ((IFeature)row).ShapeCopy;
            }
        }
    }
}
