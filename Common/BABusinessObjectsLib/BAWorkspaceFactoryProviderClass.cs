/*
 * Hands out workspace factories by type: one opens folders of BDS files as file-system workspaces
 * whose feature classes are read by path, and the other two refuse to open or create anything.
 * Every call returns a new factory object. A BDS workspace only reads: it opens feature classes
 * and tables by name, and throws when asked to list datasets or to create tables or feature
 * classes. Its connection properties hold the folder under DATABASE, the same property Open reads,
 * so a workspace can be reopened from its own properties.
 */
using System;
using System.IO;
using BACommonInterfacesLib;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// The product's workspace factories. esriBAFile opens a folder of BDS layer files: its
    /// feature class "x.bds" is the feature class "x" beside the file. The packaged-data kinds
    /// (Access files) open nothing: no packaged data is installed, so no workspace is one of
    /// theirs (their class IDs match no other factory's).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BAWorkspaceFactoryProviderClass : IBAWorkspaceFactoryProvider
    {
        public IWorkspaceFactory GetWorkspaceFactory(esriBAWorkspaceFactoryTypes type)
        {
            // Any type other than the two named cases gets the plain packaged-data factory.
            switch (type)
            {
                case esriBAWorkspaceFactoryTypes.esriBAFile:
                    return new BDSFileWorkspaceFactory();
                case esriBAWorkspaceFactoryTypes.esriAccessFile_Compressed:
                    return new PackagedDataWorkspaceFactory("{5B1C2F8E-3A6D-4C8B-9E27-1D4F0A6B3C51}", "Compressed packaged data");
                default:
                    return new PackagedDataWorkspaceFactory("{9D3E4A7B-2C5F-4E18-8B06-6A1F7C2D9E40}", "Packaged data");
            }
        }

        private static UID MakeUID(string guid)
        {
            // Builds a fresh UID on each call, so callers may keep or change it without affecting
            // other callers.
            UID uid = new UIDClass();
            uid.Value = guid;
            return uid;
        }

        /// <summary>Folders of BDS layer files.</summary>
        private class BDSFileWorkspaceFactory : IWorkspaceFactory
        {
            public esriWorkspaceType WorkspaceType
            {
                get { return esriWorkspaceType.esriFileSystemWorkspace; }
            }

            public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
            {
                throw new NotSupportedException("BDS layer folders are made by saving BDS layers.");
            }

            public IWorkspace OpenFromFile(string fileName, int hWnd)
            {
                // A null name is turned into an empty path, which fails the folder check and
                // throws a COMException rather than an argument error.
                if (!Directory.Exists(fileName ?? ""))
                    throw new System.Runtime.InteropServices.COMException("Folder not found: " + fileName);
                // The folder's files are not checked here; a folder without any BDS files still
                // opens, and errors appear only when a feature class is opened.
                return new BDSFileWorkspace(fileName, this);
            }

            public IWorkspace Open(IPropertySet connectionProperties, int hWnd)
            {
                // Whatever the helper returns for DATABASE is converted to text; a null becomes an
                // empty string and so fails the folder check in OpenFromFile.
                return OpenFromFile(Convert.ToString(dalraRa.Common.WizardUtilities.GetPropertyOrNull(connectionProperties, "DATABASE")), hWnd);
            }

            public bool IsWorkspace(string fileName)
            {
                // Unlike OpenFromFile, this also needs at least one file with the BDS reader's
                // extension directly in the folder; files in subfolders do not count.
                return Directory.Exists(fileName ?? "") && Directory.GetFiles(fileName, "*" + BDSLib.BDSReaderClass.Extension).Length > 0;
            }

            public UID GetClassID()
            {
                return MakeUID("{E3C7B0A2-6F14-4D9A-8C35-2B7E9D1F4A68}");
            }

            public string get_WorkspaceDescription(bool plural)
            {
                return plural ? "BDS Layer Folders" : "BDS Layer Folder";
            }
        }

        /// <summary>A folder of BDS layer files; its feature classes are the ones the files describe.</summary>
        private class BDSFileWorkspace : IWorkspace, IFeatureWorkspace
        {
            private readonly string m_path;
            private readonly IWorkspaceFactory m_factory;

            public BDSFileWorkspace(string path, IWorkspaceFactory factory)
            {
                m_path = path;
                m_factory = factory;
            }

            public string PathName { get { return m_path; } }
            public esriWorkspaceType Type { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
            public IWorkspaceFactory WorkspaceFactory { get { return m_factory; } }

            public IPropertySet ConnectionProperties
            {
                get
                {
                    IPropertySet properties = new PropertySetClass();
                    properties.SetProperty("DATABASE", m_path);
                    return properties;
                }
            }

            public IEnumDataset get_Datasets(esriDatasetType datasetType)
            {
                // Callers that enumerate datasets get NotSupportedException, so code browsing this
                // workspace must already know the file name.
                throw new NotSupportedException("A BDS layer folder lists no datasets; open a BDS file by name.");
            }

            public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType)
            {
                throw new NotSupportedException("A BDS layer folder lists no dataset names; open a BDS file by name.");
            }

            public bool IsDirectory() { return true; }
            public bool Exists() { return Directory.Exists(m_path); }

            public IFeatureClass OpenFeatureClass(string name)
            {
                // The name is joined to the folder path and opened by the helper; a result that is
                // null or not a feature class throws a COMException naming the full path.
                IFeatureClass featureClass = dalraRa.Common.DBUtilities.OpenDataset(Path.Combine(m_path, name)) as IFeatureClass;
                if (featureClass == null)
                    throw new System.Runtime.InteropServices.COMException("The BDS layer's feature class was not found: " + Path.Combine(m_path, name));
                return featureClass;
            }

            public ITable OpenTable(string name)
            {
                // Reuses the feature-class path, so the only tables here are feature classes and a
                // missing one throws the same COMException.
                return (ITable)OpenFeatureClass(name);
            }

            public ITable CreateTable(string name, IFields fields, UID clsid, UID extclsid, string configKeyword)
            {
                throw new NotSupportedException("Tables are not made in a BDS layer folder.");
            }

            public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
            {
                throw new NotSupportedException("Feature classes are not made in a BDS layer folder.");
            }
        }

        /// <summary>The product's packaged data: none is installed, so it opens nothing.</summary>
        private class PackagedDataWorkspaceFactory : IWorkspaceFactory
        {
            private readonly string m_classId;
            private readonly string m_description;

            public PackagedDataWorkspaceFactory(string classId, string description)
            {
                m_classId = classId;
                m_description = description;
            }

            /// <summary>
            /// Reported as a local database type even though nothing is ever opened.
            /// </summary>
            public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriLocalDatabaseWorkspace; } }

            public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
            {
                throw new NotSupportedException(m_description + " is made by the data installer.");
            }

            public IWorkspace OpenFromFile(string fileName, int hWnd)
            {
                // Both open methods always throw COMException and IsWorkspace answers false for
                // every path, so these factories never claim or open a workspace.
                throw new System.Runtime.InteropServices.COMException(m_description + " is not installed: " + fileName);
            }

            public IWorkspace Open(IPropertySet connectionProperties, int hWnd)
            {
                throw new System.Runtime.InteropServices.COMException(m_description + " is not installed.");
            }

            public bool IsWorkspace(string fileName) { return false; }
            /// <summary>
            /// Each factory keeps the class ID and description it was built with; the description
            /// also forms the error messages and the singular and plural descriptions.
            /// </summary>
            public UID GetClassID() { return MakeUID(m_classId); }
            public string get_WorkspaceDescription(bool plural) { return plural ? m_description + " workspaces" : m_description + " workspace"; }
        }
    }
}
