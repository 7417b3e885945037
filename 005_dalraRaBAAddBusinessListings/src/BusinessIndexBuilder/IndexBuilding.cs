/*
 * Builds per-field index metadata for a feature class and supplies the sort keys used to order
 * OIDs by field value, along with a registry-controlled debug log and profiler.
 * BusinessIndexFieldInfo records where a field sits in the feature class, maps each OID to a
 * compact index value, and keeps one OID per index value so FieldValueProvider can read the real
 * value back. IndexToOIDs inverts that mapping when asked. PackedValueReference and
 * FieldValueForOID hold only an OID and resolve it through static stores (AllValues,
 * FieldValueProvider), so those statics must be set before any sort runs; both also force garbage
 * collection now and then during long sorts. Debug_ is a static front for one DebugLog_, which
 * writes messages tagged with the caller's location and sums timing gaps per code place for
 * OutputProfileLog.
 */
namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    #region Imports
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Text;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.IO;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using BABusinessObjectsLib;
    #endregion

    #region BusinessIndexFieldInfo

    /// <summary>
    /// Describes one field taking part in the business index: its position and type in the feature
    /// class, optional value ranges, and the mappings between OIDs, compact index values and real
    /// field values that the index builder fills in after construction.
    /// </summary>
    [Serializable]
    public class BusinessIndexFieldInfo
    {
        #region Constructors

        public BusinessIndexFieldInfo(string fieldName, IFeatureClass featureClass, bool isOIDsStartedFrom1, RangeInfo[] ranges)
        {
            // A null feature class is rejected before any of its members are touched, so every
            // later line can use it directly.
            if (featureClass == null)
            {
                throw new Exception("Bad feature class object passed");
            }

            IsOIDsStartedFrom1 = isOIDsStartedFrom1;

            FieldName = fieldName;
            // A field classified by ranges gets a distinct name in the index, for example "SALES"
            // becomes "SALES_Ranges", so it cannot clash with a plain index on the same field.
            FieldNameInIndex = fieldName + (ranges != null ? "_Ranges" : "");
            // FindField returns -1 when the field is absent, which the following check turns into
            // an exception whose message names the field and the dataset.
            FieldIndex = featureClass.FindField(fieldName);
            if (FieldIndex < 0)
            {
                throw new Exception("Cannot find field " + fieldName + " in feature class " + (featureClass as IDataset).Name);
            }
            // Type and variant type are read once here and cached, so later code never needs the
            // feature class again to learn them.
            FieldType = featureClass.Fields.get_Field(FieldIndex).Type;
            VariantTypeOfValue = featureClass.Fields.get_Field(FieldIndex).VarType;
            Ranges = ranges;
            // The flag is fixed from whether ranges were supplied at construction; assigning
            // Ranges later does not change IsClassifiedByRanges.
            m_isClassifiedByRanges = (ranges != null);
        }

        /// <summary>
        /// Convenience overload for a field indexed by its distinct values rather than by ranges.
        /// </summary>
        public BusinessIndexFieldInfo(string fieldName, IFeatureClass featureClass, bool isOIDsStartedFrom1)
            : this(fieldName, featureClass, isOIDsStartedFrom1, null)
        {
        }

        #endregion Constructors

        #region Public properties and fields

        public string FieldName;

        public string FieldNameInIndex;

        public int FieldIndex;

        public esriFieldType FieldType;

        /// <summary>
        /// When true, position 0 of OidToIndexValue stands for OID 1, so IndexToOIDs adds 1 to
        /// every position to get the real OID.
        /// </summary>
        public bool IsOIDsStartedFrom1 {get; private set;}

        /// <summary>
        /// GetRangeIndex binary-searches this array, so it must be sorted ascending by Min
        /// (RangeInfo.CompareTo orders by Min) and its ranges must not overlap.
        /// </summary>
        public RangeInfo[] Ranges;

        public PackedValues OidToValue;

        public FieldValueProvider FieldValueProvider;

        public OidToIndexValue OidToIndexValue;

        /// <summary>
        /// Entry i holds an OID whose feature carries the value of index value i, so the real value
        /// can be fetched on demand through FieldValueProvider instead of being stored; its Count
        /// is the number of index values.
        /// </summary>
        public List<int> IndexValueToOidForExctractingRealValue;

        // Oid to index of sorting order
        public OidToIndexValue OidToIndexInSortingOrder;

        public int NumberOfBytesOfIndexValue;

        public int VariantTypeOfValue;
       
        /// <summary>
        /// Defaults to false; it is only changed by code outside this class.
        /// </summary>
        public bool IsNonIndexed = false;

        public bool IsClassifiedByRanges
        {
            get
            {
                return m_isClassifiedByRanges;
            }
        }

        /// <summary>
        /// Lazily yields one UniqueValueInfo per index value, pairing the real value read through
        /// FieldValueProvider with the OIDs that share it. FieldValueProvider and the mapping lists
        /// must still be valid when the sequence is enumerated, not just when the property is read.
        /// </summary>
        public IEnumerable<UniqueValueInfo> UniqueValuesWithOIDs
        {
            get
            {
                // Taken once into a local because the getter builds a fresh structure unless one
                // was assigned, so reading the property inside the loop would rebuild it on every
                // step.
                ArrayOfArrays<int> indexToOIDs = IndexToOIDs;
                for (int indexValue = 0; indexValue < indexToOIDs.Count; indexValue++)
                {
                    int oidForExctractingRealValue = IndexValueToOidForExctractingRealValue[indexValue];
                    object realValue = FieldValueProvider.GetValue(oidForExctractingRealValue);
                    UniqueValueInfo uniqueValue = new UniqueValueInfo(realValue, indexValue, indexToOIDs[indexValue]);
                    
                    yield return uniqueValue;
                }
            }
        }
        
        /// <summary>
        /// Lazily yields the real value for each index value in index order, one FieldValueProvider
        /// lookup per entry.
        /// </summary>
        public IEnumerable<object> IndexToValue
        {
            get
            {
                foreach (int oidForExctractingRealValue in IndexValueToOidForExctractingRealValue)
                {
                    object realValue = FieldValueProvider.GetValue(oidForExctractingRealValue);
                    
                    yield return realValue;
                }
            }
        }

        /// <summary>
        /// Inverts OidToIndexValue into one OID list per index value. If a value was assigned
        /// through the setter it is returned as is; otherwise a new ArrayOfArrays is built on each
        /// get without being stored.
        /// </summary>
        public ArrayOfArrays<int> IndexToOIDs
        {
            get
            {
                if (m_indexToOIDs == null)
                {
                    // Array positions start at 0 but OIDs may start at 1, so this offset converts
                    // a position back into a real OID.
                    int oidOfFirstFeature = IsOIDsStartedFrom1 ? 1 : 0;
                    // Every value stored in OidToIndexValue must be below this count, since it is
                    // used directly as an array subscript.
                    int numberOfIndexes = IndexValueToOidForExctractingRealValue.Count;
                    List<int>[] indexToOIDsReversource = new List<int>[numberOfIndexes];
                    // Scanning positions in ascending order keeps each OID list sorted. For
                    // example, with OIDs starting at 1 and OidToIndexValue = [1, 0, 1], index 0
                    // gets [2] and index 1 gets [1, 3].
                    for (int oid = 0; oid < OidToIndexValue.Length; oid++)
                    {
                        int index = OidToIndexValue[oid];
                        if (indexToOIDsReversource[index] == null)
                        {
                            // Most index values are expected to hold few OIDs, so each list starts
                            // with capacity 1 and grows only as needed.
                            indexToOIDsReversource[index] = new List<int>(1);
                        }
                        (indexToOIDsReversource[index]).Add(oid + oidOfFirstFeature);
                    }
                    ArrayOfArrays<int> indexToOIDs = new ArrayOfArrays<int>();
                    foreach (List<int> oids in indexToOIDsReversource)
                    {
                        indexToOIDs.AddArray(oids);
                    }

                    return indexToOIDs;
                }
                else
                {
                    return m_indexToOIDs;
                }
            }
            set
            {
                m_indexToOIDs = value;
            }
        }

        #endregion Public properties and fields

        #region Public methods

        /// <summary>
        /// Binary search for the range containing value. With ranges 1..9, 10..99 and 100..999 and
        /// value 150, the first probe is 10..99 (150 &gt; 99, move right) and the second is
        /// 100..999, so 2 is returned. An empty Ranges array skips the loop and returns -1.
        /// </summary>
        public int GetRangeIndex(int value)
        {
            int minIndex = 0;
            int maxIndex = Ranges.Length - 1;
            int cur = -1;
            while (minIndex <= maxIndex)
            {
                cur = (maxIndex + minIndex)/2;
                RangeInfo range = Ranges[cur];
                // A value of 0 is taken into a probed range whose lower bound is 1. For value 0
                // with the ranges above, the first probe 10..99 moves left, then 1..9 matches here
                // and 0 is returned.
                if (range.Min == 1 && value == 0)
                {
                    break;
                }

                // Below the probed range's lower bound, so the search continues in the left half.
                if (value < range.Min)
                {
                    maxIndex = cur - 1;
                    continue;
                }
                if (value <= range.Max)
                {
                    break;
                }
                
                // Above the probed range's upper bound, so the search continues in the right half.
                minIndex = cur + 1;
            }

            return cur;
        }

        /// <summary>
        /// Produces a one-line summary such as "SALES, classified by 5 ranges, 5 index values, 1
        /// bytes for index value"; the middle parts are left out when the field has no ranges or
        /// the index values are not yet known.
        /// </summary>
        public override string ToString()
        {
            string title = FieldName + (m_isClassifiedByRanges ? ", classified by " + (this.Ranges != null ? this.Ranges.Length : -1) + " ranges" : "") 
                + (this.IndexValueToOidForExctractingRealValue != null ? ", " + this.IndexValueToOidForExctractingRealValue.Count + " index values" : "")
                + ", " + NumberOfBytesOfIndexValue + " bytes for index value";
            
            return title;
        }

        #endregion Public methods

        #region Private fields

        private bool m_isClassifiedByRanges;
        private ArrayOfArrays<int> m_indexToOIDs;

        #endregion Private fields
    }
            
    #endregion BusinessIndexFieldInfo

    #region RangeInfo

    /// <summary>
    /// A closed interval Min..Max with a display title, used to classify numeric field values.
    /// </summary>
    [Serializable]
    public struct RangeInfo : IComparable
    {
        public string Title;

        public int Max;

        public int Min;

        public RangeInfo(int min, int max, string title)
        {
            Min = min;
            Max = max;
            Title = title;
        }

        /// <summary>
        /// Orders ranges by lower bound only, which is the order GetRangeIndex needs; Max and Title
        /// are ignored, so two ranges with the same Min compare equal. Passing anything other than
        /// a RangeInfo throws InvalidCastException from the unboxing cast.
        /// </summary>
        public int CompareTo(object other)
        {
            RangeInfo otherRange = (RangeInfo) other;
            if (this.Min > otherRange.Min)
            {
                return 1;
            }
            if (this.Min < otherRange.Min)
            {
                return -1;
            }
            return 0;
        }

        public override string ToString()
        {
            // Formats as, for example, "Low (0 : 9)".
            return this.Title + " (" + this.Min + " : " + this.Max + ")";
        }
    }
            
    #endregion RangeInfo

    #region UniqueValueInfo

    /// <summary>
    /// Plain holder pairing one distinct field value with its index value and the OIDs that carry
    /// it.
    /// </summary>
    public class UniqueValueInfo
    {
        public object UniqueValue;
        public int IndexValue;
        public IEnumerable<int> OIDs;

        public UniqueValueInfo(object uniqueValue, int indexValue, IEnumerable<int> oids)
        {
            UniqueValue = uniqueValue;
            IndexValue = indexValue;
            OIDs = oids;
        }
    }

    #endregion UniqueValueInfo

    #region CharDecoder - struct made just to avoid heap allocation in PackedValueReference.CompareTo()

    /// <summary>
    /// Steps through the UTF-8 bytes of one packed value one character at a time, so two values can
    /// be compared without first decoding them into strings.
    /// </summary>
    public struct CharDecoder
    {
        #region Public fields and properties

        public PackedValueInfo PackedValueInfo
        {
            get
            {
                return this.m_packedValueInfo;
            }
            set
            {
                // Assigning a new packed value always restarts decoding at its first byte.
                this.m_packedValueInfo = value;
                Reset();
            }
        }

        #endregion Public fields and properties

        #region Public methods

        public void Reset()
        {
            m_currentStartByte = m_packedValueInfo.StartIndex;
        }

        /// <summary>
        /// Decodes the next character by offering the shared decoder 1, then 2, then 3 bytes until
        /// it produces a character, and advances past the bytes used. For example, 'é' takes two
        /// bytes in UTF-8: the 1-byte attempt yields no character, and the 2-byte attempt yields
        /// 'é'. Returns false at the end of the value or when 3 bytes still decode to nothing.
        /// </summary>
        public bool MoveNext()
        {
            int numOfBytesWithChar = 0;
            byte[] buffer = m_packedValueInfo.Buffer;
            int endByteIndex = m_packedValueInfo.StartIndex + m_packedValueInfo.LengthInBytes;

            numOfBytesWithChar++;
            // Stops before reading past StartIndex + LengthInBytes, which marks the end of this
            // value inside a buffer that may hold others.
            if (m_currentStartByte + numOfBytesWithChar > endByteIndex)
            {
                return false;
            }
            // The decoder keeps any incomplete bytes from its last call, so it is reset before
            // every attempt to make each attempt start clean from m_currentStartByte.
            CharDecoder.s_decoder.Reset();
            int charArrPtr = CharDecoder.s_decoder.GetChars(buffer, m_currentStartByte, numOfBytesWithChar, CharDecoder.s_charArrFromOneChar, 0);
            // A return of 0 means the bytes so far are only the start of a multi-byte character,
            // so one more byte is tried.
            if (charArrPtr == 0)
            {
                numOfBytesWithChar++;
                if (m_currentStartByte + numOfBytesWithChar > endByteIndex)
                {
                    return false;
                }
                CharDecoder.s_decoder.Reset();
                charArrPtr = CharDecoder.s_decoder.GetChars(buffer, m_currentStartByte, numOfBytesWithChar, CharDecoder.s_charArrFromOneChar, 0);
                if (charArrPtr == 0)
                {
                    numOfBytesWithChar++;
                    if (m_currentStartByte + numOfBytesWithChar > endByteIndex)
                    {
                        return false;
                    }
                    CharDecoder.s_decoder.Reset();
                    charArrPtr = CharDecoder.s_decoder.GetChars(buffer, m_currentStartByte, numOfBytesWithChar, CharDecoder.s_charArrFromOneChar, 0);
                }
            }
            if (charArrPtr == 0)
            {
                return false;
            }

            // Moves past exactly the bytes that formed this character, so the next call starts at
            // the following one.
            m_currentStartByte += numOfBytesWithChar;
            // The single-character array is shared by every CharDecoder, so the result is copied
            // out into CurrentChar before any other decode can overwrite it.
            this.CurrentChar = CharDecoder.s_charArrFromOneChar[0];

            return true;
        }

        #endregion Public methods

        #region Private static fields

        /// <summary>
        /// These three statics are shared by all instances, which keeps each decode step from
        /// allocating anything.
        /// </summary>
        static UTF8Encoding s_enc = new UTF8Encoding();
        static char[] s_charArrFromOneChar = new char[1];
        static Decoder s_decoder = s_enc.GetDecoder();

        #endregion Private static fields
        
        #region Private fields

        private PackedValueInfo m_packedValueInfo;

        private int m_currentStartByte;

        public char CurrentChar;

        #endregion Private fields
    }

    #endregion CharDecoder

    #region PackedValueReference, used for sorting

    /// <summary>
    /// Sort key for OIDs whose string values live in the shared PackedValues store; comparison
    /// decodes the UTF-8 bytes of the two values on demand.
    /// </summary>
    public struct PackedValueReference: IComparable<PackedValueReference>
    {
        #region Public static fields and properties

        /// <summary>
        /// Sentinel whose OID is Int32.MinValue; CompareTo places it before every real value and
        /// treats two sentinels as equal.
        /// </summary>
        public static readonly PackedValueReference Empty    = new PackedValueReference(Int32.MinValue);

        /// <summary>
        /// Static and shared by every instance, so it must be set to the store holding all values
        /// before any CompareTo or Value call.
        /// </summary>
        public static PackedValues AllValues
        {
            get
            {
                return m_allValues;
            }
            set
            {
                m_allValues = value;
            }
        }

        /// <summary>
        /// Selects between comparing decoded characters by their UTF-16 code (true) and
        /// string.CompareTo on whole decoded strings (false). The second uses the current culture's
        /// rules, so the two modes can order the same values differently.
        /// </summary>
        public static bool CompareCharByChar
        {
            get
            {
                return m_compareCharByChar;
            }
            set
            {
                m_compareCharByChar = value;
            }
        }

        /// <summary>
        /// When true, the periodic forced collection in CompareTo also pumps Windows messages so
        /// the UI can respond during a long sort.
        /// </summary>
        public static bool DoEventsWhenPerformingGC { get; set; }
        
        #endregion Public static fields and properties

        static bool m_compareCharByChar = false;
        /// <summary>
        /// Counts comparisons across all sorts in the process; it is never reset.
        /// </summary>
        static int m_cntCallsOfCompareTo = 0;

        // Fields for reusable objects
        static PackedValueInfo s_reusablePackedValueInfo1 = new PackedValueInfo();
        /// <summary>
        /// Reused by every comparison, so CompareTo creates no new PackedValueInfo or decoder per
        /// call.
        /// </summary>
        static PackedValueInfo s_reusablePackedValueInfo2 = new PackedValueInfo();
        static CharDecoder s_charDecoder1 = new CharDecoder();
        static CharDecoder s_charDecoder2 = new CharDecoder();
        static UTF8Encoding s_enc = new UTF8Encoding();

        #region Constructors

        public PackedValueReference(int oid)
        {
            OID = oid;
        }

        #endregion Constructors

        #region Public methods

        public int CompareTo(PackedValueReference other)
        {
            // Sentinels are checked before the store is touched, so Empty can be compared without
            // a valid OID in AllValues.
            if (other.OID == PackedValueReference.Empty.OID && this.OID == PackedValueReference.Empty.OID)
            {
                return 0;
            }

            if (other.OID == PackedValueReference.Empty.OID)
                return 1;

            if (this.OID == PackedValueReference.Empty.OID)
                return -1;
            
            m_allValues.GetWithoutCopy(this.OID, ref s_reusablePackedValueInfo1);
            m_allValues.GetWithoutCopy(other.OID, ref s_reusablePackedValueInfo2);

            int cmpRes = 0;
            if (m_compareCharByChar)
            {
                s_charDecoder1.PackedValueInfo = s_reusablePackedValueInfo1;
                s_charDecoder2.PackedValueInfo = s_reusablePackedValueInfo2;
                // Both decoders advance in step; the first differing character decides the result.
                bool wasCharReadFromBuffer1 = s_charDecoder1.MoveNext();
                bool wasCharReadFromBuffer2 = s_charDecoder2.MoveNext();
                while (wasCharReadFromBuffer1 && wasCharReadFromBuffer2)
                {
                    int cmpOfChars = s_charDecoder1.CurrentChar.CompareTo(s_charDecoder2.CurrentChar);
                    if (cmpOfChars != 0)
                    {
                        return cmpOfChars;
                    }
                    wasCharReadFromBuffer1 = s_charDecoder1.MoveNext();
                    wasCharReadFromBuffer2 = s_charDecoder2.MoveNext();
                }
                // All compared characters matched, so the shorter value sorts first: "AB" before
                // "ABC", and equal lengths give 0.
                if (wasCharReadFromBuffer1)
                {
                    cmpRes = 1;
                }
                else if (wasCharReadFromBuffer2)
                {
                    cmpRes = -1;
                }
                else
                {
                    cmpRes = 0;
                }
            }
            else
            {
                // Decodes both values in full; this allocates two strings per comparison, unlike
                // the char-by-char mode.
                string str1 = s_enc.GetString(s_reusablePackedValueInfo1.Buffer, s_reusablePackedValueInfo1.StartIndex, s_reusablePackedValueInfo1.LengthInBytes);
                string str2 = s_enc.GetString(s_reusablePackedValueInfo2.Buffer, s_reusablePackedValueInfo2.StartIndex, s_reusablePackedValueInfo2.LengthInBytes);

                cmpRes = str1.CompareTo(str2);
            }

            // The counter is checked before it is incremented, so the very first comparison also
            // triggers a collection, and after that one runs every 10,000,000 comparisons.
            if (m_cntCallsOfCompareTo % 10000000 == 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                
                if (DoEventsWhenPerformingGC)
                {
                    Application.DoEvents();
                }
            }
            m_cntCallsOfCompareTo++;

            return cmpRes;
        }

        /// <summary>
        /// Decodes this reference's whole value as a string. It fills a local PackedValueInfo
        /// rather than the reusable static ones, so reading it does not disturb the instances
        /// CompareTo fills.
        /// </summary>
        public string Value
        {
            get
            {
                PackedValueInfo packedValueInfo = new PackedValueInfo();
                m_allValues.GetWithoutCopy(this.OID, ref packedValueInfo);
                return s_enc.GetString(packedValueInfo.Buffer, packedValueInfo.StartIndex, packedValueInfo.LengthInBytes);
            }
        }

        #endregion Public methods

        #region Public fields

        public int OID;

        #endregion 

        #region Private static fields

        private static PackedValues m_allValues;

        #endregion Private static fields
    }

    #endregion PackedValueReference
}


