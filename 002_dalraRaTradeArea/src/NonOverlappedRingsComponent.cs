/*
 * Builds a non-overlapping ring trade area around store features and supplies the wizard page that
 * collects the ring settings. Init chains three pages: store layer, ring settings, then trade area
 * name. The ring page's ringCollection is linked to "RingsDefinition", the key that Execute reads.
 * Execute picks a fixed-ring or field-driven ring tool from that definition and fills its
 * parameters, always with RemoveOverlap true. After validation it either queues the work as a
 * deferred task or runs it at once, then saves the item and can attach summary reports. The COM
 * register and unregister functions add and remove an implemented-category subkey under this
 * class's CLSID.
 */
using System;
using System.Drawing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.GpFunctions;
using System.Runtime.InteropServices;
using dalraRa.Controls.GPControls;
using dalraRa.Controls.Controls;
using dalraRa.Controls;
using dalraRa.CommonPages;
using dalraRa.Reports;
using dalraRa.Controls.Common;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// The COM class identity; RegisterFunction builds its registry key from this GUID through
	/// t.GUID.
	/// </summary>
	[Guid("3BE56EFF-EE41-4052-B954-35613E165207")]
	[ClassInterface(ClassInterfaceType.None)]
	public class NonOverlappedRingsComponent: BaseTAComponent
	{
		#region Constants
		private const string CATEGORY="Trade areas";
        /// <summary>
        /// Also stamped on each saved item as ItemTypeName.
        /// </summary>
        private const string NAME = "Non-overlapping rings";
		/// <summary>
		/// Returned by Subcategory and also written to each saved item as ItemTypeCategory, so the
		/// two stay equal.
		/// </summary>
		private const string SUBCATEGORY="Other Trade Areas";
		private const string PGUID="6F2C7648-D40A-40df-A5FE-0C055B9A0305";
		#endregion

		#region Private members
		private System.Drawing.Bitmap bmp;
		private System.Drawing.Bitmap largeBmp;
		uint INDEX = 9;
		/// <summary>
		/// These initial values are overwritten by localized resource strings in the constructor.
		/// </summary>
		string HINT = "";
		string CAPTION = "Non-overlapping rings";
		#endregion

        public NonOverlappedRingsComponent()
        {
			// Both strings are looked up per instance, so Caption and Hint return the localized
			// text rather than the field initializers.
			HINT = Common.RMW.GetStr("IDS_NONOVERLAPPEDRINGS_HINT", this);
			CAPTION = Common.RMW.GetStr("IDS_NONOVERLAPPEDRINGS_CAPTION", this);
        }

	    #region Component Category Registration

        /// <summary>
        /// Runs during COM registration and opens the class's "Implemented Categories" key for
        /// writing. If the key does not exist, OpenSubKey returns null and nothing is added.
        /// </summary>
        [ComRegisterFunction()]
		[ComVisible(false)]
        public static void RegisterFunction(Type t)
        {
            string keyName = @"CLSID\{"+ t.GUID.ToString() +@"}\Implemented Categories";
			
            Microsoft.Win32.RegistryKey regkey;
            regkey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
            if (regkey!=null)
            {
                regkey.CreateSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
            }
        }

		/// <summary>
		/// Mirror of RegisterFunction. The single-argument DeleteSubKey throws if the category
		/// subkey is absent, so unregistering twice fails on the second call.
		/// </summary>
		[ComUnregisterFunction()]
		[ComVisible(false)]
        public static void UnregisterFunction(Type t)
        {
            string keyName = @"CLSID\{"+ t.GUID.ToString() +@"}\Implemented Categories";
			
            Microsoft.Win32.RegistryKey regkey;
            regkey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
            if (regkey!=null)
            {
                regkey.DeleteSubKey("{71CDAEFC-90FA-44e5-A16F-129921B32E74}");
            }
        }

	    #endregion

		#region Base Overrides
		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

        /// <summary>
        /// Reads the wizard results, configures and validates a geoprocessing tool, then takes
        /// either the deferred or the immediate branch. Cursor id 2 is set for the duration and
        /// reset to 0 in finally. A CancelException passes through unchanged; any other exception
        /// is wrapped with this component's Name.
        /// </summary>
        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
		{
			IMouseCursor mouseCursor = new MouseCursorClass();
			mouseCursor.SetCursor(2);
			try
			{
				string areaName;
				string comments;
				bool isDeferred;
				string deferedName;
				bool IsCreateSummary;
				// Unpacks the values gathered by the name page: area name, comments, the defer
				// flag and name, and whether to build a summary.
				base.GetBaseTAParams(resultProperties, out areaName, out comments, out isDeferred, out deferedName, out IsCreateSummary);
				IBAProject proj = Common.Utilities.GetActiveProject(m_application);
				IBAFolder folder = proj.TradeAreasFolder;
				// The item is created before the tool runs because its main layer path supplies
				// the output feature class path used below.
				IBAFolderItem item = CreateTAItem(areaName, folder);
				IGPFunction gpFunction = null;
				IArray paramsArray = null;
				// A non-null StaticRings selects GPSimpleRing, otherwise GPDataDrivenRings. The
				// same test is repeated below when setting parameters, because the two tools take
				// different parameter names, so both tests must stay in step.
				RingsDefinition ringsCollection = (RingsDefinition)GetProperty("RingsDefinition", resultProperties);
				if (ringsCollection.StaticRings!=null)
				{
					gpFunction = new GPSimpleRing();
				}
				else
				{
					gpFunction = new GPDataDrivenRings();
				}
				paramsArray = gpFunction.ParameterInfo;
				// This cast assumes both tool classes derive from BaseGPFunction; otherwise the
				// InvalidCastException is wrapped by the outer catch.
				BaseGPFunction.GPParametersSupport gpParamSuppots = ((BaseGPFunction)gpFunction).ParamsSupport;

				IFeatureLayer fl = (IFeatureLayer)GetProperty("StoresLayer", resultProperties);


				gpParamSuppots.SetFeatureLayer("InputFeatureLayer", fl);
				string idField = (string)GetProperty("StoresIDField", resultProperties);
				gpParamSuppots.SetFieldValue("IDField", idField);
				string storesWay=(string)GetProperty("StoresWay", resultProperties);
				string storesIDValue=(string)GetProperty("StoresIDValue", resultProperties);
				gpParamSuppots.SetSitesFilterValue(storesWay, storesIDValue);
				// The unit code comes from the ring page's MeasureUnits, an int that is cast here
				// to esriUnits.
				esriUnits units = (esriUnits)GetProperty("MeasureUnits", resultProperties);
				gpParamSuppots.SetMeasureUnitValue("MeasureUnits", units);
				if (ringsCollection.StaticRings!=null)
				{
					// With the page's fixed-size option the Rings list holds exactly one entry,
					// the text of the ring size box.
					gpParamSuppots.SetMultiValue("RingsCollection", new GPDoubleTypeClass(), ringsCollection.StaticRings.Rings);
				}
				else
				{
					// The field-driven tool gets the radius field and the divisor value typed on
					// the page in place of a list of ring distances.
					gpParamSuppots.SetFieldValue("RadiusFieldName", ringsCollection.DataDrivenRings.FieldName);
					gpParamSuppots.SetDoubleValue("ValuePerUnit", ringsCollection.DataDrivenRings.ValuePerUnit);
				}

				// Set unconditionally; the page offers no way to turn overlap removal off.
				gpParamSuppots.SetBoolValue("RemoveOverlap", true);
				string layerPath = ((IBAMultiLayerItem)item).MainLayerPath;
				string featureClassPath = DBUtilitiesDesktop.GetMainFeatureClassPathByLayerPath(layerPath);
                gpParamSuppots.SetDEFeatureClassValue("OutputFeatureClass", featureClassPath);

				// Validation runs before the branch, so the deferred and immediate paths both use
				// parameters that have passed CheckMessages.
				IGPMessages messages = gpFunction.Validate(paramsArray, false, new GPEnvironmentManagerClass());
				GPFunctionUtilities.CheckMessages(messages);
                if (isDeferred)
                {
                    // Type.GetTypeFromProgID returns null for an unregistered ProgID, and the
                    // following .GUID access would then throw inside the try.
                    Type GPComponentType = Type.GetTypeFromProgID("dalraRa.TradeArea.NonOverlappedRingsComponent");
                    IBADeferredTaskItem deferedItem = DeferTask(Utilities.GetActiveProject(m_application), deferedName,
                        areaName, TaskTypes.GPTradeAreaTask, GPComponentType.GUID.ToString(),
                        gpFunction, paramsArray, false);
                    deferedItem.AddOutputToDisplay("CommonFunctionTool", "OutputFeatureClass");

                    // In the deferred path the report tool is queued on the same task. Its InPath
                    // is set explicitly, and a dependency feeds the ring tool's OutputFeatureClass
                    // into the report's InputFeatureLayer when the task runs.
                    if (IsCreateSummary)
                    {
                        TAReportsComponent rc = new TAReportsComponent(false);
                        rc.Application = m_application;
                        rc.TAParams = paramsArray;
                        rc.InPath = featureClassPath;
                        rc.AreaIDTag = "AREA_ID";
                        rc.StoreIDTag = (string)GetProperty("StoresIDField", resultProperties);
                        // "AREA_ID" and "RING" are field names passed as fixed strings; the store
                        // ID field is the one chosen on the store page.
                        rc.RingIDTag = "RING";// hard-coded
                        
                        SetSummarizationOptionToTAReportsComponent(rc, resultProperties);
                        rc.ValidateParameters(resultProperties);
                        deferedItem.AddTool(rc.OutFunction, rc.OutParameters, "ReportsTool");
                        // set report values for deferred execution
                        SetReportValuesForDeferExecution(deferedItem.Name, resultProperties, true);
                        deferedItem.AddDependencyToParam("CommonFunctionTool", "OutputFeatureClass",
                            "ReportsTool", "InputFeatureLayer");
                    }
                    // Failure to store the wizard parameters is ignored; the item is still
                    // categorized and saved.
                    try
                    {
                        item.Parameters = wizardParams;
                    }
                    catch
                    {
                    }
                    ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
                    ((IBACategorizedItem)item).ItemTypeName = NAME;
                    item.Comments = comments;
                    ((IBAPersistentItem)item).Save();
                    // "FORCE DEFER" is optional. A missing or non-bool value leaves it false, so
                    // the default success message is shown.
                    bool isForceDefer = false;
                    try
                    {
                        isForceDefer = (bool)GetProperty("FORCE DEFER", resultProperties);
                    }
                    catch
                    {
                    }
                    if (!isForceDefer)
                        Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_DEFERED);
                    else
                        Utilities.ShowMessage(GPFunctionUtilities.MSG_SUCCESSEFULL_MODIFIED_DEFERED);
                }
                else
                {
                    // The cursor is reset to 0 while the tool runs and set back to 2 afterwards;
                    // the finally block resets it again.
                    mouseCursor.SetCursor(0);
                    ExecuteGPFunction(gpFunction, paramsArray);
                    mouseCursor.SetCursor(2);
                    try
                    {
                        item.Parameters = wizardParams;
                    }
                    catch
                    {
                    }
                    ((IBACategorizedItem)item).ItemTypeCategory = SUBCATEGORY;
                    ((IBACategorizedItem)item).ItemTypeName = NAME;
                    item.Comments = comments;
                    ((IBAPersistentItem)item).Save();
                    // If the new area cannot be added to the map, the item is deleted from the
                    // folder by name before throwing. The outer catch then wraps this BAException
                    // in another one.
                    if (!MultiLayerItemUtilities.AddItemToMap(item, m_application))
                    {
                        MultiLayerItemUtilities.DeleteItem(areaName, folder, m_application);
                        throw new BAException("Failed to create Trade Area");
                    }
                    // make business summary
                    if (IsCreateSummary)
                    {
                        TAReportsComponent rc = new TAReportsComponent(false);
                        rc.Application = m_application;
                        rc.TAParams = paramsArray;
                        rc.AreaIDTag = "AREA_ID";
                        rc.StoreIDTag = (string)GetProperty("StoresIDField", resultProperties);
                        rc.RingIDTag = "RING";// hard-coded 
                        
                        SetSummarizationOptionToTAReportsComponent(rc, resultProperties);
                        rc.Execute(resultProperties, wizardParams);
                    }
                }
				paramsArray = null;
				gpFunction = null;
				item = null;
				folder = null;
			}
			catch (CancelException)
			{
			    // Rethrown as is, so a user cancel is not reported as a failure.
			    throw;
			}
			catch(Exception ex)
			{
				throw new BAException("Failed to execute " + this.Name, ex);
			}
			finally
			{
				mouseCursor.SetCursor(0);
			}
		}
						 
		#region IBAGeoprocessingTAComponent Overrides
		/// <summary>
		/// A non-AppRef application object becomes null through the 'as' cast before reaching the
		/// typed overload.
		/// </summary>
		public override int Init(object Application, IPropertySet propertySet)
		{
			return Init(Application as AppRef, propertySet);
		}
		/// <summary>
		/// Page order matters: each AddPage call takes the previous page as its predecessor, giving
		/// store layer, ring settings, then the name page. Always returns 0.
		/// </summary>
		public int Init(AppRef Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			string nodeTxt = Common.RMW.GetStr("IDS_TRADE_AREA_WIZARD", this);
            IBA9WizardPage firstPage = AddPage(new StoreLayerPage(), null, nodeTxt);
            IBA9WizardPage rulesPage = AddPage(new BA9NonOverlappingRingsPage(), firstPage, nodeTxt);
			AddTANamePage(rulesPage, true, true, nodeTxt);
			return 0; 
		}
		#endregion

		/// <summary>
		/// Unlike Bitmap and LargeBitmap, this loads a new Bitmap from the embedded resource on
		/// every call.
		/// </summary>
		public override int LoadBitmap
		{
			get
			{
				string resourceName = "dalraRa.TradeArea.res.NonOverlappedRingsWiz.bmp";
				System.Drawing.Bitmap wizBitmap = new System.Drawing.Bitmap(GetType().Assembly.GetManifestResourceStream(resourceName));
				return wizBitmap.GetHbitmap().ToInt32();
			}
		}

		public override uint Index
		{
			get
			{
				return INDEX;
			}
		}

		public override string Subcategory
		{
			get
			{
				return SUBCATEGORY;
			}
		}

		public override string Name
		{
			get
			{
				return NAME;
			}
		}

		public override string Category
		{
			get
			{
				return CATEGORY;
			}
		}

		public override string ParentGUID
		{
			get
			{
				return PGUID;
			}
		}

		public override string Caption
		{
			get
			{
				return CAPTION;
			}
		}

		public override string Hint
		{
			get
			{
				return HINT;
			}
		}

		/// <summary>
		/// The Bitmap object is cached after the first load, but GetHbitmap creates a new GDI
		/// handle on each call.
		/// </summary>
		public override int Bitmap
		{
			get
			{
				if (bmp == null)
				{
					bmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaNonoverlappingRing16.png");
				}
				return bmp.GetHbitmap().ToInt32();
			}
		}

		public override int LargeBitmap
		{
			get
			{
				if (largeBmp == null)
				{
					largeBmp = LoadImage("dalraRa.TradeArea.res.BusinessTradeAreaNonoverlappingRing32.png");
				}
				return largeBmp.GetHbitmap().ToInt32();
			}
		}

		/// <summary>
		/// Returns null, supplying no suggested item name.
		/// </summary>
		public override string DefaultItemName
		{
			get
			{
				return null;
			}
		}
		#endregion
	}

        /// <summary>
        /// Wizard page that chooses between one fixed ring size and a field-driven size, plus
        /// distance units. It gates the Next button on the active numeric box holding a positive
        /// number.
        /// </summary>
        [Guid("91DC7CFE-0751-4a5d-AC7D-55CD39BDAFD1")]
        [ClassInterface(ClassInterfaceType.None)]
        public class BA9NonOverlappingRingsPage : BaseWizardPage
        {
            #region Private types
            protected enum eWay : short
            {
                FixedSize,
                ChooseField
            }
            #endregion
            #region Private members

            protected eWay m_way;
            protected IFeatureLayer m_FL;

            #endregion

            #region Private Controls
            private System.Windows.Forms.GroupBox groupBox3;
            private System.Windows.Forms.GroupBox groupBox1;
            private System.Windows.Forms.Label label1;
            private System.Windows.Forms.Label label2;
            private System.Windows.Forms.ComboBox cmbUnits;
            private System.Windows.Forms.TextBox tbPropValue;
            private System.Windows.Forms.RadioButton optChooseField;
            private System.Windows.Forms.RadioButton optFixedSize;
            private System.Windows.Forms.Label lblUnits;
            private System.Windows.Forms.TextBox tbRingSize;
            private TVCombobox cmbField;
            private FieldStatisticCtrl fieldStatisticCtrl;
            private System.Windows.Forms.Label label3;
            private System.ComponentModel.Container components = null;
            #endregion

    #region Result Params
            /// <summary>
            /// A null value selects the first field, and so does a name the combo cannot find
            /// (SelectedIndex below 0).
            /// </summary>
            [WizardParamProperty()]
            public string FieldName
            {
                set
                {
                    if (value == null)
                    {
                        cmbField.SelectedIndex = 0;
                        return;
                    }
                    cmbField.SelectedFieldName = value;
                    if (cmbField.SelectedIndex < 0)
                    {
                        cmbField.SelectedIndex = 0;
                    }
                }
                get
                {
                    return cmbField.SelectedFieldName;

                }
            }
            /// <summary>
            /// Backed by the two radio buttons; false checks the field option. Defaults to the
            /// fixed-size option.
            /// </summary>
            [WizardParamProperty(DefaultValue=true)]
            public bool IsSizeFixed
            {
                set
                {
                    if (value)
                    {
                        optFixedSize.Checked = true;
                    }
                    else
                    {
                        optChooseField.Checked = true;
                    }

                }
                get
                {
                    return optFixedSize.Checked;
                }
            }
            /// <summary>
            /// Fallback chain on set: the requested unit first, then the units from
            /// WizardUtilities.GetDistanceUnits for this page, then the first list entry. For
            /// example, a value missing from the unit list leaves SelectedIndex at -1 and falls
            /// through to the next step.
            /// </summary>
            [WizardParamProperty()]
            [Common.SharedResultProperty(LinkedTo="MeasureUnits")]
            public int MeasureUnits
            {
                set
                {
                    cmbUnits.SelectedValue = value;
                    if (cmbUnits.SelectedIndex < 0)
                    {
                        value = (int)WizardUtilities.GetDistanceUnits(base.m_wizardParams, base.m_resultProperties, base.PageName);
                        cmbUnits.SelectedValue = value;
                    }
                    if (cmbUnits.SelectedIndex < 0)
                    {
                        cmbUnits.SelectedIndex = 0;
                    }
                }
                get
                {
                    return (int)cmbUnits.SelectedValue;
                }
            }
            /// <summary>
            /// Kept as raw text; it is parsed only in ringCollection and UpdateEnableStatus.
            /// </summary>
            [WizardParamProperty(DefaultValue="1")]
            public string PropValue
            {
                set
                {
                    tbPropValue.Text = value;
                }
                get
                {
                    return tbPropValue.Text;
                }
            }
            [WizardParamProperty(DefaultValue="1")]
            public string RingSize
            {
                set
                {
                    tbRingSize.Text = value;
                }
                get
                {
                    return tbRingSize.Text;
                }
            }

            /// <summary>
            /// The fixed branch wraps the ring size text as a one-element list. The field branch
            /// parses PropValue with double.Parse in the current culture, which throws on text that
            /// does not parse. Next stays disabled while that text is not a positive number.
            /// </summary>
            [ResultProperty(LinkedTo="RingsDefinition")]
            public RingsDefinition ringCollection
            {
                get
                {
                    RingsDefinition rd = null;
                    if (IsSizeFixed) // fixed ring
                    {
                        System.Collections.ArrayList rings = new System.Collections.ArrayList(1);
                        rings.Add(tbRingSize.Text);
                        rd = new RingsDefinition((esriUnits)MeasureUnits,
                                    new StaticRingsCollection(rings));
                    }
                    else
                    {

                        double propValue = double.Parse(PropValue);

                        rd = new RingsDefinition((esriUnits)MeasureUnits,
                                    new DataDrivenRings(FieldName, propValue));
                    }
                    return rd;
                }
            }

            /// <summary>
            /// A constant published under the "RingTypeIndex" link.
            /// </summary>
            [ResultProperty(LinkedTo="RingTypeIndex")]
            public int RingType
            {
                get
                {
                    return 4;
                }
            }

            #endregion

            #region Clean Up
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }
            private System.Windows.Forms.Button btnUpdate;
            // NOTE: The following procedure is required by Windows Form Designer
            // It can be modified using the Windows Form Designer.  
            // Do not modify it using the code editor.
            private void InitializeComponent()
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BA9NonOverlappingRingsPage));
                this.groupBox3 = new System.Windows.Forms.GroupBox();
                this.btnUpdate = new System.Windows.Forms.Button();
                this.optFixedSize = new System.Windows.Forms.RadioButton();
                this.tbRingSize = new System.Windows.Forms.TextBox();
                this.optChooseField = new System.Windows.Forms.RadioButton();
                this.cmbField = new dalraRa.Controls.GPControls.TVCombobox();
                this.tbPropValue = new System.Windows.Forms.TextBox();
                this.label2 = new System.Windows.Forms.Label();
                this.label1 = new System.Windows.Forms.Label();
                this.lblUnits = new System.Windows.Forms.Label();
                this.label3 = new System.Windows.Forms.Label();
                this.groupBox1 = new System.Windows.Forms.GroupBox();
                this.cmbUnits = new System.Windows.Forms.ComboBox();
                this.fieldStatisticCtrl = new dalraRa.Controls.Controls.FieldStatisticCtrl();
                this.groupBox3.SuspendLayout();
                this.groupBox1.SuspendLayout();
                this.SuspendLayout();
                // 
                // groupBox3
                // 
                this.groupBox3.Controls.Add(this.btnUpdate);
                this.groupBox3.Controls.Add(this.optFixedSize);
                this.groupBox3.Controls.Add(this.tbRingSize);
                this.groupBox3.Controls.Add(this.optChooseField);
                this.groupBox3.Controls.Add(this.cmbField);
                this.groupBox3.Controls.Add(this.tbPropValue);
                this.groupBox3.Controls.Add(this.label2);
                this.groupBox3.Controls.Add(this.label1);
                this.groupBox3.Controls.Add(this.lblUnits);
                this.groupBox3.Controls.Add(this.label3);
                resources.ApplyResources(this.groupBox3, "groupBox3");
                this.groupBox3.Name = "groupBox3";
                this.groupBox3.TabStop = false;
                // 
                // btnUpdate
                // 
                resources.ApplyResources(this.btnUpdate, "btnUpdate");
                this.btnUpdate.Name = "btnUpdate";
                this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
                // 
                // optFixedSize
                // 
                resources.ApplyResources(this.optFixedSize, "optFixedSize");
                this.optFixedSize.Name = "optFixedSize";
                this.optFixedSize.CheckedChanged += new System.EventHandler(this.SomethingChanged);
                // 
                // tbRingSize
                // 
                resources.ApplyResources(this.tbRingSize, "tbRingSize");
                this.tbRingSize.Name = "tbRingSize";
                this.tbRingSize.TextChanged += new System.EventHandler(this.SomethingChanged);
                // 
                // optChooseField
                // 
                resources.ApplyResources(this.optChooseField, "optChooseField");
                this.optChooseField.Name = "optChooseField";
                this.optChooseField.CheckedChanged += new System.EventHandler(this.SomethingChanged);
                // 
                // cmbField
                // 
                this.cmbField.CausesValidation = false;
                resources.ApplyResources(this.cmbField, "cmbField");
                this.cmbField.Fields = null;
                this.cmbField.FieldsFilter = BAInterfaces.tvComboBoxFieldsFilters.tvFieldsFilterNumeric;
                this.cmbField.Name = "cmbField";
                this.cmbField.NoneFieldPresent = false;
                this.cmbField.SelectedFieldName = "";
                this.cmbField.SelectedIndex = -1;
                this.cmbField.SelectedName = "";
                this.cmbField.ShowBDSSummarizations = false;
                this.cmbField.ShowSummarizations = false;
                this.cmbField.OnSelectedFieldChanged +=new dalraRa.Controls.GPControls.TVCombobox.SelectedFieldChanged(cmbField_OnSelectedFieldChanged);
                // 
                // tbPropValue
                // 
                resources.ApplyResources(this.tbPropValue, "tbPropValue");
                this.tbPropValue.Name = "tbPropValue";
                this.tbPropValue.TextChanged += new System.EventHandler(this.SomethingChanged);
                // 
                // label2
                // 
                resources.ApplyResources(this.label2, "label2");
                this.label2.Name = "label2";
                // 
                // label1
                // 
                resources.ApplyResources(this.label1, "label1");
                this.label1.Name = "label1";
                // 
                // lblUnits
                // 
                resources.ApplyResources(this.lblUnits, "lblUnits");
                this.lblUnits.Name = "lblUnits";
                // 
                // label3
                // 
                resources.ApplyResources(this.label3, "label3");
                this.label3.Name = "label3";
                // 
                // groupBox1
                // 
                resources.ApplyResources(this.groupBox1, "groupBox1");
                this.groupBox1.Controls.Add(this.cmbUnits);
                this.groupBox1.Name = "groupBox1";
                this.groupBox1.TabStop = false;
                // 
                // cmbUnits
                // 
                this.cmbUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                resources.ApplyResources(this.cmbUnits, "cmbUnits");
                this.cmbUnits.Items.AddRange(new object[] {
            resources.GetString("cmbUnits.Items"),
            resources.GetString("cmbUnits.Items1")});
                this.cmbUnits.Name = "cmbUnits";
                this.cmbUnits.SelectedIndexChanged += new System.EventHandler(this.cmbUnits_SelectedIndexChanged);
                // 
                // fieldStatisticCtrl
                // 
                resources.ApplyResources(this.fieldStatisticCtrl, "fieldStatisticCtrl");
                this.fieldStatisticCtrl.Name = "fieldStatisticCtrl";
                this.fieldStatisticCtrl.ShowUpdateButton = true;
                // 
                // $this
                // 
                resources.ApplyResources(this, "$this");
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.groupBox3);
                this.Controls.Add(this.groupBox1);
                this.Controls.Add(this.fieldStatisticCtrl);
                this.Name = "BA9NonOverlappingRingsPage";
                this.groupBox3.ResumeLayout(false);
                this.groupBox3.PerformLayout();
                this.groupBox1.ResumeLayout(false);
                this.ResumeLayout(false);

            }
            #endregion

            #region AX interfaces implementation
            /// <summary>
            /// InitUICulture runs before InitializeComponent so the resource manager loads the
            /// control text in that culture. The designer's numeric field filter is then replaced
            /// with the ring-specific one. The unit combo is bound with Value as SelectedValue,
            /// which MeasureUnits reads and writes.
            /// </summary>
            public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
            {
                Utilities.InitUICulture();
                InitializeComponent();
                base.Init(application, wizardParams, resultProperties);
                this.cmbField.FieldsFilter = tvComboBoxFieldsFilters.tvFieldsFilterNumericRings;
                this.cmbUnits.DataSource = Utilities.DISTANCE_UNITS_WITH_NAMES;
                this.cmbUnits.DisplayMember = "Name";
                this.cmbUnits.ValueMember = "Value";
            }
            /// <summary>
            /// A missing or non-layer "StoresLayer" result leaves m_FL null, and the field combo
            /// and statistics control get no fields. The statistics control's own update button is
            /// hidden, leaving the page's btnUpdate. The enable and field sync steps run after
            /// base.OnLoad, so they see the control state left by the base load.
            /// </summary>
            public override bool OnLoad()
            {
                try
                {
                    m_FL = (IFeatureLayer)GetResultProperty("StoresLayer");
                }
                catch
                {
                    m_FL = null;
                }
                if (m_FL != null)
                {
                    cmbField.Fields = m_FL as ITableFields;
                    fieldStatisticCtrl.FeatureLayer = m_FL;
                    if (cmbField.SelectedFieldName != "")
                    {
                        fieldStatisticCtrl.FieldName = cmbField.SelectedFieldName;
                    }

                }
                fieldStatisticCtrl.ShowUpdateButton = false;
                bool result = base.OnLoad();
                UpdateEnableStatus();
                cmbField_OnSelectedFieldChanged(this, new EventArgs());
                return result;
            }

            /// <summary>
            /// Mirrors the selected unit name into the ring size label and ignores the -1 "no
            /// selection" state.
            /// </summary>
            private void cmbUnits_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (cmbUnits.SelectedIndex > -1)
                {
                    lblUnits.Text = ((ListItem)this.cmbUnits.SelectedItem).Name;
                }
            }


            /// <summary>
            /// Enables only the inputs of the chosen mode and validates just that mode's number.
            /// Text that does not parse leaves -1. For example, "2.5" enables Next, while "0", "-1"
            /// or "abc" disable it. The field selection itself is not checked.
            /// </summary>
            private void UpdateEnableStatus()
            {
                if (IsSizeFixed) // fixed ring
                {
                    cmbField.Enabled = false;
                    tbPropValue.Enabled = false;
                    tbRingSize.Enabled = true;
                    double requiredDouble = -1;
                    try
                    {
                        requiredDouble = double.Parse(this.tbRingSize.Text);
                    }
                    catch
                    {
                    }
                    Wizard.EnableNext(requiredDouble > 0);
                }
                else
                {
                    cmbField.Enabled = true;
                    tbPropValue.Enabled = true;
                    tbRingSize.Enabled = false;
                    double requiredDouble = -1;
                    try
                    {
                        requiredDouble = double.Parse(this.tbPropValue.Text);
                    }
                    catch
                    {
                    }
                    Wizard.EnableNext(requiredDouble > 0);
                }
            }

            /// <summary>
            /// Shared handler for both radio buttons and both text boxes, so any edit re-evaluates
            /// the Next button.
            /// </summary>
            private void SomethingChanged(object sender, System.EventArgs e)
            {
                UpdateEnableStatus();
            }

            /// <summary>
            /// Keeps the statistics control on the selected field and enables the page's update
            /// button only when statistics can be computed for it.
            /// </summary>
            private void cmbField_OnSelectedFieldChanged(object sender, EventArgs e)
            {
                this.fieldStatisticCtrl.FieldName = this.cmbField.SelectedFieldName;
                this.btnUpdate.Enabled = this.fieldStatisticCtrl.CanCalculateStatistics;
            }

            /// <summary>
            /// Statistics are recomputed only on demand, not on each field change.
            /// </summary>
            private void btnUpdate_Click(object sender, EventArgs e)
            {
                this.fieldStatisticCtrl.UpdateFigures();
            }

            #endregion
        }
}
