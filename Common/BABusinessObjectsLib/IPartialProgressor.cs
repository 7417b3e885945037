/*
 * Lets a subtask report progress and check for cancel through a master ITrackCancel, as if it had
 * a progressor of its own. Init supplies the master. Cancel checks, Cancel and Reset go to the
 * master, and the Progressor property hands out an inner step progressor. That inner progressor
 * maps its own range onto the slice MasterMinRange to MasterMaxRange of the master's step
 * progressor. Before Init, or when the master's Progressor is not a step progressor, position
 * changes are kept only locally.
 */
using ESRI.ArcGIS.esriSystem;

namespace BABusinessObjectsLib
{
    /// <summary>
    /// A progressor for one part of a longer task: its own range is shown on the master
    /// progressor between MasterMinRange and MasterMaxRange, and cancelling the master cancels it.
    /// </summary>
    public interface IPartialProgressor
    {
        void Init(ITrackCancel master);
        int MasterMinRange { get; set; }
        int MasterMaxRange { get; set; }
    }

    public class PartialProgressorClass : IPartialProgressor, ITrackCancel, IStepProgressor
    {
        private ITrackCancel m_master;
        private readonly PartialStepProgressor m_progressor;

        public PartialProgressorClass()
        {
            m_progressor = new PartialStepProgressor(this);
        }

        public void Init(ITrackCancel master)
        {
            m_master = master;
        }

        /// <summary>
        /// These are read each time the position is set, so set them before moving the progressor.
        /// </summary>
        public int MasterMinRange { get; set; }
        public int MasterMaxRange { get; set; }

        internal ITrackCancel Master
        {
            get { return m_master; }
        }

        public bool CancelOnClick { get; set; }
        public bool CancelOnKeyPress { get; set; }
        public int CheckTime { get; set; }
        public bool ProcessMessages { get; set; }
        /// <summary>
        /// False when there is no master.
        /// </summary>
        public bool TimerFired
        {
            get { return m_master != null && m_master.TimerFired; }
        }

        public IProgressor Progressor
        {
            get { return m_progressor; }
            // Ignores the value, so the inner progressor mapped onto the master is always the one
            // returned.
            set { }
        }

        public void Cancel()
        {
            if (m_master != null)
                m_master.Cancel();
        }

        public bool Continue()
        {
            // With no master, the work is never stopped.
            return m_master == null || m_master.Continue();
        }

        public void Reset()
        {
            if (m_master != null)
                m_master.Reset();
        }

        /// <summary>
        /// No timer is run here; TimerFired reports the master's timer.
        /// </summary>
        public void StartTimer(int hWnd, int Milliseconds)
        {
        }

        public void StopTimer()
        {
        }

        /// <summary>Maps its position onto the master's step progressor.</summary>
        // The progressor's own range, as the step progressor it also is.
        string IProgressor.Message { get { return m_progressor.Message; } set { m_progressor.Message = value; } }
        /// <summary>
        /// These explicit members forward to the same inner progressor, so using this object as an
        /// IStepProgressor behaves the same as using its Progressor.
        /// </summary>
        int IStepProgressor.MinRange { get { return m_progressor.MinRange; } set { m_progressor.MinRange = value; } }
        int IStepProgressor.MaxRange { get { return m_progressor.MaxRange; } set { m_progressor.MaxRange = value; } }
        int IStepProgressor.Position { get { return m_progressor.Position; } set { m_progressor.Position = value; } }
        int IStepProgressor.StepValue { get { return m_progressor.StepValue; } set { m_progressor.StepValue = value; } }
        int IStepProgressor.OffsetPosition(int offsetValue) { return m_progressor.OffsetPosition(offsetValue); }
        void IProgressor.Show() { m_progressor.Show(); }
        void IProgressor.Hide() { m_progressor.Hide(); }
        void IProgressor.Step() { m_progressor.Step(); }

        private class PartialStepProgressor : IStepProgressor
        {
            private readonly PartialProgressorClass m_owner;
            private int m_position;

            public PartialStepProgressor(PartialProgressorClass owner)
            {
                m_owner = owner;
                // A default step of 1 makes Step advance by one unit of the progressor's own
                // range.
                StepValue = 1;
            }

            private IProgressor MasterProgressor
            {
                get { return m_owner.Master == null ? null : m_owner.Master.Progressor; }
            }

            public string Message
            {
                get { return MasterProgressor == null ? null : MasterProgressor.Message; }
                set
                {
                    if (MasterProgressor != null)
                        MasterProgressor.Message = value;
                }
            }

            public int MinRange { get; set; }
            public int MaxRange { get; set; }
            public int StepValue { get; set; }

            public int Position
            {
                get { return m_position; }
                set
                {
                    m_position = value;
                    var master = MasterProgressor as IStepProgressor;
                    if (master == null)
                        return;
                    int span = MaxRange - MinRange;
                    // Example: own range 0 to 200, position 50, master slice 20 to 60 gives part
                    // 0.25 and master position 20 + 10 = 30. An empty or reversed own range counts
                    // as finished.
                    double part = span <= 0 ? 1.0 : (double)(m_position - MinRange) / span;
                    // Clamping keeps positions outside the own range from moving the master
                    // outside its slice.
                    if (part < 0) part = 0;
                    if (part > 1) part = 1;
                    // The int cast truncates toward zero.
                    master.Position = m_owner.MasterMinRange + (int)(part * (m_owner.MasterMaxRange - m_owner.MasterMinRange));
                }
            }

            public int OffsetPosition(int offsetValue)
            {
                Position = m_position + offsetValue;
                return m_position;
            }

            public void Show()
            {
                if (MasterProgressor != null)
                    MasterProgressor.Show();
            }

            /// <summary>
            /// Does nothing, so the master's progressor stays visible for the rest of the longer
            /// task.
            /// </summary>
            public void Hide()
            {
            }

            public void Step()
            {
                Position = m_position + StepValue;
            }
        }
    }
}
