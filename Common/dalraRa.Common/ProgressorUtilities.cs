using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace dalraRa.Common
{
    /// <summary>
    /// Step progress of long operations through a cancel tracker and its progressor (the
    /// progress dialog). Every helper accepts a null tracker and then does nothing.
    /// </summary>
    public static class ProgressorUtilities
    {
        /// <summary>
        /// A tracker with a progress dialog titled with the text, ranging from min to max.
        /// </summary>
        public static ITrackCancel CreateStepProgressor(object owner, string title, int min, int max)
        {
            return ProgressorUtilitiesDesktop.CreateStepProgressor(owner, title, min, max);
        }

        private static IStepProgressor StepProgressor(ITrackCancel trackCancel)
        {
            return trackCancel == null ? null : trackCancel.Progressor as IStepProgressor;
        }

        public static void ShowProgressor(ITrackCancel trackCancel)
        {
            if (trackCancel != null && trackCancel.Progressor != null)
                trackCancel.Progressor.Show();
        }

        public static void HideProgressor(ITrackCancel trackCancel)
        {
            if (trackCancel != null && trackCancel.Progressor != null)
                trackCancel.Progressor.Hide();
        }

        public static void SetMessage(ITrackCancel trackCancel, string message)
        {
            if (trackCancel != null && trackCancel.Progressor != null)
                trackCancel.Progressor.Message = message;
        }

        public static void SetRange(ITrackCancel trackCancel, int min, int max)
        {
            SetRange(trackCancel, min, max, 1);
        }

        /// <summary>Sets the range and the step, and moves to the start.</summary>
        public static void SetRange(ITrackCancel trackCancel, int min, int max, int step)
        {
            IStepProgressor progressor = StepProgressor(trackCancel);
            if (progressor == null)
                return;
            progressor.MinRange = min;
            progressor.MaxRange = max;
            progressor.StepValue = step;
            progressor.Position = min;
        }

        public static void SetPosition(ITrackCancel trackCancel, int position)
        {
            IStepProgressor progressor = StepProgressor(trackCancel);
            if (progressor != null)
                progressor.Position = position;
        }

        public static void DoStep(ITrackCancel trackCancel)
        {
            if (trackCancel != null && trackCancel.Progressor != null)
                trackCancel.Progressor.Step();
        }

        public static void DoStep(IStepProgressor progressor)
        {
            if (progressor != null)
                progressor.Step();
        }

        /// <summary>A partial progressor (both a cancel tracker and a step progressor) steps its own range.</summary>
        public static void DoStep(BABusinessObjectsLib.PartialProgressorClass progressor)
        {
            DoStep((IStepProgressor)progressor);
        }

        /// <summary>Throws CancelException when the user has cancelled.</summary>
        public static void CheckCancel(ITrackCancel trackCancel)
        {
            if (trackCancel != null && !trackCancel.Continue())
                throw new CancelException();
        }

        public static void DoStepWithCheckCancel(ITrackCancel trackCancel)
        {
            DoStep(trackCancel);
            CheckCancel(trackCancel);
        }

        /// <summary>Moves to the end of the range and hides the dialog.</summary>
        public static void CompleteProgressor(ITrackCancel trackCancel)
        {
            IStepProgressor progressor = StepProgressor(trackCancel);
            if (progressor != null)
                progressor.Position = progressor.MaxRange;
            HideProgressor(trackCancel);
        }
    }
}
