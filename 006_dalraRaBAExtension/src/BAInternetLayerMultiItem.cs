/*
 * Builds a dynamic menu of layer files found in a per-user maps folder and a standard dataset
 * folder, and toggles each one on or off in the focus map. LyrFileStorage keeps an entry per file,
 * each with a path, a display name and the map layer loaded from it. OnPopup rebuilds the entries
 * each time the menu opens and returns the item count. The host then asks for captions and checked
 * state by index, and OnItemClick removes the matching map layers for a checked item or opens the
 * file for an unchecked one.
 */
namespace dalraRa.BAExtension
{
	using System;
	using System.IO;
	using System.Linq;
	using Microsoft.Win32;
	using System.Collections;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Framework;
	using ESRI.ArcGIS.SystemUI;
	using System.Runtime.InteropServices;
    using dalraRa.Repository;
	using dalraRa.Common;
    using BAInterfaces;
    
	/// <summary>
	/// The path, name and layer lists are parallel and stay the same length and order, because Add
	/// and Delete change all three together. RemoveLayer and SetLayer touch only the layer slot.
	/// </summary>
	internal class LyrFileStorage
	{
		private System.Collections.Generic.List<string> lyrPath = new System.Collections.Generic.List<string>();
		private System.Collections.Generic.List<string> lyrNames = new System.Collections.Generic.List<string>();
		private System.Collections.Generic.List<ILayer> layers = new System.Collections.Generic.List<ILayer>();

