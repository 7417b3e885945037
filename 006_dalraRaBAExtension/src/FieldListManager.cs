/*
 * Keeps one shared, in-memory set of field lists built from three sources: the demographic report
 * templates, a custom-lists XML file in the repository folder, and a preset-variable XML file
 * found through the current dataset's properties. Update clears the set and refills it from those
 * sources in that order, then raises onUpdate. The methods that change custom lists (add, rename,
 * remove, remove all, import) edit the custom XML file on disk and then call Update, so the set
 * and its subscribers follow the file. GetList and Consist search the set one entry at a time, and
 * Export copies the custom file elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using dalraRa.BAInterfaces;
using dalraRa.Common;
using dalraRa.Controls;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// A single instance is built by the static constructor, and the private constructor leaves
	/// m_setFieldLists empty until Update is first called.
	/// </summary>
	[Guid("EF819FBE-2862-4c64-A1AE-5241E7625521")]
	[ComVisible(true)]
	public class FieldListManager : IFieldListManager
	{
		/// <summary>
		/// Resolved against the global RepositoryFolder property, through the one-argument
		/// GetFieldListsFullFileName.
		/// </summary>
		public const string cFileXMLName_CustomFildsLists = "CustomFieldsLists.xml";
		/// <summary>
		/// Default preset file name, used when the dataset property
		/// PresetVariableFieldsListsFileName is null or empty.
		/// </summary>
		public const string cFileXMLName_PresetVariableLists = "PresetVariableFieldsLists.xml";
		/// <summary>
		/// XML layout: this root holds VISIBILITYLIST elements, each with a name attribute and a
		/// FIELDS child that holds FIELD elements, each with its own name attribute.
		/// </summary>
		private const string cXMLRoot = "VISIBILITYFIELDSLISTS";
		private const string cXMLVisiblityListTag = "VISIBILITYLIST";
		private const string cXMLFieldsTag = "FIELDS";
		private const string cXMLFieldTag = "FIELD";

		private static readonly FieldListManager instance;
		/// <summary>
		/// Holds IFieldList objects of every category mixed together, and Update rebuilds it from
		/// scratch.
		/// </summary>
		private IArray m_setFieldLists = new ESRI.ArcGIS.esriSystem.ArrayClass();
		/// <summary>
		/// Cached preset file name and folder; FillFromPreset clears them and reads them again on
		/// each Update.
		/// </summary>
		private string m_strPresetVariableListsFileName;
		private string m_strPresetVariableListsFileFolder;
	
		public delegate void myHandler();
		/// <summary>
		/// Backing delegate for onUpdate, invoked at the end of Update when at least one handler is
		/// attached.
		/// </summary>
		private myHandler cd;

		static FieldListManager() 
		{
			instance = new FieldListManager();
		}

		private FieldListManager()
		{

		}

		public static FieldListManager Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Returns the first list whose category number matches and whose name matches ignoring
		/// case, or null when none does; Consist compares names case-sensitively instead.
		/// </summary>
		public IFieldList GetList(FieldList.FieldListCategory category, string name)
		{
			IFieldList listFields;

			for (int i = 0; i < m_setFieldLists.Count; i++)
			{
				listFields = (IFieldList) m_setFieldLists.get_Element(i);
				if ((listFields.CategoryNumber == (int) category) && string.Equals(listFields.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return listFields;
				}
			}
			return null;
		}


		/// <summary>
		/// Hands out the internal array itself, so anything a caller adds or removes changes the
		/// manager's set until the next Update.
		/// </summary>
		public IArray GetListsFields
		{
			get { return m_setFieldLists; }
		}


		/// <summary>
		/// Both accessors add or remove the handler without a lock: they read cd, build the
		/// combined delegate, and store it only if cd is still the value read; if another thread
		/// changed it meanwhile, the loop retries with the newer value.
		/// </summary>
		public event myHandler onUpdate
		{ 
			add
			{
				myHandler h1, h2 = cd;
				do
				{
					h1 = h2;
					myHandler h3 = (myHandler)Delegate.Combine(h1, value);
					h2 = System.Threading.Interlocked.CompareExchange(ref cd, h3, h1);
				} while (h2 != h1);
			}

			remove
			{
				myHandler h1, h2 = cd;
				do
				{
					h1 = h2;
					myHandler h3 = (myHandler)Delegate.Remove(h1, value);
					h2 = System.Threading.Interlocked.CompareExchange(ref cd, h3, h1);
				} while (h2 != h1);
			}

		}
		/// <summary>
		/// In ArcCatalog this uses the selected catalog layer if IsLayerBDS accepts it; in ArcMap
		/// it walks the focus map's layers filtered by the given UID and takes the first accepted
		/// one. Any other application name, or no match, returns null.
		/// </summary>
		private IDataset GetBDSFromMap()
		{
			IFeatureLayer pFlayer = null;
			ESRI.ArcGIS.Framework.IApplication app = Common.UtilitiesDesktop.GetApplication();
			
			if (app.Name == "ArcCatalog")
			{
				ESRI.ArcGIS.CatalogUI.IGxApplication pGxApp = (app as IGxApplication);
				ESRI.ArcGIS.Catalog.IGxObject pObj = pGxApp.SelectedObject;
				ESRI.ArcGIS.Catalog.IGxLayer pGxLayer = pObj as ESRI.ArcGIS.Catalog.IGxLayer;
				if (pGxLayer != null)
					if (Common.Utilities.IsLayerBDS(pGxLayer.Layer))
						pFlayer = pGxLayer.Layer as ESRI.ArcGIS.Carto.IFeatureLayer;
			}
			else if (app.Name == "ArcMap")
			{
				ESRI.ArcGIS.ArcMapUI.IMxDocument pMxDoc = app.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
				ESRI.ArcGIS.Carto.IMap pMap = pMxDoc.FocusMap;

				ESRI.ArcGIS.esriSystem.UID pID = new ESRI.ArcGIS.esriSystem.UIDClass();
				pID.Value = "{6CA416B1-E160-11D2-9F4E-00C04F6BC78E}";
				if (pMap.LayerCount > 0)
				{
					IEnumLayer pEnumL = pMap.get_Layers(pID, true);
					ILayer pLyr;
					while ((pLyr = pEnumL.Next()) != null)
					{
						if (Common.Utilities.IsLayerBDS(pLyr))
						{
							Common.DBUtilities.GetFeatureClassPath((pLyr as IFeatureLayer).FeatureClass);
							pFlayer = pLyr as ESRI.ArcGIS.Carto.IFeatureLayer;
							break;
						}
					}
				}
			}
			return pFlayer as IDataset;
		}

		/// <summary>
		/// Adds one ReportTemplateFieldList per template name and adds nothing when no dataset is
		/// available.
		/// </summary>
		private void FillFromReportTemplates()
		{
			if (!DatasetUtilities.IsDatasetAvailable) return;

			string[] arrReportTemplates = Repository.BA9RepositoryUtilities.GetDemographicReportTemplates();
			foreach (string strReportTemplateName in arrReportTemplates)
			{
				ReportTemplateFieldList reportBAFieldlist = new ReportTemplateFieldList(strReportTemplateName);
				m_setFieldLists.Add(reportBAFieldlist);
			}
		}

		private string GetFieldListsFullFileName(string fname)
		{
			return GetFieldListsFullFileName(fname, FieldList.FieldListCategory.Custom);
		}

		/// <summary>
		/// Preset lists resolve against the dataset-specific folder, which each Update looks up
		/// again and caches. All other categories use the global RepositoryFolder property. If the lookup
		/// throws, the bare file name is returned, so it resolves relative to the working
		/// directory.
		/// </summary>
		private string GetFieldListsFullFileName(string fname, FieldList.FieldListCategory FLCategory)
		{
			string strFullPath = string.Empty;

			try
			{
				if (FLCategory == FieldList.FieldListCategory.PresetVariable)
				{
					if (m_strPresetVariableListsFileFolder == null || m_strPresetVariableListsFileFolder == "")
					{
						GetPresetVariablesFileNameAndFilePath(out m_strPresetVariableListsFileName, out  m_strPresetVariableListsFileFolder);
					}
					strFullPath = m_strPresetVariableListsFileFolder;
				}
				else
				{
					IBA9PropertySet pSet = BAPropertiesUtilities.GetBAGlobalProperties();
					strFullPath = (string)pSet.GetProperty("RepositoryFolder");
				}
			}
			catch
			{

			}
			return Path.Combine(strFullPath, fname);

		}

		/// <summary>
		/// The file name falls back to cFileXMLName_PresetVariableLists and the folder falls back
		/// to GetDatasetFolder when the matching dataset property is null or empty.
		/// </summary>
		private void GetPresetVariablesFileNameAndFilePath(out string strFileName, out string strFilePath)
		{
			IBA9PropertySet pSet = BAPropertiesUtilities.GetCurrentDatasetProperties();
			strFileName = pSet.GetProperty("PresetVariableFieldsListsFileName") as string;
			if (strFileName == null || strFileName == "")
			{
				strFileName = cFileXMLName_PresetVariableLists;
			}

			strFilePath = pSet.GetProperty("PresetVariableFieldsListsFilePath") as string;
			if (strFilePath == null || strFilePath == "")
			{
				strFilePath = GetDatasetFolder();
			}
		}

		/// <summary>
		/// If the file is missing, lists of this category are dropped from the set and nothing is
		/// read. Otherwise each child of the root becomes one FieldList of FLCategory, and its
		/// fields are taken from the first child's children.
		/// </summary>
		private void FillFromCustom(string fname, FieldList.FieldListCategory FLCategory)
		{
			string strFullPath = GetFieldListsFullFileName(fname, FLCategory);

			if (!File.Exists(strFullPath))
			{
				// Walks backwards so that removing index i does not shift the entries that have
				// not been checked yet.
				for (int i = m_setFieldLists.Count - 1; i >= 0; i--)
				{
					IFieldList listFields = m_setFieldLists.get_Element(i) as IFieldList;

					if (listFields.CategoryNumber == (int)FLCategory )
					{
						m_setFieldLists.Remove(i);
					}
				}
				return;
			}

			try
			{
				XmlNode node = XMLUtilities.OpenXMLFile(strFullPath);

				XmlNode classRoot = node.SelectSingleNode(cXMLRoot);

				XmlNodeList visiblityLists = classRoot.ChildNodes; //childs with tag cXMLVisiblityListTag

				for (int i = 0; i < visiblityLists.Count; i++)
				{
					// Names are read from the first attribute by position, whereas rename, remove
					// and save look up the attribute called "name".
					string listName = visiblityLists[i].Attributes[0].InnerText;
					IArray visFields = new ESRI.ArcGIS.esriSystem.ArrayClass();
					List<string> visFieldsT = new List<string>();

					XmlNodeList childVisLists = visiblityLists[i].ChildNodes; //childs with tags cXMLFieldsTag

					XmlNodeList visFieldsL = childVisLists[0].ChildNodes;//childs with tags cXMLFieldTag

					for (int j = 0; j < visFieldsL.Count; j++)
					{
						String visFname = visFieldsL[j].Attributes[0].InnerText;
						// Drops repeated field names but keeps the order of first appearance; for
						// example, FIELD entries A, B, A give the list A, B.
						if (!visFieldsT.Contains(visFname))
						{
							visFieldsT.Add(visFname);
							visFields.Add(visFname);
						}
					}
					FieldList bafl = new FieldList(listName, FLCategory);
					bafl.ListVisibleFields = visFields;
					m_setFieldLists.Add(bafl);
				}
			}
			catch
			{ }
		}

		private void FillFromPreset()
		{
			// Both cached values are cleared first, so the check below always passes and the name
			// and folder are read again from the current dataset on every Update.
			m_strPresetVariableListsFileName = null;
			m_strPresetVariableListsFileFolder = null;
			if (m_strPresetVariableListsFileName == null || m_strPresetVariableListsFileName == "")
			{
				GetPresetVariablesFileNameAndFilePath(out m_strPresetVariableListsFileName, out m_strPresetVariableListsFileFolder);
			}

			FillFromCustom(m_strPresetVariableListsFileName, FieldList.FieldListCategory.PresetVariable);
		}

		/// <summary>
		/// The set is cleared first so that repeated calls do not pile up duplicates, and
		/// subscribers are notified only after all three sources have been loaded.
		/// </summary>
		public void Update()
		{
			m_setFieldLists.RemoveAll();

			FillFromReportTemplates();
			FillFromCustom(cFileXMLName_CustomFildsLists, FieldList.FieldListCategory.Custom);
			FillFromPreset();
			
			if (cd != null)
				cd();
		}

		/// <summary>
		/// Requires an exact, case-sensitive name match within the given category.
		/// </summary>
		public bool Consist(string name, FieldList.FieldListCategory category)
		{
			bool result = false;
			for (int i = 0; i < m_setFieldLists.Count; i++)
			{
				IFieldList el = m_setFieldLists.get_Element(i) as IFieldList;
				if (el.Name == name && el.CategoryNumber == (int) category)
				{
					result = true;
					break;
				}
			}

			return result;
		}
		
		/// <summary>
		/// Saves the list into the custom XML file, replacing an entry of the same name, and then
		/// Update rebuilds the set from the files. Returns false on any exception, and the list
		/// added above stays in the set until the next Update.
		/// </summary>
		public bool AddCustomFieldList(string name, IArray fields)
		{
			try
			{
				FieldList bafl = new FieldList(name, FieldList.FieldListCategory.Custom);
				bafl.ListVisibleFields = fields;
				m_setFieldLists.Add(bafl);
				SaveFieldListToXML(bafl, GetFieldListsFullFileName(cFileXMLName_CustomFildsLists));
				Update();
				return true;
			}
			catch
			{ }
			return false;
		}

		/// <summary>
		/// Acts only when oldName exists as a custom list. If the custom file is missing, it still
		/// returns true from Consist and changes nothing.
		/// </summary>
		public bool RenameFieldList(string oldName, string newName)
		{
			bool status = Consist(oldName,FieldList.FieldListCategory.Custom);
			if (status)
			{
				XmlDocument xmlDoc = new XmlDocument();
				string strFullPath = GetFieldListsFullFileName(cFileXMLName_CustomFildsLists);

				if (File.Exists(strFullPath))
				{
					// The file is loaded before the try, so a read or parse error reaches the
					// caller instead of setting status to false.
					StreamReader rd = new StreamReader(strFullPath);
					xmlDoc.Load(rd);
					rd.Close();
					try
					{
						XmlNode classRoot = xmlDoc.DocumentElement;
						XmlNodeList visiblityLists = classRoot.ChildNodes; //childs with tag cXMLVisiblityListTag
						for (int i = 0; i < visiblityLists.Count; i++)
						{
							// First removes an existing list already called newName, so the file
							// ends with one list of that name; the inequality test keeps a rename
							// to the same name from deleting the list itself.
							if (newName != oldName && visiblityLists[i].Attributes["name"].Value == newName)
							{
								classRoot.RemoveChild(visiblityLists[i]);
								break;
							}
						}

						classRoot = xmlDoc.DocumentElement;
						visiblityLists = classRoot.ChildNodes;
						for (int i = 0; i < visiblityLists.Count; i++)
						{
							if (visiblityLists[i].Attributes["name"].Value == oldName)
							{
								visiblityLists[i].Attributes["name"].Value = newName;
								break;
							}
						}

						xmlDoc.Save(strFullPath);
						status = true;
						Update();
					}
					catch
					{
						status = false;
					}
				}
			}
			return status;
		}

		/// <summary>
		/// Removes the first list element whose name attribute matches, saves the file and
		/// rebuilds; like rename, it returns true when the custom file is missing.
		/// </summary>
		public bool RemoveCustomFieldList(string name)
		{
			bool status = Consist(name,FieldList.FieldListCategory.Custom);
			if (status)
			{
				XmlDocument xmlDoc = new XmlDocument();
				string strFullPath = GetFieldListsFullFileName(cFileXMLName_CustomFildsLists);

				if (File.Exists(strFullPath))
				{
					StreamReader rd = new StreamReader(strFullPath);
					xmlDoc.Load(rd);
					rd.Close();
					try
					{
						XmlNode classRoot = xmlDoc.DocumentElement;
						XmlNodeList visiblityLists = classRoot.ChildNodes; //childs with tag cXMLVisiblityListTag
						for (int i = 0; i < visiblityLists.Count; i++)
						{
							if (visiblityLists[i].Attributes["name"].Value == name)
							{
								classRoot.RemoveChild(visiblityLists[i]);
								break;
							}
						}
						xmlDoc.Save(strFullPath);
						Update();
					}
					catch
					{
						status = false;
					}
				}
			}
			return status;
		}

		/// <summary>
		/// The result of the removal is ignored, so the add runs even when no list of that name
		/// existed; each step calls Update, which rebuilds the set twice.
		/// </summary>
		public void UpdateCustomFieldList(string name, IArray fields)
		{
			RemoveCustomFieldList(name);
			AddCustomFieldList(name, fields);
		}

		/// <summary>
		/// Clears attributes such as read-only so the delete can go ahead. The following Update
		/// finds no file and drops every custom list. Returns false when there is no file or the
		/// delete fails.
		/// </summary>
		public bool RemoveAll()
		{
			bool status = false;
			string strFullPath = GetFieldListsFullFileName(cFileXMLName_CustomFildsLists);

			if (File.Exists(strFullPath))
			{
				try
				{
					File.SetAttributes(strFullPath, FileAttributes.Normal);
					File.Delete(strFullPath);
					status = true;
					Update();
				}
				catch
				{

				}
			}
			return status;
		}

		/// <summary>
		/// Loads the file, or starts a new document when it is missing, then removes the first list
		/// with the same name before writing the new one, so saving a list again replaces it.
		/// </summary>
		public void SaveFieldListToXML(IFieldList FL, string xmlPath)
		{
			XmlDocument xmlDoc = new XmlDocument();
			if (!File.Exists(xmlPath))
			{
				XMLUtilities.WriteXMLProperty(xmlDoc,"/", cXMLRoot, "");
			}
			else
			{
				StreamReader rd = new StreamReader(xmlPath);
				xmlDoc.Load(rd);
				rd.Close();
			}

			try
			{
				//removing existent
				XmlNode classRoot = xmlDoc.DocumentElement;
				XmlNodeList visiblityLists = classRoot.ChildNodes; //childs with tag cXMLVisiblityListTag
				for (int i = 0; i < visiblityLists.Count; i++)
				{
					if (visiblityLists[i].Attributes["name"].Value == FL.Name)
					{
						classRoot.RemoveChild(visiblityLists[i]);
						break;
					}
				}
			}
			catch { }

			XmlElement xelRoot = xmlDoc.DocumentElement;
			XmlElement xelVL = xmlDoc.CreateElement(cXMLVisiblityListTag);

			XmlAttribute xatr = xmlDoc.CreateAttribute("name");
			xatr.Value = FL.Name;
			xelVL.SetAttributeNode(xatr); //add attribute name

			XmlElement xelVFs = xmlDoc.CreateElement(cXMLFieldsTag);

			for (int i = 0; i < FL.ListVisibleFields.Count; i++)
			{
				XmlElement xelF = xmlDoc.CreateElement(cXMLFieldTag);

				XmlAttribute attr = xmlDoc.CreateAttribute("name");
				attr.Value = FL.ListVisibleFields.get_Element(i).ToString();
				xelF.SetAttributeNode(attr);

				xelVFs.AppendChild(xelF);
			}
			// xelVL holds only its name attribute here, and attributes are not child nodes, so
			// FIELDS is appended.
			if (xelVL.HasChildNodes)
			{
				xelVL.InsertBefore(xelVFs, xelVL.FirstChild.NextSibling);
			}
			else
			{
				xelVL.AppendChild(xelVFs);
			}

			// Places the new list second among the root's children; for example, children X, Y
			// become X, new, Y, and an empty root just receives it.
			if (xelRoot.HasChildNodes)
			{
				xelRoot.InsertBefore(xelVL, xelRoot.FirstChild.NextSibling);
			}
			else
			{
				xelRoot.AppendChild(xelVL);
			}
			xmlDoc.Save(xmlPath);
		}

		/// <summary>
		/// Copies the custom file by loading it and saving it to pathTo. Returns true even when
		/// there is no file to copy, and false on any exception.
		/// </summary>
		public bool Export(string pathTo)
		{
			try
			{
				string strFullPath = GetFieldListsFullFileName(cFileXMLName_CustomFildsLists);

				if (File.Exists(strFullPath))
				{
					XmlDocument xmlDoc = new XmlDocument();
					StreamReader rd = new StreamReader(strFullPath);
					xmlDoc.Load(rd);
					rd.Close();
					xmlDoc.Save(pathTo);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Asks once, at the first name clash with an existing custom list: Yes overwrites this and
		/// every later clash without asking again, while No stops the loop and keeps the lists
		/// imported so far. Each list is saved through AddCustomFieldList, which runs Update once
		/// per list.
		/// </summary>
		public bool Import(string pathFrom)
		{
			ResxReader read = new dalraRa.Controls.ResxReader(); ;
			bool replaceAllOption = false;
			int importedCount = 0;
			try
			{

				if (File.Exists(pathFrom))
				{
					XmlDocument xmlDoc = new XmlDocument();
					// With no resolver, external resources referenced by the file are not fetched
					// while it loads.
					xmlDoc.XmlResolver = null;
					StreamReader rd = new StreamReader(pathFrom);
					xmlDoc.Load(rd);
					rd.Close();

					XmlElement xelRoot = xmlDoc.DocumentElement;

					XmlNodeList FieldsLists = xelRoot.ChildNodes; //childs with tag cXMLVisiblityListTag
					for (int i = 0; i < FieldsLists.Count; i++)
					{
						string listName = FieldsLists[i].Attributes["name"].Value;
						if (!replaceAllOption && Consist(listName, FieldList.FieldListCategory.Custom))
						{
							DialogResult messResult = MessageBox.Show(read.GetResourceTxt("IDS_FIELDLISTS_OVERWRITE"), read.GetResourceTxt("IDS_BA"), MessageBoxButtons.YesNo, MessageBoxIcon.Question );
							if (messResult != DialogResult.Yes)
							{
								break;
							}
							replaceAllOption = true;
						}
						try
						{
							IArray fields = new ESRI.ArcGIS.esriSystem.ArrayClass();
							// Finds the fields by the FIELDS tag name, while FillFromCustom takes
							// the first child by position.
							XmlNodeList fields_l = FieldsLists[i].SelectSingleNode(cXMLFieldsTag).ChildNodes;
							for (int j = 0; j < fields_l.Count; j++)
							{
								fields.Add(fields_l[j].Attributes[0].Value);
							}
							AddCustomFieldList(listName, fields);
							// The count goes up whenever AddCustomFieldList returns, whatever its
							// result; a list that throws while its fields are read is skipped.
							importedCount++;
						}
						catch { }
					}

					if (importedCount > 0)
					{
						MessageBox.Show(string.Format( read.GetResourceTxt("IDS_IMPORTED") ,importedCount.ToString()), read.GetResourceTxt("IDS_BA"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			}
			catch
			{
				return false; 
			}
			
			return true;
		}

		/// <summary>
		/// Returns the parent of the dataset's preset data folder, or an empty string when no
		/// dataset is available. One trailing backslash is stripped first, because GetDirectoryName
		/// of "C:\Data\Preset\" returns "C:\Data\Preset", while for "C:\Data\Preset" it returns
		/// "C:\Data".
		/// </summary>
		private string GetDatasetFolder()
		{
			if (!DatasetUtilities.IsDatasetAvailable)
				return string.Empty;
			string currentDatasetPath = DatasetUtilities.CurrentDataset.PresetDataDir;
			if (currentDatasetPath[currentDatasetPath.Length - 1] == '\\')
				currentDatasetPath = currentDatasetPath.Remove(currentDatasetPath.Length - 1);
			currentDatasetPath = Path.GetDirectoryName(currentDatasetPath);
			return currentDatasetPath;
		}
	}
}
