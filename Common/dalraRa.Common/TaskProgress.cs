namespace dalraRa.Common
{
    /// <summary>
    /// Reports the progress of a long task (e.g. building a business index) to a callback:
    /// the percent done of the whole task and the current message. A subtask covers a part of
    /// the whole range (StartSubtask(20, 60, ...)); its own percents (SetProgressOfSubtask) are
    /// mapped into that part.
    /// </summary>
    public class TaskProgress
    {
        public delegate void ProgressHandler(double numberOfPercents, string message);

        private readonly ProgressHandler m_handler;
        private double m_percents;
        private string m_message;
        private double m_subtaskMin;
        private double m_subtaskMax = 100;

        public TaskProgress(ProgressHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>The percent done of the whole task.</summary>
        public double Percents
        {
            get { return m_percents; }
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

        /// <summary>The next steps cover minPercents..maxPercents of the whole task.</summary>
        public void StartSubtask(double minPercents, double maxPercents, string message)
        {
            m_subtaskMin = minPercents;
            m_subtaskMax = maxPercents;
            m_percents = minPercents;
            m_message = message;
            Report();
        }

        /// <summary>The subtask is that many percents done.</summary>
        public void SetProgressOfSubtask(double percentsOfSubtask, string message)
        {
            m_percents = m_subtaskMin + (m_subtaskMax - m_subtaskMin) * percentsOfSubtask / 100.0;
            m_message = message;
            Report();
        }

        private void Report()
        {
            if (m_handler != null)
                m_handler(m_percents, m_message);
        }
    }
}
