namespace BABusinessObjectsLib
{
    /// <summary>
    /// Lets long business-listings work be stopped by the user and report its progress by subtasks.
    /// </summary>
    public interface IABLStopper
    {
        /// <summary>False when the work must stop.</summary>
        bool CanContinue();

        void SetProgressOfSubtask(double dNumberOfPercentsOfSubtask);

        void StartSubtask(double dMinOfSubtaskPercentRange, double dMaxOfSubtaskPercentRange, string sMessage);
    }
}
