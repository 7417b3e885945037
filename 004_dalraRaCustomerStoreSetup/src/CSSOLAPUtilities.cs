/*
 * Helpers for the optional SOLAP customer and store setup components. The components are created
 * late-bound from COM ProgIDs, so nothing here references their types at compile time. Their data
 * source name is read by reflection, and any failure gives "OLAP Data", including when the
 * component is not registered. Components are created only when the global "SOLAPEnabled" property
 * reads as "True". The IsSOLAP checks look at the source type a folder item saved from its wizard.
 */
using ESRI.ArcGIS.esriSystem;
using System;

namespace dalraRa.CustomerStoreSetup
{
  public abstract class CSSOLAPUtilities
  {
    #region Static Members

    /// <summary>
    /// An unregistered ProgID gives a null type, and CreateInstance then throws; the catch turns
    /// that, or any other creation error, into null.
    /// </summary>
    private static object CreateObjectByProgID(string progID)
    {
      try
      {
        Type type = System.Type.GetTypeFromProgID(progID);
        return System.Activator.CreateInstance(type, true);
      }
      catch
      {
        return null;
      }
    }

    public static string GetSOLAPCustomerDataSourceName()
    {
      try
      {
        // If creation returned null, comp.GetType() throws, and the empty catch falls through to
        // the "OLAP Data" default.
        object comp = CreateObjectByProgID("SOLAPCustomerStoreSetup.SOLAPCustomerSetupComponent");

        Type type = comp.GetType();
        // Combining GetProperty and GetField lets the member be read whether the component exposes
        // it as a property or as a field.
        object res = type.InvokeMember("GetDatasourceName",
                                      System.Reflection.BindingFlags.GetProperty |
                                      System.Reflection.BindingFlags.GetField, null, comp, new object[0]);
        return (string)res;
      }
      catch
      {
      }
      return "OLAP Data";
    }

    public static string GetSOLAPStoreDataSourceName()
    {
      try
      {
        // Same pattern as the customer variant, using the store component's ProgID and the same
        // fallback.
        object comp = CreateObjectByProgID("SOLAPCustomerStoreSetup.SOLAPStoreSetupComponent");

        Type type = comp.GetType();
        object res = type.InvokeMember("GetDatasourceName",
                                      System.Reflection.BindingFlags.GetProperty |
                                      System.Reflection.BindingFlags.GetField, null, comp, new object[0]);
        return (string)res;
      }
      catch
      {
      }
      return "OLAP Data";
    }

    /// <summary>
    /// Returns null both when SOLAP is disabled and when the component cannot be created, so
    /// callers can't tell the two apart.
    /// </summary>
    public static object CreateSOLAPCustomerSetupComponent()
    {
      if (!SOLAPEnabled())
        return null;
      return CreateObjectByProgID("SOLAPCustomerStoreSetup.SOLAPCustomerSetupComponent");
    }

    public static object CreateSOLAPStoreSetupComponent()
    {
      if (!SOLAPEnabled())
        return null;
      return CreateObjectByProgID("SOLAPCustomerStoreSetup.SOLAPStoreSetupComponent");
    }

    public static bool SOLAPEnabled()
    {
      object res = Common.BARegistryUtilities.GetDefaultGlobalProperty("SOLAPEnabled");
      if (res == null)
        return false;

      // The string comparison is ordinal and case-sensitive with "True". A stored "true" or 1
      // counts as disabled.
      return (res.ToString() == Boolean.TrueString);
    }

    public static bool IsSOLAPCustomerItem(BAInterfaces.IBAFolderItem folderItem)
    {
      IPropertySet parameters = folderItem.Parameters;
      try
      {
        // A missing key, a null value or a value that is not a boxed int all end in the catch, so
        // the item counts as not SOLAP.
        int sourcetPageSource = (int)parameters.GetProperty("CustomerSetupComponent.CustomerSetupSourceTypePage.SourceType");

        if (sourcetPageSource != (int)CustomerSetupBySourceTypePage.ComponentSourceType.SOLAPTableSelection )
          return false;
      }
      catch
      {
        return false;
      }
      return true;
    }

    public static bool IsSOLAPStoreItem(BAInterfaces.IBAFolderItem folderItem)
    {
      IPropertySet parameters = folderItem.Parameters;
      try
      {
        // Store items use the same check under the store wizard's own parameter key and enum.
        int sourcePageSource = (int)parameters.GetProperty("StoreSetupComponent.StoreSetupSourceTypePage.SourceType");
        if (sourcePageSource != (int)StoreSetupBySourceTypePage.ComponentSourceType.SOLAPTableSelection)
          return false;
      }
      catch
      {
        return false;
      }
      return true;
    }

    #endregion
  }
}
