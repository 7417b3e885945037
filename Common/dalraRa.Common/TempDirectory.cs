using System;
using System.IO;

namespace dalraRa.Common
{
    /// <summary>
    /// A new empty directory in the temporary folder, deleted with its content on Dispose.
    /// A hidden one (an archive's working directory) has a name starting with "~" and the
    /// hidden attribute, as IOUtilities.IsHiddenArchiveDirectory recognizes.
    /// </summary>
    public sealed class TempDirectory : IDisposable
    {
        public TempDirectory(bool hidden)
        {
            string name = (hidden ? "~BA" : "BA") + Guid.NewGuid().ToString("N");
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
            DirectoryInfo directory = Directory.CreateDirectory(Path);
            if (hidden)
                directory.Attributes |= FileAttributes.Hidden;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
            try
            {
                if (Directory.Exists(Path))
                    Directory.Delete(Path, true);
            }
            catch (IOException ex)
            {
                Logger.Trace("Can't delete " + Path + ": " + ex.Message);
            }
        }
    }
}
