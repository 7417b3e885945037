/*
 * Defines a geoprocessing data type whose values are strings and that the summarization combo box
 * control edits. Validation, value creation, metadata and full name all come from a wrapped stock
 * string type. Only the name, display name, help details and control identity are answered
 * locally.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Controls;
using dalraRa.Common;
using BAInterfaces;

namespace dalraRa.TradeArea
{
	/// <summary>
	/// Geoprocessing data type named "BDSSummarization"; apart from its name, display name and
	/// control it forwards to the stock string type, so values behave as plain strings.
	/// </summary>
	[Guid("7CBBE2FD-701B-42a2-9173-303C78D6A133"),
	ClassInterface(ClassInterfaceType.None)]
	public class GPBDSSummarizationType: IGPDataType
    {
        /// <summary>
        /// Wrapped string type that every delegated member calls. Because of it, values created or
        /// validated here are ordinary GP string values.
        /// </summary>
        private IGPDataType m_stringType = new GPStringTypeClass();

        public string DisplayName
        {
            get
            {
                // The localized display name is fetched on each read. The fixed Name below is what
                // identifies the type.
                return RMW.GetStr("IDS_BDS_SUMMARIZATION", this);
            }
        }

        public string MetadataFile
        {
            get
            {
                return m_stringType.MetadataFile;
            }
        }

        /// <summary>
        /// Whatever rules the stock string type applies to a value and its domain apply unchanged
        /// here.
        /// </summary>
        public IGPMessage ValidateValue(IGPValue Value, IGPDomain Domain)
        {
            return m_stringType.ValidateValue(Value, Domain);
        }

        public IName FullName
        {
            get
            {
                return m_stringType.FullName;
            }
        }

        public IGPMessage ValidateDataType(IGPDataType Type)
        {
            return m_stringType.ValidateDataType(Type);
        }

        public string Name
        {
            get
            {
                return "BDSSummarization";
            }
        }

        /// <summary>
        /// Neither a help context nor a help file is supplied.
        /// </summary>
        public int HelpContext
        {
            get
            {
                return 0;
            }
        }

        public string HelpFile
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Text becomes a stock string value, so the result carries no summarization-specific type.
        /// </summary>
        public IGPValue CreateValue(string text)
        {
            return m_stringType.CreateValue(text);
        }

        /// <summary>
        /// The control class that edits the value: the summarization control.
        /// </summary>
        public UID ControlCLSID
        {
            get
            {
                // The Guid attribute of GPBDSSummarizationCtrl is formatted with "B", which gives
                // the braced form, for example {B13DAF7E-B8BF-4a31-8D05-E147158B6F61}.
                UID result = new UIDClass();
                result.Value = typeof(GPBDSSummarizationCtrl).GUID.ToString("B");
                return result;
            }
        }
    }
}
