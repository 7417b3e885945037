/*
 * Toggles a territory design toolbar that it reaches through the BA extension object. OnClick
 * floats the toolbar between two calls on an admin object and reports visibility changes through
 * the OnCheckedChanged delegate. Enabled probes whether a COM class can be created and remembers a
 * negative result in m_tdInstalled. Checked compares the toolbar's visibility with m_tdBarVisible
 * on each poll and raises OnCheckedChanged when they differ. TDBar reads the toolbar through
 * m_extension, so the extension must have been found before TDBar is used.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.SystemUI;


namespace dalraRa.BAExtension
{
	[Guid("38567f41-dca5-44a1-a4e4-b54a981b72d7")]
	[ComVisible(true)]
	[ProgId("dalraRa.BAExtension.ShowTerritoryDesignCommand")]
	public sealed class ShowTerritoryDesignCommand : BaseCommand 
	{
        /// <summary>
        /// Delegate called with the new checked state. It may be null, and every place that raises
        /// it checks for that first.
        /// </summary>
        public TerritoryDesignCheckedChanged OnCheckedChanged;
        /// <summary>
        /// Visibility last seen by OnClick. It is kept apart from m_tdBarVisible, which only
        /// Checked updates.
        /// </summary>
        private bool m_isChecked = false;
		private BAExtension m_extension = null;
        public ShowTerritoryDesignCommand()
            : base()
		{
			this.m_caption = Common.RMW.GetStr("IDS_SHOW_TERRITORYDESIGN", this); 
			this.m_message = Common.RMW.GetStr("IDS_SHOW_TERRITORYDESIGN", this); 
			this.m_tooltip = Common.RMW.GetStr("IDS_SHOW_TERRITORYDESIGN", this); 
			this.m_name = "ShowTerritoryDesignToolCommand";
			try
			{
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAnalystTerritory16.png"));
                this.m_bitmap = bmp.GetHbitmap();
                System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAnalystTerritory32.png"));
                this.m_largeBitmap = lbmp.GetHbitmap();
			}
			catch ( Exception e )
			{
				Trace.WriteLine(e.Message, "Invalid Bitmap");
			}

            try
            {
                // Any exception from the extension lookup or the toolbar search is discarded, so
                // construction always completes; m_extension can still be null afterwards.
                if (m_extension == null)
                {
                    m_extension = Utilities.GetBAExtension(m_App) as BAExtension;
                }
                m_extension.FindTDToolbar(true);
            }
            catch
            {
            }
   
		}
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }
		public override void OnClick()
		{
			try
            {
                // The toolbar is searched for again before each click, here with false where the
                // constructor passed true, and any exception is ignored.
                m_extension.FindTDToolbar(false);
			}
			catch
			{
			}

			ICommandBar toolBar = TDBar;
			if (toolBar == null)
				return;

			// Temporary mode is switched off and document context 0 is set only around the Dock
			// call. Temporary mode and context -1 are restored afterwards, so the dock must stay
			// between the two pairs of settings.
			BA9UnmanagedTools.IBAApplicationAdmin admin = new BA9UnmanagedTools.BAApplicationAdmin();
			admin.Application = (ESRI.ArcGIS.Framework.AppRef)m_App;
			admin.SetTemporaryMode(false);
			admin.SetDocContext(0);
			
			toolBar.Dock(esriDockFlags.esriDockFloat, null);
			
			admin.SetTemporaryMode(true);
			admin.SetDocContext(-1);
            // Example: the toolbar was hidden, so m_isChecked is false, and docking made it
            // visible. m_isChecked then becomes true and listeners get true. If visibility did not
            // change, no event fires.
            if (m_isChecked != toolBar.IsVisible())
            {
                m_isChecked = toolBar.IsVisible();
                if (OnCheckedChanged != null)
                {
                    OnCheckedChanged(m_isChecked);
                }
            }
		}
	    private bool m_tdInstalled = true;
	    public override bool Enabled
	    {
	        get
	        {
	            // A negative result is cached, so after one failed probe Enabled returns false
	            // without creating any objects.
	            if (!m_tdInstalled)
	                return false; // only quickly check this value if known, since it causes object instantiation
	            // The COM probe only runs while the toolbar is not found. When the toolbar exists,
	            // the command is enabled directly.
	            if (TDBar == null)
	            {
	                // ok this is kind of a hack, but it's the fastest way i could find to 
	                // determine whether TD is installed
                    Type TDType = Type.GetTypeFromCLSID(new Guid("{29C1890F-45DE-48A5-859B-F4BA297F118C}"));
	                // A null type, a creation exception or a null instance all mark the feature as
	                // not installed.
	                if (TDType == null)
	                {
	                    m_tdInstalled = false;
	                    return false;
	                }
	                object TDObj = null;
	                try
	                {
		                TDObj = System.Activator.CreateInstance(TDType);
	                }
	                catch
	                {
		                TDObj = null;
	                }
	                if (TDObj == null)
	                {
	                    m_tdInstalled = false;
	                    return false;
	                }
	            }
	            // A successful probe leaves m_tdInstalled unchanged. The field starts as true and
	            // can only turn false.
	            return true;
	        }
	    }
        public override bool Checked
	    {
            get
            {
                ICommandBar toolBar = TDBar;
                if (toolBar == null)
                {
                    // When the toolbar is gone, a state that was visible is reset to false and
                    // announced once.
                    if (m_tdBarVisible)
                    {
                        m_tdBarVisible = false;
                        if (OnCheckedChanged != null)
                        {
                            OnCheckedChanged(m_tdBarVisible);
                        }
                    }
                    return false;
                }

                // Because the cached flag differs from the toolbar's visibility, flipping it
                // matches them. Example: a cached false with a visible bar becomes true, and
                // listeners get true.
                if (m_tdBarVisible != toolBar.IsVisible())
                {
                    m_tdBarVisible = !m_tdBarVisible;
                    if (OnCheckedChanged != null)
                    {
                        OnCheckedChanged(m_tdBarVisible);
                    }
                }
                return m_tdBarVisible;
            }
	    }
        private bool m_tdBarVisible = false;

        protected override BAInterfaces.IBA9Component MainComponent { get { return null; } }
        #region Methods
        ICommandBar TDBar
        {
            get
            {
                // Reads the toolbar from the extension on every access instead of caching it here.
                return m_extension.TerritoryDesignToolbar;
            }
        }
		#endregion

	}
}
