// Stand-in for the host GIS API: light names of workspaces and datasets that open what they name.
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceName
    {
        string PathName { get; set; }
        string WorkspaceFactoryProgID { get; set; }
        IWorkspaceFactory WorkspaceFactory { get; }
        IPropertySet ConnectionProperties { get; set; }
        esriWorkspaceType Type { get; }
        string BrowseName { get; set; }
        string Category { get; }
    }

    public interface IDatasetName
    {
        string Name { get; set; }
        IWorkspaceName WorkspaceName { get; set; }
        esriDatasetType Type { get; }
        string Category { get; set; }
    }

    public interface IFeatureClassName : IDatasetName
    {
        esriFeatureType FeatureType { get; set; }
        esriGeometryType ShapeType { get; set; }
        string ShapeFieldName { get; set; }
    }

    public interface ITableName : IDatasetName
    {
    }

    public class WorkspaceName : IWorkspaceName, IName
    {
        private string m_progId;

        public string PathName { get; set; }

        public string WorkspaceFactoryProgID
        {
            get { return m_progId; }
            set { m_progId = value; }
        }

        public IWorkspaceFactory WorkspaceFactory
        {
            get { return WorkspaceFactories.ByProgID(m_progId); }
        }

        public IPropertySet ConnectionProperties { get; set; }

        public esriWorkspaceType Type
        {
            get { return WorkspaceFactory == null ? esriWorkspaceType.esriFileSystemWorkspace : WorkspaceFactory.WorkspaceType; }
        }

        private string m_browseName;

        public string BrowseName
        {
            get { return m_browseName ?? System.IO.Path.GetFileName(PathName ?? ""); }
            set { m_browseName = value; }
        }

        public string Category { get { return WorkspaceFactory == null ? "" : WorkspaceFactory.get_WorkspaceDescription(false); } }

        public string NameString
        {
            get { return m_progId + "|" + PathName; }
            set
            {
                string[] parts = (value ?? "").Split('|');
                m_progId = parts[0];
                PathName = parts.Length > 1 ? parts[1] : "";
            }
        }

        public object Open()
        {
            IWorkspaceFactory f = WorkspaceFactory;
            // An unknown factory ProgID throws InvalidOperationException in this stub, whereas
            // errors from ArcObjects reach .NET as COMException.
            if (f == null)
                throw new InvalidOperationException("Unknown workspace factory " + m_progId);
            if (string.IsNullOrEmpty(PathName) && ConnectionProperties != null)
                return f.Open(ConnectionProperties, 0);
            return f.OpenFromFile(PathName, 0);
        }
    }

    public class WorkspaceNameClass : WorkspaceName
    {
    }

    public abstract class DatasetName : IDatasetName, IName
    {
        private string m_category;

        public string Name { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }
        public abstract esriDatasetType Type { get; }

        public string Category
        {
            get { return m_category ?? ""; }
            set { m_category = value; }
        }

        public string NameString
        {
            get { return (WorkspaceName == null ? "" : ((IName)WorkspaceName).NameString) + "|" + Name; }
            set
            {
                string v = value ?? "";
                int i = v.LastIndexOf('|');
                Name = i < 0 ? v : v.Substring(i + 1);
                if (i > 0)
                {
                    var ws = new WorkspaceNameClass();
                    ws.NameString = v.Substring(0, i);
                    WorkspaceName = ws;
                }
            }
        }

        protected IFeatureWorkspace OpenWorkspace()
        {
            if (WorkspaceName == null)
                throw new InvalidOperationException("The dataset name has no workspace name");
            return (IFeatureWorkspace)((IName)WorkspaceName).Open();
        }

        public abstract object Open();
    }

    public class FeatureClassName : DatasetName, IFeatureClassName
    {
        public override esriDatasetType Type { get { return esriDatasetType.esriDTFeatureClass; } }
        public esriFeatureType FeatureType { get; set; }
        public esriGeometryType ShapeType { get; set; }
        public string ShapeFieldName { get; set; }

        public override object Open()
        {
            return OpenWorkspace().OpenFeatureClass(Name);
        }
    }

    public class FeatureClassNameClass : FeatureClassName
    {
    }

    public class TableName : DatasetName, ITableName
    {
        public override esriDatasetType Type { get { return esriDatasetType.esriDTTable; } }

        public override object Open()
        {
            return OpenWorkspace().OpenTable(Name);
        }
    }

    public class TableNameClass : TableName
    {
    }
}
