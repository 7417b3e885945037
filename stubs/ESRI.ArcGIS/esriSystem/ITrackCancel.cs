// Stand-in for the host GIS application's API (esriSystem): the cancel tracker that long operations poll
// through Continue(), with the progressor that shows their progress.
namespace ESRI.ArcGIS.esriSystem
{
    public interface ITrackCancel
    {
        bool CancelOnClick { get; set; }
        bool CancelOnKeyPress { get; set; }
        int CheckTime { get; set; }
        bool ProcessMessages { get; set; }
        IProgressor Progressor { get; set; }
        bool TimerFired { get; }
        void Cancel();
        bool Continue();
        void Reset();
        void StartTimer(int hWnd, int Milliseconds);
        void StopTimer();
    }

    public interface IProgressor
    {
        string Message { get; set; }
        void Show();
        void Hide();
        void Step();
    }

    public interface IStepProgressor : IProgressor
    {
        int MinRange { get; set; }
        int MaxRange { get; set; }
        int Position { get; set; }
        int StepValue { get; set; }
        int OffsetPosition(int offsetValue);
    }
}
