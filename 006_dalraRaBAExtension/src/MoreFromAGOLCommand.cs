/*
 * Defines a command that opens a localized address through Process.Start, optionally after a
 * warning dialog that names the user's maps directory. A global property suppresses the dialog
 * from the moment it holds bool.FalseString.
 */
namespace dalraRa.BAExtension
{ 
	using System;
	using System.Drawing;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Framework;
	using ESRI.ArcGIS.Geoprocessing;
	using dalraRa.Common;
    using BAInterfaces;

	[Guid("798B355A-EFB7-4d05-8285-F43475DB4D96")]
	[ComVisible(true)]
	public class MoreFromAGOLCommand : BaseCommand
	{
        private const string showWarningOnAddMoreAGOLMaps = "ShowWarningOnAddMoreAGOLMaps";

		public MoreFromAGOLCommand() : base()
		{
			Bitmap bmpSmall = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAddBasemap16.png"));
			m_bitmap = bmpSmall.GetHbitmap();
            Bitmap bmpLarge = new Bitmap(GetType().Assembly.GetManifestResourceStream("dalraRa.BAExtension.res.BusinessAddBasemap32.png"));
            m_largeBitmap = bmpLarge.GetHbitmap();
        }

		#region Overriden Class Methods

		public override bool Enabled
		{
			get
			{
                return Common.UtilitiesDesktop.IsBAExtensionEnabled();
			}
		}

        /// <summary>
        /// The caption is looked up on each read rather than set in the constructor.
        /// </summary>
        public override string Caption
        {
            get
            {
                return RMW.GetStr("IDS_MORE_FROM_AGOL", this);
            }
        }

        protected override IBA9Component MainComponent
        {
            get { return null; }
        }

        public override void OnClick()
        {
            IBA9PropertySet props = BAPropertiesUtilities.GetBAGlobalProperties();

            bool needCancel = false;

            // The warning appears for any value other than exactly "False", including a missing
            // property or a non-string value, which the as cast turns into null.
            if (props.GetProperty(showWarningOnAddMoreAGOLMaps) as string != bool.FalseString)
            {
                using (MoreAGOLMapsForm frm = new MoreAGOLMapsForm())
                {
                    frm.WarningText = string.Format(RMW.GetStr("IDS_MORE_FROM_AGOL_WARNING", this), BAInternetLayerMultiItems.GetUserAGOLMapsDirectory());

                    // Cancel skips opening the address. The "don't show again" choice is saved
                    // whichever button closed the dialog.
                    if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        needCancel = true;
                    }

                    if (frm.DontShowAgain)
                    {
                        props.SetProperty(showWarningOnAddMoreAGOLMaps, bool.FalseString);
                    }
                }
            }

            if (!needCancel)
            {
                // This runs when there is no warning to show or when the dialog was not cancelled.
                Process.Start(Common.RMW.GetStr("IDS_MORE_FROM_AGOL_URL", this));
            }
        }


		#endregion

    }

}
