/*
 * Wraps either an ArcMap command or a Business Analyst component behind one caption, icon pair,
 * enabled state and Execute call. The constructor picks the kind by testing whether the ID looks
 * like a braced GUID. GUID IDs are resolved through the ArcMap command bars; other IDs are looked
 * up by name through CategoryServer in the given category. Captions and bitmaps are read once at
 * construction, while a component is instantiated afresh whenever Enabled is refreshed or Execute
 * runs. Equality and hashing both go through the stored BAID.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;

using System.Windows;
using System.Xml.Serialization;
using System.Reflection;
using System.Windows.Interop;
using dalraRa.Common;
using System.Windows.Controls;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using System.Text.RegularExpressions;


namespace dalraRa.BAExtension
{
    public class CommandItemWrapper
    {
        
        private BAID m_id;
        private string m_category;
        private string m_caption;
        private System.Drawing.Image m_bitmap;
        private System.Drawing.Image m_largeBitmap;
        private ICommandItem m_commandItem;
        private Type m_componentType;
        /// <summary>
        /// Property set reused across runs of this wrapper's component; created on first access.
        /// </summary>
        private IPropertySet m_sessionProperties;
        /// <summary>
        /// UTC ticks of the last component Enabled check; paired with the cached result below,
        /// which stays null until the first check.
        /// </summary>
        private long m_prevEnabledCheckTicks;
        private bool? m_prevEnableValue = null;

        public CommandItemWrapper(BAID id, string category)
        {
            // Any failure here is swallowed, leaving the wrapper with whatever was set so far,
            // such as a null caption and no bitmap.
            try
            {
                m_id = id;
                m_category = category;
                Index = -1;
                this.IsBAComponent = !IsUIDValue(id);
                if (this.IsBAComponent)
                {
                    InitComponent(id.ID, category);
                }
                else
                {
                    InitCommand(id, category);
                }
            }
            catch { }
        }

        public string Caption
        {
            get
            {
                return m_caption;
            }
            set
            {
                m_caption = value;
            }
        }

        public System.Drawing.Image Bitmap
        {
            get 
            {
                return m_bitmap;
            }
        }

        public System.Drawing.Image LargeBitmap
        {
            get
            {
                return m_largeBitmap;
            }
        }

        public BAID ID { get { return m_id; } }

        public string Category
        {
            get
            {
                return m_category;
            }
        }

        public ICommandItem CommandItem
        {
            get
            {
                return m_commandItem;
            }
        }

        public Type BAComponentType
        {
            get
            {
                return m_componentType;
            }
        }

        public object Tag { get; set; }
        internal bool ShowCaption { get; set; }
        /// <summary>
        /// Primary sort key in Compare, ahead of Caption; starts at -1.
        /// </summary>
        internal int Index { get; set; }

        internal IPropertySet SessionProperties 
        { 
            get
            {
                if (m_sessionProperties == null)
                    m_sessionProperties = new PropertySetClass();
                return m_sessionProperties;
            }
            set
            {
                m_sessionProperties = value;
            }
        }
        
        public bool IsBAComponent { get; set; }
        
        public bool Enabled
        {
            get
            {
                if (IsBAComponent)
                {
                    
                    if (m_prevEnableValue.HasValue)
                    {
                        long ticks = DateTime.UtcNow.Ticks;
                        
                        // Return the previous value if it was checked less than a second ago.
                        if ((ticks - m_prevEnabledCheckTicks) < 10000000)
                        {
                            return m_prevEnableValue.Value;  
                        }
                    }

                    // Otherwise create a new instance and get it's enabled property. 
                    if (m_componentType == null)
                        return false;
                    // A new instance is created for each refresh; the value and timestamp are
                    // cached only after Enabled has been read, so a throwing constructor leaves
                    // the cache unchanged.
                    BaseComponent bac = (BaseComponent)Activator.CreateInstance(m_componentType);
                    m_prevEnableValue = bac.Enabled;
                    m_prevEnabledCheckTicks = DateTime.UtcNow.Ticks;

                    return m_prevEnableValue.Value;
                }
                // Reports disabled if the command item was not found during construction.
                if (m_commandItem == null)
                    return false;
                return m_commandItem.Command.Enabled;
            }
        }

        private static bool IsUIDValue(BAID id)
        {
            // Looks for an opening brace, eight word characters and a hyphen anywhere in the
            // string; for example "{0123ABCD-..." counts as a command UID, while a plain component
            // name does not.
            return Regex.Match(id.ID, @"\{(\w|\d){8}-").Success;
        }
        
        private void InitCommand(BAID id, string category)
        {
            try
            {
                m_commandItem = FindCommandItem(id);
                // Every '&' is removed, so an access-key marker such as "&Buffer" is shown as
                // "Buffer".
                m_caption = (m_commandItem != null) ? m_commandItem.Caption.Replace("&", "") : "";
                ICommand command = m_commandItem.Command;
                if (command != null)
                {
                    // A property looked up by name is tried first, falling back to the handle from
                    // ICommand.Bitmap.
                    m_bitmap = TryToGetBitmapFromCommand(command, "SmallBitmap");
                    if (m_bitmap == null)
                    {
                        m_bitmap = System.Drawing.Image.FromHbitmap(new IntPtr(command.Bitmap));
                    }
                }
                // The large image has no fallback; it stays null when the command exposes no
                // readable LargeBitmap property.
                m_largeBitmap = TryToGetBitmapFromCommand(command, "LargeBitmap");

                ProcessImage(m_bitmap);
                ProcessImage(m_largeBitmap);
            }
            catch (Exception)
            {
            }
        }

        private System.Drawing.Image TryToGetBitmapFromCommand(ICommand command, string propertyName)
        {
            if (command == null) 
                return null;

            try
            {
                // Uses reflection on the runtime type; the property name must match exactly, and
                // its value is cast to int and used as a bitmap handle. Any failure, including a
                // value that is not an int, yields null.
                Type comType = command.GetType();
                PropertyInfo[] propInfos = comType.GetProperties();
                foreach (PropertyInfo pi in propInfos)
                {
                    if (pi.Name == propertyName)
                    {
                        IntPtr pcsi = new IntPtr((int)pi.GetValue(command, null));
                        return System.Drawing.Image.FromHbitmap(pcsi);
                    }
                }
            }
            catch { }

            return null;
        }

        private void ProcessImage(System.Drawing.Image image)
        {
            // The colour of the top-left pixel becomes transparent throughout the image; for
            // example, a 16×16 icon whose pixel (0,0) is magenta loses every magenta pixel. Images
            // that are not Bitmaps are left unchanged.
            if (image != null && image is System.Drawing.Bitmap)
            {
                var pixel = ((System.Drawing.Bitmap)image).GetPixel(0, 0);
                ((System.Drawing.Bitmap)image).MakeTransparent(pixel);
            }
        }

        private void InitComponent(string componentName, string category)
        {
            try
            {
                var service = new CategoryServer();
                // The category text is parsed ignoring case, then the component is looked up by
                // name in that category; only BaseComponent results are used.
                var categoryType = (BAInterfaces.ba9CategoryType)Enum.Parse(typeof(BAInterfaces.ba9CategoryType), category, true);
                var ba9Component = service.GetOption(categoryType, componentName);
                if (ba9Component is BaseComponent)
                {
                    InitComponent(ba9Component);
                }
            }
            catch { }
        }

        private void InitComponent(BAInterfaces.IBA9Component component)
        {
            try
            {
                if (component is BAInterfaces.IBA9ComponentInfo2)
                {
                    // Only components exposing IBA9ComponentInfo2 get a caption, type and images;
                    // others leave no component type, so Enabled returns false and
                    // ExecuteComponent does nothing.
                    BAInterfaces.IBA9ComponentInfo2 componentInfo = (BAInterfaces.IBA9ComponentInfo2)component;
                    m_caption = componentInfo.Caption.Replace("&", "");
                    // The runtime type is stored so Enabled and ExecuteComponent can create fresh
                    // instances.
                    m_componentType = component.GetType();
                    m_bitmap = System.Drawing.Image.FromHbitmap(new IntPtr(componentInfo.Bitmap));
                    if (m_bitmap == null)
                    {
                        m_bitmap = new System.Drawing.Bitmap(m_bitmap, new System.Drawing.Size(16, 16));
                    }
                    ProcessImage(m_bitmap);
                    
                    m_largeBitmap = System.Drawing.Image.FromHbitmap(new IntPtr(componentInfo.LargeBitmap));
                    if (m_largeBitmap == null)
                    {
                        m_largeBitmap = new System.Drawing.Bitmap(m_bitmap, new System.Drawing.Size(32, 32));
                    }
                    ProcessImage(m_largeBitmap);
                }
            }
            catch { }
        }

        public override string ToString()
        {
            return m_caption;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is CommandItemWrapper))
                return false;
            // BAID shows no equality override, so this compares references: two wrappers are equal
            // only when they were built from the same BAID object.
            return this.m_id == ((CommandItemWrapper)obj).ID;
        }

        /// <summary>
        /// A null left operand compares equal only to another null.
        /// </summary>
        public static bool operator ==(CommandItemWrapper i1, CommandItemWrapper i2)
        {
            if ((object)i1 == null)
            {
                return (object)i2 == null;
            }
            return i1.Equals(i2);
        }

        public static bool operator !=(CommandItemWrapper i1, CommandItemWrapper i2)
        {
            return !(i1 == i2);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since both rely on the BAID object alone.
            return this.m_id.GetHashCode();
        }

        public void Execute()
        {
            if (this.IsBAComponent)
            {
                ExecuteComponent();
            }
            else
            {
                if (CommandItem != null)
                {
                    CommandItem.Execute();
                }
            }
        }

        private void ExecuteComponent()
        {
            try
            {
                if (m_componentType == null)
                {
                    return;
                }

                // Each run uses a new component instance, initialised with the ArcMap application
                // and an empty property set.
                var component = (BaseComponent)Activator.CreateInstance(m_componentType);
                if (component == null)
                {
                    return;
                }
                
                var arcmap = Shortcuts.ArcMapApplication; 
                component.Init(arcmap, new PropertySetClass());
                var um = new PropertySetClass();
                var oi = new PropertySetClass();
                // The session set is shared across runs of this wrapper, and these two names are
                // reset to empty before each run, so values from an earlier run do not carry over.
                var ic = SessionProperties;
                ic.SetProperty("ItemName", "");
                ic.SetProperty("OutputReportName", "");

                Scenario s = null;
                // With scenarios enabled, the run is recorded as the current extent plus this
                // component's ID, subtype, category and the same session property set object.
                if (GlobalProperties.EnableScenarios)
                {
                    s = new Scenario();
                    s.Actions.Add(new ScenarioExtent { Value = Scenarios.CurrentExtent });
                    s.Actions.Add(new ScenarioShortcutComponent { Id = this.ID.ID, SubType = this.ID.SubItem, Category = this.Category, Parameters = ic });
                }
                BaseCommand.ExecuteComponent(component, um, arcmap, ic,  oi, s);
            }
            catch { }
        }

        public static ICommandItem FindCommandItem(BAID id)
        {
            try
            {
                if (Shortcuts.ArcMapApplication != null)
                {
                    ESRI.ArcGIS.Framework.ICommandBars cmdBars = Shortcuts.ArcMapApplication.Document.CommandBars;
                    // Tries all four combinations of the two Find flags in turn, starting with
                    // both true, and returns the first item found; a fresh UID is built for each
                    // attempt. Returns null when there is no ArcMap application or nothing is
                    // found.
                    foreach (bool[] finParams in new bool[][] { new bool[] { true, true }, new bool[] { true, false }, new bool[] { false, true }, new bool[] { false, false } })
                    {
                        IUID uid = id.GetUID();
                        ICommandItem cmd = cmdBars.Find(uid, finParams[0], finParams[1]);
                        if (cmd != null)
                        {
                            return cmd;
                        }
                    }
                }
            }
            catch { }
            return null;
        }
        
        /// <summary>
        /// Orders by Index ascending, then by Caption using string.Compare; for example, Index 0
        /// comes before Index 2 whatever the captions, and at equal Index "Buffer" comes before
        /// "Clip".
        /// </summary>
        public static int Compare(CommandItemWrapper item1, CommandItemWrapper item2)
        {
            if (item1.Index == item2.Index)
            {
                if (item1 == null)
                {
                    if (item2 == null)
                        return 0;
                    return 1;
                }
                if (item2 == null)
                    return -1;
                if (item1.Caption != item2.Caption)
                    return string.Compare(item1.Caption, item2.Caption);

                return 0;
            }
            if (item1.Index < item2.Index)
                return -1;
            return 1;
        }
    }
}
