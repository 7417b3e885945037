using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace dalraRa.Common
{
    /// <summary>
    /// The variables of a Huff model: the distance with its exponent (negative: the pull of a store
    /// falls with distance) and the store attraction variables (store fields) with theirs. The
    /// fit of a calibrated model (RMS errors) goes with them; -1 means not calibrated. As text the
    /// variables are XML.
    /// </summary>
    [Serializable]
    public class HuffModelVariables
    {
        /// <summary>
        /// A model variable: its name and exponent.
        /// </summary>
        [Serializable]
        public class DistanceVariable
        {
            public string Name { get; set; }
            public double Exponent { get; set; }
        }

        /// <summary>
        /// A store attraction variable: the store field's name and its exponent.
        /// </summary>
        [Serializable]
        public class AttractionVariable
        {
            public string Name { get; set; }
            public double Exponent { get; set; }
        }

        private DistanceVariable m_distance = new DistanceVariable { Name = "Distance", Exponent = -1.5 };
        private List<AttractionVariable> m_attractions = new List<AttractionVariable>();

        public HuffModelVariables()
        {
            RMSError = -1;
            RMSErrorLinear = -1;
        }

        public DistanceVariable Distance
        {
            get { return m_distance; }
            set { m_distance = value; }
        }

        public List<AttractionVariable> Attractions
        {
            get { return m_attractions; }
            set { m_attractions = value ?? new List<AttractionVariable>(); }
        }

        public double RMSError { get; set; }

        public double RMSErrorLinear { get; set; }

        public string GetAsText()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(HuffModelVariables));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Takes the variables from text written by GetAsText.
        /// </summary>
        public void SetAsText(string text)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(HuffModelVariables));
            using (StringReader reader = new StringReader(text))
            {
                HuffModelVariables read = (HuffModelVariables)serializer.Deserialize(reader);
                Distance = read.Distance;
                Attractions = read.Attractions;
                RMSError = read.RMSError;
                RMSErrorLinear = read.RMSErrorLinear;
            }
        }
    }
}