namespace dalraRa.BAAddBusinessListings
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Reflection;
    using Microsoft.Win32;
    
    using dalraRa.BAAddBusinessListings.BusinessIndexBuilder;
    using BABusinessObjectsLib;

    /// <summary>
    /// Debug logger configured from the registry. It writes messages with their caller's location
    /// to a file and sums the time between successive log calls per code place, for a sorted
    /// profile report.
    /// </summary>
    public class DebugLog_:IABLDebugLog
    {
        #region Public constants

        public static string c_keyPath = "SOFTWARE\\ESRI\\BusinessAnalyst\\ABL\\Debug";

        #endregion Public constants

        #region Constructors

        /// <summary>
        /// Debugging is switched on when the value "Debug" under the registry key c_keyPath 
        /// is present and is not 0, false or no.
        ///
        /// Value "LogFilePath" with string value must have path to a log file specified
        /// </summary>
        public DebugLog_()
        {
            // Every failure here is swallowed, so reading the registry can never stop
            // construction.
            try
            {
                object curUser;
                object localMachine;
                string res = RegistryUtilities.GetRegistryValue(DebugLog_.c_keyPath, "Debug", out curUser, out localMachine) as string;
                // The check is case-sensitive: a missing value, "0", "false" or "no" switches
                // logging off, while "False" or any other text switches it on.
                m_isSwitchedOn = !(new string[] {null, "0", "false", "no"}.Contains(res));

                if (m_isSwitchedOn)
                {
                    // Assigning through the property also truncates the log file, so every new
                    // DebugLog_ with debugging on starts with an empty log.
                    FilePath = RegistryUtilities.GetRegistryValue(DebugLog_.c_keyPath, "LogFilePath", out curUser, out localMachine) as string;
                }

                res = RegistryUtilities.GetRegistryValue(DebugLog_.c_keyPath, "ProfileOnly", out curUser, out localMachine) as string;
                m_doProfilingOnly = !(new string[] { null, "0", "false", "no" }.Contains(res));
                // Profiling-only mode needs the logger switched on, because WriteLine and
                // OutputProfileLog do nothing while it is off.
                if (m_doProfilingOnly && !m_isSwitchedOn)
                {
                    m_isSwitchedOn = true;
                }
                
                m_timeOfStartOfProfiling = DateTime.Now;
                // A negative last-output time marks "no output yet", so the first profiled call
                // records a gap of 0.
                m_timeOfLastOutputSinceTime0_sec = -1;

                m_keyOfCodePlaceToProfileInfo = new Dictionary<string, ProfileInfoOfCodePlace>();
            }
            catch
            {
            }
            
        }

        #endregion Constructors

        #region Public properties and methods

        public string FilePath
        {
            get
            {
                return m_filePath;
            }
            // Setting a path immediately empties or creates that file; write errors are ignored.
            set
            {
                m_filePath = value;
                try
                {   
                    File.WriteAllText(m_filePath , "");
                }
                catch
                {
                }
            }
        }

        public bool SwitchedOn
        {
            get
            {
                return m_isSwitchedOn;
            }
            set
            {
                m_isSwitchedOn = value;
            }
        }

        public bool DoProfilingOnly
        {
            get
            {
                return m_doProfilingOnly;
            }
            set
            {
                m_doProfilingOnly = value;
            }
        }

        public string PathToFormRelativeFilePath
        {
            get
            {
                return m_pathToFormRelativeFilePath;
            }
            set
            {
                m_pathToFormRelativeFilePath = value;
            }
        }

        /// <summary>
        /// Records a timing gap for the calling place and, unless profiling only, appends the
        /// message with that gap, the caller's method, its file position and the current time. All
        /// errors are swallowed.
        /// </summary>
        public void WriteLine(string message, string fileName, int lineNum, int columnNum, string methodName, int offsetInJIT)
        {
            try
            {
                if (m_isSwitchedOn)
                {
                    // Runs before the message is written because it computes
                    // m_lastTimeGapBetweenOutputs, which the message then reports.
                    AddToProfileLog(message, fileName, lineNum, columnNum, methodName, offsetInJIT);

                    if (!m_doProfilingOnly)
                    {
                        // Get path relative to m_pathToFormRelativeFilePath
                        string fileNameLocal = fileName;
                        // The prefix test ignores case, and the extra character skipped is the
                        // path separator. For example, with base "C:\src" and file "c:\SRC\a\b.cs"
                        // the result is "a\b.cs". A file outside the base keeps its full path.
                        string relativeFilePath = fileNameLocal != null && m_pathToFormRelativeFilePath != null && fileNameLocal.ToLower().StartsWith(m_pathToFormRelativeFilePath.ToLower())
                                                      ? fileNameLocal.Substring(m_pathToFormRelativeFilePath.Length + 1)
                                                      : fileNameLocal;

                        File.AppendAllText(FilePath, message + Environment.NewLine + 
                            "    (" +
                            "[" + FormatTimeGapValue(m_lastTimeGapBetweenOutputs) + " sec] since last output; " +
                            "in method " + methodName +
                            (relativeFilePath == null ? ", IL offset " + offsetInJIT : "") +
                            (relativeFilePath != null ? "; in file " + relativeFilePath + ", " + lineNum + ", " + columnNum : "") +
                            "; time: " + DateTime.Now + ")" + Environment.NewLine + Environment.NewLine);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike WriteLine, this ignores SwitchedOn and lets file errors reach the caller.
        /// </summary>
        public void RawWriteLine(string message)
        {
            File.AppendAllText(FilePath, message + Environment.NewLine);
        }

        /// <summary>
        /// Rounds seconds to milliseconds, with halves rounded away from zero: 0.0125 becomes
        /// 0.013.
        /// </summary>
        public static double FormatTimeGapValue(double timeGap_sec)
        {
            return Math.Round(timeGap_sec, 3, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Charges the time elapsed since the previous profiled call to the code place named by
        /// keyOfCodePlace, minus the time the previous call spent inside this method. For example,
        /// previous output at 2.000 s, previous overhead 0.010 s and now 2.500 s give a gap of
        /// 0.490 s.
        /// </summary>
        public void AddToProfileLogImpl(string title, string keyOfCodePlace, string fileName, int lineNum, int columnNum, string methodName, int offsetInJIT)
        {
            double curTime = (DateTime.Now - m_timeOfStartOfProfiling).TotalSeconds;
            m_lastTimeGapBetweenOutputs = m_timeOfLastOutputSinceTime0_sec >= 0
                                             ? curTime - m_timeOfLastOutputSinceTime0_sec 
                                                - m_timeOfProfilingOverheadSinceLastOutput_sec
                                             : 0;

            ProfileInfoOfCodePlace profileInfo = null;
            if (!m_keyOfCodePlaceToProfileInfo.TryGetValue(keyOfCodePlace, out profileInfo))
            {
                // First visit to this place creates its record with the location given now; later
                // visits only add time.
                profileInfo = new ProfileInfoOfCodePlace(title, fileName, lineNum, columnNum, methodName, offsetInJIT);
                m_keyOfCodePlaceToProfileInfo.Add(keyOfCodePlace, profileInfo);
            }
            profileInfo.AddTimeGap(m_lastTimeGapBetweenOutputs);

            double curTimeAfterAll = (DateTime.Now - m_timeOfStartOfProfiling).TotalSeconds;
            // Measures this method's own work so the next gap can exclude it.
            m_timeOfProfilingOverheadSinceLastOutput_sec = curTimeAfterAll - curTime;
            
            m_timeOfLastOutputSinceTime0_sec = curTime;
        }

        /// <summary>
        /// Builds the place key from title, method, offset, file, line and column, so the same
        /// title logged from two places produces two separate entries.
        /// </summary>
        public void AddToProfileLog(string title, string fileName, int lineNum, int columnNum, string methodName, int offsetInJIT)
        {
            StringBuilder sb = new StringBuilder(title);
            sb.Append("_").Append(methodName).Append("_").Append(offsetInJIT).Append("_").Append(fileName).Append("_").Append(lineNum).Append("_").Append(columnNum);
            AddToProfileLogImpl(title, sb.ToString(), fileName, lineNum, columnNum, methodName, offsetInJIT);
        }

        /// <summary>
        /// Records under a caller-supplied key with placeholder location values, for places where
        /// no stack frame is available.
        /// </summary>
        public void AddToProfileLogWithoutPlaceInfo(string title, string keyOfCodePlace)
        {
            AddToProfileLogImpl(title, keyOfCodePlace, "", -1, -1, "", -1);
        }

        /// <summary>
        /// Makes the next profiled call record a gap of 0 while keeping the totals gathered so far,
        /// so time spent between two phases is not charged to any place.
        /// </summary>
        public void ResetTimeForCalculatingTimeGap()
        {
            this.m_timeOfLastOutputSinceTime0_sec = -1;
        }

        /// <summary>
        /// Clears all gathered totals and restarts the clock used for the "since start of
        /// profiling" line.
        /// </summary>
        public void ResetProfiling()
        {
            this.m_timeOfLastOutputSinceTime0_sec = -1;
            this.m_timeOfStartOfProfiling = DateTime.Now;
            this.m_keyOfCodePlaceToProfileInfo.Clear();
        }

        /// <summary>
        /// Appends to the log file every place whose total time is strictly above the threshold,
        /// longest first, then three summary lines. Places under the threshold still count toward
        /// the all-sections total. Errors are swallowed, and the writer is closed in every case.
        /// </summary>
        public void OutputProfileLog(double thresholdValueOfTimeToOutput_sec)
        {
            if (!m_isSwitchedOn)
            {
                return;
            }

            StreamWriter fileWriter = null;
            try
            {
                fileWriter = new StreamWriter(m_filePath, true);

                var keyOfCodePlaceAndProfileInfoSorted = from keyOfCodePlaceAndProfileInfo in m_keyOfCodePlaceToProfileInfo
                                                         orderby keyOfCodePlaceAndProfileInfo.Value.TotalTime_sec descending
                                                         select keyOfCodePlaceAndProfileInfo;

                double totalTimeOfShownSections = 0;
                double totalTimeOfAllSections = 0;

                foreach (var keyOfCodePlaceAndProfileInfo in keyOfCodePlaceAndProfileInfoSorted)
                {
                    ProfileInfoOfCodePlace profileInfoOfCodePlace = keyOfCodePlaceAndProfileInfo.Value;
                    if (profileInfoOfCodePlace.TotalTime_sec > thresholdValueOfTimeToOutput_sec)
                    {
                        fileWriter.WriteLine(profileInfoOfCodePlace);
                        totalTimeOfShownSections += profileInfoOfCodePlace.TotalTime_sec;
                    }

                    totalTimeOfAllSections += profileInfoOfCodePlace.TotalTime_sec;
                }

                fileWriter.WriteLine();
                fileWriter.WriteLine("------------------------------------------------------------------");
                fileWriter.WriteLine("Total time in shown sections: " + FormatTimeGapValue(totalTimeOfShownSections) + "sec");
                fileWriter.WriteLine("Total time in all sections (including not shown ones): " + FormatTimeGapValue(totalTimeOfAllSections) + "sec");
                fileWriter.WriteLine("Total time since start of profiling: " + FormatTimeGapValue((DateTime.Now - m_timeOfStartOfProfiling).TotalSeconds) + "sec");
            }
            catch
            {
            }
            finally
            {
                if (fileWriter != null)
                {
                    fileWriter.Close();
                }
            }
        }

        /// <summary>
        /// Selector giving the total seconds of one dictionary entry.
        /// </summary>
        public static double GetTotalTimeOfProfileInfoOfCodePlace(KeyValuePair<string, ProfileInfoOfCodePlace> keyOfCodePlaceAndProfileInfo)
        {
            return keyOfCodePlaceAndProfileInfo.Value.TotalTime_sec;
        }

        /// <summary>
        /// Reads the source file, line, method and native offset of the stack frame collerLevel
        /// levels up. Frame 0 is this method, 1 its caller and 2 the caller's caller. Any failure,
        /// such as a level beyond the stack, is swallowed and leaves the remaining outputs at null
        /// or -1; the column is always left at -1.
        /// </summary>
        public static void GetCallerPlace(int collerLevel, out string fileName, out int lineNum, out int columnNum, out string methodName, out int offsetInJIT)
        {
            fileName = null;
            lineNum = -1;
            columnNum = -1;
            methodName = null;
            offsetInJIT = -1;
            try
            {
                // Passing true asks the stack trace to capture file and line information; without
                // debug symbols GetFileName returns null.
                var stackTrace = new StackTrace(true);
                
                var frame = stackTrace.GetFrame(collerLevel);
                
                fileName = frame.GetFileName();
                lineNum = frame.GetFileLineNumber();
                MethodBase method = frame.GetMethod();
                // Produces text such as "Debug_#WriteLine of namespace
                // dalraRa.BAAddBusinessListings".
                methodName = method != null ? method.DeclaringType.Name + "#" + frame.GetMethod().Name + " of namespace " + method.DeclaringType.Namespace : null;
                offsetInJIT = frame.GetNativeOffset();
                int ilOffset = frame.GetILOffset();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the file of the frame levelOfCaller levels above GetCallerPlace. This method
        /// adds a frame of its own, so level 2 names the file of whoever called GetCallerFileName.
        /// </summary>
        public static string GetCallerFileName(int levelOfCaller)
        {
            try
            {
                string fileName;
                string sMethodName;
                int iLineNum;
                int iColumnNum;
                int iOffsetInJIT;
                DebugLog_.GetCallerPlace(levelOfCaller, out fileName, out iLineNum, out iColumnNum, out sMethodName, out iOffsetInJIT);
                return fileName;
            }
            catch
            {
                return null;
            }
        }

        #endregion Public properties and methods

        #region Private fields

        bool m_isSwitchedOn;
        
        bool m_doProfilingOnly;

        string m_filePath;        
        DateTime m_timeOfStartOfProfiling;

        double m_timeOfLastOutputSinceTime0_sec;

        double m_lastTimeGapBetweenOutputs;

        string m_pathToFormRelativeFilePath;

        double m_timeOfProfilingOverheadSinceLastOutput_sec;

        Dictionary<string, ProfileInfoOfCodePlace> m_keyOfCodePlaceToProfileInfo;

        #endregion Private fields
    }

    #region ProfileInfoOfCodePlace

    /// <summary>
    /// Running timing statistics for one profiled code place: its location, total, minimum and
    /// maximum gap, and the number of calls.
    /// </summary>
    public class ProfileInfoOfCodePlace
    {
        public ProfileInfoOfCodePlace(string title, string filePath, int lineNumber, int column, string methodName, int offsetInJIT)
        {
            Title = title;
            FilePath = filePath;
            LineNumber = lineNumber;
            Column = column;
            MethodName = methodName;
            OffsetInJIT = offsetInJIT;
        }

        /// <summary>
        /// The first gap sets both minimum and maximum; later gaps widen one bound or leave both
        /// unchanged.
        /// </summary>
        public void AddTimeGap(double time_sec)
        {
            TotalTime_sec += time_sec;

            if (NumberOfCalls == 0)
            {
                MinTime_sec = MaxTime_sec = time_sec;
            }
            else if (time_sec > MaxTime_sec )
            {
                MaxTime_sec = time_sec;
            }
            else if (time_sec < MinTime_sec)
            {
                MinTime_sec = time_sec;
            }

            this.NumberOfCalls++;
        }

        public string FilePath;
        public int LineNumber;
        public int Column;
        public string MethodName;
        public int OffsetInJIT;

        public string Title;
        public double TotalTime_sec;
        public double MaxTime_sec;
        public double MinTime_sec;

        public int NumberOfCalls;

        /// <summary>
        /// Two lines: a title with the location, then the total and call count, with Max and Min
        /// added only when there was more than one call, since with one call they equal the total.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Title).Append(": ")
                .Append("Method ").Append(MethodName)
                .Append(FilePath == null ? ", IL offset " + OffsetInJIT : "; in file " + FilePath + ", " + LineNumber + ", " + Column)
                .AppendLine();
            sb.Append("Total: ").Append(DebugLog_.FormatTimeGapValue(TotalTime_sec)).Append(" sec")
                .Append(", ")
                .Append(NumberOfCalls).Append(" call" + (NumberOfCalls > 1 ? "s" : ""));
            if (NumberOfCalls > 1)
            {
                sb.Append(", (Max: ").Append(DebugLog_.FormatTimeGapValue(MaxTime_sec)).Append(" sec")
                    .Append(", Min: ").Append(DebugLog_.FormatTimeGapValue(MinTime_sec)).Append(" sec").Append(")");
            }
            sb.AppendLine();
            
            return sb.ToString();
        }
    }
    
    #endregion ProfileInfoOfCodePlace

    #region Debug_

    /// <summary>
    /// Static front over a single DebugLog_ created on first use of the class, so any code can log
    /// without holding an instance.
    /// </summary>
    public class Debug_
    {
        // Logging is switched on through the registry key DebugLog_.c_keyPath.
        private static DebugLog_ m_debugLog;
        static Debug_()
        {
            m_debugLog = new DebugLog_();
        }

        public static IABLDebugLog DebugLogInstance
        {
            get
            {
                return m_debugLog;
            }
        }

        /// <summary>
        /// Replaces the logger with a fresh one that rereads the registry, which discards all
        /// gathered profile data and, when debugging is on, truncates the configured log file.
        /// </summary>
        public static void ReInitialize()
        {
            m_debugLog = new DebugLog_();
        }

        public static string FilePath
        {
            get
            {
                return m_debugLog.FilePath;
            }
            set
            {
                // Truncates or creates the new file at once, through DebugLog_.FilePath.
                m_debugLog.FilePath = value;
            }
        }

        public static bool SwitchedOn
        {
            get
            {
                return m_debugLog.SwitchedOn;
            }
        }

        public static bool DoProfilingOnly
        {
            get
            {
                return m_debugLog.DoProfilingOnly;
            }
        }

        public static void WriteLine(string message)
        {
            string fileName;
            string sMethodName;
            int iLineNum;
            int iColumnNum;
            int iOffsetInJIT;
            // Level 2 skips GetCallerPlace and this method, so the recorded location is the code
            // that called Debug_.WriteLine.
            DebugLog_.GetCallerPlace(2, out fileName, out iLineNum, out iColumnNum, out sMethodName, out iOffsetInJIT);
            m_debugLog.WriteLine(message, fileName, iLineNum, iColumnNum, sMethodName, iOffsetInJIT);
        }

        public static void RawWriteLine(string message)
        {
            m_debugLog.RawWriteLine(message);
        }

        public static void OutputProfileLog(double thresholdValueOfTimeToOutput_sec)
        {
            m_debugLog.OutputProfileLog(thresholdValueOfTimeToOutput_sec);
        }

        public static void ResetTimeForCalculatingTimeGap()
        {
            m_debugLog.ResetTimeForCalculatingTimeGap();
        }

        public static void ResetProfiling()
        {
            m_debugLog.ResetProfiling();
        }
    }

    #endregion Debug_
}

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Sort key that holds only an OID and compares OIDs by the field value that the static
    /// FieldValueProvider returns for them.
    /// </summary>
    [Serializable]
    public struct FieldValueForOID : IComparable<FieldValueForOID>
    {
        public int OID;

        /// <summary>
        /// Shared by every instance, so it must be set to the provider for the field being sorted
        /// before any comparison, hashing or equality test.
        /// </summary>
        public static FieldValueProvider FieldValueProvider;

        public FieldValueForOID(int oid)
        {
            OID = oid;
        }

        #region Public methods

        /// <summary>
        /// Hashes the field value rather than the OID, so two OIDs with equal values fall into the
        /// same bucket, in line with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            object obj = FieldValueProvider.GetValue(OID);
            return obj.GetHashCode();
        }

        /// <summary>
        /// Two keys are equal when their field values compare equal, even when their OIDs differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.CompareTo((FieldValueForOID)obj) == 0;
        }

        static int m_cntCallsOfCompare = 0;

        /// <summary>
        /// Null values sort after all non-null values, the opposite of PackedValueReference.Empty,
        /// which sorts first; two nulls compare equal. Non-null values use their own CompareTo.
        /// </summary>
        public int CompareTo(FieldValueForOID other)
        {
            IComparable thisValue = FieldValueProvider.GetValue(OID);
            IComparable otherValue = FieldValueProvider.GetValue(other.OID);
            if (thisValue == null && otherValue != null)
            {
                return 1;
            }
            if (thisValue == null && otherValue == null)
            {
                return 0;
            }
            if (thisValue != null && otherValue == null)
            {
                return -1;
            }

            // Only comparisons of two non-null values reach this point. The counter is checked
            // before it is incremented, so the first such comparison and then every 5,000,000th
            // pumps Windows messages and forces a full collection.
            if (m_cntCallsOfCompare % 5000000 == 0)
            {
                Application.DoEvents();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            m_cntCallsOfCompare++;

            return thisValue.CompareTo(otherValue);

        }
        #endregion Public methods
    }
}
