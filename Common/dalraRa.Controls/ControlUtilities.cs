using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Controls.Controls;
using dalraRa.Controls.GPControls;

namespace dalraRa.Controls
{
    /// <summary>
    /// Helpers of the wizard pages' choosers: choosing sensible first values.
    /// </summary>
    public static class ControlUtilities
    {
        private static readonly string[] IdFieldNames = { "STORE_ID", "CUST_ID", "ID", "OBJECTID" };
        private static readonly string[] NameFieldNames = { "NAME", "STORE_NAME", "CUST_NAME" };
        private static readonly string[] StoreIdFieldNames = { "STORE_ID", "STOREID", "STORE" };

        /// <summary>Makes sure the controls' assembly is loaded (WPF resources refer to it by name).</summary>
        public static void Ping()
        {
        }

        /// <summary>
        /// Lists the map's layers in the chooser and selects the first one of the kind: customer or
        /// store layers are the items of the active project's customers or stores folder, point and
        /// polygon layers go by geometry, any other kind takes the first layer.
        /// </summary>
        public static void SelectFirstLayer(LayersComboboxCtrl combo, IApplication application, MetadataValues.LayerTypes layerType)
        {
            if (combo == null)
                return;
            if (combo.Application == null && application != null)
                combo.Application = application;
            IBAFolder folder = null;
            try
            {
                IBAProject project = Utilities.GetActiveProject(application);
                switch (layerType)
                {
                    case MetadataValues.LayerTypes.Customer:
                    case MetadataValues.LayerTypes.Customers:
                    case MetadataValues.LayerTypes.CustomerPoints:
                    case MetadataValues.LayerTypes.baltCustomer:
                        folder = project == null ? null : project.CustomersFolder;
                        break;
                    case MetadataValues.LayerTypes.Store:
                    case MetadataValues.LayerTypes.StorePoints:
                        folder = project == null ? null : project.StoresFolder;
                        break;
                    case MetadataValues.LayerTypes.TradeArea:
                        folder = project == null ? null : project.TradeAreasFolder;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("SelectFirstLayer: " + ex.Message);
            }

            System.Collections.ArrayList datasets = combo.DatasetsList;
            foreach (object dataset in datasets)
            {
                ILayer layer = dataset as ILayer;
                if (layer == null)
                    continue;
                bool matches;
                if (folder != null)
                    matches = folder.ItemExists(layer.Name, "");
                else if (layerType == MetadataValues.LayerTypes.Point || layerType == MetadataValues.LayerTypes.Polygon)
                    matches = HasShape(layer, layerType == MetadataValues.LayerTypes.Point ? esriGeometryType.esriGeometryPoint : esriGeometryType.esriGeometryPolygon);
                else
                    matches = true;
                if (matches)
                {
                    combo.SelectedName = layer.Name;
                    return;
                }
            }
        }

        private static bool HasShape(ILayer layer, esriGeometryType shape)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            return featureLayer != null && featureLayer.FeatureClass != null && featureLayer.FeatureClass.ShapeType == shape;
        }

        /// <summary>Chooses the first of the usual ID field names the list holds.</summary>
        public static void SelectIDField(GPStaticFieldsChooserCtrl chooser)
        {
            SelectByNames(chooser, IdFieldNames);
        }

        /// <summary>Chooses the first of the usual name field names the list holds.</summary>
        public static void SelectNameField(GPStaticFieldsChooserCtrl chooser)
        {
            SelectByNames(chooser, NameFieldNames);
        }

        /// <summary>Chooses the first of the usual store ID field names the list holds.</summary>
        public static void SelectStoreIDField(GPStaticFieldsChooserCtrl chooser)
        {
            SelectByNames(chooser, StoreIdFieldNames);
        }

        /// <summary>Chooses the field linking customers to stores (a store ID field) when the list has one.</summary>
        public static void SelectLinkField(TVCombobox combo)
        {
            if (combo == null)
                return;
            foreach (string name in StoreIdFieldNames)
            {
                combo.SelectedFieldName = name;
                if (combo.SelectedFieldName.Length > 0)
                    return;
            }
        }

        private static void SelectByNames(GPStaticFieldsChooserCtrl chooser, string[] names)
        {
            if (chooser == null || chooser.FieldsList == null)
                return;
            foreach (string name in names)
            {
                foreach (IField field in chooser.FieldsList.Fields)
                {
                    if (string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        chooser.SelectedFieldName = field.Name;
                        return;
                    }
                }
            }
        }

        /// <summary>Whether the list (of field names, or of objects named by their text) holds the field.</summary>
        public static bool ConsistField(IArray fields, string fieldName)
        {
            if (fields == null)
                return false;
            for (int i = 0; i < fields.Count; i++)
            {
                object o = fields.get_Element(i);
                string name = o is IField ? ((IField)o).Name : Convert.ToString(o);
                if (string.Equals(name, fieldName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>Gives the grid the dialogs' font, as the pages' other controls have.</summary>
        public static void NormalizeC1FlexGrid(Control grid)
        {
            grid.Font = System.Drawing.SystemFonts.MessageBoxFont;
        }

        /// <summary>Tells the user that fields of the saved field list are missing from the data.</summary>
        public static void FieldsListControlMessage()
        {
            MessageBox.Show("Some fields of the field list were not found in the data and are not shown.",
                WizardUtilities.BAMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
