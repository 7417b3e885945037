// Stand-in for the host GIS application's API (esriSystem): a zip archive that files are added to. Each entry keeps
// the file's full path without its root (so files of sub-folders stay apart).
using System.IO;
using System.IO.Compression;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IZipArchive
    {
        void CreateArchive(string archivePath);
        void OpenArchive(string archivePath);
        void AddFile(string filePath);
        void ExtractAll(string targetFolder);
        void CloseArchive();
    }

    public class ZipArchiveClass : IZipArchive
    {
        private ZipArchive m_archive;

        public void CreateArchive(string archivePath)
        {
            CloseArchive();
            m_archive = ZipFile.Open(archivePath, ZipArchiveMode.Create);
        }

        public void OpenArchive(string archivePath)
        {
            CloseArchive();
            m_archive = ZipFile.Open(archivePath, ZipArchiveMode.Update);
        }

        public void AddFile(string filePath)
        {
            string full = Path.GetFullPath(filePath);
            string entry = full.Substring(Path.GetPathRoot(full).Length).Replace('\\', '/');
            m_archive.CreateEntryFromFile(full, entry);
        }

        public void ExtractAll(string targetFolder)
        {
            m_archive.ExtractToDirectory(targetFolder);
        }

        public void CloseArchive()
        {
            if (m_archive != null)
            {
                m_archive.Dispose();
                m_archive = null;
            }
        }
    }
}
