/*
 * Holds one row of the variables advanced-properties grid, built either from a summarization
 * object or from raw values, with defaults filled in for missing or invalid entries.
 */
using System.Linq;

namespace dalraRa.BDSWizard
{
    public class AdvancedPropertiesGridRow
    {
        public bool Include { get; set; }
        public string VariableName { get; set; }
        public string Alias { get; set; }
        public string SummaryType { get; set; }
        public string BaseType { get; set; }
        public string WeightVariable { get;set; }
        public string SummarizationScript { get; set; }
        public BACommonInterfacesLib.esriBAScriptLanguage ScriptLanguage { get; set; }

        public AdvancedPropertiesGridRow(BDSLib.IBDSSummarization7 summ, bool include = true)
            : this(summ.Name, summ.Alias, summ.SummaryType, summ.BaseType, summ.WeightField,include)
        {
            // Script text and language are copied only for CALC summaries; for other types they
            // stay at their defaults.
            if (summ.SummaryType == "CALC")
            {
                SummarizationScript = summ.SummarizationScript;
                ScriptLanguage = summ.ScriptLanguage;
            }
        }

        public AdvancedPropertiesGridRow(string name, string alias, string summaryType, string baseType, string weightVariable, bool include = true)
        {
            Include = include;
            VariableName = name;
            Alias = alias;
            // Defaults, e.g. ("POP2020", "Population", "", "XYZ", null) gives "SUM", "POP" when
            // "XYZ" is not a listed base type, and the upper-cased none string as weight.
            SummaryType = string.IsNullOrEmpty(summaryType) ? "SUM" : summaryType;
            BaseType = IsValidBaseType(baseType) ? baseType : "POP";
            WeightVariable = string.IsNullOrEmpty(weightVariable) ? Common.Utilities.BARE_NONE_STRING_UPPERCASED : weightVariable;
        }

        private bool IsValidBaseType(string baseType)
        {
            // Base types are checked against the list exposed by VariablesAdvancedPropertiesPage,
            // so an unlisted value falls back to "POP".
            return !string.IsNullOrEmpty(baseType) && VariablesAdvancedPropertiesPage.BaseTypes.Contains(baseType);
        }
    }
}
