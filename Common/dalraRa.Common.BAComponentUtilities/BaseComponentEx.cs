using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.BAInterfaces;
using dalraRa.Common.GPParamsUtilities;

namespace dalraRa.Common.BAComponentUtilities
{
	/// <summary>
	/// A component that makes one item of a project folder with one GP function: it creates the
	/// item, sets the function's parameters from the wizard's results (CreateParameters), runs the
	/// function into the item's feature class, then saves the item and adds its layer to the map.
	/// The derived component names the folder, the function and its parameters, and the messages.
	/// </summary>
	public abstract class BaseComponentEx : BaseComponent, IResultPropertyProvider
	{
		private readonly string m_category;
		private readonly string m_subcategory;
		private readonly string m_bitmapID;
		private readonly uint m_index;
		private readonly string m_defaultItemName;

		/// <summary>The item being made (set by Execute before the parameters are made).</summary>
		protected IBAFolderItem folderItem;

		protected BaseComponentEx(string category, string subcategory, string bitmapID, uint index = 0, string defaultItemName = null)
		{
			m_category = category;
			m_subcategory = subcategory;
			m_bitmapID = bitmapID;
			m_index = index;
			m_defaultItemName = defaultItemName;
		}

		#region Overridden by the component

		/// <summary>The project folder the item goes to.</summary>
		protected abstract IBAFolder Folder { get; }

		protected abstract BaseGPFunction CreateGPFunction();

		/// <summary>The tool parameters over the results; with a function, they set its parameters.</summary>
		protected abstract BaseToolParameters CreateParameters(IPropertySet resultProperties, BaseGPFunction function = null);

		/// <summary>Makes the (empty) item the output goes to.</summary>
		protected abstract IBAFolderItem CreateFolderItem(IPropertySet resultProperties);

		public abstract void AddFeatureLayerToTheDocumentAndSaveMetadata(string itemName, IPropertySet wizardParams, string comments, IBAFolder folder, IApplication application);

		protected virtual ITrackCancel CreateTrackCancel()
		{
			return null;
		}

		/// <summary>Whether the function may run in the background.</summary>
		protected virtual bool EnableBackgroundExecution(IGPFunction function)
		{
			return false;
		}

		protected virtual bool EnableBackgroundExecution(IPropertySet resultProperties)
		{
			return false;
		}

		#endregion

		#region BaseComponent

		public override string Category
		{
			get { return m_category; }
		}

		public override string Subcategory
		{
			get { return m_subcategory; }
		}

		public override uint Index
		{
			get { return m_index; }
		}

		public override string DefaultItemName
		{
			get { return m_defaultItemName; }
		}

		public override int LoadBitmap
		{
			get { return string.IsNullOrEmpty(m_bitmapID) ? 0 : LoadImage(m_bitmapID).GetHbitmap().ToInt32(); }
		}

		/// <summary>
		/// Makes the item, runs the function into the item's feature class, then saves the item and
		/// adds its layer to the map. A failure after the item was made deletes it.
		/// </summary>
		public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			string itemName, comments;
			GetBaseParams(resultProperties, out itemName, out comments);
			ResultProperties = resultProperties;
			folderItem = CreateFolderItem(resultProperties);
			try
			{
				BaseGPFunction function = CreateGPFunction();
				IArray parameters = ((IGPFunction)function).ParameterInfo;
				CreateParameters(resultProperties, function);
				IGPMessages messages = ((IGPFunction)function).Validate(parameters, false, null);
				GPFunctionUtilities.CheckMessages(messages);
				ExecuteGPFunction(CreateTrackCancel(), function, parameters);
				AddFeatureLayerToTheDocumentAndSaveMetadata(itemName, wizardParams, comments, Folder, m_application);
			}
			catch (CancelException)
			{
				MultiLayerItemUtilities.DeleteItem(itemName, Folder, m_application);
				throw;
			}
			catch (Exception e)
			{
				MultiLayerItemUtilities.DeleteItem(itemName, Folder, m_application);
				if (e is BAUserInfoException)
					throw;
				throw new BAException("Failed to execute " + Name, e);
			}
		}

		/// <summary>
		/// The stand-in runs the function where it is (no script tool runs it elsewhere); the
		/// results are the same as Execute's.
		/// </summary>
		public override void ExecuteInBackground(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			Execute(resultProperties, wizardParams);
		}

		#endregion

		#region Shared steps

		/// <summary>
		/// Replaces any item of the same name with a new, empty one; the messages say why it can't.
		/// </summary>
		protected IBAFolderItem CreateFolderItem(IPropertySet resultProperties, Func<string> cantReplaceMessage, Func<string> cantCreateMessage)
		{
			string itemName, comments;
			GetBaseParams(resultProperties, out itemName, out comments);
			IBAFolder folder = Folder;
			MultiLayerItemUtilities.DeleteItem(itemName, folder, m_application);
			if (folder.ItemExists(itemName, ""))
				throw new BAException(cantReplaceMessage());
			IBAFolderItem item = folder.CreateItem(itemName, "");
			if (item == null)
				throw new BAException(cantCreateMessage());
			return item;
		}

		/// <summary>
		/// Stores the wizard parameters and comments on the finished item and adds it to the map;
		/// an item that can't be added is deleted and failedMessage is thrown.
		/// </summary>
		public static void AddFeatureLayerToTheDocumentAndSaveMetadata(string itemName, IPropertySet wizardParams, string comments, IBAFolder folder, IApplication application, Func<string> failedMessage)
		{
			IBAFolderItem item = folder.GetItem(itemName, "");
			try
			{
				item.Parameters = wizardParams;
			}
			catch
			{
			}
			item.Comments = comments;
			item.Save();
			if (!MultiLayerItemUtilities.AddItemToMap(item, application))
			{
				MultiLayerItemUtilities.DeleteItem(itemName, folder, application);
				throw new BAException(failedMessage());
			}
		}

		#endregion

		#region IResultPropertyProvider

		object IResultPropertyProvider.GetProperty(string name, IPropertySet propertySet)
		{
			return GetProperty(name, propertySet);
		}

		#endregion
	}
}
