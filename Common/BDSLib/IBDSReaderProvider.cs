namespace BDSLib
{
    /// <summary>
    /// Opens the description of a BDS layer by the layer's path (workspace path and feature
    /// class name, without the .bds extension).
    /// </summary>
    public interface IBDSReaderProvider
    {
        /// <summary>The reader, or null when the layer has no BDS description.</summary>
        IBDSReader GetBDSReader(string bdsName);
    }

    public class BDSReaderProvider : IBDSReaderProvider
    {
        public IBDSReader GetBDSReader(string bdsName)
        {
            string fileName = BDSReaderClass.GetFileName(bdsName);
            if (!System.IO.File.Exists(fileName))
                return null;
            BDSReaderClass reader = new BDSReaderClass();
            reader.Load(fileName);
            return reader;
        }
    }

    public class BDSReaderProviderClass : BDSReaderProvider
    {
    }
}
