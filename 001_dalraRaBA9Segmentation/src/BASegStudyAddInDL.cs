/*
 * Connects the segmentation wizard to geoprocessing, and defines several report functions that
 * build segmentation report sections from templates. TapestryProfileStudyItemBase chains three
 * wizard pages. It then copies the wizard's "SS…" result properties onto the parameters that the
 * base class creates for the GP function. The GP report classes share one call order:
 * ParameterInfo rebuilds m_paramsSupport, InitFunction reads values from it and sets a 0..3
 * progress range, and ExecuteFunction runs the base step, loads the template metadata, fills
 * variables or a table row, and emits the output. Fields filled in InitFunction are empty or
 * defaults until it has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using dalraRa.BA9Segmentation.BA9SegmentationWizardPages;
using dalraRa.Common;
using dalraRa.GpFunctions;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using esriBAInfColl = dalraRa.Common.BAInformationCollection;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using BAInterfaces;
using dalraRa.ReportingRuntime;

namespace dalraRa.BA9Segmentation
{
	/// <summary>
	/// Created by CustTapestryProfileStudyItem as its m_control; its only shown member applies
	/// designer resources to the control itself.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), Guid("1918B62A-21B3-4f93-8852-1C93F28F890C")]
	public class CustTapestryProfileControl : TapestryProfileControlBase
	{
		#region Control Implementation

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// CustTapestryProfileControl
			// 
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustTapestryProfileControl));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CustTapestryProfileControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#endregion
	}

	/// <summary>
	/// Base class for Tapestry Profile Study Item
	/// </summary>
	/// <remarks>
	/// Default Tapestry Profile and Customer Tapestry Profile are depends on this class.
	/// </remarks>
	[ComVisible(false)]
	public abstract class TapestryProfileStudyItemBase : SegStudyReportBase
	{
		#region private fields
		/// <summary>
		/// Set only by the constructor. Init reads it and hands it to both the profile selection
		/// page and the description page.
		/// </summary>
		bool m_bUseVolumeInfo = false;

		#endregion // private fields

		#region public methods
		public TapestryProfileStudyItemBase(bool checkVolumeInfo)
		{
			this.m_bUseVolumeInfo = checkVolumeInfo;
		}

		/// <summary>
		/// Each read loads the embedded bitmap again and creates a new GDI bitmap handle, returned
		/// as an int. A missing resource yields a null stream, which the Bitmap constructor
		/// rejects.
		/// </summary>
		public override int LoadBitmap
		{
			get
			{
				string s = "dalraRa.BA9Segmentation.res.CustTapProfileWiz.bmp";
				Stream stream = this.GetType().Assembly.GetManifestResourceStream(s);
				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(stream);
				return bmp.GetHbitmap().ToInt32();
			}
		}

		/// <summary>
		/// INDEX is assigned by the derived constructor, for example 3 for
		/// CustTapestryProfileStudyItem.
		/// </summary>
		public override uint Index
		{
			get { return INDEX; }
		}

		/// <summary>
		/// base.Init runs first, so the item is initialized before any page is added. Each AddPage
		/// call receives the previously added page, giving the order profile selection, then
		/// description, then report name.
		/// </summary>
		public override int Init(object Application, IPropertySet propertySet)
		{
			base.Init(Application, propertySet);
			string submenuName = RMW.GetStr("IDS_SEGMENTATION_WIZARD", this);
			IBA9WizardPage pofilesPage = AddPage(new ProfilesSelectionPage(false, m_bUseVolumeInfo), null, submenuName );
			// The cast on the next line succeeds only if AddPage returns the same
			// CustTapestryProfilesDescr instance it was given.
			IBA9WizardPage tapDescriptionPage = AddPage(new CustTapestryProfilesDescr(), pofilesPage, submenuName);
			((CustTapestryProfilesDescr)tapDescriptionPage).UseVolumetricInformation = m_bUseVolumeInfo;
			AddPage(new AdvancedSegmentationReportNamePage(), tapDescriptionPage, submenuName);
			return 0;
		}
		#endregion // public methods
		#region override methods

		/// <summary>
		/// The base class builds the full parameter array. This override then replaces the values
		/// of the named parameters with values taken from the wizard's result properties.
		/// </summary>
		protected override ESRI.ArcGIS.esriSystem.IArray CreateGPParameters(IPropertySet resultProperties)
		{
			IArray gpParams = base.CreateGPParameters(resultProperties);

			// Kept across loop iterations, so SortEnable must come before FieldsSort and SortWay
			// in the array. If it comes later, or its read fails, both sort parameters are set to
			// an empty string.
			bool tonSort = false;
			for (int i = 0; i < gpParams.Count; i++)
			{
				IGPParameter param = gpParams.get_Element(i) as IGPParameter;
				string paramValue = "";

				// Each parameter with a case here gets a SetAsText call below. A name with no case
				// keeps the value the base class put there.
				switch (param.Name)
				{
					// The wizard stores a profile name. GetProfileFullPath turns it into the
					// profile's data file path, and only that file's folder is passed on. For
					// example, a data file at a\b\p.dat gives a\b.
					case "BaseProfile":
						paramValue = ((string)resultProperties.GetProperty("SSBaseProfile"));
						paramValue = Path.GetDirectoryName(GetProfileFullPath(paramValue));
						break;
					case "TargetProfile":
						paramValue = ((string)resultProperties.GetProperty("SSTargetProfile"));
						paramValue = Path.GetDirectoryName(GetProfileFullPath(paramValue));
						break;
					// Gives "TRUE" or "FALSE". If the read or the bool cast throws, paramValue
					// keeps its initial "" and sorting is treated as off.
					case "SortEnable":
						try
						{
							tonSort = (bool)resultProperties.GetProperty("SSSortSegments");
							paramValue = tonSort.ToString().ToUpper();
						}
						catch { tonSort = false; }
						break;
					case "FieldsSort":
						try
						{
							if (tonSort)
							{
								paramValue = (string)resultProperties.GetProperty("SSSortField");
							}
							else
							{
								paramValue = "";
							}
						}
						catch { paramValue = ""; }
						break;
					// An exception here leaves paramValue as "", so the parameter is still set, to
					// empty text.
					case "SortWay":
						try
						{
							if (tonSort)
							{
								paramValue = (string)resultProperties.GetProperty("SSSortWay");
							}
							else
							{
								paramValue = "";
							}
						}
						catch { }
						break;
					// Like SortWay, a failed read sends an empty string to SetAsText.
					case "VolumeType":
						try
						{
							paramValue = (string)resultProperties.GetProperty("SSVolumeType");
						}
						catch { }
						break;
					// The "as string" cast yields null for a stored value that is not a string.
					// Only an exception falls back to the plain profile name, and that fallback
					// read has no guard of its own.
					case "SelectedBaseProfileResult":
						try
						{
							paramValue = resultProperties.GetProperty("SSBaseProfileDescr") as string;
						}
						catch
						{
							paramValue = (string)resultProperties.GetProperty("SSBaseProfile");
						}
						break;
					case "SelectedTargetProfileResult":
						try
						{
							paramValue = resultProperties.GetProperty("SSTargetProfileDescr") as string;
						}
						catch
						{
							paramValue = (string)resultProperties.GetProperty("SSTargetProfile");
						}
						break;
					default:
						continue;
				}

				// Reached only by the cases above; the default branch skips it with continue.
				param.Value.SetAsText(paramValue);
			}

			return gpParams;
		}

		/// <summary>
		/// Looks up the profile by name in the segmentation profiles folder. The cast throws if the
		/// item's metadata is not a SegProfileMetadataClass.
		/// </summary>
		private string GetProfileFullPath(string profileName)
		{
			IBAFolder profilesFolder = SSUtilitiesDesktop.GetSegProfilesFolder();
			IBASegmentationProfileItem profileItem = (IBASegmentationProfileItem)profilesFolder.GetItem(profileName, "");
			return ((SegProfileMetadataClass)profileItem.Metadata).ProfileDataFile;
		}

		#endregion override methods
	}

	/// <summary>
	/// Front-end item for Customer profile study in the reports section.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid( "F67D1052-DC99-4025-827C-BCF08770C1FE" )]
	public class CustTapestryProfileStudyItem : TapestryProfileStudyItemBase
	{
		#region Public properties

		/// <summary>
		/// Passes false, so neither wizard page uses volumetric information for this item.
		/// </summary>
		public CustTapestryProfileStudyItem()
			:base( false )
		{
			HINT = GPCustTapestryProfile.GetTemplateSourceFromDataset;
			INDEX = 3;
			NAME = "CustTapestryProfileReport";

			HINT = DatasetUtilities.ReadSegmentationUIValue("IDS_SEG_CUST_TAP_PROFILE_COMPONENT_HINT");
			// The localized caption is a format string; the segmentation classification title is
			// inserted into it.
			CAPTION = String.Format(RMW.GetStr("IDS_SEG_PROFILE_CAPTION", this),
				DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_CLASSIFICATION_TITLE"));
			BITMAP_ID = "";

			m_control = new CustTapestryProfileControl();
		}

		#endregion

		#region overrides

		/// <summary>
		/// Returns a new function on each call, with AutoFillProfilesDescr switched off.
		/// </summary>
		protected override IGPFunction CreateGPFunction()
		{
			GPCustTapestryProfile function = new GPCustTapestryProfile();
			function.AutoFillProfilesDescr = false;
			return function;
		}
		#endregion
	}
	
	/// <summary>
	/// Title Segmentation Report GP Function
	/// </summary>
	[Guid("7E321ACC-8256-4c3d-998B-EE807AA6F460")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPTitleSegmentationReport:GPSegStudyReportsBase
	{
		#region Constructors

		/// <summary>
		/// The string passed to the base constructor names the report template source, here "Title
		/// Page".
		/// </summary>
		public GPTitleSegmentationReport():base("Title Page")
		{
			m_displayName = RMW.GetStr("IDS_SEG_GP_TITLE_REPORT_DNAME",this);
			m_helpContext = 0;
			m_metadataFile = "segmentation_reports_title.xml";
			m_name = GPTitleSegmentationReport.GPNAME;
			m_description = RMW.GetStr("IDS_SEG_GP_TITLE_REPORT_DESCR",this);
		}

		#endregion

		#region Static

		public const string GPNAME = "TitleSegmentationReport";
		public const string TITLE_PARAMETER = "TitleParameter";
		public const string COMPANY_NAME_PARAMETER = "CompanyNameParameter";

		#endregion

		#region private fields
		/// <summary>
		/// Both stay empty until InitFunction copies them from the parameters.
		/// </summary>
		private string m_title="";
		private string m_cmpName="";
		#endregion // private fields

		#region overrides

		/// <summary>
		/// Stops with false if the base initialization fails, before any parameter is read.
		/// </summary>
		protected override bool InitFunction(IGPMessages messages)
		{
			bool result = base.InitFunction(messages);

			if(!result)
				return false;

			m_title = m_paramsSupport.GetStringValue(TITLE_PARAMETER);
			m_cmpName = m_paramsSupport.GetStringValue(COMPANY_NAME_PARAMETER);
			
			ProgressorUtilities.SetRange(m_trackCancel , 0 , 3 , 1 );

			return result;
		}

		/// <summary>
		/// Creates the report folder, writes one row holding the company name and title into the
		/// template's first data table, builds the report in ReportFormats, and registers the
		/// folder with the extension.
		/// </summary>
		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction (messages);

			ReportTemplateMetadata resultMetadata = GetMetadata();

			string reportFileName = String.Empty;		
				// The report file name is always "Report.pdf", whatever value is set just above.
				reportFileName = "Report.pdf";

			List<object> reportFolders;
			// The folder items returned in reportFolders become part of this tool's outputs.
			ReportMetadata reportFolder = ReportFrameworkUtilities.CreateReportFolder(resultMetadata,m_outputDirectory , reportFileName, m_reportTitle, out reportFolders) as ReportMetadata;
			m_outputItems.AddRange(reportFolders);

			// Requires the template to have at least one data table, and that table needs fields
			// with the program names CMPNAME and TITLE.
			ReportTemplateMetadata.ReportTableInfo tableInfo =(ReportTemplateMetadata.ReportTableInfo) resultMetadata.DataTableInfos[0];
			ITable resultTable = tableInfo.ITable;
			
			IRowBuffer buffer = resultTable.CreateRowBuffer();

			SSUtilities.SetValue(buffer,tableInfo.GetFieldByProgName("CMPNAME").FieldIndex, m_cmpName); 
			SSUtilities.SetValue(buffer,tableInfo.GetFieldByProgName("TITLE").FieldIndex, m_title); 

			SSUtilities.InsertRow(resultTable,buffer);
			ProgressorUtilities.CheckCancel(m_trackCancel);
			List<object> reports;
			ReportFrameworkUtilities.CreateReport(reportFolder, resultMetadata, out reports,this.ReportFormats);
			m_outputItems.AddRange(reports);
		    // The null check covers a missing extension. A returned object that does not implement
		    // IBAReportsAdds makes the cast throw.
		    IBAReportsAdds reportAdds = (IBAReportsAdds)Utilities.GetBAExtension();
		    if (reportAdds != null) reportAdds.AddGeneratedReports(new string[] { reportFolder.FolderPath });
		}
	
		/// <summary>
		/// Each read clears m_paramsSupport and rebuilds it. This report's own parameters go first
		/// and the base parameters after them, so the same list comes back on every call.
		/// </summary>
		public override ESRI.ArcGIS.esriSystem.IArray ParameterInfo 
		{
			get {
					IArray parameters = base.ParameterInfo;

					m_paramsSupport.Clear();
					m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(TITLE_PARAMETER,RMW.GetStr("IDS_SEG_GP_TITLE_REPORT_P_TITLE",this ), ""));
					m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(COMPANY_NAME_PARAMETER,RMW.GetStr("IDS_SEG_GP_TITLE_REPORT_P_COMPANY_NAME",this ), ""));
					
					if(parameters != null)
						m_paramsSupport.AddRangeParameters(parameters);

					return m_paramsSupport.Parameters;
				}
		}

		/// <summary>
		/// Base validation runs first. The messages collected in m_paramsSupport are returned, not
		/// the base method's return value.
		/// </summary>
		public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			base.Validate (paramvalues, updateValues, envMgr);
			return m_paramsSupport.ParamMessages;
		}

		#endregion
	}

	
	/// <summary>
	/// Summary description for GPCompanyProfileReport.
	/// </summary>
	[Guid("F62B428D-1B94-4e9a-8FBA-CF75D105F425")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPCompanyProfileReport:GPSegStudyReportsBase
	{
		#region Constructors

		public GPCompanyProfileReport():base("Company Profile")
		{
			// The localized display name is a format string that receives the segmentation
			// classification title.
			m_displayName = String.Format(RMW.GetStr("IDS_SEG_GP_COMP_PROFILE_DNAME", this),
				DatasetUtilities.ReadSegmentationUIValue("IDS_SEGMENTATION_CLASSIFICATION_TITLE"));
			m_helpContext = 0;
			m_metadataFile = "segmentation_reports_company_profile.xml";
			m_name = GPCompanyProfileReport.GPNAME;
			m_description = RMW.GetStr("IDS_SEG_GP_COMP_PROFILE_DESCR", this);
		}

		#endregion

		#region Static

		public const string GPNAME = "CompanyProfileSegmentationReport";
		public const string COMPANY_PROFILE_FILENAME = "CompanyProfileFileName";

		#endregion

		#region overrides

		protected override bool InitFunction(IGPMessages messages)
		{
			bool result = base.InitFunction(messages);

			if(!result)
				return false;
			
			// Read as text because the parameter is a text file type, not a string.
			m_fileName = m_paramsSupport.GetGPValueAsText(COMPANY_PROFILE_FILENAME);

			ProgressorUtilities.SetRange(m_trackCancel , 0 , 3 , 1 );

			return result;
		}
		
		/// <summary>
		/// Reads the whole profile text file into the template variable "ProfileText" and then
		/// generates the output. The finally block closes the reader even if the read or a later
		/// step throws.
		/// </summary>
		protected override void ExecuteFunction(IGPMessages messages)
		{
			TextReader reader = null;
			try
			{
				base.ExecuteFunction (messages);
					
				ReportTemplateMetadata metadata = GetMetadata();

				ProgressorUtilities.CheckCancel(m_trackCancel);
				
				reader = new StreamReader(m_fileName);
				// Replaces the variable's text with the whole file content. The template must
				// define "ProfileText".
				metadata.ReportVariables["ProfileText"].Text = reader.ReadToEnd();
				
				ProgressorUtilities.CheckCancel(m_trackCancel);
				GenerateOutput(metadata);
			}
			finally
			{
				if(reader != null)
					reader.Close();
			}
		}
		#region private fields
		private string m_fileName="";
		#endregion // private fields
		
		public override ESRI.ArcGIS.esriSystem.IArray ParameterInfo 
		{
			get {
					IArray parameters = base.ParameterInfo;

					m_paramsSupport.Clear();

					// The DETextFileTypeClass data type makes this input a text file path. Its
					// default value is empty.
					IGPParameterEdit customParam = m_paramsSupport.CreateInputParam(
						COMPANY_PROFILE_FILENAME, 
						RMW.GetStr("IDS_SEG_GP_COMP_PROFILE_P_FILE",this ),
						new DETextFileTypeClass(),
						"");

					m_paramsSupport.AddParameter(customParam);
					
					if(parameters != null)
						m_paramsSupport.AddRangeParameters(parameters);

					return m_paramsSupport.Parameters;
				}
			}

		public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			base.Validate (paramvalues, updateValues, envMgr);
			return m_paramsSupport.ParamMessages;
		}

		#endregion

		
}
		/// <summary>
	/// Summary description for GPCommunityReport.
	/// </summary>
	[Guid("E29BE4E5-AAB6-4fb6-97E5-1F075C6E44CA")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPCommunityReport:GPSegStudyReportsBase
	{
		#region Static

		#region private static fields
		/// <summary>
		/// A static cache shared by all instances. An empty result is fetched again on the next
		/// read, so only a non-empty value stays cached.
		/// </summary>
		private static string m_templateSourceFromDataset = "";
		#endregion // private static fields

		public const string GPNAME = "CommunitySegmentationReport";
		public const string CUSTOMER_ALIAS_PARAMETER = "CustomerAlias";

		#endregion

		#region Constructors
		
		/// <summary>
		/// The template source is resolved from the dataset through the cached static property
		/// before the base constructor runs.
		/// </summary>
		public GPCommunityReport(): base(GetTemplateSourceFromDataset)
		{
			m_displayName = RMW.GetStr("IDS_SEG_COMMUNITY_CAPTION",this);
			m_helpContext = 0;
			m_metadataFile = "segmentation_reports_community.xml";
			m_name = GPCommunityReport.GPNAME;
			m_description = RMW.GetStr("IDS_SEG_GP_COMMUNITY_DESCR",this);
		}

		#endregion
		#region public static properties
		public static string GetTemplateSourceFromDataset
		{
			get
			{
				if (String.IsNullOrEmpty(m_templateSourceFromDataset))
				{
					m_templateSourceFromDataset = SSUtilities.GetTemplateSourceFromDataset(GPCommunityReport.GPNAME);
				}
				return m_templateSourceFromDataset;
			}
		}

		#endregion // public static properties

		#region private fields
		/// <summary>
		/// The default alias is used only until InitFunction overwrites it with the parameter
		/// value.
		/// </summary>
		private string m_custAlias="Customer";	
		#endregion // private fields

		

		#region overrides

		protected override bool InitFunction(IGPMessages messages)
		{
			bool result = base.InitFunction(messages);

			if(!result)
				return false;
						
			m_custAlias = m_paramsSupport.GetStringValue(CUSTOMER_ALIAS_PARAMETER);

			ProgressorUtilities.SetRange(m_trackCancel , 0 , 3 , 1 );

			return result;
		}
		
		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction (messages);
					
			ReportTemplateMetadata metadata = GetMetadata();

			ProgressorUtilities.CheckCancel(m_trackCancel);	
						
			// NAME1 is required: its result is used without a null check. NAME2 is set only when
			// the template contains it.
			ReportTemplateMetadata.ReportVariableInfo nameVariable = metadata.ReportVariables.GetByName("NAME1");
			
			nameVariable.Text = m_custAlias;
						
			if (metadata.ReportVariables.Contains("NAME2"))
			{	
				ReportTemplateMetadata.ReportVariableInfo titleCaseVariable = metadata.ReportVariables.GetByName("NAME2");
				// ToTitleCase capitalizes every word, so "loyal customer" becomes "Loyal
				// Customer". It leaves words that are all capitals unchanged.
				titleCaseVariable.Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(m_custAlias);
			}
			
			ProgressorUtilities.CheckCancel(m_trackCancel);
			GenerateOutput(metadata);
		}
		
		public override ESRI.ArcGIS.esriSystem.IArray ParameterInfo 
		{
			get {
					IArray parameters = base.ParameterInfo;

					m_paramsSupport.Clear();
					m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(CUSTOMER_ALIAS_PARAMETER,RMW.GetStr("IDS_SEG_GP_PARAM_CUST_ALIAS",this ), "Customer" ));

					if(parameters != null)
						m_paramsSupport.AddRangeParameters(parameters);

					return m_paramsSupport.Parameters;
				}
		}

		public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			base.Validate (paramvalues, updateValues, envMgr);
				 
			// Checks the alias parameter, with "Customer" as its expected default, before the
			// messages are returned.
			m_paramsSupport.TestStringParam(CUSTOMER_ALIAS_PARAMETER,"Customer");

			return m_paramsSupport.ParamMessages;
		}

		#endregion
	}
	
	/// <summary>
	/// Summary description for GPIntroductionReport.
	/// </summary>
	[Guid("902C63B2-9776-466c-880C-C610B7492F46")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPIntroductionReport:GPSegStudyReportsBase
	{
		#region Constructors
		
		public GPIntroductionReport():base("Introduction")
		{
			m_displayName = RMW.GetStr("IDS_SEG_GP_INTRODUCTION_DNAME",this);
			m_helpContext = 0;
			m_metadataFile = "segmentation_reports_introduction.xml";
			m_name = GPIntroductionReport.GPNAME;
			m_description = RMW.GetStr("IDS_SEG_GP_INTRODUCTION_DESCR",this);
		}
		#endregion

		#region Static

		public const string GPNAME = "IntroductionSegmentationReport";
		public const string CUSTOMER_ALIAS_PARAMETER = "CustomerAlias";
		#endregion
		#region private fields
		private string m_custAlias="Customer";
		#endregion // private fields
		
		#region overrides

		protected override bool InitFunction(IGPMessages messages)
		{
			bool result = base.InitFunction(messages);

			if(!result)
				return false;

			
			m_custAlias = m_paramsSupport.GetStringValue(CUSTOMER_ALIAS_PARAMETER);

			ProgressorUtilities.SetRange(m_trackCancel , 0 , 3 , 1 );

			return result;
		}
		
		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction (messages);
					
			ReportTemplateMetadata metadata = GetMetadata();

			ProgressorUtilities.CheckCancel(m_trackCancel);
			
			// Both name variables are optional; a template that lacks one simply leaves it unset.
			ReportTemplateMetadata.ReportVariableInfo nameVariable = metadata.ReportVariables.GetByName("FLD_NAME1");
			if(nameVariable != null)
				nameVariable.Text = m_custAlias;
			
			ReportTemplateMetadata.ReportVariableInfo properNameVariable = metadata.ReportVariables.GetByName("FLD_NAME1_Proper");
			if (properNameVariable!=null)
				properNameVariable.Text = !String.IsNullOrEmpty(m_custAlias) ? m_custAlias[0].ToString().ToUpper() + m_custAlias.Substring(1) : "";

			ProgressorUtilities.CheckCancel(m_trackCancel);
			GenerateOutput(metadata);
		}

		public override ESRI.ArcGIS.esriSystem.IArray ParameterInfo 
		{
			get {
					IArray parameters = base.ParameterInfo;

					m_paramsSupport.Clear();
					m_paramsSupport.AddParameter(m_paramsSupport.CreateInputStringParam(CUSTOMER_ALIAS_PARAMETER,RMW.GetStr("IDS_SEG_GP_PARAM_CUST_ALIAS",this ), "Customer" ));

					if(parameters != null)
						m_paramsSupport.AddRangeParameters(parameters);

					return m_paramsSupport.Parameters;
				}
		}

		public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			base.Validate (paramvalues, updateValues, envMgr);
				 
			m_paramsSupport.TestStringParam(CUSTOMER_ALIAS_PARAMETER,"Customer");

			return m_paramsSupport.ParamMessages;
		}

		#endregion
	}

	#region GPConclusionReport

	/// <summary>
	/// A report section with no parameters of its own. InitFunction only sets the progress range,
	/// and ExecuteFunction generates the template's output without changing any variables.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("3D171ED9-5FCB-4653-813B-73800766C055")]
	public class GPConclusionReport:GPSegStudyReportsBase
	{
		#region Constructors
		
		public GPConclusionReport():base("Conclusions and Recommendations")
		{
			m_displayName = RMW.GetStr("IDS_SEG_GP_CONCLUSIONS_DNAME",this);
			m_helpContext = 0;
			m_metadataFile = "segmentation_reports_conclusion.xml";
			m_name = GPConclusionReport.GPNAME;
			m_description = RMW.GetStr("IDS_SEG_GP_CONCLUSIONS_DESCR", this);
		}

		#endregion

		#region Static
		public const string GPNAME = "ConclusionSegmentationReport";
		#endregion 
		
		#region overrides

		protected override bool InitFunction(IGPMessages messages)
		{
			bool result = base.InitFunction(messages);

			if(!result)
				return false;
			
			ProgressorUtilities.SetRange(m_trackCancel , 0 , 3 , 1 );

			return result;
		}
		
		/// <summary>
		/// The base step must run before GetMetadata, as in the other report functions of this
		/// document.
		/// </summary>
		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction (messages);
			GenerateOutput(GetMetadata());

		}

		#endregion
	}
	#endregion // GPConclusionReport
}
