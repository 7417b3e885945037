/*
 * Defines one command per jump-to-location subtype; the number set through ICommandSubType selects
 * which location the extension reports and jumps to. Caption and OnClick look up the BA extension
 * on first use and cache it. Without the extension, the caption falls back to a numbered
 * placeholder and clicking does nothing.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using BAInterfaces;
using ESRI.ArcGIS.SystemUI;



namespace dalraRa.BAExtension
{
    [ComVisible(true)]
    [Guid("910C39CA-91D0-4bf5-A342-1A397ED4D0F5")]
    public class BAJumpToLocationCommand : BaseCommand, ICommandSubType
    {
        public BAJumpToLocationCommand()
        {
            m_bitmap = IntPtr.Zero;
            m_largeBitmap = IntPtr.Zero;

            m_caption = String.Empty;
            m_message = String.Empty;
            m_name = "BAJumpToLocationCommand";
            m_tooltip = String.Empty;
        }


        protected override IBA9Component MainComponent
        {
            get { return null; }
        }


        public override String Caption
        {
            get 
            {
                // The lookup repeats on each read until it succeeds. For subtype 3 with no
                // extension found, the caption is "JTL # 3".
                if (m_baExt == null)
                    m_baExt = Utilities.GetBAExtension();
                if (m_baExt == null)
                    return "JTL # " + m_subType;
                return (m_baExt as IJumpToLocation).get_LocationCaption(m_subType);
            }
        }

        public override String Name
        {
            get 
            { 
                // Including the subtype keeps each instance's name distinct, for example
                // BA_JumpToLocation#2.
                return "BA_JumpToLocation#" + m_subType; 
            }
        }

        public override void OnClick()
        {
            if (m_baExt == null)
                m_baExt = Utilities.GetBAExtension();
            if (m_baExt != null)
                (m_baExt as IJumpToLocation).JumpToLocation(m_subType);
        }

        #region Implementation of ICommandSubType
        private IExtension m_baExt = null;

        public int GetCount()
        {
            return 0;
        }

        private int m_subType;
        public void SetSubType(int subType)
        {
            m_subType = subType;
        }
        #endregion
    }
}
