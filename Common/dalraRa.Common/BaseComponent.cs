using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// Base of the components: a job with a wizard. Init builds the page tree (AddPage), the
    /// wizard shows it and collects the result properties and wizard parameters, and Execute does
    /// the job with them. The descriptive members (Name, Caption, Category, bitmaps ...) place the
    /// component in the category lists.
    /// </summary>
    [ComVisible(true)]
    public class BaseComponent : IBA9Component, IBA9ComponentInfo2, IDisposable
    {
        protected IApplication m_application;
        protected IPropertySet m_propertySet;
        protected IBA9WizardPage m_firstWizardPage;
        protected IBA9ComponentCollection m_components = new IBA9ComponentCollection();
        private IPropertySet m_resultProperties;
        private bool m_fromWizard = true;

        /// <summary>What Init returns when it succeeded (S_OK).</summary>
        protected const int HR_OK = 0;

        public BaseComponent()
        {
        }

        #region IBA9Component

        /// <summary>
        /// Keeps the application and the component's properties (shared with the sub-components it
        /// initialises with them) and forgets any pages of an earlier Init. Derived components add
        /// their pages after calling it.
        /// </summary>
        public virtual int Init(object Application, IPropertySet propertySet)
        {
            m_application = Application as IApplication;
            m_propertySet = propertySet ?? new PropertySetClass();
            m_firstWizardPage = null;
            m_components.Clear();
            return 0;
        }

        public virtual void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
        }

        /// <summary>Runs the job as a background task; here the job runs at once (Execute).</summary>
        public virtual void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            Execute(resultProperties, wizardParams);
        }

        public virtual IBA9WizardPage FirstWizardPage
        {
            get { return m_firstWizardPage; }
        }

        public virtual bool Enabled
        {
            get { return true; }
        }

        #endregion

        #region IBA9ComponentInfo2

        /// <summary>Identifies the component in its category; the class's full name unless overridden.</summary>
        public virtual string Name
        {
            get { return GetType().FullName; }
        }

        public virtual string Caption
        {
            get { return Name; }
        }

        public virtual string Category
        {
            get { return ""; }
        }

        public virtual string Subcategory
        {
            get { return ""; }
        }

        public virtual string Hint
        {
            get { return ""; }
        }

        /// <summary>GUID of the category object (BaseCategoryObject) the component is listed under.</summary>
        public virtual string ParentGUID
        {
            get { return ""; }
        }

        /// <summary>Position among the components of the same category.</summary>
        public virtual uint Index
        {
            get { return 0; }
        }

        /// <summary>Small (16x16) icon as a GDI bitmap handle; 0 for none.</summary>
        public virtual int Bitmap
        {
            get { return 0; }
        }

        /// <summary>Large (32x32) icon as a GDI bitmap handle; 0 for none.</summary>
        public virtual int LargeBitmap
        {
            get { return 0; }
        }

        /// <summary>The wizard's picture as a GDI bitmap handle; 0 for none.</summary>
        public virtual int LoadBitmap
        {
            get { return 0; }
        }

        public int WizardBitmap
        {
            get { return LoadBitmap; }
        }

        /// <summary>Name the name page proposes for the component's output item.</summary>
        public virtual string DefaultItemName
        {
            get { return null; }
        }

        /// <summary>True for a component that the wizard lists leave out.</summary>
        public virtual bool HideFromUI
        {
            get { return false; }
        }

        #endregion

        /// <summary>False when a command runs the component directly rather than from a wizard list.</summary>
        public bool FromWizard
        {
            get { return m_fromWizard; }
            set { m_fromWizard = value; }
        }

        /// <summary>Sub-components that this component runs.</summary>
        public IBA9ComponentCollection Components
        {
            get { return m_components; }
        }

        /// <summary>Shows what an online operation of the component uses (null: it uses none).</summary>
        public CreditsWindow CreditsWindow { get; set; }

        /// <summary>The result properties of the wizard that runs the component.</summary>
        public IPropertySet ResultProperties
        {
            get { return m_resultProperties; }
            set { m_resultProperties = value; }
        }

        /// <summary>
        /// The project folder the component's output item goes to: its name page proposes a free
        /// name there and asks before replacing an item (null: the name page's own folder).
        /// </summary>
        public virtual IBAFolder ItemsFolder(IBAProject project)
        {
            return null;
        }

        /// <summary>Whether the component makes a report on its output (its name page offers one).</summary>
        public virtual bool MakesReports
        {
            get { return true; }
        }

        #region Pages

        /// <summary>Adds a page that always follows parentPage (the first page when parentPage is null).</summary>
        protected IBA9WizardPage AddPage(IBA9WizardPage page, IBA9WizardPage parentPage, string caption)
        {
            return AddPage(page, parentPage, caption, null, null);
        }

        /// <summary>
        /// Adds a page after parentPage, shown when the wizard parameter propertyName equals
        /// propertyValue (always when propertyName is empty). With no parent the page becomes the
        /// wizard's first page.
        /// </summary>
        protected IBA9WizardPage AddPage(IBA9WizardPage page, IBA9WizardPage parentPage, string caption, string propertyName, object propertyValue)
        {
            if (page == null)
                return null;
            if (page.Owner == null)
                page.Owner = this;
            if (!string.IsNullOrEmpty(caption))
                page.Caption = caption;

            if (parentPage == null)
            {
                if (m_firstWizardPage == null)
                    m_firstWizardPage = page;
                else
                    m_firstWizardPage.AddPage(page, propertyName, propertyValue);
            }
            else
                parentPage.AddPage(page, propertyName, propertyValue);
            return page;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads a property from the given set; when it isn't there, from the component's own
        /// properties and then from the wizard's result properties. Null when absent.
        /// </summary>
        public object GetProperty(string name, IPropertySet propertySet)
        {
            object value = null;
            if (propertySet != null)
                value = WizardUtilities.GetPropertyOrNull(propertySet, name);
            if (value == null && !object.ReferenceEquals(propertySet, m_propertySet))
                value = GetProperty(name);
            return value;
        }

        /// <summary>Reads a property from the component's own properties, then from the result properties.</summary>
        public object GetProperty(string name)
        {
            object value = null;
            if (m_propertySet != null)
                value = WizardUtilities.GetPropertyOrNull(m_propertySet, name);
            if (value == null && m_resultProperties != null)
                value = WizardUtilities.GetPropertyOrNull(m_resultProperties, name);
            return value;
        }

        /// <summary>Sets a property of the component's own properties.</summary>
        public void SetProperty(string name, object value)
        {
            if (m_propertySet == null)
                m_propertySet = new PropertySetClass();
            m_propertySet.SetProperty(name, value);
        }

        /// <summary>Reads a property (see GetProperty(name)) of type T; false (value default) when absent or of another type.</summary>
        public bool TryGetProperty<T>(string name, out T value)
        {
            object o = GetProperty(name);
            if (o is T)
            {
                value = (T)o;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>The output item's name and comments that the name page wrote.</summary>
        protected void GetBaseParams(IPropertySet resultProperties, out string itemName, out string comments)
        {
            itemName = GetProperty("ItemName", resultProperties) as string;
            comments = GetProperty("ItemComments", resultProperties) as string;
            if (itemName == null)
                throw new BAException("The item name is not set");
            if (comments == null)
                comments = "";
        }

        /// <summary>
        /// The name page's results: the item's name (empty when the run comes from a deferred
        /// task) and comments, whether reports are made and their title, whether the task is deferred.
        /// </summary>
        protected void GetBaseParams(IPropertySet resultProperties, ref string itemName, ref string comments, ref bool createReports, ref string reportTitle, ref bool deferTask)
        {
            itemName = GetProperty("ItemName", resultProperties) as string ?? "";
            comments = GetProperty("ItemComments", resultProperties) as string ?? "";
            reportTitle = GetProperty("ReportTitle", resultProperties) as string ?? itemName;
            object value = GetProperty("CreateReports", resultProperties);
            createReports = value is bool && (bool)value;
            value = GetProperty("DeferTask", resultProperties);
            deferTask = value is bool && (bool)value;
        }

        #endregion

        #region Geoprocessing

        /// <summary>Runs the function on the parameters; throws BAException with its error messages, CancelException when cancelled.</summary>
        protected void ExecuteGPFunction(IGPFunction function, IArray parameters)
        {
            ExecuteGPFunction(null, function, parameters);
        }

        protected void ExecuteGPFunction(ITrackCancel trackCancel, IGPFunction function, IArray parameters)
        {
            IGPMessages messages = new GPMessagesClass();
            function.Execute(parameters, trackCancel, new GPEnvironmentManagerClass(), messages);
            BaseGPFunction baseFunction = function as BaseGPFunction;
            if (baseFunction != null && (baseFunction.LastException is CancelException || baseFunction.LastException is BAUserInfoException))
                throw baseFunction.LastException;
            string errors = "";
            for (int i = 0; i < messages.Count; i++)
            {
                IGPMessage message = messages.GetMessage(i);
                if (message.IsAbort())
                    throw new CancelException();
                if (message.IsError())
                    errors += (errors.Length > 0 ? Environment.NewLine : "") + message.Description;
            }
            if (errors.Length > 0)
                throw new BAException(function.DisplayName + ": " + errors, baseFunction == null ? null : baseFunction.LastException);
        }

        #endregion

        /// <summary>
        /// Saves the job as a deferred task of the project instead of running it: the GP function
        /// with its parameters becomes the task's tool "CommonFunctionTool" (the callers add the
        /// report tool and the dependencies). replaceExisting replaces a task of the same name.
        /// </summary>
        protected IBADeferredTaskItem DeferTask(IBAProject project, string taskName, string itemName, TaskTypes taskType,
            string componentGuid, IGPFunction function, IArray parameters, bool replaceExisting)
        {
            dalraRa.Repository.BADeferredTaskItem task = dalraRa.Repository.BADeferredTaskItem.Create(project, taskName, replaceExisting);
            task.TaskType = taskType.ToString();
            task.ComponentGuid = componentGuid;
            task.ItemName = itemName;
            task.AddTool(function, parameters, "CommonFunctionTool");
            task.Save();
            dalraRa.Batching.BABatchToolPage.RefreshShown();
            return task;
        }

        /// <summary>
        /// The new item keeps the wizard's values, the component's category and name and the
        /// comments, is saved and added to the map; an item that can't be added is removed.
        /// </summary>
        protected void SaveItem(IBAFolderItem item, IBAFolder folder, IPropertySet wizardParams,
            string comments, string failureMessage)
        {
            try
            {
                item.Parameters = wizardParams;
            }
            catch { }
            ((IBACategorizedItem)item).ItemTypeCategory = Subcategory;
            ((IBACategorizedItem)item).ItemTypeName = Name;
            item.Comments = comments;
            ((IBAPersistentItem)item).Save();

            if (!MultiLayerItemUtilities.AddItemToMap(item, m_application))
            {
                MultiLayerItemUtilities.DeleteItem(item.Name, folder, m_application);
                throw new BAException(failureMessage);
            }
        }

        /// <summary>
        /// Writes the extension's analysis extent (the area analyses are limited to) as a polygon
        /// feature class "AnalysisExtent" into the item's workspace, for the tools that take it;
        /// with no analysis extent (the full extent) the feature class is empty.
        /// </summary>
        public static IFeatureClass CreateAnalysisExtentFeatureClass(IBAMultiLayerItem item)
        {
            string mainPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(item.MainLayerPath);
            IWorkspace workspace = DBUtilities.OpenWorkspace(Path.GetDirectoryName(mainPath), DBUtilities.WorkspaceType.None);
            IBAExtension extension = Utilities.GetBAExtension() as IBAExtension;
            IGeometry extent = extension == null ? null : extension.AnalysisExtent;
            IPolygon polygon = extent as IPolygon;
            IEnvelope envelope = extent as IEnvelope;
            if (polygon == null && envelope != null && !envelope.IsEmpty)
            {
                IPointCollection ring = new PolygonClass();
                object missing = Type.Missing;
                ring.AddPoint(new PointClass { X = envelope.XMin, Y = envelope.YMin }, ref missing, ref missing);
                ring.AddPoint(new PointClass { X = envelope.XMin, Y = envelope.YMax }, ref missing, ref missing);
                ring.AddPoint(new PointClass { X = envelope.XMax, Y = envelope.YMax }, ref missing, ref missing);
                ring.AddPoint(new PointClass { X = envelope.XMax, Y = envelope.YMin }, ref missing, ref missing);
                polygon = (IPolygon)ring;
                ((IGeometry)polygon).SpatialReference = envelope.SpatialReference;
            }

            const string name = "AnalysisExtent";
            if (DBUtilities.DatasetExists(workspace, name))
                ((IDataset)((IFeatureWorkspace)workspace).OpenFeatureClass(name)).Delete();
            IFields fields = new FieldsClass();
            DBUtilities.AddGeometryField(fields, extent == null ? null : extent.SpatialReference, esriGeometryType.esriGeometryPolygon);
            IFields created;
            IFeatureClass featureClass = DBUtilities.CreateFeatureClass((IFeatureWorkspace)workspace, name, fields, out created);
            if (polygon != null && !((IGeometry)polygon).IsEmpty)
            {
                IFeature feature = featureClass.CreateFeature();
                feature.Shape = (IGeometry)polygon;
                feature.Store();
            }
            return featureClass;
        }

        /// <summary>Loads an image embedded in the component's assembly.</summary>
        protected Bitmap LoadImage(string resourceName)
        {
            Stream stream = GetType().Assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
                throw new BAException("Resource not found: " + resourceName);
            return new Bitmap(stream);
        }

        public virtual void Dispose()
        {
        }
    }
}
