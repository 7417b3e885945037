using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace dalraRa.Common
{
    /// <summary>
    /// Data collections: named lists of variables that reports and analyses offer. A custom BDS
    /// layer gets its own collection, the file "Data Collections\&lt;BDS name&gt;.xml" in the
    /// repository, listing its summarizations (&lt;DataCollection Name=".." Source=".."&gt;
    /// &lt;Variable Name=".." Alias=".." Percentage=".."/&gt;...). The data set's collections come
    /// with its data (none when no data set is installed).
    /// </summary>
    public static class DataCollectionHelper
    {
        private static List<Variable> s_variables;

        /// <summary>The names of the data collections, as the update tool listed them last.</summary>
        public static IList<string> DataCollections { get; internal set; } = new List<string>();

        public static string DataCollectionsPath
        {
            get { return Path.Combine(Repository.BARepository.HomePath, "Data Collections"); }
        }

        private static string CollectionFile(string bdsPath)
        {
            return Path.Combine(DataCollectionsPath, Path.GetFileNameWithoutExtension(bdsPath) + ".xml");
        }

        /// <summary>
        /// Writes the collection of a custom BDS layer. Returns whether the collections changed
        /// (false when the BDS can't be read or its collection is up to date).
        /// </summary>
        public static bool CreateDataCollectionsForCustomBDS(string bdsPath)
        {
            if (string.IsNullOrEmpty(bdsPath) || !File.Exists(bdsPath))
                return false;
            string file = CollectionFile(bdsPath);
            if (File.Exists(file) && File.GetLastWriteTimeUtc(file) >= File.GetLastWriteTimeUtc(bdsPath))
                return false;
            BDSLib.IBDSReader reader = new BDSLib.BDSReaderProvider().GetBDSReader(bdsPath);
            if (reader == null)
                return false;
            XElement root = new XElement("DataCollection",
                new XAttribute("Name", Path.GetFileNameWithoutExtension(bdsPath)),
                new XAttribute("Source", bdsPath));
            for (int i = 0; i < reader.Summarizations.Count; i++)
            {
                Variable variable = new Variable(reader.Summarizations.GetSum(i));
                XElement element = new XElement("Variable", new XAttribute("Name", variable.Name ?? string.Empty));
                if (variable.Alias != null)
                    element.Add(new XAttribute("Alias", variable.Alias));
                if (variable.Percentage != null)
                    element.Add(new XAttribute("Percentage", variable.Percentage));
                root.Add(element);
            }
            Directory.CreateDirectory(DataCollectionsPath);
            new XDocument(root).Save(file);
            s_variables = null;
            return true;
        }

        /// <summary>
        /// Writes the description of a statistical data collection over a published layer (its
        /// URL): the collection's name, its variables and its calculated variables.
        /// </summary>
        public static void CreateStatisticalDataCollection(string xmlPath, string name, IEnumerable<FieldMeta> fields,
            IEnumerable<ScriptField> scriptFields, string layerUrl)
        {
            XElement root = new XElement("StatisticalDataCollection",
                new XAttribute("Name", name ?? string.Empty),
                new XAttribute("Url", layerUrl ?? string.Empty));
            foreach (FieldMeta field in fields)
                root.Add(FieldElement("Field", field));
            foreach (ScriptField field in scriptFields)
            {
                XElement element = FieldElement("ScriptField", field);
                element.Add(new XAttribute("ScriptLanguage", field.ScriptLanguage ?? string.Empty),
                    new XElement("Script", field.Script ?? string.Empty));
                root.Add(element);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(xmlPath)));
            new XDocument(root).Save(xmlPath);
        }

        private static XElement FieldElement(string tag, FieldMeta field)
        {
            return new XElement(tag,
                new XAttribute("Name", field.Name ?? string.Empty),
                new XAttribute("Alias", field.Alias ?? string.Empty),
                new XAttribute("BaseType", field.BaseType ?? string.Empty),
                new XAttribute("SummaryType", field.SummaryType ?? string.Empty),
                new XAttribute("MapTo", field.MapTo ?? string.Empty));
        }

        /// <summary>
        /// Deletes the collection of a custom BDS layer; returns whether there was one.
        /// </summary>
        public static bool DeleteCustomDataCollectionsForCustomBDS(string bdsPath)
        {
            if (string.IsNullOrEmpty(bdsPath))
                return false;
            string file = CollectionFile(bdsPath);
            if (!File.Exists(file))
                return false;
            File.Delete(file);
            s_variables = null;
            return true;
        }

        /// <summary>Rereads the collections on the next request.</summary>
        public static void ReinitDataCollections()
        {
            s_variables = null;
        }

        /// <summary>The variables of all collections (each name once).</summary>
        public static IEnumerable<Variable> GetVariables()
        {
            if (s_variables == null)
            {
                List<Variable> variables = new List<Variable>();
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (Directory.Exists(DataCollectionsPath))
                {
                    foreach (string file in Directory.GetFiles(DataCollectionsPath, "*.xml"))
                    {
                        foreach (XElement element in XDocument.Load(file).Root.Elements("Variable"))
                        {
                            string name = (string)element.Attribute("Name");
                            if (string.IsNullOrEmpty(name) || !names.Add(name))
                                continue;
                            variables.Add(new Variable { Name = name, Alias = (string)element.Attribute("Alias"), Percentage = (string)element.Attribute("Percentage") });
                        }
                    }
                }
                s_variables = variables;
            }
            return s_variables;
        }
    }
}
