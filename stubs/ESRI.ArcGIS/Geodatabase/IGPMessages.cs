// Stand-in for the host GIS API: the messages of a geoprocessing function (information, warnings, errors).
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPMessage
    {
        esriGPMessageType Type { get; set; }
        string Description { get; set; }
        int ErrorCode { get; set; }
        bool IsError();
        bool IsWarning();
        bool IsAbort();
        bool IsInformational();
    }

    public interface IGPMessages
    {
        int Count { get; }
        esriGPMessageSeverity MaxSeverity { get; }
        IGPMessage GetMessage(int index);
        void Add(IGPMessage message);
        void AddMessage(string message);
        void AddWarning(string message);
        void AddError(int errorCode, string message);
        void AddAbort(string message);
        void AddMessages(IGPMessages messages);
        void Replace(int index, IGPMessage message);
        void Clear();
    }

    public class GPMessage : IGPMessage
    {
        public esriGPMessageType Type { get; set; }
        public string Description { get; set; }
        public int ErrorCode { get; set; }
        public bool IsError() { return Type == esriGPMessageType.esriGPMessageTypeError; }
        public bool IsWarning() { return Type == esriGPMessageType.esriGPMessageTypeWarning; }
        public bool IsAbort() { return Type == esriGPMessageType.esriGPMessageTypeAbort; }
        public bool IsInformational() { return Type == esriGPMessageType.esriGPMessageTypeInformative; }

        public override string ToString()
        {
            return Description;
        }
    }

    public class GPMessageClass : GPMessage
    {
    }

    public class GPMessages : IGPMessages
    {
        private readonly List<IGPMessage> m_messages = new List<IGPMessage>();

        public int Count { get { return m_messages.Count; } }

        public esriGPMessageSeverity MaxSeverity
        {
            get
            {
                if (m_messages.Any(m => m.IsAbort())) return esriGPMessageSeverity.esriGPMessageSeverityAbort;
                if (m_messages.Any(m => m.IsError())) return esriGPMessageSeverity.esriGPMessageSeverityError;
                if (m_messages.Any(m => m.IsWarning())) return esriGPMessageSeverity.esriGPMessageSeverityWarning;
                return esriGPMessageSeverity.esriGPMessageSeverityInformative;
            }
        }

        public IGPMessage GetMessage(int index) { return m_messages[index]; }
        public void Add(IGPMessage message) { m_messages.Add(message); }

        private void Add(esriGPMessageType type, int code, string text)
        {
            m_messages.Add(new GPMessageClass { Type = type, ErrorCode = code, Description = text });
        }

        public void AddMessage(string message) { Add(esriGPMessageType.esriGPMessageTypeInformative, 0, message); }
        public void AddWarning(string message) { Add(esriGPMessageType.esriGPMessageTypeWarning, 0, message); }
        public void AddError(int errorCode, string message) { Add(esriGPMessageType.esriGPMessageTypeError, errorCode, message); }
        public void AddAbort(string message) { Add(esriGPMessageType.esriGPMessageTypeAbort, 0, message); }

        public void AddMessages(IGPMessages messages)
        {
            for (int i = 0; i < messages.Count; i++)
                m_messages.Add(messages.GetMessage(i));
        }

        public void Replace(int index, IGPMessage message)
        {
            while (m_messages.Count <= index)
                m_messages.Add(new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeEmpty, Description = "" });
            m_messages[index] = message;
        }

        public void Clear() { m_messages.Clear(); }
    }

    public class GPMessagesClass : GPMessages
    {
    }
}
