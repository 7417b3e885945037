/*
 * Starts site prospecting from a single found item. The abstract base reads the document's context
 * item set and lets each subclass turn the one item into a point and a site name. It stores a
 * projected copy of that point, and MainComponent builds the find dialog component from the stored
 * point. The point is captured only as a side effect of Enabled, so MainComponent relies on
 * Enabled having returned true before it. One subclass takes address find results and keeps their
 * names; the other takes feature find results and uses a fixed resource string as the name.
 */
using System.Runtime.InteropServices;
using dalraRa.Common;
using BaseComponents;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using dalraRa.TradeArea;

namespace dalraRa.BAExtension
{
	//Shared by both commands, find by address and find by features
    [ComVisible(false)]
    public abstract class SiteProspectingFindCommandBase : Common.BaseCommand
    {
        /// <summary>
        /// Point captured by the last successful Enabled check, already projected to the default
        /// spatial reference. It is null until then.
        /// </summary>
        private IPoint m_point;

        protected override BAInterfaces.IBA9Component MainComponent
        {
            // Uses the point and the name left behind by the most recent Enabled call.
            get { return new SiteProspectingFindDialogComponent(m_point, GetSiteName()); }
        }

        /// <summary>
        /// Returns the single element of the context item set. It returns null when there is no set
        /// or the set holds zero or several items; for example, a set of two find results disables
        /// the command.
        /// </summary>
        protected virtual object GetData(IMxDocument doc)
        {
            ESRI.ArcGIS.esriSystem.ISet set = doc.ContextItem as ESRI.ArcGIS.esriSystem.ISet;
            if (set == null)
            {
                return null;
            }

            if (set.Count != 1)
            {
                return null;
            }

            // Reset rewinds the enumerator so that Next yields the first and only element.
            set.Reset();
            return set.Next();
        }

        /// <summary>
        /// Implementations return null for data they do not recognize, and a null point disables
        /// the command.
        /// </summary>
        protected abstract IPoint GetPoint(object data);

        protected abstract string GetSiteName();

        public override bool Enabled
        {
            get
            {
				// Check the designated license
                if (!base.Enabled)
                {
                    return false;
                }

                if (m_App == null)
                {
                    return false;
                }

                IMxDocument doc = m_App.Document as IMxDocument;
                if (doc == null)
                {
                    return false;
                }
                // GetData can return null. The GetPoint overrides in this file answer that with
                // null, which disables the command.
                object data = GetData(doc);

                IPoint pnt = GetPoint(data);
                if (pnt == null)
                {
                    return false;
                }
                // The clone is projected, not the document's own geometry, and it replaces m_point
                // on every successful check.
                m_point = (IPoint)((ESRI.ArcGIS.esriSystem.IClone)pnt).Clone();

                m_point.Project(SRUtilities.CreateDefaultSR());

                return true;
            }
        }
    }

    //***********************************Find Address Command ***********************
    [ComVisible(true)]
    [Guid("DA72BA6D-E1E1-498b-9772-C07D430A9971")]
    public class SiteProspectingFindAddressCommand : SiteProspectingFindCommandBase
    {
        /// <summary>
        /// Set by GetPoint from the address find result, so GetSiteName returns the name of the
        /// last item Enabled examined. It is empty before that.
        /// </summary>
        private string m_siteName = "";

        public SiteProspectingFindAddressCommand()
        {
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap16_2.png"));
            this.m_bitmap = bmp.GetHbitmap();
            System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap32_2.png"));
            this.m_largeBitmap = lbmp.GetHbitmap();
			this.m_caption  = Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_ADDRESS_CAPTION", typeof(SiteProspectingFindAddressCommand));
			this.m_name     = "BA9SiteProspectingFindAddressCommand";
			this.m_message  = Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_ADDRESS_MESSAGE", typeof(SiteProspectingFindAddressCommand));
			this.m_tooltip  = Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_ADDRESS_TOOLTIP", typeof(SiteProspectingFindAddressCommand));
			try
			{
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_ADDRESS_HELP_CONTEXT_ID", typeof(SiteProspectingFindAddressCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}
        }

        protected override IPoint GetPoint(object data)
        {
            ESRI.ArcGIS.LocationUI.IAddressFindData afd = data as ESRI.ArcGIS.LocationUI.IAddressFindData;
            if (afd == null)
            {
                return null;
            }
            // The name is stored even when the geometry then turns out not to be a point.
            this.m_siteName = afd.Name;
            return afd.Geometry as IPoint;
        }

        protected override string GetSiteName()
        {
            return m_siteName;
        }
    }

    //***********************************Find Feature Command ***********************
    [ComVisible(true)]
    [Guid("5AD644E8-60DF-4337-9871-8A3E3B26E323")]
    public class SiteProspectingFindFeaturesCommand : SiteProspectingFindCommandBase
    {
       public SiteProspectingFindFeaturesCommand()
	    {
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap16_2.png"));
            this.m_bitmap = bmp.GetHbitmap();
            System.Drawing.Bitmap lbmp = new System.Drawing.Bitmap(this.GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessSPClickOnMap32_2.png"));
            this.m_largeBitmap = lbmp.GetHbitmap();
			this.m_caption  = Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_FEATURE_CAPTION", typeof(SiteProspectingFindFeaturesCommand));
			this.m_name     = "BA9SiteProspectingFindFeatureCommand";
			this.m_message  = Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_FEATURE_MESSAGE", typeof(SiteProspectingFindFeaturesCommand));
			this.m_tooltip  = Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_FEATURE_TOOLTIP", typeof(SiteProspectingFindFeaturesCommand));
			try
			{
				m_helpContextID = int.Parse(Common.RMW.GetStr("IDS_SITEPROSPECTING_FIND_FEATURE_HELP_CONTEXT_ID", typeof(SiteProspectingFindFeaturesCommand)));
			}
			catch
			{
				m_helpContextID = 0;
			}

	    }

		protected override IPoint GetPoint(object data)
		{
	        ESRI.ArcGIS.Carto.IFeatureFindData2 ffd = data as ESRI.ArcGIS.Carto.IFeatureFindData2;
            if (ffd == null)
            {
                return null;
            }
            // ShapeCopy gives a copy of the feature geometry. Any shape that is not a point gives
            // null here and disables the command.
            return ffd.Feature.ShapeCopy as IPoint;
        }

        protected override string GetSiteName()
        {
            // Feature results have no name of their own, so a fixed resource string is used.
            return Common.RMW.GetStr("IDS_RESULT_FROM_FIND", this);
        }
    }
}
