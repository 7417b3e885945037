// Stand-in for the host GIS application's API (Geoprocessing): the result of a tool run (status, messages, outputs),
// the process description a tool run takes, and the list of names that the geoprocessor's List* methods give.
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGeoProcessorResult
    {
        string ResultID { get; }
        esriJobStatus Status { get; }
        object ReturnValue { get; }
        int OutputCount { get; }
        IGPValue GetOutput(int index);
        IGPMessages GetResultMessages();
    }

    public class GeoProcessorResult : IGeoProcessorResult
    {
        private static int s_nextId;
        private readonly List<IGPValue> m_outputs = new List<IGPValue>();

        public GeoProcessorResult()
        {
            ResultID = System.Threading.Interlocked.Increment(ref s_nextId).ToString();
            Messages = new GPMessagesClass();
            Status = esriJobStatus.esriJobNew;
        }

        public string ResultID { get; private set; }
        public esriJobStatus Status { get; set; }
        public IGPMessages Messages { get; set; }

        /// <summary>The text of the first output, null when there is none.</summary>
        public object ReturnValue
        {
            get { return m_outputs.Count == 0 ? null : m_outputs[0].GetAsText(); }
        }

        public int OutputCount
        {
            get { return m_outputs.Count; }
        }

        public void AddOutput(IGPValue value)
        {
            m_outputs.Add(value);
        }

        public IGPValue GetOutput(int index)
        {
            return m_outputs[index];
        }

        public IGPMessages GetResultMessages()
        {
            return Messages;
        }
    }

    public class GeoProcessorResultClass : GeoProcessorResult
    {
    }

    /// <summary>A tool run described as an object: the tool's name and its parameter values in order.</summary>
    public interface IGPProcess
    {
        string ToolName { get; }
        IVariantArray ParameterValues { get; }
    }

    public interface IGpEnumList
    {
        /// <summary>The next name, or an empty string after the last one.</summary>
        string Next();
        void Reset();
    }

    public class GpEnumList : IGpEnumList
    {
        private readonly List<string> m_names;
        private int m_pos;

        public GpEnumList(IEnumerable<string> names)
        {
            m_names = new List<string>(names);
        }

        public string Next()
        {
            return m_pos < m_names.Count ? m_names[m_pos++] : "";
        }

        public void Reset()
        {
            m_pos = 0;
        }
    }
}
