// Stand-in for the host GIS application: what the host does when it starts. It creates the application (with its
// document and an empty map), makes the command, menu, toolbar and window classes of the extension's assemblies known
// to the command bars, creates the extension, registers it and calls its Startup, then announces the new document.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace Host
{
    public class HostSession
    {
        /// <summary>The extension the host loads (its ProgID) and the assembly that holds it.</summary>
        public const string ExtensionProgId = "dalraRa.BAExtension.BAExtension";
        public const string ExtensionAssembly = "dalraRa.BAExtension";

        /// <summary>The extension's root menus, in the order the main window shows them.</summary>
        public static readonly string[] RootMenus =
        {
            "dalraRa.BAExtension.BABusinessMenu",
            "dalraRa.BAExtension.DataMenu",
            "dalraRa.BAExtension.ToolsMenu",
            "dalraRa.BAExtension.SiteProspectingMenu",
            "dalraRa.BAExtension.SegmentationMenu",
            "dalraRa.BAExtension.BAAGOLMapsMenu",
            "dalraRa.BAExtension.BAReportsMenu",
            "dalraRa.BAExtension.BAMapsMenu",
            "dalraRa.BAExtension.BAFavoritesMenu",
            "dalraRa.BAExtension.BAActiveExtentMenu",
            "dalraRa.BAExtension.BAProjectsExtentMenu",
        };

        /// <summary>The extension's toolbars.</summary>
        public static readonly string[] Toolbars =
        {
            "dalraRa.BAExtension.BAToolbar",
        };

        /// <summary>The command that shows the extension's dockable window (BAWindow).</summary>
        public const string WindowCommand = "dalraRa.BAExtension.BAWindowCommand";

        private readonly List<Assembly> m_assemblies;

        private HostSession(AppRef application, CommandBars commandBars, IExtension extension, List<Assembly> assemblies)
        {
            Application = application;
            CommandBars = commandBars;
            Extension = extension;
            m_assemblies = assemblies;
        }

        public AppRef Application { get; private set; }

        public CommandBars CommandBars { get; private set; }

        public IExtension Extension { get; private set; }

        public MxDocument Document
        {
            get { return (MxDocument)Application.Document; }
        }

        public static HostSession Start()
        {
            ComRegistry.Install();
            GdiHandles.Install();
            AppRef application = new AppRef();
            CommandBars commandBars = application.CommandBars;

            Assembly extensionAssembly = Assembly.Load(ExtensionAssembly);
            List<Assembly> assemblies = new List<Assembly> { extensionAssembly };
            foreach (AssemblyName name in extensionAssembly.GetReferencedAssemblies())
                if (name.Name.StartsWith("dalraRa.", StringComparison.Ordinal))
                    assemblies.Add(Assembly.Load(name));
            foreach (Assembly assembly in assemblies)
                commandBars.RegisterAssembly(assembly);
            // Like the host, the toolbars are made (hidden until shown) before the extensions start.
            foreach (string id in Toolbars)
                commandBars.Find(id);

            // Like the host, the extension is created from its registered class and started with the application.
            IExtension extension = null;
            Type extensionType = extensionAssembly.GetType(ExtensionProgId);
            if (extensionType != null)
            {
                extension = (IExtension)Activator.CreateInstance(extensionType);
                application.AddExtension(extension);
                object initializationData = application;
                extension.Startup(ref initializationData);
            }

            HostSession session = new HostSession(application, commandBars, extension, assemblies);
            session.Document.RaiseNewDocument();
            return session;
        }

        /// <summary>Starts the online server stand-in on this machine, as the program does before the host starts, and
        /// points the online drive times, the online listings and the web search at it where no setting gives their
        /// address; null when the port is taken (by another start's server).</summary>
        public static OnlineServices.OnlineServer StartOnlineServices(int port)
        {
            OnlineServices.OnlineServer server = new OnlineServices.OnlineServer(port);
            string[][] settings =
            {
                new[] { dalraRa.BAOClient.Bao.SERVER_URL_PROPERTY, server.BaseUrl },
                new[] { dalraRa.Common.GEClient.ArcGISOnline.GEDomainPropertyName, server.BaseUrl + "/GeoEnrichment" },
                new[] { "BingSearchServiceUrl", server.BaseUrl + OnlineServices.WebSearchService.PATH },
            };
            foreach (string[] setting in settings)
                if (string.IsNullOrEmpty(dalraRa.Common.BARegistryUtilities.GetGlobalProperty(setting[0]) as string))
                    dalraRa.Common.BARegistryUtilities.SetGlobalProperty(setting[0], setting[1]);
            try
            {
                server.Start();
                return server;
            }
            catch (Exception e) when (e is HttpListenerException || e is System.Net.Sockets.SocketException)
            {
                server.Dispose();
                return null;
            }
        }

        /// <summary>Creates the dockable windows of the extension's assemblies, as the host does before it shows its
        /// main window. The window command keeps the application for the window it shows, so it is made first.</summary>
        public void CreateDockableWindows()
        {
            CommandBars.Find(WindowCommand);
            foreach (Assembly assembly in m_assemblies)
                CreateDockableWindows(Application, assembly);
        }

        /// <summary>Creates every dockable window class of the assembly and registers it with the application, which
        /// calls its OnCreate; the window shows when a command shows it.</summary>
        private static void CreateDockableWindows(AppRef application, Assembly assembly)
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
            foreach (Type type in types)
            {
                try
                {
                    if (!type.IsClass || type.IsAbstract || !typeof(IDockableWindowDef).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    IDockableWindowDef definition = (IDockableWindowDef)Activator.CreateInstance(type);
                    application.RegisterDockableWindow(definition, type.GUID.ToString("B"));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Dockable window " + type.FullName + " failed: " + ex);
                }
            }
        }

        /// <summary>Closes the document and shuts the extension down, as the host does when it exits.</summary>
        public void Close()
        {
            try
            {
                Document.RaiseCloseDocument();
            }
            catch (Exception ex)
            {
                // an extension's failing close handler doesn't stop the host from shutting it down
                Trace.WriteLine("CloseDocument handler failed: " + ex);
            }
            if (Extension != null)
                Extension.Shutdown();
        }
    }
}
