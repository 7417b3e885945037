using System;
using System.Collections.Generic;
using dalraRa.BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Modeling
{
    /// <summary>
    /// The calibrated Huff models of the active project: the items of its Models Parameters
    /// folder, each keeping its model's variables in the item parameter "HuffModelVariables"
    /// (HuffModelVariables.GetAsText).
    /// </summary>
    public static class HuffModelUtilities
    {
        public const string VariablesParameter = "HuffModelVariables";

        private static IBAFolder ModelsFolder
        {
            get
            {
                IBAProject project = Utilities.GetActiveProject();
                return project == null ? null : project.ModelsParametersFolder;
            }
        }

        /// <summary>Folder of the calibrated models ("" without an active project).</summary>
        public static string GetHuffModelFolder()
        {
            IBAFolder folder = ModelsFolder;
            return folder == null ? "" : folder.Path;
        }

        /// <summary>Names of the calibrated models.</summary>
        public static string[] GetHuffModelItemNames()
        {
            List<string> names = new List<string>();
            IBAFolder folder = ModelsFolder;
            if (folder == null)
                return names.ToArray();
            IArray items = folder.GetItemsNames("");
            for (int i = 0; i < items.Count; i++)
                names.Add((string)items.get_Element(i));
            return names.ToArray();
        }

        /// <summary>The variables of the calibrated model of that name; null when it has none.</summary>
        public static HuffModelVariables GetHuffModelVariables(string modelName)
        {
            IBAFolder folder = ModelsFolder;
            if (folder == null || string.IsNullOrEmpty(modelName) || !folder.ItemExists(modelName, ""))
                return null;
            IBAFolderItem item = folder.GetItem(modelName, "");
            string text = WizardUtilities.GetPropertyOrNull(item.Parameters, VariablesParameter) as string;
            if (string.IsNullOrEmpty(text))
                return null;
            HuffModelVariables variables = new HuffModelVariables();
            variables.SetAsText(text);
            return variables;
        }
    }
}
