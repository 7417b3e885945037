using System;
using System.Windows.Forms;
using dalraRa.BAInterfaces;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Base of the extension's commands. A command names the component it runs (MainComponent);
    /// a click runs that component through its wizard. The command is enabled while the
    /// extension is enabled (its licence is checked out).
    /// </summary>
    public abstract class BaseCommand : ESRI.ArcGIS.ADF.BaseClasses.BaseCommand, IBAComandInfo
    {
        protected IApplication m_App;

        private IPropertySet m_sessionProperties;

        protected BaseCommand()
        {
            m_category = "Business Analyst";
            // The running application, so that constructors can already reach the extension
            // (ShowTerritoryDesignCommand does); OnCreate sets the hook the host passes.
            m_App = UtilitiesDesktop.GetApplication();
        }

        /// <summary>
        /// The component a click runs; null for a command that does its work itself.
        /// </summary>
        protected abstract IBA9Component MainComponent { get; }

        /// <summary>
        /// Values the component's result starts with (e.g. the default name of the output).
        /// </summary>
        protected virtual IPropertySet ResultProperties
        {
            get { return null; }
        }

        /// <summary>
        /// Values kept between the runs of this command (the scenario player sets them to replay
        /// a recorded run).
        /// </summary>
        public CommandSource Source { get; set; }

        public IPropertySet SessionProperties
        {
            get
            {
                if (m_sessionProperties == null)
                    m_sessionProperties = new PropertySetClass();
                return m_sessionProperties;
            }
            set { m_sessionProperties = value; }
        }

        /// <summary>
        /// The bitmap handle as the int the host's interfaces carry; 0 (no bitmap) when the
        /// handle doesn't fit in an int (a 64-bit GDI+ pointer, as under Mono): a cut-down
        /// pointer would crash whoever turns it back into an image.
        /// </summary>
        public static int HandleToInt(IntPtr handle)
        {
            long value = handle.ToInt64();
            return value >= int.MinValue && value <= int.MaxValue ? (int)value : 0;
        }

        public override int Bitmap
        {
            get { return HandleToInt(m_bitmap); }
        }

        public virtual int SmallBitmap
        {
            get { return HandleToInt(m_bitmap); }
        }

        public virtual int LargeBitmap
        {
            get { return HandleToInt(m_largeBitmap); }
        }

        public override void OnCreate(object hook)
        {
            m_App = hook as IApplication;
        }

        public override bool Enabled
        {
            get { return UtilitiesDesktop.IsBAExtensionEnabled(m_App); }
        }

        public override void OnClick()
        {
            Invoke();
        }

        /// <summary>
        /// Runs the main component with the result properties of the command merged over the
        /// session properties.
        /// </summary>
        public virtual void Invoke()
        {
            IBA9Component component = MainComponent;
            if (component == null)
                return;
            IPropertySet resultProperties = SessionProperties;
            IPropertySet defaults = ResultProperties;
            if (defaults != null)
                CopyProperties(defaults, resultProperties);
            ExecuteComponent(component, new PropertySetClass(), m_App ?? ArcGIS.Application, resultProperties, new PropertySetClass(), (Scenario)null);
        }

        /// <summary>
        /// A new instance of the product command registered under that class ID (its Guid
        /// attribute), searched in the loaded assemblies; null when none has it.
        /// </summary>
        public static BaseCommand Find(string guid)
        {
            Guid wanted = new Guid(guid);
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types)
                {
                    if (type == null || type.IsAbstract || !typeof(BaseCommand).IsAssignableFrom(type))
                        continue;
                    object[] ids = type.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false);
                    if (ids.Length > 0 && new Guid(((System.Runtime.InteropServices.GuidAttribute)ids[0]).Value) == wanted)
                        return (BaseCommand)Activator.CreateInstance(type);
                }
            }
            return null;
        }

        /// <summary>
        /// Initialises the component and runs its wizard; the wizard executes the component when
        /// the user finishes it. Returns whether the component ran. When a scenario is being
        /// recorded the run is added to it.
        /// </summary>
        public static bool ExecuteComponent(IBA9Component component, IPropertySet wizardParams, object application, IPropertySet resultProperties, IPropertySet outputInfo, Scenario scenario)
        {
            bool executed = Run(component, wizardParams, application, resultProperties, true);
            if (executed && outputInfo != null)
                CopyProperties(resultProperties, outputInfo);
            return executed;
        }

        /// <summary>
        /// Runs a component on behalf of a window (the quick-start tutorial). With
        /// suppressMessages an error is not shown but returned as false.
        /// </summary>
        public static bool ExecuteComponent(IBA9Component component, IPropertySet wizardParams, object application, IPropertySet resultProperties, IWin32Window owner, bool suppressMessages)
        {
            return Run(component, wizardParams, application, resultProperties, !suppressMessages);
        }

        private static bool Run(IBA9Component component, IPropertySet wizardParams, object application, IPropertySet resultProperties, bool showErrors)
        {
            try
            {
                component.Init(application, wizardParams);
                return BAManagedWizardImpl.Run(component, application as IApplication, wizardParams, resultProperties);
            }
            catch (CancelException)
            {
                return false;
            }
            catch (BAUserInfoException ex)
            {
                if (showErrors)
                    MsgUtilities.ShowMessage(ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                Logger.Trace(ex.ToString());
                if (showErrors)
                    MsgUtilities.ShowErrorDlg(ex);
                return false;
            }
        }

        private static void CopyProperties(IPropertySet source, IPropertySet target)
        {
            object names, values;
            source.GetAllProperties(out names, out values);
            object[] nameArray = names as object[];
            object[] valueArray = values as object[];
            for (int i = 0; nameArray != null && i < nameArray.Length; i++)
                target.SetProperty((string)nameArray[i], valueArray[i]);
        }
    }
}
