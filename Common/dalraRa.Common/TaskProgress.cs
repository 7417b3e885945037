namespace dalraRa.Common
{
    /// <summary>
    /// Reports the progress of a long task (e.g. building a business index) to a callback:
    /// the percent done and the current message.
    /// </summary>
    public class TaskProgress
    {
        public delegate void ProgressHandler(double numberOfPercents, string message);

        private readonly ProgressHandler m_handler;
        private double m_percents;
        private string m_message;

        public TaskProgress(ProgressHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>Setting the percent done reports it with the current message.</summary>
        public double Percents
        {
            get { return m_percents; }
            set
            {
                m_percents = value;
                Report();
            }
        }

        /// <summary>Setting the message reports it with the current percent done.</summary>
        public string Message
        {
            get { return m_message; }
            set
            {
                m_message = value;
                Report();
            }
        }

        private void Report()
        {
            if (m_handler != null)
                m_handler(m_percents, m_message);
        }
    }
}
