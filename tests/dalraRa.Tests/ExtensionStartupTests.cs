using ESRI.ArcGIS.Framework;
using Host;
using Xunit;

namespace dalraRa.Tests
{
    /// <summary>
    /// The extension started in the host stand-in the way the program starts it (HostSession.Start: the application,
    /// the extension's Startup, the new document). Startup links the document events; the new-document handler ends
    /// by marking the document clean, so a dirty document that is announced again comes back clean.
    /// </summary>
    public class ExtensionStartupTests
    {
        [Fact]
        public void StartupLinksTheDocumentEvents()
        {
            HostSession session = HostSession.Start();
            try
            {
                Assert.NotNull(session.Extension);
                Assert.Same(session.Extension, session.Application.FindExtensionByName(session.Extension.Name));

                IDocumentDirty2 dirty = (IDocumentDirty2)session.Document;
                dirty.SetDirty();
                session.Document.RaiseNewDocument();

                Assert.False(dirty.IsDirty());
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void ShutdownUnlinksTheDocumentEvents()
        {
            HostSession session = HostSession.Start();
            session.Close();

            IDocumentDirty2 dirty = (IDocumentDirty2)session.Document;
            dirty.SetDirty();
            session.Document.RaiseNewDocument();

            Assert.True(dirty.IsDirty());
        }
    }
}
