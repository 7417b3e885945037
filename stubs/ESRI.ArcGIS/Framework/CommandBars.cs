// Stand-in for the host GIS application's API (Framework): the application's command bars. The host registers the
// classes of an extension's commands, menus and toolbars (RegisterAssembly / Register); Find creates the item of a
// registered class on first use (commands get OnCreate(application)) and finds it by GUID or ProgID afterwards.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Framework
{
    public class CommandItem : ICommandItem
    {
        private string m_caption;

        internal CommandItem(CommandBars owner, UID id, object definition)
        {
            Owner = owner;
            ID = id;
            Definition = definition;
        }

        internal CommandBars Owner { get; private set; }

        /// <summary>The object behind the item: an ICommand, an IMultiItem, an IMenuDef/IToolBarDef, or null for a bar made by Create/CreateMenu.</summary>
        public object Definition { get; private set; }

        public UID ID { get; private set; }

        public ICommand Command
        {
            get { return Definition as ICommand; }
        }

        public IMultiItem MultiItem
        {
            get { return Definition as IMultiItem; }
        }

        public string Caption
        {
            get
            {
                if (m_caption != null)
                    return m_caption;
                if (Command != null)
                    return Command.Caption;
                if (MultiItem != null)
                    return MultiItem.Caption;
                if (Definition is IMenuDef)
                    return ((IMenuDef)Definition).Caption;
                if (Definition is IToolBarDef)
                    return ((IToolBarDef)Definition).Caption;
                return null;
            }
            set { m_caption = value; }
        }

        public string Category
        {
            get { return Command != null ? Command.Category : null; }
        }

        public string Name
        {
            get
            {
                if (Command != null)
                    return Command.Name;
                if (MultiItem != null)
                    return MultiItem.Name;
                if (Definition is IMenuDef)
                    return ((IMenuDef)Definition).Name;
                if (Definition is IToolBarDef)
                    return ((IToolBarDef)Definition).Name;
                return Convert.ToString(ID.Value);
            }
        }

        public string Tooltip
        {
            get { return Command != null ? Command.Tooltip : Caption; }
        }

        public string Message
        {
            get
            {
                if (Command != null)
                    return Command.Message;
                return MultiItem != null ? MultiItem.Message : null;
            }
        }

        /// <summary>Position in the parent bar, -1 when the item sits in no bar.</summary>
        public int Index
        {
            get { return Parent == null ? -1 : Parent.IndexOf(this); }
        }

        public bool Group { get; set; }

        public bool ShowCaption { get; set; }

        public virtual esriCommandTypes Type
        {
            get
            {
                if (Definition is ITool)
                    return esriCommandTypes.esriCmdTypeTool;
                if (Definition is ICommand)
                    return esriCommandTypes.esriCmdTypeCommand;
                if (Definition is IMultiItem)
                    return esriCommandTypes.esriCmdTypeMultiItem;
                if (Definition is IToolBarDef)
                    return esriCommandTypes.esriCmdTypeToolbar;
                return esriCommandTypes.esriCmdTypeMenu;
            }
        }

        public CommandBar Parent { get; internal set; }

        ICommandBar ICommandItem.Parent
        {
            get { return Parent; }
        }

        /// <summary>Runs the command (OnClick) when it is enabled; a tool becomes the application's current tool.</summary>
        public void Execute()
        {
            ICommand command = Command;
            if (command == null || !command.Enabled)
                return;
            command.OnClick();
            if (command is ITool && Owner.Application != null)
                Owner.Application.CurrentTool = this;
        }

        public void Delete()
        {
            if (Parent != null)
                Parent.Remove(this);
        }

        public void Refresh()
        {
        }

        internal bool Matches(string id, int subType)
        {
            if (subType != 0 && ID.SubType != subType)
                return false;
            if (UID.Matches(Convert.ToString(ID.Value), id))
                return true;
            if (Definition == null)
                return false;
            Type t = Definition.GetType();
            return UID.Matches(t.FullName, id) || UID.Matches(t.GUID.ToString("B"), id);
        }
    }

    public class CommandBar : CommandItem, ICommandBar
    {
        private readonly List<CommandItem> m_items = new List<CommandItem>();
        private bool m_visible;

        internal CommandBar(CommandBars owner, UID id, object definition, esriCmdBarType barType, string caption)
            : base(owner, id, definition)
        {
            BarType = barType;
            if (caption != null)
                Caption = caption;
        }

        public esriCmdBarType BarType { get; private set; }

        public override esriCommandTypes Type
        {
            get { return BarType == esriCmdBarType.esriCmdBarTypeToolbar ? esriCommandTypes.esriCmdTypeToolbar : esriCommandTypes.esriCmdTypeMenu; }
        }

        /// <summary>The bar's items in order (the host builds its menus and toolbars from them).</summary>
        public IList<CommandItem> Items
        {
            get { return m_items.AsReadOnly(); }
        }

        /// <summary>Raised when Dock shows or hides the bar (the host shows it).</summary>
        public event EventHandler VisibleChanged;

        public int Count
        {
            get { return m_items.Count; }
        }

        internal int IndexOf(CommandItem item)
        {
            return m_items.IndexOf(item);
        }

        internal void Remove(CommandItem item)
        {
            m_items.Remove(item);
            item.Parent = null;
        }

        internal void Insert(CommandItem item, object index)
        {
            int i = index is int ? (int)index : m_items.Count;
            if (i < 0 || i > m_items.Count)
                i = m_items.Count;
            item.Parent = this;
            m_items.Insert(i, item);
        }

        /// <summary>Places the command (or menu) of that GUID/ProgID (with its subtype) in the bar; null when the application knows no such item.</summary>
        public ICommandItem Add(UID id, ref object index)
        {
            CommandItem item = Owner.CreateItem(id, false);
            if (item == null)
                return null;
            Insert(item, index);
            return item;
        }

        public ICommandBar CreateMenu(string caption, ref object index)
        {
            UID id = new UIDClass();
            id.Generate();
            CommandBar menu = new CommandBar(Owner, id, null, esriCmdBarType.esriCmdBarTypeMenu, caption);
            Insert(menu, index);
            return menu;
        }

        /// <summary>The item of that GUID/ProgID (string or UID) in this bar (and in its sub-menus unless noRecurse).</summary>
        public ICommandItem Find(object id, bool noRecurse)
        {
            int subType;
            string key = CommandBars.Key(id, out subType);
            return FindItem(key, subType, noRecurse);
        }

        internal CommandItem FindItem(string key, int subType, bool noRecurse)
        {
            foreach (CommandItem item in m_items)
                if (item.Matches(key, subType))
                    return item;
            if (!noRecurse)
            {
                foreach (CommandItem item in m_items)
                {
                    CommandBar bar = item as CommandBar;
                    CommandItem found = bar == null ? null : bar.FindItem(key, subType, false);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public void Dock(esriDockFlags flags, ICommandBar referenceBar = null)
        {
            bool visible = m_visible;
            if ((flags & esriDockFlags.esriDockHide) != 0)
                visible = false;
            else if ((flags & (esriDockFlags.esriDockShow | esriDockFlags.esriDockFloat | esriDockFlags.esriDockLeft | esriDockFlags.esriDockRight | esriDockFlags.esriDockTop | esriDockFlags.esriDockBottom)) != 0)
                visible = true;
            DockFlags = flags;
            if (visible != m_visible)
            {
                m_visible = visible;
                if (VisibleChanged != null)
                    VisibleChanged(this, EventArgs.Empty);
            }
        }

        public esriDockFlags DockFlags { get; private set; }

        public bool IsVisible()
        {
            return m_visible;
        }
    }

    public class CommandBars : ICommandBars
    {
        private readonly Dictionary<string, Type> m_types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private readonly List<CommandItem> m_items = new List<CommandItem>();

        public CommandBars(IApplication application)
        {
            Application = application;
        }

        public IApplication Application { get; private set; }

        /// <summary>The items made so far: toolbars, menus and commands (the host shows the bars).</summary>
        public IList<CommandItem> Items
        {
            get { return m_items.AsReadOnly(); }
        }

        /// <summary>Raised when a bar is made (by Find of a registered menu/toolbar class or by Create).</summary>
        public event Action<CommandBar> BarCreated;

        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>Makes a class findable by its GUID ("{...}") and its ProgID (the full class name, or its ProgId attribute).</summary>
        public void Register(Type type)
        {
            m_types[type.GUID.ToString("B")] = type;
            m_types[type.FullName] = type;
            object[] progIds = type.GetCustomAttributes(typeof(ProgIdAttribute), false);
            if (progIds.Length > 0)
                m_types[((ProgIdAttribute)progIds[0]).Value] = type;
        }

        /// <summary>Registers every public class of the assembly that is a command, multi-item, menu or toolbar.</summary>
        public void RegisterAssembly(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (Type t in types)
            {
                try
                {
                    if (!t.IsClass || t.IsAbstract || !t.IsPublic || t.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    if (typeof(ICommand).IsAssignableFrom(t) || typeof(IMultiItem).IsAssignableFrom(t)
                        || typeof(IMenuDef).IsAssignableFrom(t) || typeof(IToolBarDef).IsAssignableFrom(t))
                        Register(t);
                }
                catch (TypeLoadException)
                {
                    // a class whose fields name an assembly this runtime lacks (WPF interop under Mono) is skipped
                }
            }
        }

        /// <summary>Adds one of the application's own bars (its context menus, its Window menu), known by id.</summary>
        public CommandBar AddBar(string id, string caption, esriCmdBarType barType)
        {
            UID uid = new UIDClass();
            uid.Value = id;
            CommandBar bar = new CommandBar(this, uid, null, barType, caption);
            m_items.Add(bar);
            return bar;
        }

        internal static string Key(object identifier, out int subType)
        {
            IUID uid = identifier as IUID;
            subType = uid != null ? uid.SubType : 0;
            return Convert.ToString(uid != null ? uid.Value : identifier);
        }

        /// <summary>Finds an item by GUID or ProgID (a string or a UID, whose SubType counts): first among the bars and
        /// items already made (inside the bars too unless noRecurse), then makes it from its registered class
        /// (a menu or toolbar only when noCreate is false). Null when the application knows no such item.</summary>
        public ICommandItem Find(object identifier, bool noRecurse = false, bool noCreate = false)
        {
            int subType;
            string key = Key(identifier, out subType);
            if (string.IsNullOrEmpty(key))
                return null;
            foreach (CommandItem item in m_items)
                if (item.Matches(key, subType))
                    return item;
            if (!noRecurse)
            {
                foreach (CommandItem item in m_items)
                {
                    CommandBar bar = item as CommandBar;
                    CommandItem found = bar == null ? null : bar.FindItem(key, subType, false);
                    if (found != null)
                        return found;
                }
            }
            Type type;
            if (!m_types.TryGetValue(key, out type))
                return null;
            bool isBar = typeof(IMenuDef).IsAssignableFrom(type) || typeof(IToolBarDef).IsAssignableFrom(type);
            if (isBar && noCreate)
                return null;
            UID uid = identifier as UID;
            if (uid == null)
            {
                uid = new UIDClass();
                uid.Value = key;
                uid.SubType = subType;
            }
            CommandItem created = CreateItem(uid, true);
            if (created != null)
                m_items.Add(created);
            return created;
        }

        /// <summary>Makes a new item for the id: a command is created and given OnCreate(application) (and its subtype);
        /// a menu or toolbar becomes a bar holding the items of its definition.</summary>
        internal CommandItem CreateItem(UID id, bool topLevel)
        {
            int subType;
            string key = Key(id, out subType);
            Type type;
            if (!m_types.TryGetValue(key, out type))
            {
                // one of the application's own bars placed in another bar (a menu in a menu)
                foreach (CommandItem item in m_items)
                    if (item is CommandBar && item.Matches(key, subType))
                        return item;
                return null;
            }
            object definition = Activator.CreateInstance(type);
            UID itemId = new UIDClass();
            itemId.Value = id.Value;
            itemId.SubType = subType;
            if (definition is IMenuDef || definition is IToolBarDef)
            {
                bool toolbar = definition is IToolBarDef;
                CommandBar bar = new CommandBar(this, itemId, definition, toolbar ? esriCmdBarType.esriCmdBarTypeToolbar : esriCmdBarType.esriCmdBarTypeMenu, null);
                int count = toolbar ? ((IToolBarDef)definition).ItemCount : ((IMenuDef)definition).ItemCount;
                for (int i = 0; i < count; i++)
                {
                    ItemDef itemDef = new ItemDef();
                    if (toolbar)
                        ((IToolBarDef)definition).GetItemInfo(i, itemDef);
                    else
                        ((IMenuDef)definition).GetItemInfo(i, itemDef);
                    UID subId = new UIDClass();
                    subId.Value = itemDef.ID;
                    subId.SubType = itemDef.SubType;
                    CommandItem sub = CreateItem(subId, false);
                    if (sub == null)
                        continue;
                    sub.Group = itemDef.Group;
                    bar.Insert(sub, null);
                }
                if (topLevel && BarCreated != null)
                    BarCreated(bar);
                return bar;
            }
            ICommandSubType subTyped = definition as ICommandSubType;
            if (subTyped != null && subType != 0)
                subTyped.SetSubType(subType);
            ICommand command = definition as ICommand;
            if (command != null)
                command.OnCreate(Application);
            return new CommandItem(this, itemId, definition);
        }

        public ICommandBar Create(string name, esriCmdBarType barType)
        {
            CommandBar bar = AddBar(name, name, barType);
            if (BarCreated != null)
                BarCreated(bar);
            return bar;
        }

        private class ItemDef : IItemDef
        {
            public bool Group { get; set; }
            public string ID { get; set; }
            public int SubType { get; set; }
        }
    }
}
