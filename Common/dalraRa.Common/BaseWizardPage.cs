using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// Base of every wizard page: a user control that the wizard window shows in its page area.
    /// The page keeps its own settings in the wizard parameters (WriteToPropertySet /
    /// ReadFromPropertySet, keyed by PageName) and hands what the component needs to the result
    /// properties (WriteResults). Its child pages follow it, each under a condition on a wizard
    /// parameter.
    /// </summary>
    [ComVisible(true)]
    public class BaseWizardPage : UserControl, IBA9WizardPage
    {
        /// <summary>
        /// A child page with the condition under which it follows its parent page.
        /// </summary>
        internal class PageLink
        {
            public IBA9WizardPage Page;
            public string PropertyName;
            public object PropertyValue;
        }

        protected IApplication m_application;
        protected IPropertySet m_wizardParams;
        protected IPropertySet m_resultProperties;
        /// <summary>Whether a page that lists fields shows them as a tree (else as a list).</summary>
        protected bool m_blIsTreeView = true;

        private string m_pageName;
        private string m_caption = "";
        private string m_hint = "";
        private IBA9Component m_owner;
        private IBA9Wizard m_wizard;

        internal readonly List<PageLink> m_childPages = new List<PageLink>();
        // Pages added by DefferedSubTreeLoading; they are built again each time the page is left forward.
        internal readonly List<PageLink> m_deferredPages = new List<PageLink>();
        internal bool m_deferredLoaded;
        private bool m_loadingSubTree;

        public BaseWizardPage()
        {
        }

        #region IBA9WizardPage

        /// <summary>
        /// Prefix of the keys the page writes into the wizard parameters. Unless it is set, the page
        /// type's full name.
        /// </summary>
        public string PageName
        {
            get { return string.IsNullOrEmpty(m_pageName) ? GetType().FullName : m_pageName; }
            set { m_pageName = value; }
        }

        /// <summary>The wizard's title while the page is shown.</summary>
        public virtual string Caption
        {
            get { return m_caption; }
            set { m_caption = value ?? ""; }
        }

        /// <summary>Short help text that the page kinds with a hint area show.</summary>
        public virtual string Hint
        {
            get { return m_hint; }
            set
            {
                m_hint = value ?? "";
                OnHintChanged();
            }
        }

        public virtual IBA9Component Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        public IBA9Wizard Wizard
        {
            get { return m_wizard; }
            set { m_wizard = value; }
        }

        /// <summary>True for a page of a wizard's manage branch (changing an existing item rather than creating one).</summary>
        public bool ManageBranch { get; set; }

        /// <summary>The owner component's credits window (null when it has none).</summary>
        protected CreditsWindow CreditsDisplay
        {
            get { return Owner is BaseComponent ? ((BaseComponent)Owner).CreditsWindow : null; }
        }

        /// <summary>Result properties of the running wizard.</summary>
        public IPropertySet ResultProperties
        {
            get { return m_resultProperties; }
        }

        /// <summary>Wizard parameters of the running wizard.</summary>
        public IPropertySet WizardParams
        {
            get { return m_wizardParams; }
        }

        public void AddPage(IBA9WizardPage page, string propertyName, object propertyValue)
        {
            if (page == null)
                return;
            if (page.Owner == null)
                page.Owner = this.Owner;
            if (string.IsNullOrEmpty(page.Caption))
                page.Caption = this.Caption;
            PageLink link = new PageLink { Page = page, PropertyName = propertyName, PropertyValue = propertyValue };
            if (m_loadingSubTree)
                m_deferredPages.Add(link);
            else
                m_childPages.Add(link);
        }

        /// <summary>
        /// Keeps the application and the wizard's property sets, then reads the page's saved
        /// settings from the wizard parameters. Runs once per page, before the page is first shown.
        /// </summary>
        public virtual void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            m_application = application as IApplication;
            m_wizardParams = wizardParams;
            m_resultProperties = resultProperties;

            ReadFromPropertySet(wizardParams);
            ReadWizardParamProperties(wizardParams);
        }

        /// <summary>Whether the wizard window may be resized while the page is shown.</summary>
        public virtual bool IsSizeable
        {
            get { return false; }
        }

        public virtual bool OnLoad()
        {
            return true;
        }

        public virtual bool OnActivate()
        {
            return true;
        }

        public virtual bool OnNext()
        {
            return true;
        }

        public virtual bool OnBack()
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

        /// <summary>
        /// True when the page builds its child pages on demand in DefferedSubTreeLoading, which the
        /// wizard calls when the user leaves the page forward.
        /// </summary>
        public virtual bool HasChildPages()
        {
            return false;
        }

        #endregion

        #region Page settings and results

        /// <summary>Reads the page's settings saved under PageName.</summary>
        protected virtual void ReadFromPropertySet(IPropertySet propertySet)
        {
        }

        /// <summary>Saves the page's settings under PageName, so that going back restores them.</summary>
        protected virtual void WriteToPropertySet(IPropertySet propertySet)
        {
        }

        /// <summary>Writes what the component needs into the result properties.</summary>
        protected virtual void WriteResults(IPropertySet propertySet)
        {
        }

        /// <summary>
        /// Final page processing when the user leaves the page forward: writes the results into the
        /// wizard's result properties.
        /// </summary>
        protected virtual void WriteResults()
        {
            WriteResults(m_resultProperties);
        }

        /// <summary>Builds the child pages that depend on what was chosen on this page.</summary>
        protected virtual void DefferedSubTreeLoading()
        {
        }

        /// <summary>Called when the Hint changes; the page kinds with a hint area show it.</summary>
        protected virtual void OnHintChanged()
        {
        }

        public object GetResultProperty(string name)
        {
            return WizardUtilities.GetPropertyOrNull(m_resultProperties, name);
        }

        /// <summary>
        /// Reads a result property of type T into value; false (value untouched) when it is absent
        /// or of another type.
        /// </summary>
        public bool TryGetResultProperty<T>(string name, ref T value)
        {
            object o = GetResultProperty(name);
            if (o is T)
            {
                value = (T)o;
                return true;
            }
            return false;
        }

        #endregion

        #region Child pages

        /// <summary>
        /// Adds a child page from DefferedSubTreeLoading (or at any time). A non-empty propertyName
        /// names one of this page's settings ("PageName." is put in front of it).
        /// </summary>
        public IBA9WizardPage AddPageInternally(IBA9WizardPage page, string propertyName, object propertyValue)
        {
            string fullName = propertyName;
            if (!string.IsNullOrEmpty(propertyName) && !propertyName.StartsWith(PageName + "."))
                fullName = PageName + "." + propertyName;
            AddPage(page, fullName, propertyValue);
            return page;
        }

        /// <summary>Adds a child page that always follows this page.</summary>
        public IBA9WizardPage AddPageInternally(IBA9WizardPage page)
        {
            return AddPageInternally(page, "", null);
        }

        /// <summary>
        /// Adds a child page with its own caption (this page's when empty) under the condition that
        /// the wizard parameter propertyName (a full name) equals propertyValue.
        /// </summary>
        public IBA9WizardPage AddPageInternally(IBA9WizardPage page, string caption, string propertyName, object propertyValue)
        {
            if (!string.IsNullOrEmpty(caption))
                page.Caption = caption;
            AddPage(page, propertyName, propertyValue);
            return page;
        }

        /// <summary>Asks the wizard to move on past this page (used from OnActivate to skip it).</summary>
        protected void GoToNextPage()
        {
            BAManagedWizardImpl wizard = m_wizard as BAManagedWizardImpl;
            if (wizard != null)
                wizard.RequestMove(true);
        }

        /// <summary>Asks the wizard to go back past this page (used from OnActivate to skip it).</summary>
        protected void GoToPreviousPage()
        {
            BAManagedWizardImpl wizard = m_wizard as BAManagedWizardImpl;
            if (wizard != null)
                wizard.RequestMove(false);
        }

        #endregion

        #region Used by the wizard

        /// <summary>Saves the page's settings (its own and the [WizardParamProperty] ones).</summary>
        internal void SaveSettings(IPropertySet propertySet)
        {
            WriteToPropertySet(propertySet);
            WriteWizardParamProperties(propertySet);
        }

        /// <summary>Writes the page's results (its own and the [ResultProperty] ones).</summary>
        internal void SaveResults()
        {
            WriteResults();
            WriteResultProperties(m_resultProperties);
        }

        /// <summary>Builds the page's deferred child pages again.</summary>
        internal void LoadSubTree()
        {
            m_deferredPages.Clear();
            m_loadingSubTree = true;
            try
            {
                DefferedSubTreeLoading();
            }
            finally
            {
                m_loadingSubTree = false;
            }
            m_deferredLoaded = true;
        }

        internal IEnumerable<PageLink> AllChildPages
        {
            get
            {
                foreach (PageLink link in m_deferredPages)
                    yield return link;
                foreach (PageLink link in m_childPages)
                    yield return link;
            }
        }

        private static string ParamKey(string pageName, PropertyInfo pi, WizardParamPropertyAttribute attr)
        {
            // A custom or given parameter name is the key itself, so that other pages read it by that name.
            if (!string.IsNullOrEmpty(attr.ParamName))
                return attr.ParamName;
            if (!string.IsNullOrEmpty(attr.CustomName))
                return attr.CustomName;
            return pageName + "." + pi.Name;
        }

        private void ReadWizardParamProperties(IPropertySet propertySet)
        {
            // Properties with Dependencies come after the others, so what they depend on is restored first.
            List<PropertyInfo> properties = new List<PropertyInfo>(GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
            List<PropertyInfo> dependent = properties.FindAll(p =>
            {
                WizardParamPropertyAttribute a = (WizardParamPropertyAttribute)Attribute.GetCustomAttribute(p, typeof(WizardParamPropertyAttribute), true);
                return a != null && a.Dependencies != null && a.Dependencies.Length > 0;
            });
            properties.RemoveAll(p => dependent.Contains(p));
            properties.AddRange(dependent);
            foreach (PropertyInfo pi in properties)
            {
                WizardParamPropertyAttribute attr = (WizardParamPropertyAttribute)Attribute.GetCustomAttribute(pi, typeof(WizardParamPropertyAttribute), true);
                if (attr == null || !pi.CanWrite)
                    continue;
                object value = WizardUtilities.GetPropertyOrNull(propertySet, ParamKey(PageName, pi, attr));
                if (value == null)
                    value = attr.DefaultValue;
                if (value == null)
                    continue;
                try
                {
                    pi.SetValue(this, ConvertValue(value, pi.PropertyType), null);
                }
                catch (Exception ex)
                {
                    Logger.Trace("Wizard page " + PageName + ": can't restore " + pi.Name + ": " + ex.Message);
                }
            }
        }

        private void WriteWizardParamProperties(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            foreach (PropertyInfo pi in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                WizardParamPropertyAttribute attr = (WizardParamPropertyAttribute)Attribute.GetCustomAttribute(pi, typeof(WizardParamPropertyAttribute), true);
                if (attr == null || !pi.CanRead)
                    continue;
                try
                {
                    propertySet.SetProperty(ParamKey(PageName, pi, attr), pi.GetValue(this, null));
                }
                catch (Exception ex)
                {
                    Logger.Trace("Wizard page " + PageName + ": can't save " + pi.Name + ": " + ex.Message);
                }
            }
        }

        private void WriteResultProperties(IPropertySet propertySet)
        {
            foreach (PropertyInfo pi in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ResultPropertyAttribute attr = (ResultPropertyAttribute)Attribute.GetCustomAttribute(pi, typeof(ResultPropertyAttribute), true);
                if (attr == null || !pi.CanRead)
                    continue;
                string name = string.IsNullOrEmpty(attr.LinkedTo) ? pi.Name : attr.LinkedTo;
                object value;
                try
                {
                    value = pi.GetValue(this, null);
                }
                catch (Exception ex)
                {
                    Logger.Trace("Wizard page " + PageName + ": can't read " + pi.Name + ": " + ex.Message);
                    continue;
                }
                if (propertySet != null)
                    propertySet.SetProperty(name, value);
                if (attr is SharedResultPropertyAttribute && Owner is BaseComponent)
                    ((BaseComponent)Owner).SetProperty(name, value);
            }
        }

        /// <summary>Converts a saved value to the property's type (enums, numbers, strings, bools).</summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
            {
                if (value is string)
                    return Enum.Parse(type, (string)value, true);
                return Enum.ToObject(type, Convert.ToInt64(value));
            }
            if (value is Enum)
                value = Convert.ToInt64(value);
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        /// <summary>
        /// Stands for a page that is created only when the wizard reaches it, so that a component
        /// with many branches doesn't build every page's controls up front.
        /// </summary>
        public class LightWeightPageDelegate : IBA9WizardPage
        {
            private readonly Type m_pageType;
            private BaseWizardPage m_page;
            private string m_pageName;
            private string m_caption = "";
            private IBA9Component m_owner;
            private IBA9Wizard m_wizard;
            private readonly List<PageLink> m_childPages = new List<PageLink>();

            public LightWeightPageDelegate(Type pageType)
            {
                if (pageType == null || !typeof(BaseWizardPage).IsAssignableFrom(pageType))
                    throw new ArgumentException("Not a wizard page type: " + pageType);
                m_pageType = pageType;
            }

            public Type PageType
            {
                get { return m_pageType; }
            }

            /// <summary>True once the page itself has been created.</summary>
            public bool IsCreated
            {
                get { return m_page != null; }
            }

            /// <summary>The page itself, created on first use.</summary>
            public BaseWizardPage RealPageInstance
            {
                get
                {
                    if (m_page == null)
                    {
                        m_page = (BaseWizardPage)Activator.CreateInstance(m_pageType);
                        if (!string.IsNullOrEmpty(m_pageName))
                            m_page.PageName = m_pageName;
                        if (!string.IsNullOrEmpty(m_caption))
                            m_page.Caption = m_caption;
                        if (m_owner != null)
                            m_page.Owner = m_owner;
                        if (m_wizard != null)
                            m_page.Wizard = m_wizard;
                        m_page.m_childPages.AddRange(m_childPages);
                        m_childPages.Clear();
                    }
                    return m_page;
                }
            }

            public string PageName
            {
                get
                {
                    if (m_page != null)
                        return m_page.PageName;
                    return string.IsNullOrEmpty(m_pageName) ? m_pageType.FullName : m_pageName;
                }
                set
                {
                    m_pageName = value;
                    if (m_page != null)
                        m_page.PageName = value;
                }
            }

            public string Caption
            {
                get { return m_page != null ? m_page.Caption : m_caption; }
                set
                {
                    m_caption = value ?? "";
                    if (m_page != null)
                        m_page.Caption = value;
                }
            }

            public IBA9Component Owner
            {
                get { return m_page != null ? m_page.Owner : m_owner; }
                set
                {
                    m_owner = value;
                    if (m_page != null)
                        m_page.Owner = value;
                }
            }

            public IBA9Wizard Wizard
            {
                get { return m_page != null ? m_page.Wizard : m_wizard; }
                set
                {
                    m_wizard = value;
                    if (m_page != null)
                        m_page.Wizard = value;
                }
            }

            public void AddPage(IBA9WizardPage page, string propertyName, object propertyValue)
            {
                if (m_page != null)
                {
                    m_page.AddPage(page, propertyName, propertyValue);
                    return;
                }
                if (page == null)
                    return;
                if (page.Owner == null)
                    page.Owner = this.Owner;
                if (string.IsNullOrEmpty(page.Caption))
                    page.Caption = this.Caption;
                m_childPages.Add(new PageLink { Page = page, PropertyName = propertyName, PropertyValue = propertyValue });
            }

            public void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
            {
                RealPageInstance.Init(application, wizardParams, resultProperties);
            }

            public bool OnLoad() { return RealPageInstance.OnLoad(); }
            public bool OnActivate() { return RealPageInstance.OnActivate(); }
            public bool OnNext() { return RealPageInstance.OnNext(); }
            public bool OnBack() { return RealPageInstance.OnBack(); }
            public bool OnDeactivate() { return RealPageInstance.OnDeactivate(); }

            public void OnUnload()
            {
                if (m_page != null)
                    m_page.OnUnload();
            }

            public bool HasChildPages()
            {
                return RealPageInstance.HasChildPages();
            }

            /// <summary>Child pages added while the page itself doesn't exist yet.</summary>
            internal IEnumerable<PageLink> PendingChildPages
            {
                get { return m_childPages; }
            }
        }
    }
}
