/*
 * Builds, caches and exposes groups of commands for the UI in two families: ArcMap commands
 * grouped by the category text each command reports, and Business Analyst components grouped by
 * ba9CategoryType member name. Each static property fills its backing field on first read, or
 * again whenever the field is still empty, by calling the matching Fill method. That method clears
 * and refills the shared dictionary in place. CommandCategories and BAComponentCategories turn the
 * sorted dictionary keys into CommandCategory instances. Each instance builds sorted
 * CommandItemWrapper objects from its BAID list only when Commands is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;

using System.Diagnostics;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Interop;
using dalraRa.Common;
using System.Windows.Controls;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using dalraRa.BAInterfaces;
using System.Collections;

namespace dalraRa.BAExtension
{
    /// <summary>
    /// One named group of BAIDs with a display title; holding the IDs is cheap, and wrapper
    /// construction waits until Commands is read.
    /// </summary>
    public class CommandCategory
    {
        /// <summary>
        /// Kept by reference, so it is the same list object that sits in the static dictionary;
        /// Count reads it live, while Commands reads it only when building.
        /// </summary>
        private List<BAID> m_commandIDs;
        private string m_title;
        private string m_name;
        /// <summary>
        /// Lazily built wrappers; null or empty both mean "not built yet".
        /// </summary>
        private List<CommandItemWrapper> m_commands;
        /// <summary>
        /// Category text to command IDs, filled by FillCategotyToCommandsGUIDs and shared by all
        /// instances.
        /// </summary>
        private static Dictionary<string, List<BAID>> m_categoryToCommandUIDs;
        private static List<CommandCategory> m_commandCategories;
        /// <summary>
        /// ba9CategoryType member name to component name IDs, filled by FillCategoryToComponents.
        /// </summary>
        private static Dictionary<string, List<BAID>> m_categoryToComponentNames;
        private static List<CommandCategory> m_baComponentCategories;
        /// <summary>
        /// Cached category named "Business Analyst"; stays null until a match is found.
        /// </summary>
        private static CommandCategory m_baCommandCategory;

        public CommandCategory(string name, List<BAID> commandIDs, string title)
        {
            this.m_commandIDs = commandIDs;
            this.m_name = name;
            this.m_title = title;
        }

        /// <summary>
        /// Uses the name as the title, as CommandCategories does for ArcMap command categories.
        /// </summary>
        public CommandCategory(string name, List<BAID> commandIDs)
            : this(name, commandIDs, name)
        {
        }

        public IEnumerable<CommandItemWrapper> Commands
        {
            get
            {
                // An empty list is treated like an unbuilt one, so a category with no IDs rebuilds
                // to nothing on every read.
                if (m_commands == null || m_commands.Count == 0)
                {
                    if (m_commands == null)
                    {
                        m_commands = new List<CommandItemWrapper>();
                    }
                    
                    foreach (BAID id in m_commandIDs)
                    {
                        try
                        {
                            // The category name is passed so component wrappers can parse it back
                            // into a ba9CategoryType.
                            m_commands.Add(new CommandItemWrapper(id, m_name));
                        }
                        catch { }
                    }
                    // Compare orders by Index, then Caption; new wrappers all start with Index -1,
                    // so this is effectively an alphabetical sort by caption.
                    m_commands.Sort(CommandItemWrapper.Compare);
                }
                return m_commands;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public string Title
        {
            get
            {
                return m_title;
            }
        }

        /// <summary>
        /// Counts IDs, not built wrappers, so it stays cheap and includes IDs whose wrappers may
        /// end up with no caption or item.
        /// </summary>
        public int Count
        {
            get
            {
                if (m_commandIDs == null)
                    return 0;
                return m_commandIDs.Count;
            }
        }


        public override string ToString()
        {
            return m_title;
        }


        public static Dictionary<string, List<BAID>> CategoryToCommandUIDs
        {
            get
            {
                // An empty dictionary is refilled on every read, so a fill that found nothing is
                // tried again on a later read, for example once ArcMap is available.
                if (m_categoryToCommandUIDs == null || m_categoryToCommandUIDs.Count == 0)
                {
                    if (m_categoryToCommandUIDs == null)
                    {
                        m_categoryToCommandUIDs = new Dictionary<string, List<BAID>>(); 
                    }
                    
                    FillCategotyToCommandsGUIDs();
                }
                return m_categoryToCommandUIDs;
            }
        }

        public static List<CommandCategory> CommandCategories
        {
            get
            {
                if (m_commandCategories == null || m_commandCategories.Count == 0)
                {
                    if (m_commandCategories == null)
                    {
                        m_commandCategories = new List<CommandCategory>();
                    }
                    
                    
                    // Keys are sorted with the default string comparer so categories appear
                    // alphabetically; each CommandCategory shares the dictionary's list for its
                    // key.
                    List<string> categories = CategoryToCommandUIDs.Keys.ToList();
                    categories.Sort();
                    foreach (string category in categories)
                    {
                        m_commandCategories.Add(new CommandCategory(category, CategoryToCommandUIDs[category]));
                    }
                }
                return m_commandCategories;
            }
        }

        public static Dictionary<string, List<BAID>> CategoryToBAComponentNames
        {
            get
            {
                if (m_categoryToComponentNames == null || m_categoryToComponentNames.Count == 0)
                {
                    if (m_categoryToComponentNames == null)
                    {
                        m_categoryToComponentNames = new Dictionary<string, List<BAID>>();
                    }
                    
                    FillCategoryToComponents();
                }
                return m_categoryToComponentNames;
            }
        }


        public static List<CommandCategory> BAComponentCategories
        {
            get
            {
                // Works like CommandCategories, but titles come from GetCategoryCaption, and
                // categories whose caption is null or empty are left out.
                if (m_baComponentCategories == null || m_baComponentCategories.Count == 0)
                {
                    if (m_baComponentCategories == null)
                    {
                        m_baComponentCategories = new List<CommandCategory>();
                    }
                    
                    CategoryServer cs = new CategoryServer();
                    
                    List<string> categories = CategoryToBAComponentNames.Keys.ToList();
                    categories.Sort();
                    string title;
                    foreach (string category in categories)
                    {
                        
                        // The key is a ba9CategoryType member name, so the string overload parses
                        // it back into the enum before the resource lookup.
                        title = GetCategoryCaption(category);
                        if (!String.IsNullOrEmpty(title))
                        {
                            m_baComponentCategories.Add(new CommandCategory(category, CategoryToBAComponentNames[category], title));
                        }
                        
                    }
                }
                return m_baComponentCategories;
            }
        }

        public static CommandCategory BACommandCategory
        {
            get
            {
                // Linear scan of CommandCategories. If several share the name, the last one is
                // kept. If none matches, the field stays null and the scan repeats on the next
                // read.
                if (m_baCommandCategory == null)
                {
                    foreach (var category in CommandCategories)
                    {
                        if (category.Name == "Business Analyst")
                        {
                            m_baCommandCategory = category;
                        }
                    }
                }
                return m_baCommandCategory;
            }
        }

        /// <summary>
        /// Walks every component registered under a fixed component category and records each
        /// usable command's UID under the category text that command reports. A command counts only
        /// when an ICommand is obtained and both its caption and its category are non-empty. Items
        /// found in the ArcMap command bars are read from there. Anything not found is created
        /// directly from its CLSID, unless its GUID is in the exclusion set. Every failure is
        /// swallowed, so the dictionary may be left partly filled or empty.
        /// </summary>
        internal static void FillCategotyToCommandsGUIDs()
        {
            Logger.Trace("Entering FillCategotyToCommandsGUIDs", "dalraRa.BAExtension.CommandCategory", TraceLevel.Verbose);
            IUID uid = null;
            string category = string.Empty;
            string commandCaption = string.Empty;
            try
            {
                if (m_categoryToCommandUIDs == null) return;

                // The getter has already created the dictionary, and clearing it in place keeps
                // that same instance for callers.
                m_categoryToCommandUIDs.Clear();
                
                
                
                // Without an ArcMap application nothing is added, and the empty dictionary makes
                // the getter try again later.
                if (Shortcuts.ArcMapApplication != null)
                {
                    UID clid = new UIDClass();
                    clid.Value = "{B56A7C42-83D4-11D2-A2E9-080009B6F22B}";
                    IComponentCategoryManager ccm = new ComponentCategoryManagerClass();
                    IComponentCategoryInfo info = (IComponentCategoryInfo)ccm;
                    // These three CLSIDs are never instantiated when they are missing from the
                    // command bars; they are still recorded if the command bars do contain them.
                    var excludeGuids = new HashSet<string>();
                    var guids = new[] { "{A46C71D4-B046-4834-8A31-E6B00F293D9B}", "{76C0168C-8185-43FF-AA7F-99F22E7BB7A7}", "{E49523D2-4C75-454D-94A5-32CA8ADB7200}" };
                    foreach (string guid in guids)
                        excludeGuids.Add(guid);

                    var results = info.GetComponentsInCategory(clid);
                    results.Reset();

                    // The enumerator returns null after the last UID, which ends the loop.
                    for (uid = results.Next(); uid != null; uid = results.Next())
                    {
                        ICommandItem ci = null;
                        ICommand command = null;
                        category = string.Empty;
                        commandCaption = string.Empty;
                        try
                        {
                            
                            // A lookup that throws is treated the same as "not found" and falls
                            // through to direct creation.
                            ci = Shortcuts.ArcMapApplication.Document.CommandBars.Find(uid, false, true);
                        }
                        catch 
                        {
                            ci = null;
                        }
                        if (ci != null)
                        {
                            Logger.Trace("Command exists", "dalraRa.BAExtension.CommandCategory", TraceLevel.Verbose);
                            try
                            {
                                commandCaption = ci.Caption;
                                Logger.Trace("Current Command: " + commandCaption, "dalraRa.BAExtension.CommandCategory", TraceLevel.Verbose);
                                category = ci.Category;
                                
                            }
                            catch 
                            {
                                category = string.Empty;
                                commandCaption = string.Empty;
                            }
                            // Only plain commands yield an ICommand here; other item types keep
                            // command null and are skipped below, even though their caption was
                            // read.
                            if (ci.Type == esriCommandTypes.esriCmdTypeCommand)
                            {
                                command = ci.Command;
                            }
                        }
                        else
                        {
                            Logger.Trace("Command doesn't exist", "dalraRa.BAExtension.CommandCategory", TraceLevel.Verbose);
                            try
                            {
                                Logger.Trace("GUID: " + uid.Value.ToString(), "dalraRa.BAExtension.CommandCategory", TraceLevel.Verbose);
                                var strID = uid.Value.ToString();
                                // Excluded GUIDs are skipped before any instance is created.
                                if (excludeGuids.Contains(strID))
                                {
                                    continue;
                                }
                                // The UID value is a braced GUID string, which the Guid
                                // constructor accepts; a malformed value throws and is caught
                                // below, which clears caption and category so the item is skipped.
                                var t = Type.GetTypeFromCLSID(new Guid(uid.Value.ToString()));
                                if (t != null)
                                {
                                    command = Activator.CreateInstance(t) as ICommand;
                                    if (command != null)
                                    {
                                        Logger.Trace("Command created, trying to get caption and category", "dalraRa.BAExtension.CommandCategory", TraceLevel.Verbose);
                                        category = command.Category;
                                        commandCaption = command.Caption;
                                        Logger.Trace("Caption: " + commandCaption, "dalraRa.BAExtension.CommandCategory", TraceLevel.Verbose); 
                                    }
                                }
                            }
                            catch
                            {
                                category = string.Empty;
                                commandCaption = string.Empty;
                            }
                        }
                        if (command != null)
                        {
                            if (!string.IsNullOrEmpty(commandCaption) && 
                                !string.IsNullOrEmpty(category))
                            {
                                // The key is created before subtypes are probed, so a category
                                // whose subtypes are all missing from the command bars still
                                // appears with an empty list.
                                if (!m_categoryToCommandUIDs.ContainsKey(category))
                                {
                                    m_categoryToCommandUIDs.Add(category, new List<BAID>());
                                }
                                var cmdSub = command as ICommandSubType;
                                if (cmdSub != null)
                                {
                                    // Subtypes are numbered from 1 to GetCount inclusive; for
                                    // example, GetCount 3 probes subtypes 1, 2 and 3. Only those
                                    // the command bars can find are recorded, and the base UID
                                    // itself is not recorded for subtyped commands.
                                    for (int i = 1; i <= cmdSub.GetCount(); i++)
                                    {
                                        try
                                        {
                                            var uidSub = new UIDClass();
                                            uidSub.Value = uid.Value;
                                            uidSub.SubType = i;
                                            var ci2 = Shortcuts.ArcMapApplication.Document.CommandBars.Find(uidSub, false, false);
                                            if(ci2 != null)
                                                m_categoryToCommandUIDs[category].Add(new BAID(uidSub));
                                        }
                                        catch {}
                                    }
                                }
                                else
                                {
                                    // A plain command is recorded with the UID's own SubType
                                    // value.
                                    m_categoryToCommandUIDs[category].Add(new BAID(uid));
                                }
                            }

                        }

                    }
                    
                }
            }
            catch { }
        }

        /// <summary>
        /// For each ba9CategoryType except SegmentationAnalysis, asks CategoryServer for all
        /// options and records the names of those that are BaseComponent instances, keyed by the
        /// enum member name. A null options array skips that category. An exception stops the loop
        /// but keeps the categories already added.
        /// </summary>
        internal static void FillCategoryToComponents()
        {
            BAInterfaces.ba9CategoryType currentCategory = ba9CategoryType.Analysis;
            try
            {
                if (m_categoryToComponentNames == null) return;

                m_categoryToComponentNames.Clear();
                
                CategoryServer service = new CategoryServer();
                foreach (object categoryName in Enum.GetValues(typeof(ba9CategoryType)))
                {
                    currentCategory = (ba9CategoryType)categoryName;
                    if(currentCategory == ba9CategoryType.SegmentationAnalysis)
                        continue;
                    
                    IArray components = service.GetAllOptions(currentCategory);

                    if (components != null)
                    {

                        // Elements of other types are dropped, so a category may map to an empty
                        // list.
                        List<BAID> componentNames = new List<BAID>();

                        for(int i = 0; i < components.Count; i++)
                        {
                            var o = components.get_Element(i);
                            if (o is BaseComponent)
                            {
                                var bc = (BaseComponent)o;
                                componentNames.Add(new BAID(bc.Name));
                            }
                            
                        }

                        // The enum member name is the key; GetCategoryCaption(string) and
                        // CommandItemWrapper parse this text back into the enum.
                        m_categoryToComponentNames.Add(currentCategory.ToString(), componentNames);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps each category to a resource string looked up against this type; values not listed
        /// return the fixed text "Unknown category".
        /// </summary>
        public static string GetCategoryCaption(ba9CategoryType categoryType)
        {
            string ret = string.Empty;

            switch (categoryType)
            {
                case ba9CategoryType.Analysis:
                    ret = RMW.GetStr("IDS_CATEGORYNAME_ANALYSES", typeof(dalraRa.BAExtension.CommandCategory));
                    break;
                case ba9CategoryType.Report:
                    ret = RMW.GetStr("IDS_CATEGORYNAME_REPORTS", typeof(dalraRa.BAExtension.CommandCategory));
                    break;
                case ba9CategoryType.SegmentationAnalysis:
                    ret = RMW.GetStr("IDS_CATEGORYNAME_SEGANALYSES", typeof(dalraRa.BAExtension.CommandCategory));
                    break;
                case ba9CategoryType.StudyArea:
                    ret = RMW.GetStr("IDS_CATEGORYNAME_STUDYAREAS", typeof(dalraRa.BAExtension.CommandCategory));
                    break;
                case ba9CategoryType.TradeArea:
                    ret = RMW.GetStr("IDS_CATEGORYNAME_TRADEAREAS", typeof(dalraRa.BAExtension.CommandCategory));
                    break;
                case ba9CategoryType.Modeling:
                    ret = RMW.GetStr("IDS_CATEGORYNAME_MODELINGANALYSES", typeof(dalraRa.BAExtension.CommandCategory));
                    break;
                default:
                    ret = "Unknown category";
                    break;
            }
            
            return ret;
        }

        public static string GetCategoryCaption(string category)
        {
            // This parse is case-sensitive and expects a member name, such as the keys written by
            // FillCategoryToComponents.
            var catType = Enum.Parse(typeof(ba9CategoryType), category);
            if(catType == null)
                return "";
            return GetCategoryCaption((ba9CategoryType)catType);
        }
    }
}
