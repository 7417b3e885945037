using System;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Base of the controls that hold a study chapter's settings in the book creation page. The
    /// page calls OnLoad, OnActivate when it shows the control, OnDeactivate (false keeps the
    /// chapter marked invalid) and OnUnload when it hides it. The settings go to the chapter's own
    /// parameters (kept with the study) and, while UseCommonParameters is set, also to the
    /// parameters shared by the book's chapters, so that a chapter added later proposes them.
    /// </summary>
    public class CustomizationControlBase : UserControl
    {
        protected IApplication m_application;
        protected IPropertySet m_parameters = new PropertySetClass();
        protected IPropertySet m_results = new PropertySetClass();
        protected IPropertySet m_commonParameters = new PropertySetClass();
        private bool m_useCommonParameters = true;

        /// <summary>Raised when the chosen target group or profile changes (the page checks the chapters again).</summary>
        public event Action SelectedTGOrProfileChanged;

        public CustomizationControlBase()
        {
        }

        /// <summary>Gives the control the application and the chapter's parameter, result and shared property sets.</summary>
        public virtual void Init(IApplication application, IPropertySet parameters, IPropertySet results, IPropertySet commonParameters)
        {
            m_application = application;
            if (parameters != null)
                m_parameters = parameters;
            if (results != null)
                m_results = results;
            if (commonParameters != null)
                m_commonParameters = commonParameters;
        }

        /// <summary>Whether the shared chapter parameters are read first and written too.</summary>
        public bool UseCommonParameters
        {
            get { return m_useCommonParameters; }
            set { m_useCommonParameters = value; }
        }

        public IPropertySet Parameters
        {
            get { return m_parameters; }
        }

        public IPropertySet Results
        {
            get { return m_results; }
        }

        public virtual bool OnLoad()
        {
            return true;
        }

        public virtual bool OnActivate()
        {
            return true;
        }

        public virtual bool OnDeactivate()
        {
            return true;
        }

        public virtual void OnUnload()
        {
        }

        /// <summary>Whether the settings shown allow the book to go on.</summary>
        public virtual bool ValidateState()
        {
            return true;
        }

        protected void FireSelectedTGOrProfileChanged()
        {
            Action handler = SelectedTGOrProfileChanged;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// The value stored before: the shared one (commonName) while UseCommonParameters is set
        /// and it exists, else the chapter's own one (paramName); null when neither exists.
        /// </summary>
        protected object GetProperty(string commonName, string paramName)
        {
            if (m_useCommonParameters)
            {
                object common = string.IsNullOrEmpty(commonName) ? null : dalraRa.Common.WizardUtilities.GetPropertyOrNull(m_commonParameters, commonName);
                if (common != null)
                    return common;
            }
            return string.IsNullOrEmpty(paramName) ? null : dalraRa.Common.WizardUtilities.GetPropertyOrNull(m_parameters, paramName);
        }

        /// <summary>The value stored before under the name (shared or the chapter's own); null when none.</summary>
        protected object GetProperty(string name)
        {
            return GetProperty(name, name);
        }

        /// <summary>Stores the value as the chapter's parameter paramName and as the shared commonName.</summary>
        protected void SetParameter(string commonName, string paramName, object value)
        {
            m_parameters.SetProperty(paramName, value);
            if (m_useCommonParameters)
                m_commonParameters.SetProperty(commonName, value);
        }

        /// <summary>Stores the value as the chapter's parameter.</summary>
        protected void SetParameter(string name, object value)
        {
            m_parameters.SetProperty(name, value);
        }

        /// <summary>Stores a value the chapter's run reads (its result properties).</summary>
        protected void SetResult(string name, object value)
        {
            m_results.SetProperty(name, value);
        }
    }
}
