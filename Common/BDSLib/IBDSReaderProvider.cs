namespace BDSLib
{
    /// <summary>
    /// Opens the description of a BDS layer by the layer's path (workspace path and feature
    /// class name, with or without the .bds extension).
    /// </summary>
    public interface IBDSReaderProvider
    {
        /// <summary>The reader, or null when the layer has no BDS description.</summary>
        IBDSReader GetBDSReader(string bdsName);
    }

    public interface IBDSReaderProvider2 : IBDSReaderProvider
    {
        /// <summary>As GetBDSReader; with throwIfMissing a missing description is an error instead of null.</summary>
        IBDSReader GetBDSReader2(string bdsName, bool throwIfMissing);
    }

    public class BDSReaderProvider : IBDSReaderProvider2
    {
        public IBDSReader GetBDSReader(string bdsName)
        {
            return GetBDSReader2(bdsName, false);
        }

        public IBDSReader GetBDSReader2(string bdsName, bool throwIfMissing)
        {
            string fileName = BDSReader.GetFileName(bdsName);
            if (!System.IO.File.Exists(fileName))
            {
                if (throwIfMissing)
                    throw new System.IO.FileNotFoundException("The BDS file doesn't exist.", fileName);
                return null;
            }
            BDSReader reader = new BDSReaderClass();
            reader.Load(fileName);
            return reader;
        }
    }

    public class BDSReaderProviderClass : BDSReaderProvider
    {
    }
}
