/*
 * Builds a new empty store layer from a field schema the user defines. Init chains three pages:
 * field definition, choice of the name and ID fields, and the layer name. Execute then reads those
 * pages' result properties and feeds them into a geoprocessing function that creates the feature
 * class. After that it saves the stores-folder item, adds it to the map and offers to start
 * editing.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using dalraRa.Common;
using dalraRa.CommonPages;
using dalraRa.GpFunctions;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using BAInterfaces;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// Responsible for setup of Store Shape Layer using the "Store layer schema".
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), Guid("05b3f3bc-64cf-45a5-94aa-40c1687812d0")]
	public class StoreSetupByEmptyLayerComponent : BaseComponent
	{
		public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
		{
			//busy cursor:
			IMouseCursor mouseCursor = new MouseCursorClass();
			// Cursor value 2 is used as the busy cursor, per the comment above.
			mouseCursor.SetCursor(2);
			try
			{
				string layerName;
				string comments;
				base.GetBaseParams(resultProperties, out layerName, out comments);

				BAInterfaces.IBAProject activeProject = Utilities.GetActiveProject( m_application );
				BAInterfaces.IBAFolder storesFolder = activeProject.StoresFolder;

				// Any existing item with this name is deleted first. If it still exists
				// afterwards, the layer cannot be replaced and the run stops.
				MultiLayerItemUtilities.DeleteItem (layerName, storesFolder, m_application);

				if ( storesFolder.ItemExists( layerName, "" ) )
				{
					throw new BAException(RMW.GetStr("IDS_CANTREPLACESTORELAYER", this));
				}
				
				BAInterfaces.IBAFolderItem item = storesFolder.CreateItem( layerName, "" );
				if ( item == null )
					throw new BAException( "Can't create stores folder" );

				ESRI.ArcGIS.Geoprocessing.IGPFunction gpFunction = null;
				ESRI.ArcGIS.esriSystem.IArray gpParametersInfo = null;
				gpFunction = new GPCreateEmptyStoreLayer();
		
				gpParametersInfo = gpFunction.ParameterInfo;
				// Each parameter is filled by matching its name, and parameters with unknown names
				// are left unchanged. The first three cases write through the unwrapped value,
				// while the rest write to paramInfo.Value directly.
				for(int i = 0; i < gpParametersInfo.Count; i++)
				{
					ESRI.ArcGIS.Geoprocessing.IGPParameter paramInfo = 
						(ESRI.ArcGIS.Geoprocessing.IGPParameter)gpParametersInfo.get_Element(i);
					
					IGPValue paramValue = Utilities.UnwrapGPValue(paramInfo.Value);
					
					switch(paramInfo.Name)
					{
						case "FldsCollection":

							// If the property is missing or is not a BA9Fields, the call on null
							// throws, and the outer catch wraps the error.
							BA9Fields fieldsCollection = GetProperty("CS_FIELDS_COLLECTION", resultProperties) as BA9Fields;
							paramValue.SetAsText (fieldsCollection.GetAsText());
							break;

						case "NameField":

							string nameFieldName = (string)GetProperty("CS_NameField", resultProperties);
							paramValue.SetAsText (nameFieldName);
							break;

						case "StoreIDField":

							string idFieldName = (string)GetProperty("CS_IDField", resultProperties);
							paramValue.SetAsText (idFieldName);
							break;
						
						case "OutputFeatureClass":
							
							// The output path comes from the freshly created item's main layer
							// path. The cast to BAMultiLayerItem throws if the item is of another
							// type.
							string outputFCPath = ((dalraRa.Repository.BAMultiLayerItem)item).MainLayerPath;
							string outputFC = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(outputFCPath);
							paramInfo.Value.SetAsText (outputFC);
							break;

						case "UsePictureSymbol":

							// bool.Parse rejects any text other than true/false (in any case), and
							// that FormatException becomes a BAException.
							bool isTruseBmp = bool.Parse (GetProperty("CS_UsePictureSymbol", resultProperties).ToString());
							paramInfo.Value.SetAsText (isTruseBmp.ToString());
							break;

						case "ImagePath":

							string picPath = GetProperty("CS_ImageFilePath", resultProperties).ToString();
							paramInfo.Value.SetAsText (picPath);
							break;
						
						case "PictureSymbolSize":

							int PicSymbolSize;
							// A text such as "32" is passed on as "32", while text that is not an
							// integer, such as "abc", clears the parameter instead.
							if(int.TryParse (GetProperty ("CS_PictureSymbolSize", resultProperties).ToString(), out PicSymbolSize))
								paramInfo.Value.SetAsText (PicSymbolSize.ToString());
							else
								paramInfo.Value.Empty();
							break;
						default:
							break;
					}
				}

				// The parameters are validated against the function before it runs.
				gpFunction.Validate (gpParametersInfo, false, null);
				
				// The busy cursor is dropped during the run so that the progress bar can show, and
				// it is set again afterwards.
				mouseCursor.SetCursor(0);
				ExecuteGPFunction(gpFunction, gpParametersInfo); //here we wish the progress bar to be shown
				//busy cursor:
				mouseCursor.SetCursor(2);

				// The item is fetched again by name after the run, and that instance receives the
				// parameters and comments.
				item = storesFolder.GetItem( layerName, "" );
				// A failure to store the wizard parameters is ignored, so the comments are still
				// set and the item is still saved.
				try{item.Parameters = wizardParams;}catch{}
				item.Comments = comments;
				((IBAPersistentItem)item).Save ();

				// If the layer cannot be added to the map, the saved item is deleted before the
				// error is raised.
				if (! MultiLayerItemUtilities.AddItemToMap (item, m_application))
				{
					MultiLayerItemUtilities.DeleteItem (layerName, storesFolder, m_application);
					throw new BAException (RMW.GetStr("IDS_FAILEDSTORELAYER", this));
				}
				
				System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
				System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
				    	"Would you like to start editing the newly created layer?", 
                        Common.WizardUtilities.BAMessageBoxTitle, buttons);
			  
				if (result== System.Windows.Forms.DialogResult.Yes)
                    CustomerSetupByEmptyLayerComponent.ShowEditorToolbar(m_application);
			}

			catch (CancelException)
			{throw;}
			catch (System.Exception ex)
			{
				// A CancelException passes through unchanged, while every other error is wrapped
				// with the component name.
				throw new BAException( "Failed to execute " + this.Name, ex );
			}
			finally
			{
                // The finally block resets the cursor whether the run succeeds, fails or is
                // cancelled.
                mouseCursor.SetCursor(0);
			}
		}

		public override int Init(object Application, ESRI.ArcGIS.esriSystem.IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			string wizardName = RMW.GetStr("IDS_STOREWIZARDNAME", this);

			// Each page is added with the previous page as its parent, so the order is fields,
			// then name/ID field choice, then layer name.
			IBA9WizardPage page = base.AddPage( 
				new AddFieldsPage(),
				null, wizardName );
			
			((AddFieldsPage)page).SetupType = SetupTypes.STORE_SETUP;
			
			IBA9WizardPage page2 = base.AddPage( 
				new ChooseFieldsPage(),
				page, wizardName );

			((ChooseFieldsPage)page2).SetupType = SetupTypes.STORE_SETUP;
			((ChooseFieldsPage)page2).Hint = RMW.GetStr("IDS_SELECT_STORE_NAME_AND_STORE_ID_FIELD_HINT", typeof( ChooseFieldsPage ));

			base.AddPage( 
				new StoreLayerNamePage(), 
				page2, wizardName );

			return 0;
		}

		public override int LoadBitmap
		{
			get
			{
				String resName = "dalraRa.CustomerStoreSetup.res.Store_Setup.bmp";
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream(resName));
				return bitmap.GetHbitmap().ToInt32();
			}
		}

		public override string Category
		{
			get {return "Store Setup";}
		}

		public override string Subcategory
		{
			get {return "Store Setup";}
		}

		public override uint Index
		{
			get {return 0;}
		}

		public override string DefaultItemName
		{
			get{return null;}
		}
	}
}