		/// <summary>
		/// Uses an exact, case-sensitive match and returns the first matching index, or -1 when
		/// there is none.
		/// </summary>
		public int IndexOfName(string name)
		{
			return lyrNames.IndexOf(name);
        }
        /// <summary>
        /// Out-of-range indices are ignored. Only the layer slot is cleared; the path and name
        /// stay.
        /// </summary>
        public void RemoveLayer(int index)
		{
			if (index >= 0 && index < layers.Count)
			{
				layers[index] = null;
			}
        }
        /// <summary>
        /// Returns null when the index is out of range or when no layer is stored for that entry.
        /// </summary>
        public ILayer get_Layer(int index)
        {
            if (index >= 0 && index < layers.Count)
            {
                return layers[index];
            }
            return null;
        }
        public void SetLayer(int index, ILayer layer)
        {
            if (index >= 0 && index < layers.Count)
            {
                layers[index] = layer;
            }
        }
		/// <summary>
		/// A duplicate name gets a numeric suffix. For example, if "Roads" exists it becomes "Roads
		/// 2". If "Roads 2" also exists, the loop appends again, giving "Roads 2 2" and then "Roads
		/// 2 2 3". The layer slot starts empty.
		/// </summary>
		public void Add(string path, string name)
		{
			if (lyrNames.Contains(name))
			{
				int i = 2;
				name = name + " " + i;
				while (lyrNames.Contains(name))
				{
					name = name + " " + i;
					i++;
				}
			}
			lyrPath.Add(path);
			lyrNames.Add(name);
			layers.Add(null);
		}
		/// <summary>
		/// Compares paths case-insensitively with a linear scan.
		/// </summary>
		public bool Contains(string fileName)
		{
			foreach (string path in lyrPath)
			{
				if (string.Compare(path, fileName, true) == 0)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Out-of-range indices are ignored. The entry is removed from all three lists, so every
		/// later index shifts down by one.
		/// </summary>
		public void Delete(int index)
		{
			if (index < 0 || index > (lyrPath.Count - 1)) return;

			lyrNames.RemoveAt(index);
			lyrPath.RemoveAt(index);
			layers.RemoveAt(index);
		}

		//indexer
		public string get_FullPath(int index) { return lyrPath[index]; }
		public string get_LyrName(int index) { return lyrNames[index]; }
		public void set_LyrName(int index, string val) { lyrNames[index] = val; }
		public int Count { get { return (lyrNames != null) ? lyrNames.Count : 0; } }
	}

	[ComVisible(true)]
	[Guid("9986C7E6-4BDE-4ee2-86BB-C34AAA96C9AC")]
	public class BAInternetLayerMultiItems : IMultiItem
	{
        /// <summary>
        /// This is the dataset property name read to find the standard folder. The constant path
        /// below is used when that read fails or returns an empty value.
        /// </summary>
        private const string standardPathArcGisOnlineMapsValName = "StandardArcGISOnlineMap";
        private const string defaultStandardPathArcGisOnline = @"C:\Program Files\ArcGIS\Business Analyst\Datasets\ArcGIS Online Maps\";

        private LyrFileStorage lyrStorage = new LyrFileStorage();

        public BAInternetLayerMultiItems()
		{
		}

		//helper proc
		private string GetStandardFolderToArcGisMaps()
		{
			string res = defaultStandardPathArcGisOnline;
			//get path to standard folder
            try
            {
                // Any exception from the property read or the string cast is swallowed, and the
                // default path is returned instead.
                res = (string)BARegistryUtilities.GetDatasetProperty(standardPathArcGisOnlineMapsValName);
                if (res != null && res != "")
                {
                    return res;
                }
            }
            catch
            {
            }
			return defaultStandardPathArcGisOnline;
		}

		internal static string GetUserAGOLMapsDirectory()
		{
            return BARepository.Default.GetUserAGOLMapsDirectory();
		}

		/// <summary>
		/// A missing folder is ignored. Only *.lyr files directly in the folder are listed, and
		/// files whose path is already stored are skipped, so opening the menu again adds no
		/// duplicates.
		/// </summary>
		private void AddLyrFiles(string dir)
		{
			if (Directory.Exists(dir))
			{
				string[] lyrFiles = Directory.GetFiles(dir, @"*.lyr");
				foreach (string lyrFile in lyrFiles)
				{
					//if list not contain this file
					if (!lyrStorage.Contains(lyrFile))
					{
                        string name = GetLayerNameFromFile(lyrFile);
						lyrStorage.Add(lyrFile, name);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the name stored in the layer file. When that name is empty, it builds one from the
        /// file name: underscores become spaces, each word is capitalised, and words are joined by
        /// single spaces. For example, "world_street  map.lyr" becomes "World Street Map".
        /// </summary>
        private string GetLayerNameFromFile(string file)
		{
            BA9UnmanagedTools.ILyrFileInfo lyrInfo = new BA9UnmanagedTools.LyrFileInfoClass();
            lyrInfo.Load( file);

			//non-localized:
			string res = lyrInfo.LayerName;
			if (res == "")
			{
                res = Path.GetFileNameWithoutExtension(file).Replace('_', ' ');
				string[] words = res.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				System.Text.StringBuilder words2 = new System.Text.StringBuilder(res.Length);
				foreach(string word in words)
				{
					if (word.Length != 0)
					{
						words2.Append( char.ToUpper( word[0]));
						if (word.Length>1) words2.Append( word.Substring(1));
						words2.Append(' ');
					}
				}
				//delete last space symbol
                if (words2.Length > 0) words2.Length = words2.Length - 1;
				return words2.ToString();
			}
			return res;
        }

        /// <summary>
        /// If the file cannot be opened, nothing changes. On success, the layer is stored and its
        /// own name replaces the caption when they differ. The layer is then added to the focus map
        /// and moved to the last position. The view zooms to the new layer only when the map holds
        /// no feature layer.
        /// </summary>
        private void OpenLyrFile(int idx)
        {
            ILayer layer;
            IMap map;
            using (WaitCursor waitCursor = new WaitCursor())
            {
                layer = DBUtilities.OpenLayerFile(lyrStorage.get_FullPath(idx), false);
                if (layer != null)
                {
                    lyrStorage.SetLayer(idx, layer);
                    if (layer.Name != lyrStorage.get_LyrName(idx))
                    {
                        lyrStorage.set_LyrName(idx, layer.Name);
                    }
                    map = Utilities.GetDocumentFocusMap();
                    map.AddLayer(layer);
                    map.MoveLayer(layer, map.LayerCount - 1);

                    if (!map.GetLayers(true).Any(x => x is IFeatureLayer))
                    {
                        UtilitiesDesktop.ZoomToLayer(map as IActiveView, layer);
                    }
                }
            }
        }

        private void CloseLyrFile(int idx)
        {
            // A cursor is set for the duration of the removal and reset in finally, even if an
            // error is swallowed.
            IMouseCursor mouseCursor = new MouseCursorClass();
            mouseCursor.SetCursor(2);

            try
            {
                string op;
                ILayer layer;
                try
                {
                    op = lyrStorage.get_LyrName( idx);
                    layer = lyrStorage.get_Layer(idx);

                    IMxDocument doc = UtilitiesDesktop.GetDocument();
                    IMap map = doc.FocusMap;
                    IEnumLayer lss = map.get_Layers(null, true);

                    ILayer el = lss.Next();

                    ArrayList layerToDel = new ArrayList();
                    // With a stored layer, every map layer in the recursive enumeration that
                    // LayersAreTheSame matches is removed, and the slot is then cleared. Without a
                    // stored layer, it falls back to removing layers whose name exactly equals the
                    // caption. Matches are collected first and deleted afterwards, so the
                    // enumeration is not changed while it is being read.
                    if (layer != null)
                    {
                        while (el != null)
                        {
                            if (LayersAreTheSame(el, layer))
                            {
                                layerToDel.Add(el);
                            }
                            el = lss.Next();
                        }
                        lyrStorage.SetLayer(idx,null );
                    }
                    else
                    {
                        while (el != null)
                        {
                            if (el.Name == op)
                            {
                                layerToDel.Add(el);
                            }
                            el = lss.Next();
                        }
                    }

                    foreach (ILayer iLayer in layerToDel)
                    {
                        map.DeleteLayer(iLayer);
                    }
                }
                catch
                {
                }
            }
            finally
            {
                mouseCursor.SetCursor(0);
            }
        }

	    /// <summary>
	    /// Two layers match when they are the same object or when both are of one kind and agree.
	    /// Feature layers must point to the same dataset, and group layers must have the same child
	    /// names in the same order. WMS group layers also need the same service name and title, and
	    /// WMS layers need the same layer name and service name and title. Any other pair does not
	    /// match.
	    /// </summary>
	    private bool LayersAreTheSame(ILayer layer1, ILayer layer2)
	    {
	        if (layer1 == layer2)
	        {
	            return true;
	        }

	        if (layer1 is IFeatureLayer && layer2 is IFeatureLayer)
	        {
	            IFeatureLayer flayer1 = layer1 as IFeatureLayer;
	            IFeatureLayer flayer2 = layer2 as IFeatureLayer;

	            return DBUtilities.IsSameDataset(flayer1.FeatureClass as IDataset, flayer2.FeatureClass as IDataset);
	        }

	        if (layer1 is IGroupLayer && layer2 is IGroupLayer)
	        {
	            ICompositeLayer comp1 = layer1 as ICompositeLayer;
	            ICompositeLayer comp2 = layer2 as ICompositeLayer;
	            if (comp1.Count != comp2.Count)
	            {
	                return false;
	            }
	            for (int i = 0; i < comp1.Count; i++)
	            {
	                if (comp1.get_Layer(i).Name != comp2.get_Layer(i).Name)
	                {
	                    return false;
	                }
	            }
	            return true;
	        }

	        if (layer1 is IWMSGroupLayer && layer2 is IWMSGroupLayer)
	        {
	            IWMSGroupLayer comp1 = layer1 as IWMSGroupLayer;
	            IWMSGroupLayer comp2 = layer2 as IWMSGroupLayer;
	            if (comp1.Count != comp2.Count)
	            {
	                return false;
	            }
	            for (int i = 0; i < comp2.Count; i++)
	            {
	                if (comp1.get_Layer(i).Name != comp2.get_Layer(i).Name)
	                {
	                    return false;
	                }
	            }
	            if (comp1.WMSServiceDescription.WMSName != comp2.WMSServiceDescription.WMSName ||
	                comp1.WMSServiceDescription.WMSTitle != comp2.WMSServiceDescription.WMSTitle)
	            {
	                return false;
	            }
	            return true;
	        }

	        if (layer1 is IWMSLayer && layer2 is IWMSLayer)
	        {
	            IWMSLayer comp1 = layer1 as IWMSLayer;
	            IWMSLayer comp2 = layer2 as IWMSLayer;

	            if (comp1.WMSLayerDescription.Name != comp2.WMSLayerDescription.Name)
	            {
	                return false;
	            }
	            if (comp1.WMSServiceDescription.WMSName != comp2.WMSServiceDescription.WMSName ||
	                comp1.WMSServiceDescription.WMSTitle != comp2.WMSServiceDescription.WMSTitle)
	            {
	                return false;
	            }

	            return true;
	        }

	        return false;
	    }

		/// <summary>
		/// Only top-level layers are enumerated, since the recursive flag is false. Each is linked
		/// to the entry whose caption equals its name exactly, so layers already on the map show as
		/// checked. Errors are swallowed.
		/// </summary>
		private void SetLoadedLayersTolyrStorage()
		{
			try
			{
                IMxDocument doc = UtilitiesDesktop.GetDocument();
                IMap map = doc.FocusMap;
				IEnumLayer lss = map.get_Layers(null,false);

				ILayer el = lss.Next();
				while (el!=null)
				{
					int elIndex = lyrStorage.IndexOfName( el.Name);
					if (elIndex>-1)
					{
						lyrStorage.SetLayer( elIndex, el);
					}
					el = lss.Next();
				}

			}
			catch
			{}
		}
		//indexed by 0
		private bool IsLayerOnMap(int index)
		{
			try
			{
				//take info about layer
				ILayer lay = lyrStorage.get_Layer( index);
				string name = lyrStorage.get_LyrName( index);

                IMxDocument doc = UtilitiesDesktop.GetDocument();
                IMap map = doc.FocusMap;

				IEnumLayer lss = map.get_Layers(null, true);
                
				ILayer el = lss.Next();
                if (lay != null)
                {
                    while (el != null)
                    {
                        if (el == lay)
                        {
                            return true;
                        }
                        if (el is IWMSLayer && el.Name.ToLower() == name.ToLower())
                        {
                            return true;
                        }

                        el = lss.Next();
                    }
                    //if layer was deleted
                    lyrStorage.SetLayer(index, null);
                    return false;
                }
			}
			catch
			{}
			return false;

		}

        #region IMultiItem Members

        public string Message
        {
            get { return ""; }
        }

        public string get_ItemCaption(int index)
        {
            return lyrStorage.get_LyrName(index);
        }

        public bool get_ItemEnabled(int index)
        {
            return true;
        }

        public int get_ItemBitmap(int index)
        {
            return 0;
        }

        public bool get_ItemChecked(int index)
        {
            // Besides returning the state, this can clear a stale layer slot through IsLayerOnMap.
            if ((index >= 0) && (index < lyrStorage.Count))
            {
                if (IsLayerOnMap(index))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public string Caption
        {
            get { return ""; }
        }

        public int HelpContextID
        {
            get { return 0; }
        }

        public string Name
        {
            get { return "BAInternetLayerMultiItem"; }
        }

        public string HelpFile
        {
            get { return null; }
        }

        public void OnItemClick(int index)
        {
	        // The checked state decides the action: a checked item is closed, and an unchecked one
	        // is opened.
	        if ((index > -1) && (index < lyrStorage.Count))
	        {
                if (get_ItemChecked(index))
                {
                    CloseLyrFile(index);
                }
                else
                {
                    OpenLyrFile(index);
                }
	        }
        }

        public int OnPopup(object hook)
        {
            // The user folder is scanned before the standard folder, so its files take the earlier
            // indices, and a later file with the same name gets the suffix.
            string folder1 = GetUserAGOLMapsDirectory();
            AddLyrFiles(folder1);

            string folder2 = GetStandardFolderToArcGisMaps();
            AddLyrFiles(folder2);

            SetLoadedLayersTolyrStorage();

            //check that lyr files in folders were not deleted
            for (int i = 0; i < lyrStorage.Count; i++)
            {
                string path = lyrStorage.get_FullPath(i);
                // After Delete the remaining entries shift down, so i is stepped back to check the
                // entry that moved into this index.
                if (!File.Exists(path))
                {
                    lyrStorage.Delete(i);
                    i--;
                }
            }

            return lyrStorage.Count;
        }

        #endregion
	}
}
