using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using dalraRa.Controls.Controls;

namespace dalraRa.BA9Segmentation
{
    /// <summary>
    /// Base of the chapters of a segmentation study book. A chapter describes itself through the
    /// fields the derived classes set (NAME, CAPTION, HINT, INDEX), keeps the chapter's metadata
    /// (m_metadata) once the book creation page created it (OnCreate), and shows its settings in
    /// m_control. The COM-visible chapters are components of the category "Segmentation Reports".
    /// </summary>
    [ComVisible(false)]
    public abstract class StudyItemBase : BaseComponent, ISegStudyItem
    {
        public const string SegStudySubcategory = "Segmentation Reports";

        protected uint INDEX = 0;
        protected string NAME = "";
        protected string HINT = "";
        protected string CAPTION = "";
        protected string BITMAP_ID = "";
        protected CustomizationControlBase m_control;
        protected SubReport m_metadata;

        protected StudyItemBase()
        {
        }

        /// <summary>
        /// Makes the object the chapter of the book: keeps its metadata and gives its control the
        /// application, the chapter's parameters, its result properties and the book's shared
        /// parameters.
        /// </summary>
        public virtual void OnCreate(IApplication app, SubReport metadata, IPropertySet results, IPropertySet commonInputParams)
        {
            m_application = app;
            m_metadata = metadata;
            if (m_control != null)
                m_control.Init(app, metadata.Parameters, results, commonInputParams);
        }

        public CustomizationControlBase CustomizeControl
        {
            get { return m_control; }
        }

        public override string Name
        {
            get { return NAME; }
        }

        public override string Caption
        {
            get { return CAPTION; }
        }

        public override string Hint
        {
            get { return HINT; }
        }

        public override uint Index
        {
            get { return INDEX; }
        }

        public override string Subcategory
        {
            get { return SegStudySubcategory; }
        }

        /// <summary>Whether the chapter may be made on its own from the segmentation reports list.</summary>
        public virtual bool Createable
        {
            get { return true; }
        }

        /// <summary>
        /// A deferred chapter makes its report when the task runs: the report is named after the
        /// task unless a name was given, and it is neither opened, printed nor exported now.
        /// </summary>
        protected void SetReportValuesForDeferExecution(string deferredTaskName, IPropertySet resultProperties, bool createReport)
        {
            resultProperties.SetProperty("CreateReports", createReport);
            string reportName = WizardUtilities.GetPropertyOrNull(resultProperties, "ReportName") as string;
            if (string.IsNullOrEmpty(reportName))
                resultProperties.SetProperty("ReportName", deferredTaskName);
            resultProperties.SetProperty("ReportCreationActions", 0);
        }

        public override string ToString()
        {
            return Caption;
        }

        public override void Dispose()
        {
            if (m_control != null)
            {
                m_control.Dispose();
                m_control = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Adds the chapter category to the class's implemented categories, as registering the
        /// COM-visible chapters does (classes marked ComVisible(false) are not registered).
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        public static void RegisterFunction(Type t)
        {
            object[] visible = t.GetCustomAttributes(typeof(ComVisibleAttribute), false);
            if (visible.Length > 0 && !((ComVisibleAttribute)visible[0]).Value)
                return;
            string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(keyName, true);
            if (regKey != null)
                regKey.CreateSubKey(CategoryServer.GetCategoryId(BAInterfaces.ba9CategoryType.ba9SegStudy));
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
            string keyName = @"CLSID\{" + t.GUID.ToString() + @"}\Implemented Categories";
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(keyName, true);
            string category = CategoryServer.GetCategoryId(BAInterfaces.ba9CategoryType.ba9SegStudy);
            if (regKey != null && regKey.OpenSubKey(category) != null)
                regKey.DeleteSubKey(category);
        }
    }
}
