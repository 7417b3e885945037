/*
 * Gives progress feedback tied to an owner window handle. A long operation gets a 0 to 100 step
 * progressor that doubles as the cancel tracker, and a quick operation gets a disposable wait
 * cursor.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using dalraRa.BAAddBusinessListings.res;
using dalraRa.Common;

namespace dalraRa.BAAddBusinessListings
{
    internal class SearchProgressorImpl : SearchProgressor
    {
        private readonly IntPtr owner;

        public SearchProgressorImpl(IntPtr owner)
        {
            this.owner = owner;
        }

        public override ITrackCancel StartLongOperation()
        {
            return ProgressorUtilitiesDesktop.CreateStepProgressor(owner, localization.IDS_ADD_BUSINESS, 0, 100);
        }

        public override IDisposable StartQuickOperation()
        {
            return new WaitCursor();
        }
    }
}
