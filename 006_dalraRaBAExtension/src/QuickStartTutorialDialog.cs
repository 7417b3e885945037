using dalraRa.Common;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;


using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace dalraRa.BAExtension
{
	[Guid("4B28D927-DEE4-40aa-A54A-54EB42BA88B2")]
	[ComVisible(true)]
	public class QuickStartTutorialDialog : System.Windows.Forms.Form
	{
		public const string COMPONENT_PREFIX = "component:";
		public const string PLAY_SOUND_KEY_NAME = "QSTPlaySound";

		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnHome;
		private System.Windows.Forms.Button btnNext;
		private AxSHDocVw.AxWebBrowser webBrowser;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.CheckBox chkNotShow;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public QuickStartTutorialDialog() : this(null)
		{
		}

		private StickyWindow	stickyWindow;
		private System.Windows.Forms.IWin32Window m_hParentWnd;

		private static QuickStartTutorialDialog m_instance = null;
		protected IApplication	m_application = null;

		private bool			m_disableClosingEvent;

		//-----Provide access to singleInstance
		public static QuickStartTutorialDialog Instance(ESRI.ArcGIS.Framework.IApplication application)
		{
			if (m_instance==null)
			{
				m_instance = new QuickStartTutorialDialog(application);
			}
			return m_instance;
		}

		private string m_homePage = "";
		private QuickStartTutorialDialog(ESRI.ArcGIS.Framework.IApplication application) 
		{
			m_application = application;

			Utilities.InitUICulture();
			InitializeComponent();

			ResizeControls();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();

				m_instance = null;
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickStartTutorialDialog));
			this.chkNotShow = new System.Windows.Forms.CheckBox();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnHome = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.webBrowser = new AxSHDocVw.AxWebBrowser();
			this.btnClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.webBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// chkNotShow
			// 
			resources.ApplyResources(this.chkNotShow, "chkNotShow");
			this.chkNotShow.Name = "chkNotShow";
			// 
			// btnBack
			// 
			resources.ApplyResources(this.btnBack, "btnBack");
			this.btnBack.Name = "btnBack";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnHome
			// 
			resources.ApplyResources(this.btnHome, "btnHome");
			this.btnHome.Name = "btnHome";
			this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
			// 
			// btnNext
			// 
			resources.ApplyResources(this.btnNext, "btnNext");
			this.btnNext.Name = "btnNext";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// webBrowser
			// 
			resources.ApplyResources(this.webBrowser, "webBrowser");
			this.webBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("webBrowser.OcxState")));
			this.webBrowser.BeforeNavigate2 += new AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.webBrowser_BeforeNavigate2);
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// QuickStartTutorialDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnHome);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.chkNotShow);
			this.Controls.Add(this.webBrowser);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QuickStartTutorialDialog";
			this.ShowInTaskbar = false;
			this.Resize += new System.EventHandler(this.QuickStartTutorialDialog_Resize);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QuickStartTutorialDialog_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.webBrowser)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			try 
			{
				webBrowser.GoBack();
			} 
			catch { }
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				webBrowser.GoForward();
			} 
			catch { }
		}

		private void btnHome_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_homePage != "")
				{
					NavigateTo(m_homePage);
				}
			} 
			catch { }
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			m_disableClosingEvent = true;

			this.Hide();

			CheckFlag();

			if(m_application != null)
			    m_application.Visible = true;
			Win32.ShowWindow(m_hParentWnd.Handle, 3);
			Win32.UpdateWindow(m_hParentWnd.Handle.ToInt32());

			Close();
		}

	    private void webBrowser_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{

			int nIndex = ((string)e.uRL).IndexOf(COMPONENT_PREFIX);
			if (nIndex != -1)
			{
				try
				{
					string progId = ((string)e.uRL).Substring(nIndex + COMPONENT_PREFIX.Length);

					Type type = Type.GetTypeFromProgID(progId);
					BAInterfaces.IBA9Component comp = (BAInterfaces.IBA9Component) Activator.CreateInstance(type);

					IPropertySet acceptedParams = new PropertySetClass();
					IPropertySet resultOut = new PropertySetClass();

					bool bSuppressMessages = true;
					string sSuppressMessages = (string) BARegistryUtilities.GetGlobalProperty(PLAY_SOUND_KEY_NAME);
					if ((sSuppressMessages != null)&&(sSuppressMessages.Length != 0))
					{
						try
						{
							bSuppressMessages = bool.Parse(sSuppressMessages);
						}
						catch
						{}
					}

					try
					{
						BaseCommand.ExecuteComponent(comp, acceptedParams, m_application, resultOut, this, bSuppressMessages);
					}
					catch {}
					e.cancel = true;
				}
				catch {}
			}
		}

		private void QuickStartTutorialDialog_Resize(object sender, System.EventArgs e)
		{
			ResizeControls();
		}

		public void NavigateTo(string url)
		{
			try
			{
				object o1 = System.Type.Missing;
				object o2 = System.Type.Missing;
				object o3 = System.Type.Missing;
				object o4 = System.Type.Missing;
			
				webBrowser.Navigate(url, ref o1, ref o2, ref o3, ref o4);
			}
			catch (Exception)
			{
#if DEBUG
				Debug.WriteLine( "An error has occured in navigating to URL");
#endif
			}
		}
		
		public bool ShowDialogNextTime
		{
			get 
			{ 
				return !chkNotShow.Checked;
			}
			set	
			{ 
				chkNotShow.Checked = !value;
			}
		}

		public bool HideShowNextTimeFlag
		{
			get 
			{ 
				return !chkNotShow.Visible;
			}
			set	
			{ 
				chkNotShow.Visible = !value;
			}
		}

		public string HomePage
		{
			get 
			{ 
				return m_homePage;
			}
			set	
			{ 
				m_homePage = value;
			}
		}

		protected void CheckFlag()
		{
			if (chkNotShow.Checked)
			{
				try
				{
					Utilities.ShowMessage(new IntPtr(Win32.GetTopmostWindow(m_application.hWnd)),
						RMW.GetStr("IDS_YOU_CAN_SWITCH_THIS", this), Win32.MB_ICONINFORMATION);

					BAInterfaces.IBA9Properties properties = Utilities.GetBAExtension((AppRef)m_application) as BAInterfaces.IBA9Properties;
					BAInterfaces.IBA9PropertySet propertySet = properties.GlobalProperties;
					propertySet.SetProperty("ShowQuickStartTutorial", false.ToString());
				}
				catch {}
			}
		}

		private void ResizeControls()
		{
			int horizontalOffsetFromWebBrowser, verticalOffsetFromWebBrowser;
			IExtension ext;

			// Horizontal offset from web browser
			horizontalOffsetFromWebBrowser = webBrowser.Location.Y - (btnBack.Location.Y + btnBack.Height);
			
			// Vertical offset from web browser
			verticalOffsetFromWebBrowser = 0;
			ext = Utilities.GetBAExtension();
			if (ext != null && (ext as BAExtension).FirstShowAssistant)
			{
				verticalOffsetFromWebBrowser = chkNotShow.Location.Y;
			}
			else
			{
				verticalOffsetFromWebBrowser = btnClose.Location.Y;
			}

			// Move the housing for the web browser
			webBrowser.Size = new Size(ClientSize.Width - 2 * webBrowser.Location.X, verticalOffsetFromWebBrowser - horizontalOffsetFromWebBrowser - webBrowser.Location.Y);
			
		}

		public void Show(IWin32Window hWnd)
		{
			m_hParentWnd = hWnd;

			Rectangle rect;
			rect = Screen.GetWorkingArea(this);

			MaximizedBounds = new Rectangle((int)(rect.Width*0.5), rect.Y, (int)(rect.Width*0.5), rect.Height);
			MaximumSize = new Size((int)(rect.Width*0.5), rect.Height);
			MinimumSize = new Size(0, rect.Height);
			DesktopBounds = new Rectangle((int)(rect.Width*0.75), rect.Y, (int)(rect.Width*0.25), rect.Height);

			stickyWindow = new StickyWindow(this, hWnd);
			
			Win32.ShowWindow(m_hParentWnd.Handle, 1);
			stickyWindow.StickToRight();
			base.Show(hWnd);

			IExtension ext = Utilities.GetBAExtension();
			((ext as BAExtension).FirstShowAssistant)=false;
		}

		private void QuickStartTutorialDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			this.Hide();

			if (!m_disableClosingEvent)
			{
				CheckFlag();
			}

			Win32.ShowWindow(m_hParentWnd.Handle, 3);
			Win32.UpdateWindow(m_hParentWnd.Handle.ToInt32());
		}
	}
}
