/*
 * Stores variable-length byte values packed back to back in one growable byte array, with a
 * separate table of 4-byte start offsets. Values can be read by copy, by prefix, or by reference,
 * and written to and read from a binary file. A range of values can also be read as a smaller
 * PackedValues whose offsets are rebased to start at zero. A value's length is never stored; it is
 * derived from the next value's offset, or from the total filled byte count for the last value.
 * The same file also has registry helpers that look up Business Analyst and ABL settings, with
 * HKEY_CURRENT_USER tried before HKEY_LOCAL_MACHINE, and the names of the ABL registry values.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

using Lucene.Net.Index;

using BAGpFunctions;

using BAGpFunctions.LuceneWrapper;
using BAGpFunctions.LuceneWrapper.Analysis;
using BAGpFunctions.BusinessIndexBuilder;
using BAGpFunctions.BusinessIndexBuilder.Analysis;

using ESRI.ArcGIS.Geodatabase;

using dalraRa.Common;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    /// <summary>
    /// Values must be added in order, because each value's length is computed from the offset of
    /// the value after it.
    /// </summary>
    public class PackedValues
    {
        /// <summary>
        /// Holds all values end to end; it can be longer than the filled part, and only the first
        /// m_cntOfFilledBytesInBufferOfValues bytes are meaningful.
        /// </summary>
        private byte[] m_buffer;
        private int m_cntOfFilledBytesInBufferOfValues;
        /// <summary>
        /// Entry i is the Int32 start offset of value i, in the platform byte order used by
        /// BitConverter, at byte position i*4.
        /// </summary>
        private byte[] m_bufferIndexToFirstByteIndex;
        private int m_numberOfValues;
        private int m_maxNumberOfBytesInValue;

        /// <summary>
        /// This constructor allocates the optionally specified amount of memory 
        /// for internal storage of 'capacityInNumberOfValues' if specified.
        /// Note that memory is allocated if argument is specified regardless of
        /// whether an actual value is added or not.
        /// </summary>
        /// <param name="capacityInNumberOfValues"></param>
        public PackedValues(int capacityInNumberOfValues, int approximateSizeOfValueInBytes)
        {
            // The offset table is allocated once and Add never enlarges it, so no more than
            // capacityInNumberOfValues values can be added.
            m_bufferIndexToFirstByteIndex = new byte[capacityInNumberOfValues*sizeof(Int32)];
            // The value buffer starts at capacity times the approximate size, for example 1000
            // values of about 20 bytes give 20000 bytes; Add enlarges it as needed.
            m_buffer = new byte[capacityInNumberOfValues * approximateSizeOfValueInBytes];
            m_maxNumberOfBytesInValue = 0;
        }

        /// <summary>
        /// This constructor allocates no memory, it just uses what is specified in arguments
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="bufferIndexToFirstByteIndex"></param>
        public PackedValues(byte[] buffer, byte[] bufferIndexToFirstByteIndex, int maxNumberOfBytesInValue)
        {
            m_bufferIndexToFirstByteIndex = bufferIndexToFirstByteIndex;
            m_buffer = buffer;
            // The count is inferred from the table length, so the table must hold exactly one
            // 4-byte entry for each value.
            m_numberOfValues = bufferIndexToFirstByteIndex.Length / sizeof(Int32);
            // The supplied buffer is treated as fully used, so the last value's length runs to the
            // end of the array.
            m_cntOfFilledBytesInBufferOfValues = m_buffer.Length;
            m_maxNumberOfBytesInValue = maxNumberOfBytesInValue;
        }

        /// <summary>
        /// This method clears internal memory buffers
        /// so memory becomes available for garbage collector.
        /// </summary>
        public void Dispose()
        {
            // Each array is shrunk to zero length and its reference cleared before the forced
            // collections, so the memory can be reclaimed at once.
            if (m_buffer != null)
            {
                Array.Resize(ref m_buffer, 0);
                m_buffer = null;
            }
            if (m_bufferIndexToFirstByteIndex != null)
            {
                Array.Resize(ref m_bufferIndexToFirstByteIndex, 0);
                m_bufferIndexToFirstByteIndex = null;
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Adds a specified number of bytes of the passed bytes buffer -
        /// it is necessary because the buffer can be larger than necessary,
        /// so we use only a limited number of bytes from the beginning of the buffer.
        /// </summary>
        /// <param name="bytesOfValue"></param>
        /// <param name="numberOfBytesOfValue"></param>
        public void Add(byte[] bytesOfValue, int numberOfBytesOfValue)
        {
            if (bytesOfValue != null)
            {
                // resize buffer if necessary
                if (m_cntOfFilledBytesInBufferOfValues + numberOfBytesOfValue >= m_buffer.Length)
                {
                    // The old length is kept because m_buffer may be set to null before the new
                    // size is computed.
                    long oldBufferLength = m_buffer.Length;

                    // Above 10,000,000 bytes the old contents are moved to a temporary file, so
                    // the old and new arrays never have to be in memory together.
                    bool useTempFileToDecreaseMemoryConsumption = m_buffer.Length > 10 * 1000 * 1000;
                    string tempFileName = null;
                    if (useTempFileToDecreaseMemoryConsumption)
                    {
                        // The old buffer is written in full, including its unfilled tail, and read
                        // back into the start of the new buffer.
                        tempFileName = Path.GetTempFileName();
                        using (FileStream fs = new FileStream(tempFileName, FileMode.Create, FileAccess.Write, FileShare.None, 100000))
                        {
                            BinaryWriter writer = new BinaryWriter(fs);
                            writer.Write(m_buffer);
                            writer.Close();
                            m_buffer = null;
                        }

                        // The old array has no references left at this point, and the forced
                        // collections try to free it before the larger array is allocated.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }

                    // tempBuffer is a new buffer adequate for the new length
                    byte[] tempBuffer = new byte[Math.Max(m_cntOfFilledBytesInBufferOfValues + numberOfBytesOfValue, (int)(1.1 * oldBufferLength))];
                    // The new size is the larger of the bytes needed and 1.1 times the old length.
                    // For example, with 990 of 1000 bytes filled and 20 more to add, it is
                    // max(1010, 1100) = 1100. Growth also happens when the value would exactly
                    // fill the buffer, because the check uses >=.
                    if (useTempFileToDecreaseMemoryConsumption)
                    {
                        BinaryReader reader = null;
                        using (FileStream fs = new FileStream(tempFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 100000))
                        {
                            reader = new BinaryReader(fs);
                            reader.Read(tempBuffer, 0, (int)reader.BaseStream.Length);
                            reader.Close();
                            File.Delete(tempFileName);
                        }
                    }
                    else
                    {
                        // In memory, the whole old array is copied to the start of the new one.
                        Array.Copy(m_buffer, tempBuffer, m_buffer.Length);
                    }
                    m_buffer = tempBuffer;
                }

                // Only the first numberOfBytesOfValue bytes of the argument are copied, so a
                // caller can reuse a larger scratch array.
                Array.Copy(bytesOfValue, 0, m_buffer, m_cntOfFilledBytesInBufferOfValues, numberOfBytesOfValue);
            }

            // store in bytes offset to value
            byte[] valueIndex = BitConverter.GetBytes(m_cntOfFilledBytesInBufferOfValues);
            // The offset is recorded even when bytesOfValue is null, so the value count and the
            // offset table stay in step.
            Array.Copy(valueIndex, 0, m_bufferIndexToFirstByteIndex, m_numberOfValues * sizeof(Int32), valueIndex.Length);

            // After this step the next value's offset equals the running total. For example,
            // adding values of 5, 7 and 8 bytes records offsets 0, 5 and 12 and leaves the total
            // at 20.
            m_cntOfFilledBytesInBufferOfValues += numberOfBytesOfValue;
            if (numberOfBytesOfValue > m_maxNumberOfBytesInValue)
                m_maxNumberOfBytesInValue = numberOfBytesOfValue;
            m_numberOfValues++;
        }


        public void Add(byte[] bytesOfValue)
        {
            // Stores the whole array; a null argument throws here before it reaches the main
            // overload.
            Add(bytesOfValue, bytesOfValue.Length);
        }


        /// <summary>
        /// Another name for GetAt.
        /// </summary>
        public void FillBufferByValue(int index, byte[] buffer, out int numberOfBytesFilled)
        {
            GetAt(index, buffer, out numberOfBytesFilled);
        }
        public int Count
        {
            get { return m_numberOfValues; }
        }
        public int MaxNumberOfBytesInValue
        {
            get { return m_maxNumberOfBytesInValue; }
        }

        /// <summary>
        /// Works on a bare offset table so that ReadPortionOfPackedValues can use it on the full
        /// table read from file, before any PackedValues exists.
        /// </summary>
        public static void GetShiftToValueInBufferOfValuesAndLength(byte[] bufferIndexToFirstByteIndex, int index, int lengthOfBufferOfValues,
            out int shiftInBytesToValueInBufferOfValues, out int length)
        {
            // read what mapped to this index - some kind of pair <offset_to_value, length_of_value>
            shiftInBytesToValueInBufferOfValues = BitConverter.ToInt32(bufferIndexToFirstByteIndex, index * sizeof(Int32));
            // A value's length is the next offset minus its own offset. For the last value it is
            // lengthOfBufferOfValues minus its offset. With offsets 0, 5, 12 and a total of 20,
            // the lengths are 5, 7 and 8.
            length = -1;
            int cntOfValues = bufferIndexToFirstByteIndex.Length / sizeof(Int32);
            // The count comes from the table's byte length, so the "last value" here is the last
            // table entry, not the last value added so far.
            if (index != cntOfValues - 1)
            {
                int next = BitConverter.ToInt32(bufferIndexToFirstByteIndex, (index + 1) * sizeof(Int32));
                length = next - shiftInBytesToValueInBufferOfValues;
            }
            else
            {
                length = lengthOfBufferOfValues - shiftInBytesToValueInBufferOfValues;
            }
        }

        private void GetShiftToValueInBufferOfValuesAndLength(int index, out int shiftInBytesToValueInBufferOfValues, out int length)
        {
            // The filled byte count, not the allocated size, ends the last value, so spare
            // capacity is never treated as part of it.
            GetShiftToValueInBufferOfValuesAndLength(m_bufferIndexToFirstByteIndex, index, m_cntOfFilledBytesInBufferOfValues,
                out shiftInBytesToValueInBufferOfValues, out length);
        }

        /// <summary>
        /// Copies at most numberOfBytesToRead bytes from the start of the value and returns how
        /// many were copied. For example, asking for 4 bytes of a 7-byte value copies 4; asking for
        /// 10 copies 7.
        /// </summary>
        public int GetStartOfValue(int index, byte[] buffer, int numberOfBytesToRead)
        {
            int offset;
            int length;
            GetShiftToValueInBufferOfValuesAndLength(index, out offset, out length);
            int lengthToRead = numberOfBytesToRead <= length ? numberOfBytesToRead : length;
            Array.Copy(m_buffer, offset, buffer, 0, lengthToRead);
            return lengthToRead;
        }

        public void GetAt(int index, byte[] buffer, out int numberOfBytesFilledInBuffer)
        {
            int offset;
            int length;
            GetShiftToValueInBufferOfValuesAndLength(index, out offset, out length);
            // copying of value to buffer
            // note that we have to copy only required bytes of value, otherwise we'll obtain the buffer with trailing bytes 0:
            int numberOfBytesToCopy = (buffer.Length >= 0 && buffer.Length <= length) ? buffer.Length : length;
            // Copies min(buffer.Length, value length) bytes; a short buffer gets a truncated
            // value, and a longer buffer keeps its old bytes past the reported count.
            Array.Copy(m_buffer, offset, buffer, 0, numberOfBytesToCopy);
            numberOfBytesFilledInBuffer = numberOfBytesToCopy;
        }

        /// <summary>
        /// Returns the internal array with an offset and length instead of copying. The reference
        /// stays valid only until an Add grows the buffer and replaces the array.
        /// </summary>
        public void GetWithoutCopy(int index, ref PackedValueInfo packedValueInfo)
        {
            int offset;
            int length;
            GetShiftToValueInBufferOfValuesAndLength(index, out offset, out length);
            packedValueInfo.Buffer = m_buffer;
            packedValueInfo.StartIndex = offset;
            packedValueInfo.LengthInBytes = length;
        }

        /// <summary>
        /// The file holds three Int32 values (count, filled byte count, maximum value length), then
        /// count*4 bytes of offsets, then the filled value bytes. Spare capacity is not written.
        /// </summary>
        public void Save(String fileName)
        {
            // Missing parent folders are created first, because opening the writer would fail
            // without them.
            PackedValues.CreateDirectory(Path.GetDirectoryName(fileName));
            StreamWriter streamWriter = new StreamWriter(fileName);
            BinaryWriter writer = new BinaryWriter(streamWriter.BaseStream);
            writer.Write(m_numberOfValues); // number of values
            writer.Write(m_cntOfFilledBytesInBufferOfValues); // total length of bytes buffer for values
            writer.Write(m_maxNumberOfBytesInValue);
            // Only the used part of the offset table is written, so a table allocated larger than
            // needed is trimmed in the file.
            writer.Write(m_bufferIndexToFirstByteIndex, 0, m_numberOfValues * sizeof(Int32)); // translation from value index to value offset in bytes buffer of values
            writer.Write(m_buffer, 0, m_cntOfFilledBytesInBufferOfValues); // buffer for values
            writer.Close();
        }

        /// <summary>
        /// Creates the parents first, recursively, and returns false for an empty path or when any
        /// level could not be created; the result is whether the directory exists afterwards.
        /// </summary>
        public static bool CreateDirectory(string path)
        {
            if (String.IsNullOrEmpty(path))
                return false;
            string parent = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(parent))
                if (!Directory.Exists(parent) && !CreateDirectory(parent))
                    return false;
            Directory.CreateDirectory(path);
            return Directory.Exists(path);
        }

        /// <summary>
        /// Reads the whole PackedValues structure from specified file
        /// and returns the obtained object.
        /// Returns null if the specified file doesn't exist.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static PackedValues Read(string fileName)
        {
            // Reads the layout written by Save; the rebuilt object's offset table and value buffer
            // are both exactly full.
            if (!File.Exists(fileName))
                return null;
            StreamReader streamReader = new StreamReader(fileName);
            BinaryReader reader = new BinaryReader(streamReader.BaseStream);
            int numberOfValues = reader.ReadInt32();
            int cntOfFilledBytesInBufferOfValues = reader.ReadInt32();
            int maxNumberOfBytesInValue = reader.ReadInt32();
            // ReadBytes can return fewer bytes than asked for at the end of the stream; the count
            // of values is then taken from what was actually read.
            byte[] bufferIndexToFirstByteIndex = reader.ReadBytes(numberOfValues*sizeof(Int32));
            byte[] buffer = reader.ReadBytes(cntOfFilledBytesInBufferOfValues);
            PackedValues packedValues = new PackedValues(buffer, bufferIndexToFirstByteIndex, maxNumberOfBytesInValue);
            reader.Close();
            return packedValues;
        }


        /// <summary>
        /// Reads values startIndexOfValue to startIndexOfValue+numberOfValueInPortion-1 into a new,
        /// self-contained PackedValues. A negative count means every value to the end, and a count
        /// past the end is cut to fit. For example, with 10 values, start 8 and count 5 become
        /// count 2.
        /// </summary>
        public static PackedValues ReadPortionOfPackedValues(string fileName, int startIndexOfValue, int numberOfValueInPortion)
        {
            if (!File.Exists(fileName))
                return null;

            StreamReader streamReader = new StreamReader(fileName);
            BinaryReader reader = new BinaryReader(streamReader.BaseStream);

            // read sizes for arrays to be read
            int numberOfValues = reader.ReadInt32();
            // The stored filled byte count is skipped; the length of the value area is worked out
            // from the stream instead.
            reader.ReadInt32();
            int maxNumberOfBytesInValue = reader.ReadInt32();

            if (numberOfValueInPortion < 0)
                numberOfValueInPortion = numberOfValues - startIndexOfValue;
            if (startIndexOfValue + numberOfValueInPortion > numberOfValues)
                numberOfValueInPortion = numberOfValues - startIndexOfValue;

            // read all array of value indice
            byte[] bufferIndexToFirstByteIndexFrom = new byte[numberOfValues * sizeof(Int32)];
            // The whole offset table is read because the end offset of the last requested value
            // may need the entry after it.
            reader.Read(bufferIndexToFirstByteIndexFrom, 0, numberOfValues * sizeof(Int32)); // translation from value index to value offset in bytes buffer of values

            // length of buffer of values
            int lengthOfBufferOfAllValues = (int)reader.BaseStream.Length - (int)reader.BaseStream.Position;

            // cut portion of array of value indice
            byte[] bufferIndexToFirstByteIndex = new byte[numberOfValueInPortion * sizeof(Int32)];
            // Copies the table entries for the requested range; they still hold offsets into the
            // full value area and are rebased below.
            Array.Copy(bufferIndexToFirstByteIndexFrom, startIndexOfValue * sizeof(Int32), bufferIndexToFirstByteIndex, 0, numberOfValueInPortion * sizeof(Int32));

            // cut part of bufferOfValues - it starts from start of value with start-index, continues to end of value with end-index
            int startShiftInBytesToValueInBufferOfValues = int.MinValue;
            int startLengthInBytes = Int32.MinValue;
            int endShiftInBytesToValueInBufferOfValues = int.MinValue;
            int endLengthInBytes = Int32.MinValue;
            // The byte range runs from the first value's offset to the end of the last one. For
            // example, with offsets 0, 5, 12, 20 and a 30-byte area, values 1 to 2 give start 5,
            // end 12+8, and a length of 15.
            GetShiftToValueInBufferOfValuesAndLength(bufferIndexToFirstByteIndexFrom, startIndexOfValue, lengthOfBufferOfAllValues,
                out startShiftInBytesToValueInBufferOfValues, out startLengthInBytes);
            GetShiftToValueInBufferOfValuesAndLength(bufferIndexToFirstByteIndexFrom, startIndexOfValue + numberOfValueInPortion - 1, lengthOfBufferOfAllValues,
                out endShiftInBytesToValueInBufferOfValues, out endLengthInBytes);
            int lengthInBytesOfPortionOfBufferOfValues = endShiftInBytesToValueInBufferOfValues + endLengthInBytes - startShiftInBytesToValueInBufferOfValues;
            byte[] bufferOfValues = new byte[lengthInBytesOfPortionOfBufferOfValues];
            // move file pointer to start of buffer of values and start to read buffer of values
            reader.BaseStream.Seek(startShiftInBytesToValueInBufferOfValues, SeekOrigin.Current);
            // The seek is relative to the current position, which is the start of the value area
            // after the offset table, so it lands on the first requested value.
            reader.Read(bufferOfValues, 0, lengthInBytesOfPortionOfBufferOfValues);
            // correct how many the start of the buffer of values will be shifted
            // note that sometimes it will be not neccessary - when index start is 0 - but
            // it is more compact to manipulate the constant loop
            // and due to the fact that every operation will be performed once, it doesn't slow down application much
            if (startIndexOfValue > 0)
            {
                // Subtracts the first value's offset from every copied offset, so the portion's
                // offsets begin at zero; in the example above 5 and 12 become 0 and 7. Only the
                // offset part of the helper's result is used here.
                for (int i = 0; i < numberOfValueInPortion; i++)
                {
                    int shift;
                    int length;
                    GetShiftToValueInBufferOfValuesAndLength(bufferIndexToFirstByteIndex, i, (int) reader.BaseStream.Length,
                                                                out shift, out length);
                    int shift2 = shift - startShiftInBytesToValueInBufferOfValues;

                    byte[] newIndexOfValue = System.BitConverter.GetBytes(shift2);
                    Array.Copy(newIndexOfValue, 0, bufferIndexToFirstByteIndex, i*sizeof(Int32), newIndexOfValue.Length);
                }
            }

            // create new portion of data
            PackedValues newpackedValues = new PackedValues(bufferOfValues, bufferIndexToFirstByteIndex, maxNumberOfBytesInValue);
            bufferIndexToFirstByteIndexFrom = null;
            reader.Close();
            return newpackedValues;
        }
        
        /// <summary>
        /// Gives the value count, for example "3 values".
        /// </summary>
        public override string ToString()
        {
            return Count + " values";
        }
    }

    /// <summary>
    /// Static helpers for the Business Analyst registry keys; key paths are built with Path.Combine
    /// and so are joined with backslashes.
    /// </summary>
    public abstract class RegistryUtilities
    {
        public static string BAKeyPath
        {
            get { return BARegistryUtilities.BA_KEY_PATH; }
        }

        /// <summary>
        /// The ABL key sits under the Business Analyst key, and the Debug key sits under the ABL
        /// key.
        /// </summary>
        public static string ABLKeyPath
        {
            get { return Path.Combine(BAKeyPath, "ABL"); }
        }

        public static string ABLDebugKeyPath
        {
            get { return Path.Combine(ABLKeyPath, "Debug"); }
        }

        public static string DatasetsKeyPath
        {
            get { return Path.Combine(BAKeyPath, BARegistryUtilities.BA_DATASETS_KEY_NAME); }
        }

        /// <summary>
        /// The current dataset ID is read on every access, so the path follows any change of
        /// dataset.
        /// </summary>
        public static string CurrentDatasetsKeyPath
        {
            get { return Path.Combine(DatasetsKeyPath, DatasetUtilities.CurrentDatasetID); }
        }

        /// <summary>
        /// Throws unless the value found names an existing directory; the message lists what was
        /// found under each hive, or "Value does not exist".
        /// </summary>
        public static string GetDirectoryFromRegistry(string keyPath, string valueName)
        {
            object valueInCurrentUser, valueInLocalMachine;
            Object value = GetRegistryValue(keyPath, valueName, out valueInCurrentUser, out valueInLocalMachine);
            if (!(valueInCurrentUser != null && Directory.Exists((string)valueInCurrentUser)
                || valueInLocalMachine != null && Directory.Exists((string)valueInLocalMachine))
                )
            {
                throw new Exception(
                    "Required directory specified does not exist or does not specified in the Registry:" + Environment.NewLine +
                    Path.Combine(keyPath, valueName) + ":" + Environment.NewLine +
                    (valueInCurrentUser != null ? ("  In HKEY_CURRENT_USER: " + valueInCurrentUser + Environment.NewLine) : "Value does not exist") +
                    (valueInLocalMachine != null ? ("  In HKEY_LOCAL_MACHINE: " + valueInLocalMachine) : "Value does not exist"));
            }
            // Returns the value from whichever key was opened, which is the one checked above.
            return (string)value;
        }

        /// <summary>
        /// Any missing value or any exception gives false instead of propagating.
        /// </summary>
        public static bool GetRegistryFlagValue(string keyPath, string valueName)
        {
            const bool defaultReturnValue = false;

            try
            {
                object curUsr, locMach;
                GetRegistryValue(keyPath, valueName, out curUsr, out locMach);
                // GetRegistryValue fills at most one of the two outputs, so this picks whichever
                // hive supplied the value.
                Object temp = curUsr ?? locMach;
                if (temp == null)
                    return defaultReturnValue;

                if (temp is string)
                {
                    // A string is false only if it exactly equals "no", "0", "False"
                    // (false.ToString()) or is empty; any other text, such as "yes", is true.
                    return !(new string[] { "no", "0", false.ToString(), "" }).Contains((string)temp);
                }
                // Values that are not strings, such as a DWORD, go through Convert.ToBoolean, so 0
                // is false and any other number is true.
                return Convert.ToBoolean(temp);
            }
            catch (Exception)
            {
                return defaultReturnValue;
            }
        }

        /// <summary>
        /// HKEY_LOCAL_MACHINE is searched only when the key is missing from HKEY_CURRENT_USER. If
        /// the key exists there without the value, the result is null and HKEY_LOCAL_MACHINE is not
        /// consulted.
        /// </summary>
        public static Object GetRegistryValue(string keyPath, string valueName, out object valueInCurrentUser, out object valueInLocalMachine)
        {
            valueInCurrentUser = null;
            valueInLocalMachine = null;
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath);
            if (key == null)
            {
                // try to find directory in local_machine
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
                if (key != null)
                {
                    valueInLocalMachine = key.GetValue(valueName);
                }
            }
            else
            {
                valueInCurrentUser = key.GetValue(valueName);
            }

            // A key missing from both hives gives null, with both outputs left null.
            if (key == null)
                return null;

            return key.GetValue(valueName);
        }


        /// <summary>
        /// Same lookup when the caller does not need to know which hive supplied the value.
        /// </summary>
        public static Object GetRegistryValue(string keyPath, string valueName)
        {
            Object valueInCurrentUser, valueInLocalMachine;
            return GetRegistryValue(keyPath, valueName, out valueInCurrentUser, out valueInLocalMachine);
        }
    }


    /// <summary>
    /// Names of the values stored under the ABL registry keys.
    /// </summary>
    public class ABLRegistryValueNames
    {
        public const string EnableBuildIndex = "ABLEnableBuildIndex";
        public const string BusinessDataPathForBuildingIndex = "ABLBusinessDataPathForBuildingIndex";
        public const string UseStandardAnalyzer = "ABLUseStandardAnalyzer";
        public const string StemmerLanguage = "ABLStemmerLanguage";
    }
}
