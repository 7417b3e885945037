// Stand-in for the host GIS application's API (Framework): the progress dialog of long operations. It keeps the
// step progress and the texts, and tells the cancel tracker when the user cancels (Cancel()).
using System.Diagnostics;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IProgressDialog2
    {
        string Title { get; set; }
        string Description { get; set; }
        bool CancelEnabled { get; set; }
        esriProgressAnimationTypes Animation { get; set; }
        void ShowDialog();
        void HideDialog();
    }

    public interface IProgressDialogFactory
    {
        IStepProgressor Create(ITrackCancel trackCancel, int parentHWND);
    }

    public class ProgressDialogFactory : IProgressDialogFactory
    {
        /// <summary>A new dialog tied to the tracker: the tracker's Progressor becomes the dialog.</summary>
        public IStepProgressor Create(ITrackCancel trackCancel, int parentHWND)
        {
            ProgressDialog dialog = new ProgressDialog(trackCancel);
            if (trackCancel != null)
                trackCancel.Progressor = dialog;
            return dialog;
        }
    }

    public class ProgressDialogFactoryClass : ProgressDialogFactory
    {
    }

    public class ProgressDialog : IStepProgressor, IProgressDialog2
    {
        private readonly ITrackCancel m_trackCancel;
        private string m_message;

        public ProgressDialog(ITrackCancel trackCancel)
        {
            m_trackCancel = trackCancel;
            StepValue = 1;
            MaxRange = 100;
            CancelEnabled = true;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public bool CancelEnabled { get; set; }
        public esriProgressAnimationTypes Animation { get; set; }
        public bool Visible { get; private set; }
        public int MinRange { get; set; }
        public int MaxRange { get; set; }
        public int Position { get; set; }
        public int StepValue { get; set; }

        public string Message
        {
            get { return m_message; }
            set
            {
                m_message = value;
                // The message goes only to the trace listeners in this stub, whereas the host's
                // dialog shows it as text in its window.
                Trace.WriteLine(value, "Progress");
            }
        }

        public void ShowDialog()
        {
            // This stub only sets Visible, while the host's progress dialog opens a window on
            // screen.
            Visible = true;
        }

        public void HideDialog()
        {
            Visible = false;
        }

        public void Show()
        {
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        public void Step()
        {
            Position = System.Math.Min(MaxRange, Position + StepValue);
        }

        public int OffsetPosition(int offsetValue)
        {
            int old = Position;
            Position = System.Math.Max(MinRange, System.Math.Min(MaxRange, Position + offsetValue));
            return old;
        }

        /// <summary>The user's Cancel button: the tracker's Continue() answers false from now on.</summary>
        public void Cancel()
        {
            if (CancelEnabled && m_trackCancel != null)
                m_trackCancel.Cancel();
        }
    }
}
