// Stand-in for the host GIS application's API (Display): the cancel tracker. Continue() answers false once Cancel()
// was called (by the progress dialog's Cancel button or by the code).
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Display
{
    public class CancelTracker : ITrackCancel
    {
        private bool m_cancelled;
        private DateTime m_timerEnd = DateTime.MaxValue;

        public bool CancelOnClick { get; set; }
        public bool CancelOnKeyPress { get; set; }
        public int CheckTime { get; set; }
        public bool ProcessMessages { get; set; }
        public IProgressor Progressor { get; set; }

        public bool TimerFired
        {
            get { return DateTime.Now >= m_timerEnd; }
        }

        public void Cancel()
        {
            m_cancelled = true;
        }

        /// <summary>
        /// Continue ignores CancelOnClick, CancelOnKeyPress and CheckTime and reports only
        /// Cancel(); in ArcObjects, with those set, Continue also cancels on an Esc key press or a
        /// click.
        /// </summary>
        public bool Continue()
        {
            if (ProcessMessages)
            {
                try
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                catch
                {
                }
            }
            return !m_cancelled;
        }

        public void Reset()
        {
            m_cancelled = false;
        }

        public void StartTimer(int hWnd, int Milliseconds)
        {
            m_timerEnd = DateTime.Now.AddMilliseconds(Milliseconds);
        }

        public void StopTimer()
        {
            m_timerEnd = DateTime.MaxValue;
        }
    }

    public class CancelTrackerClass : CancelTracker
    {
    }
}
