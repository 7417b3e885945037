namespace dalraRa.BDSWizard.BDSHierarchy
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using ESRI.ArcGIS.Geodatabase;

  /// <summary>
  /// The choices that the property grid offers for the level's list properties (FieldConverter).
  /// </summary>
  public partial class GeographyLevelInfo
  {
    /// <summary>
    /// FipsField: the fields of the level's BDS layer; OIDFieldInBlocks: the fields of the blocks
    /// layer (OID and geometry fields skipped); DisplayedBDSFileName: the BDS files not yet taken by
    /// another level.
    /// </summary>
    public IEnumerable<string> GetPropertyvalues(string propertyName)
    {
      switch (propertyName)
      {
        case "FipsField":
          return FieldNames(__bdsFile as ITableFields);
        case "OIDFieldInBlocks":
          return FieldNames(__blocksLayer as ITableFields);
        case "DisplayedBDSFileName":
          var names = new List<string>();
          if (_freeBdsFiles != null)
            foreach (var path in _freeBdsFiles())
              names.Add(Path.GetFileName(path));
          return names;
        default:
          throw new Exception("Wrong property name");
      }
    }

    static IEnumerable<string> FieldNames(ITableFields tableFields)
    {
      var names = new List<string>();
      if (tableFields != null)
        for (int i = 0; i < tableFields.FieldCount; i++)
        {
          var f = tableFields.get_Field(i);
          if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry)
            continue;
          names.Add(f.Name);
        }
      return names;
    }
  }
}
