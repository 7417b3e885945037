using System;
using System.Drawing;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

using dalraRa.Common;
using BAInterfaces;
using dalraRa.Repository;

namespace dalraRa.BAExtension
{
	[Guid("F27E63C8-C514-412c-9790-986CBEBB4F51")]
	[ComVisible(true)]
	public class BAProjectsMultiItem : ESRI.ArcGIS.SystemUI.IMultiItem
	{
		private IArray				m_prjNames;
		private int					m_curProject;
		private IApplication		m_application;
		protected Bitmap			m_bitmap;

		// constructor
		public BAProjectsMultiItem()
		{
			m_prjNames		= null;
			m_curProject	= 0;
			m_application	= null;
		}

		// Title of the command item popup
		public string Message 
		{
			get
			{
				return RMW.GetStr("IDS_BUSINESS_ANALIST_PROJECT",this);
			}
		}
		// the caption for popup at index
		public string get_ItemCaption(int index) 
		{
			// The default project is shown in angle brackets to set it apart.
			if ((m_prjNames.get_Element(index) as string) == BARepository.DefaultProjectName)
				return "<" + BARepository.DefaultProjectName + ">";
			else
				return m_prjNames.get_Element(index) as string;
		}
		public bool get_ItemEnabled(int index) 
		{
			// Every item is enabled only when the default license check succeeded.
			return LicenseCheckerForRequiredLayers.IsDefaultCheckSucceeded;
		}
		public int get_ItemBitmap(int index) 
		{
			return 0;
		}
		public bool get_ItemChecked(int index) 
		{ 
			return index == m_curProject;
		}
		// the caption for this dynamically popup menu holds
		public string Caption
		{
			get { return RMW.GetStr("IDS_BUSINESS_ANALIST",this);}
		}
		// the help topic context id
		public int HelpContextID 
		{
			get { return 0;}
		}
		//The unqiue identifier for this COM object. 
		public string Name 
		{
			get { return "BAProjectsItem";}
		}
		// the file containing the additional help documentation for this popup menu
		public string HelpFile 
		{
			get { return null;}
		}

		// Called when menu item is clicked
		public void OnItemClick(int index) 
		{
			// The project group layer is renamed before the project property is changed.
			Utilities.RenameProjectGroupLayer(m_application, m_prjNames.get_Element(index) as string);
			UtilitiesDesktop.SetProjectProperty(m_application, m_prjNames.get_Element(index) as string);
		}
		// Called when the Popup menu is opened
		public int OnPopup(object hook) 
		{
			m_application = hook as IApplication;
			string currentPrjName = Utilities.GetProjectProperty(m_application);

			m_prjNames = BARepository.Default.GetProjectsNames();

			if (currentPrjName == "")
				m_curProject = -1;
			else
			{
				m_curProject = GetCurrProject(currentPrjName);
			}

			if (m_curProject == -1)
			{
				// Always set to default if it is not defined yet
				UtilitiesDesktop.SetProjectProperty(m_application, BARepository.DefaultProjectName);
				m_curProject = GetCurrProject(BARepository.DefaultProjectName);
			}
			return m_prjNames.Count;
		}
		/// <summary>
		/// Exact-match index in m_prjNames, or -1 if absent.
		/// </summary>
		private int GetCurrProject(string prjName)
		{
			for (int i = 0; i < m_prjNames.Count; i++)
			{
				if (prjName == m_prjNames.get_Element(i) as string)
					return i;
			}
			return -1;
		}
	}
}
