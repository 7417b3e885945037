// Stand-in for the host GIS API (GISClient): the workspace factory of feature services. The stand-in has no feature
// service client, so no workspace is ever made by it; callers only test a workspace's factory against this type.
namespace ESRI.ArcGIS.GISClient
{
    public class FeatureServiceWorkspaceFactory
    {
    }

    public class FeatureServiceWorkspaceFactoryClass : FeatureServiceWorkspaceFactory
    {
    }
}
