/*
 * Holds one integer per position in a 1-, 2- or 4-byte array chosen from a byte width. It can move
 * that data to a binary file and serve reads from the file instead of memory. The file is an
 * 8-byte header, holding the value count and then the byte width as Int32s, followed by each value
 * at its stored width. SaveToBinaryFile writes it, GetBinaryReader reads the header, and
 * ShiftToValue turns an index into a file offset for the indexer. ReadMode decides whether the
 * indexer's getter reads the array or the file, while its setter always writes the array.
 */
using System;
using System.IO;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    [Serializable()]
    public class OidToIndexValue
    {
        /// <summary>
        /// Only the array matching m_numberOfBytesOfIndexValue is allocated. Widths 3 and 4 both
        /// use the int array and take 4 bytes per value in the file.
        /// </summary>
        private byte[] OidToIndexValue_byte;
        private short[] OidToIndexValue_short;
        private int[] OidToIndexValue_int;

        private int m_numberOfBytesOfIndexValue;
        /// <summary>
        /// m_lengthOfArray is the count in array mode. m_numberOfValuesInFile is the header count,
        /// with -1 meaning not yet known.
        /// </summary>
        private int m_lengthOfArray;
        private int m_numberOfValuesInFile;

        /// <summary>
        /// The reader is a live file handle, so runtime serialization skips it. ShiftToValue opens
        /// it lazily and keeps it open so successive reads continue where the last one stopped.
        /// </summary>
        [NonSerialized]
        private BinaryReader m_br;

        private ReadMode m_mode;
        public ReadMode Mode 
        { 
            get {
                return m_mode;
            }
            private set {
                m_mode = value;
            }        
        }

        /// <summary>
        /// When true, a file read that is not at the reader's current position throws instead of
        /// seeking.
        /// </summary>
        public bool ShouldExceptionBeShownAtNonSuccessiveBinFileRead { get; set; }

        private String m_binaryFilePath;
        public String BinaryFilePath 
        { 
            get {
                return m_binaryFilePath;
            }
            // Setting the path reads the header at once to cache the value count, then closes that
            // reader. A null or missing path resets the count to -1, and Length in file mode will
            // then try to reopen the file and throw.
            set 
            {
                m_binaryFilePath = value;

                if (m_binaryFilePath != null && File.Exists(m_binaryFilePath))
                {
                    int numberOfBytesInIndexValues;
                    m_br = GetBinaryReader(BinaryFilePath, -1, 
                        out m_numberOfValuesInFile, out numberOfBytesInIndexValues);
                    //close it
                    if (m_br != null)
                    {
                        m_br.Close();
                        m_br = null;
                    }
                }
                else
                {
                    m_numberOfValuesInFile = -1;
                }
            }
        }



        public OidToIndexValue(int size, int numberOfBytesOfIndexValue)
        {
            m_lengthOfArray = size;
            m_numberOfBytesOfIndexValue = numberOfBytesOfIndexValue;

            // Example: width 2 with size 1000 allocates short[1000]; a width of 0 or 5 throws.
            if (numberOfBytesOfIndexValue == 1)
            {
                OidToIndexValue_byte = new byte[size];
            }
            else if (numberOfBytesOfIndexValue == 2)
            {
                OidToIndexValue_short = new short[size];
            }
            else if (numberOfBytesOfIndexValue == 3 || numberOfBytesOfIndexValue == 4)
            {
                OidToIndexValue_int = new int[size];
            }
            else
            {
                throw new Exception("Exception in OidToIndexValue indexing property: unsupported m_numberOfBytesOfIndexValue: "
                                    + m_numberOfBytesOfIndexValue);
            }

            Mode = ReadMode.UseArray;
        }

        //constructor for 1 byte
        public OidToIndexValue(Byte[] arr)
        {
            m_lengthOfArray = arr.Length;
            m_numberOfBytesOfIndexValue = 1;

            // The caller's array is kept by reference, not copied, so writes through the indexer
            // change it too.
            OidToIndexValue_byte = arr;

            Mode = ReadMode.UseArray;
        }

        //constructor for 2 bytes
        public OidToIndexValue(Int16[] arr)
        {
            m_lengthOfArray = arr.Length;
            m_numberOfBytesOfIndexValue = 2;

            OidToIndexValue_short = arr;

            Mode = ReadMode.UseArray;
        }

        //constructor for 3 and 4 bytes
        public OidToIndexValue(Int32[] arr, int numberOfBytesOfIndexValue = 3)
        {
            m_lengthOfArray = arr.Length;
            // The width is not checked here; anything other than 3 or 4 makes the indexer and
            // SaveToBinaryFile skip or throw.
            m_numberOfBytesOfIndexValue = numberOfBytesOfIndexValue;

            OidToIndexValue_int = arr;

            Mode = ReadMode.UseArray;
        }


        public void SwitchToUsingBinaryFile(string pathToBinFile, bool useExistingFile = false)
        {
            // Without an existing file, the array is written out first. With useExistingFile the
            // file's header supplies the count, but its width is not compared with this
            // instance's, which still sets the offsets.
            if (!useExistingFile)
            {
                SaveToBinaryFile(pathToBinFile);
            }
            else
            {
                BinaryFilePath = pathToBinFile;
            }

            // Must follow the save, because SaveToBinaryFile reads the array being dropped here.
            DisposeArray();

            Mode = ReadMode.UseBinFile;

            // Collect, wait for finalizers, collect again, so the dropped array's memory is
            // reclaimed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void SaveToBinaryFile(string fileName)
        {
            // FileMode.Create replaces any existing file; writes go through a 100000-byte buffer.
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write,
                FileShare.None, 100000);

            BinaryWriter bw = new BinaryWriter(fs);

            // The header count is the array length, or 0 when the array is null.
            if (m_numberOfBytesOfIndexValue == 1)
            {
                bw.Write(OidToIndexValue_byte != null ? OidToIndexValue_byte.Length : 0);
            }
            else if (m_numberOfBytesOfIndexValue == 2)
            {
                bw.Write(OidToIndexValue_short != null ? OidToIndexValue_short.Length : 0);
            }
            else if (m_numberOfBytesOfIndexValue == 3 || m_numberOfBytesOfIndexValue == 4)
            {
                bw.Write(OidToIndexValue_int != null ? OidToIndexValue_int.Length : 0);
            }

            // Example: 3 values of width 2 make a file of 8 + 3 × 2 = 14 bytes. Width 3 is
            // recorded as 3, but its values still take 4 bytes each.
            bw.Write(m_numberOfBytesOfIndexValue);

            // Called while still in array mode, so Length returns m_lengthOfArray.
            int count = Length;
            for (var i = 0; i < count; i++)
            {
                if (m_numberOfBytesOfIndexValue == 1)
                {
                    bw.Write(OidToIndexValue_byte[i]);
                }
                else if (m_numberOfBytesOfIndexValue == 2)
                {
                    bw.Write(OidToIndexValue_short[i]);
                }
                else if (m_numberOfBytesOfIndexValue == 3 || m_numberOfBytesOfIndexValue == 4)
                {
                    bw.Write(OidToIndexValue_int[i]);
                }
            }
            // Closing the writer flushes and closes the underlying FileStream.
            bw.Close();

            // Re-reads the header just written and caches its count.
            BinaryFilePath = fileName;
        }

        public static OidToIndexValue ReadFromBinaryFile(string filePath)
        {
            int bytesCount; 
            int numberOfBytesInIndexValues;
            // Only the header is needed here, so the reader is closed at once.
            GetBinaryReader(filePath, -1, out bytesCount, out numberOfBytesInIndexValues).Close();

            OidToIndexValue oidToIndexValue 
                                = new OidToIndexValue(bytesCount, numberOfBytesInIndexValues);
            // The setter caches the header count, which Length returns once the mode is
            // UseBinFile.
            oidToIndexValue.BinaryFilePath = filePath;

            oidToIndexValue.Mode = ReadMode.UseBinFile;

            //pull all the data from the file
            for (int i = 0; i < oidToIndexValue.Length; i++)
            {
                // In file mode the getter reads from the file while the setter writes to the
                // array, so this copies the file into memory. Ascending i keeps the reads
                // sequential, so ShiftToValue never seeks.
                oidToIndexValue[i] = oidToIndexValue[i];
            }

            if (oidToIndexValue.m_br != null)
            {
                oidToIndexValue.m_br.Close();
                oidToIndexValue.m_br = null;
            }

            // From here on reads come from memory, so the file is no longer held open.
            oidToIndexValue.Mode = ReadMode.UseArray;

            return oidToIndexValue;
        }

        private bool ShiftToValue(int index, int sizeOfValue)
        {
            int reusable1, reusable2;

            if (m_br == null)
            {
                // Opened once with a 100000-byte buffer. The header has already been consumed, so
                // the reader starts at offset 8, the first value.
                m_br = GetBinaryReader(BinaryFilePath, 100000, out reusable1, out reusable2);
            }

            //convert index to position in FileStream (considering that first 8 bytes is meta-data)
            int filePositionFor_bw_Write_Size = 8;
            // Example: index 5 with 2-byte values gives 8 + 5 × 2 = 18. After reading index 4 the
            // stream is already at 18, so no seek is made.
            long filePos = filePositionFor_bw_Write_Size + index * sizeOfValue;
            // A seek happens only when the position differs and a full value fits before the end
            // of the file. A target past the last value leaves the position unchanged, so the read
            // continues from where it is.
            if (m_br.BaseStream.Position != filePos &&
                filePos <= m_br.BaseStream.Length - sizeOfValue)
            {
                if (ShouldExceptionBeShownAtNonSuccessiveBinFileRead)
                {
                    throw new Exception("Non-successive read is prohibited due to performance decrease (when reading file "
                        + BinaryFilePath + ")."
                        + "Current position: " + m_br.BaseStream.Position + ", requested new position: " + filePos);
                }
                m_br.BaseStream.Seek(filePos, SeekOrigin.Begin);
            }

            return true;
        }

        private byte ReadByteFromFile(int index)
        {
            if (ShiftToValue(index, sizeof(byte)))
            {
                return m_br.ReadByte();
            }

            throw CreateCannotReadValueException(index);
        }

        private short ReadShortFromFile(int index)
        {
            if (ShiftToValue(index, sizeof(short)))
            {
                return m_br.ReadInt16();
            }

            throw CreateCannotReadValueException(index);
        }

        private int ReadIntFromFile(int index)
        {
            if (ShiftToValue(index, sizeof(int)))
            {
                return m_br.ReadInt32();
            }

            throw CreateCannotReadValueException(index);
        }

        private Exception CreateCannotReadValueException(int valueIndex)
        {
            return new Exception("Cannot read value with index " + valueIndex + "  from file " + BinaryFilePath);
        }

        private static BinaryReader GetBinaryReader(string filePath, int bufferSize, 
            out int numberOfValues, out int numberOfBytesInIndexValues)
        {
            // The message names the path, or states that none was given when it is null or empty.
            if (filePath == null || !File.Exists(filePath))
                throw new Exception("Cannot open binary file with values" +
                                    ((!String.IsNullOrEmpty(filePath)) ? (": " + filePath) : " - file path is not specified."));

            FileStream fs = null;
            // A bufferSize of 0 or less uses FileStream's default buffer.
            if (bufferSize > 0)
            {
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize);
            }
            else
            {
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }

            BinaryReader br = new BinaryReader(fs);


            // Consumes both header Int32s, leaving the reader at the first value. The caller owns
            // the returned reader and must close it.
            numberOfValues = br.ReadInt32();
            numberOfBytesInIndexValues = br.ReadInt32();

            return br;
        }

        private void DisposeArray()
        {
            // Only the array for the current width is released.
            if (m_numberOfBytesOfIndexValue == 1)
            {
                OidToIndexValue_byte = null;
            }
            else if (m_numberOfBytesOfIndexValue == 2)
            {
                OidToIndexValue_short = null;
            }
            else if (m_numberOfBytesOfIndexValue == 3 || m_numberOfBytesOfIndexValue == 4)
            {
                OidToIndexValue_int = null;
            }
        }

        #region public methods

        public int Length 
        { 
            get
            {
                // In file mode the count comes from the cached header, re-read when it is
                // negative. File mode with no path gives 0.
                if (Mode == ReadMode.UseArray)
                {
                    return m_lengthOfArray;
                }
                else if (BinaryFilePath != null)
                {
                    //obtain length from file:
                    if (m_numberOfValuesInFile < 0)
                    {
                        int reusable;
                        GetBinaryReader(BinaryFilePath, -1, out m_numberOfValuesInFile, out reusable).Close();
                    }
                    return m_numberOfValuesInFile;
                }

                return 0;
            }
        }

        public int this[int i]
        {
            get
            {
                // Width is checked first, then mode. Array mode indexes the array directly, and
                // file mode reads through ShiftToValue.
                bool useArray = (m_mode == ReadMode.UseArray);

                if (m_numberOfBytesOfIndexValue == 1)
                {
                    if (!useArray)
                    {
                        return ReadByteFromFile(i);
                    }

                    return OidToIndexValue_byte[i];
                }

                if (m_numberOfBytesOfIndexValue == 2)
                {
                    if (!useArray)
                    {
                        return ReadShortFromFile(i);
                    }

                    return OidToIndexValue_short[i];
                }

                if (m_numberOfBytesOfIndexValue == 3 || m_numberOfBytesOfIndexValue == 4)
                {
                    if (!useArray)
                    {
                        return ReadIntFromFile(i);
                    }

                    return OidToIndexValue_int[i];
                }

                throw new Exception("Exception in OidToIndexValue indexing property: "
                                      + "unsupported m_numberOfBytesOfIndexValue: " + m_numberOfBytesOfIndexValue);
            }
            // Writes only to the array, so after SwitchToUsingBinaryFile nulls it, setting a value
            // throws. The narrowing casts keep only the low bits; for example, 300 stored at width
            // 1 reads back as 44.
            set
            {
                if (m_numberOfBytesOfIndexValue == 1)
                {
                    OidToIndexValue_byte[i] = (byte) value;
                    return;
                }

                if (m_numberOfBytesOfIndexValue == 2)
                {
                    OidToIndexValue_short[i] = (short)value;
                    return;
                }

                if (m_numberOfBytesOfIndexValue == 3 || m_numberOfBytesOfIndexValue == 4)
                {
                    OidToIndexValue_int[i] = value;
                    return;
                }

                throw new Exception("Exception in OidToIndexValue indexing property: " 
                                      + "unsupported m_numberOfBytesOfIndexValue: " + m_numberOfBytesOfIndexValue);
            }
        }

        /// <summary>
        /// Example: "1000 values of size 2".
        /// </summary>
        public override string ToString()
        {
            return Length + " values of size " + m_numberOfBytesOfIndexValue;
        }

        /// <summary>
        /// Serialize and Deserialize use the binary file format above, not runtime serialization.
        /// </summary>
        public void Serialize(string fileName)
        {
            SaveToBinaryFile(fileName);
        }

        public static OidToIndexValue Deserialize(string filePath)
        {
            return ReadFromBinaryFile(filePath);
        }

        public int NumberOfBytesOfIndexValue
        {
            get
            {
                return m_numberOfBytesOfIndexValue;
            }
        }

        public enum ReadMode
        {
            UseArray,
            UseBinFile
        }

        #endregion public methods
    }
}
