/*
 * Holds helpers and record types that describe tables, fields and summarization variables coming
 * from BDSLib and ArcGIS objects. UT checks an output path and builds index scripts. TableRecord
 * derives an internal name and a display name from a dataset, layer or BDS table, and can suffix
 * them against a shared set of taken names. FieldRecord and SumRecord copy properties out of BDS
 * field and summarization objects, and SumRecord can write its values back into an IBDSVariable. A
 * FieldRecord keeps a list of SumRecords and a link to its TableRecord, whose Name forms the
 * "table:field" key from BAHashCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using BDSLib;
using dalraRa.Common;
using dalraRa.Shared;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BDSWizard
{
	partial class UT
	{
		#region Validation methods
		/// <summary>
		/// Returns true only when IOUtilities yields a non-null, non-empty base part and file-name
		/// part, and the base part names an existing directory.
		/// </summary>
		public static bool ValidFileName(string fileName)
		{
			string fileBase = null;
			string fileTemp = null;
			// Any exception from IOUtilities is swallowed, so the locals stay null and the checks
			// below return false instead of throwing.
			try
			{
				fileBase = IOUtilities.GetFileBase(fileName);
				fileTemp = IOUtilities.GetFileName(fileName);
			}
			catch
			{ }
			if (fileBase == null)
			{
				return false;
			}
			if (fileBase == "")
			{
				return false;
			}
			if (fileTemp == null)
			{
				return false;
			}
			if (fileTemp == "")
			{
				return false;
			}
			if (System.IO.Directory.Exists(fileBase) == false)
			{
				return false;
			}
			return true;
		}
		#endregion Validation methods

        public static string GetName(IDataset ds)
        {
            if(ds is IFeatureLayer)
            {
                return (ds as IFeatureLayer).Name;
            }
            return ds.Name;
        }
	    
        /// <summary>
        /// Builds a field-calculation script that indexes a field against a base value, with %nl%
        /// as the statement separator. The VBScript form uses Dim and [field]; any other language
        /// uses !field!. Example: origFieldname "POP", base 50, no percentage field, non-VBScript
        /// gives "a = !POP!%nl%returnValue(100*a/50)" and usedFields "POP".
        /// </summary>
        public static void GetIndexScript(string origFieldname, string percentageFieldName, double indexBaseValue, 
                                   BACommonInterfacesLib.esriBAScriptLanguage sScriptLng, out string script, out string usedFields)
        {
            script = "";
            usedFields = "";
            if (String.IsNullOrEmpty(percentageFieldName))
            {
                if (sScriptLng == BACommonInterfacesLib.esriBAScriptLanguage.esriBAVBScript)
                    script = "Dim a%nl%a = [" + origFieldname + "]%nl%ReturnValue(100*a/" + indexBaseValue + ")";
                else
                    script = "a = !" + origFieldname + "!%nl%returnValue(100*a/" + indexBaseValue + ")";
                usedFields = origFieldname;
            }
            else
            {
                // With a percentage field the value becomes 100*a/(b*base), so b scales the base
                // before dividing.
                if (sScriptLng == BACommonInterfacesLib.esriBAScriptLanguage.esriBAVBScript)
                    script = "Dim a%nl%a = [" + origFieldname + "]%nl%" + "b = [" + percentageFieldName + "]%nl%ReturnValue(100*a/(b*" + indexBaseValue + "))";
                else
                    script = "a = !" + origFieldname + "!%nl%" + "b = !" + percentageFieldName + "!%nl%returnValue(100*a/(b*" + indexBaseValue + "))";
                // Comma-separated, original field first, then the percentage field.
                usedFields = origFieldname + "," + percentageFieldName;
            }
        }
    }
    /// <summary>
    /// Holds a table plus the names of its columns that carry each metadata attribute. It has no
    /// logic of its own.
    /// </summary>
    public class MetadataTableParameters
    {
        public MetadataTableParameters()
        {
        }

        public ITable Table { get; set; }
        public string VariableField { get; set; }
        public string DescriptionField { get; set; }
        public string CategoryField { get; set; }
        public string SummaryTypeField { get; set; }
        public string BaseTypeField { get; set; }
        public string DecimalsField { get; set; }
        public string PercentBaseField { get; set; }
        public string FormatField { get; set; }
        public string FormulaField { get; set; }
        public string AlternativeDescriptionField { get; set; }

        public string LongDescriptionField { get; set; }

        public string IndexIndicatorField { get; set; }
        public string IndexBaseField { get; set; }
        public string WeightField { get; set; }
    }

    [ComVisible(false)]
    public class TableRecord
    {
        public string Name = "";
        public string DisplayName = "";
        /// <summary>
        /// Both names come from the data source's Dataset, so internal and display names match.
        /// </summary>
        public TableRecord(IBDSTable tbl)
        {
            IBDSDataSourceInfo dsi = tbl.DataSourceInfo;
            Name = dsi.Dataset;
            DisplayName = dsi.Dataset;
        }

        /// <summary>
        /// Takes the names from TableRecord(IDataset), then appends _0, _1, … until Name is free in
        /// occupiedTableNames, and registers the final Name so later records built with the same
        /// set avoid it. Example: with "Blocks" and "Blocks_0" taken, Name becomes "Blocks_1". Only
        /// Name is checked, but DisplayName gets the same suffix. The set must be non-null and is
        /// changed by this call.
        /// </summary>
        public TableRecord(IDataset ds, HashSet<string> occupiedTableNames)
            : this(ds)
        {
            // Hash-Checking
            
            string name = Name;
            string displayName = DisplayName;
            int i = 0;
            while (occupiedTableNames.Contains(name))
            {
                // Each suffix is appended to the unsuffixed name, not to the previous attempt.
                name = Name + "_" + i.ToString();
                displayName = DisplayName + "_" + i.ToString();
                i++;
            }
            if (Name != name)
            {
                Name = name;
                DisplayName = displayName;
            }
            // end hash-checking
            occupiedTableNames.Add(Name);
        }

        /// <summary>
        /// A feature layer takes Name from its feature class and DisplayName from the layer; a
        /// standalone table takes Name from its table and DisplayName from itself. Any other
        /// dataset uses ds.Name for both. A BAException is thrown when a layer's feature class or a
        /// table's table is not an IDataset.
        /// </summary>
        public TableRecord(IDataset ds)
        {
            IFeatureLayer flayer = ds as IFeatureLayer;
            if (flayer != null)
            {
                IDataset fds = flayer.FeatureClass as IDataset;
                if (fds != null)
                {
                    Name = fds.Name;
                    DisplayName = flayer.Name;
                }
                else
                    throw new BAException("Invalid Dataset");
            }
            else
            {
                IStandaloneTable stable = ds as IStandaloneTable;
                if (stable != null)
                {
                    IDataset tabds = stable.Table as IDataset;
                    if (tabds != null)
                    {
                        Name = tabds.Name;
                        DisplayName = stable.Name;
                    }
                    else
                        throw new BAException("Invalid Dataset");
                }
                else
                {
                    Name = ds.Name;
                    DisplayName = ds.Name;
                }
            }
        }

        /// <summary>
        /// Leaves both names as empty strings.
        /// </summary>
        public TableRecord() { }

        override public string ToString()
        {
            return DisplayName;
        }
    }
    

    [ComVisible(false)]
    public class FieldRecord : IFilterInfo
    {
        public BACommonInterfacesLib.esriBAScriptLanguage ScriptLanguage;
        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string alias = "";
        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }
        public string Category { get; set; }
        public string Script = "";
        public string UsedFields = "";
        public string LongDescription { get; set; }
        public bool Summarized = false;
        public List<SumRecord> Sums = new List<SumRecord>();
        public TableRecord Table = null;
        public string AlternativeDescription = "";
        public esriBAFRType FRType = esriBAFRType.esriBAFRStandard;

        /// <summary>
        /// IBDSField3 and IBDSField5 are optional. Without them UsedFields stays "",
        /// LongDescription and Keywords stay null, and ScriptLanguage keeps its default.
        /// </summary>
        public FieldRecord(IBDSField fld, TableRecord tblRec)
        {
            Name = fld.Name;
            Alias = fld.Alias;
            Category = fld.Category;
            Script = fld.Script;
            Table = tblRec;
            IBDSField3 fld3 = fld as IBDSField3;
            if (fld3 != null)
            {
                UsedFields = fld3.UsedFields;
                LongDescription = fld3.LongDescription;
            }
            IBDSField5 fld5 = fld as IBDSField5;
            if (fld5 != null)
            {
                var tags = fld5.SearchTags;
                // Split on ',' only, with no trimming, so "a, b" gives "a" and " b".
                if (tags != null)
                    Keywords = tags.Split(',');
                ScriptLanguage = fld5.ScriptLanguage;
            }

            FRType = esriBAFRType.esriBAFRStandard;
            AlternativeDescription = string.Empty;
        }

        /// <summary>
        /// Copies the scalar values but starts an empty Sums list. Table and the Keywords array are
        /// shared with the source object.
        /// </summary>
        public FieldRecord(FieldRecord origFR)
        {
            Name = origFR.Name;
            Alias = origFR.Alias;
            Category = origFR.Category;
            Script = origFR.Script;
            ScriptLanguage = origFR.ScriptLanguage;
            Table = origFR.Table;
            UsedFields = origFR.UsedFields;
            Sums = new List<SumRecord>();
            Summarized = origFR.Summarized;
            FRType = origFR.FRType;
            Keywords = origFR.Keywords;
            AlternativeDescription = origFR.AlternativeDescription;
            LongDescription = origFR.LongDescription;
        }

        public FieldRecord() { }

        public string[] Keywords { get; set; }
        
        /// <summary>
        /// Prefixes the table's display name when there is one, e.g. "Blocks:Population".
        /// </summary>
        override public string ToString()
        {
            if (Table != null)
            {
                return Table.DisplayName + ":" + Alias;
            }
            else
                return Alias;
        }

        /// <summary>
        /// Uses the table's internal Name, not its display name, so the key stays stable whatever
        /// the display name is. Without a table it is just the field name.
        /// </summary>
        public string BAHashCode()
        {
            if (Table != null)
            {
                return GetBAHashCode(Table.Name, Name);
            }
            else
                return Name;
        }

        public static string GetBAHashCode(string tableName, string fieldName)
        {
            return tableName + ":" + fieldName;
        }
    }

    public class SumRecord : IFilterInfo
    {
        public BACommonInterfacesLib.esriBAScriptLanguage ScriptLanguage;
        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string alias = "";
        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }
        public string Category { get; set; }
        public string BaseType = "";
        public string SummaryType = "";
        public string WeightField = "";
        /// <summary>
        /// Excluded from XML serialization; FieldRecord.Sums points back to SumRecords, so
        /// serializing this link would form a cycle.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public FieldRecord Field = null;
        public string Script = "";
        public string PercentageField = "";
        public string DefaultPercentageField = "";
        public string IndexBaseValueName = "";
        public string UsedFields = "";
        public double IndexBaseValue = 0;
        public bool RateBasedVariable = false;
        public bool LandAreaFlag = false;
        /// <summary>
        /// Holds one of "COUNT", "CURRENCY", "PCT" or "OTHER", mapped from and back to the
        /// value-type settings.
        /// </summary>
        public string Format = "COUNT";

        public bool Indexable = false;
        public int Decimals = 0;
        public string AlternativeDescription = "";
        public string LongDescription = "";

        /// <summary>
        /// Null strings from the summarization are normalized to "" so later string use needs no
        /// null checks. The object must also implement IBDSSummarization4,
        /// IBDSSummarizationDefaults2, IBDSSummarization6 and IBDSSummarization7; the direct casts
        /// and the later uses of sum4 and sum7 throw when it does not.
        /// </summary>
        public SumRecord(IBDSSummarization sum)
        {
            Name = sum.Name;
            Alias = sum.Alias;
            BaseType = sum.BaseType;
            if (BaseType == null)
                BaseType = "";
            SummaryType = sum.SummaryType;
            if (SummaryType == null)
                SummaryType = "";
            WeightField = sum.WeightField;
            if (WeightField == null)
                WeightField = "";
            Category = sum.Category;
            if (Category == null)
                Category = "";
            Script = sum.SummarizationScript;
            if (Script == null)
                Script = "";
            if (sum.IndexBaseValueName != null)
                IndexBaseValueName = sum.IndexBaseValueName;
            IBDSSummarization4 sum4 = sum as IBDSSummarization4;
            if (sum4 != null)
            {
                if (sum4.PercentageField != null)
                    PercentageField = sum4.PercentageField;
            }
            if (sum.UsedFields != null)
                UsedFields = sum.UsedFields;
                IndexBaseValue = ((IBDSSummarization4)sum).IndexBaseValue;
                IBDSSummarizationDefaults2 sumdlts = (IBDSSummarizationDefaults2)sum;
                Indexable = sumdlts.IsIndexable;
                DefaultPercentageField = sumdlts.DefaultPercentageSummName;
                Decimals = sumdlts.DefaultDecimalPlaces;
                // A value type not listed here leaves Format at its initial "COUNT".
                switch(sumdlts.DefaultValueType)
                {
                    case esriCalculationValueType.esriCalculationValueTypeCount: Format = "COUNT"; break;
                    case esriCalculationValueType.esriCalculationValueTypeCurrency: Format = "CURRENCY"; break;
                    case esriCalculationValueType.esriCalculationValueTypePercentage: Format = "PCT"; break;
                    case esriCalculationValueType.esriCalculationValueTypeOther: Format = "OTHER"; break;
                }
            LandAreaFlag = sum4.LandAreaFlag;
            this.LongDescription = ((IBDSSummarization6)sum).LongDescription;
            RateBasedVariable = ((IBDSSummarization4)sum).RateBasedVariable;
            var sum7 = sum as IBDSSummarization7;
            var tags = sum7.SearchTags;
            if (tags != null)
                Keywords = tags.Split(',');
            ScriptLanguage = sum7.ScriptLanguage;
        }

        public SumRecord() { }

        /// <summary>
        /// Falls back to Name when Alias is null or empty.
        /// </summary>
        public string GetStringForFiltering()
        {
            if (String.IsNullOrEmpty(Alias))
                return Name;
            else
                return Alias;
        }

        public string[] Keywords { get; set; }

        override public string ToString() => Alias;

        /// <summary>
        /// Writes every property into the given variable, converting the script language through
        /// Utilities. FieldName is set only when a Field is linked; otherwise the variable keeps
        /// its previous value.
        /// </summary>
        public void QuerySummarization(ref IBDSVariable sum)
        {
            sum.Name = Name;
            sum.Alias = Alias;
            sum.BaseType = BaseType;
            sum.SummaryType = SummaryType;
            sum.WeightField = WeightField;
            sum.Category = Category;
            sum.SummarizationScript = Script;
            sum.ScriptLanguage = Utilities.BABOScriptLan2ReportingScriptLan(ScriptLanguage);
            if (Field != null)
            {
                sum.FieldName = Field.Name;
            }
            sum.PercentageField = PercentageField;
            sum.IndexBaseValueName = IndexBaseValueName;
            sum.UsedFields = UsedFields;
            sum.IndexBaseValue = IndexBaseValue;
            sum.RateBasedVariable = RateBasedVariable;
            sum.LandAreaFlag = LandAreaFlag;
            sum.IsIndexable = Indexable;
            sum.DefaultDecimalPlaces = Decimals;
            // Set before the switch so a Format outside the four known strings still writes
            // "COUNT".
            sum.DefaultValueType = "COUNT";
            switch (Format)
            {
                case "COUNT": sum.DefaultValueType = "COUNT"; break;
                case "CURRENCY": sum.DefaultValueType = "CURRENCY"; break;
                case "OTHER": sum.DefaultValueType = "OTHER"; break;
                case "PCT": sum.DefaultValueType = "PCT"; break;
            }
            sum.LongDescription = this.LongDescription;

            // Keywords are joined with ", ", so ["a","b"] becomes "a, b". When there are no
            // keywords, SearchTags on the variable is left unchanged.
            if (sum != null && this.Keywords != null && this.Keywords.Length > 0)
            {
                StringBuilder str = new StringBuilder();
                str.Append(this.Keywords[0]);
                foreach (var kw in this.Keywords.Skip(1))
                {
                    str.Append(", ");
                    str.Append(kw);
                }
                sum.SearchTags = str.ToString();
            }
        }

        /// <summary>
        /// Splits UsedFields through Utilities.SplitUsedFields and appends DefaultPercentageField
        /// when it is set, without removing duplicates.
        /// </summary>
        public IEnumerable<string> GetUsedFields()
        {
            var usedFields = Utilities.SplitUsedFields(UsedFields);
            if (String.IsNullOrEmpty(DefaultPercentageField))
                return usedFields;
            else
            {
                List<string> fieldsList = new List<string>(usedFields);
                fieldsList.Add(DefaultPercentageField);
                return fieldsList;
            }
        }
    }
}
