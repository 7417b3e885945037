/*
 * Wizard component that launches the external acoder.exe with fixed arguments and blocks until it
 * exits. The install path and version come from the local-machine "Address Coder" registry key,
 * and the tool counts as installed only when the executable exists and its major version is at
 * least CCODER_MIN_VERSION. The abstract base holds metadata fields exposed through overrides; the
 * subclass fills in category and arguments.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;

namespace dalraRa.CustomerStoreSetup
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class RunACoderComponent : BaseComponent
    {
        public const string CCODER_EXE_NAME = "acoder.exe";
        
        /// <summary>
        /// Compared with the major version from GetCCoderVersion; 9 or higher passes.
        /// </summary>
        public const int CCODER_MIN_VERSION = 9;

        protected uint m_index;
        protected string m_subcategory = "";
        protected string m_category = "";
        protected string m_bitmapId = "dalraRa.CustomerStoreSetup.res.CustomersByLayerWiz.bmp";
        protected string m_ccoderArgs = "";
        protected string m_name = "";
        protected string m_caption = "";

        protected string PGUID = "";

        protected RunACoderComponent()
        {
            // Name and caption default to the runtime type name, e.g.
            // "CustomerSetupRunACoderComponent".
            m_name = this.GetType().Name;
            m_caption = m_name;
        }
        public override void Execute(ESRI.ArcGIS.esriSystem.IPropertySet resultProperties, 
            ESRI.ArcGIS.esriSystem.IPropertySet wizardParams)
        {
            try
            {
                // locate the ccoder executable
                string ccoderExe = GetCCoderExeFile();

                // IsCCoderInstalled looks up the executable path again, so a missing file or a
                // version below 9 both produce this error.
                if (!IsCCoderInstalled) throw new BAUserInfoException(RMW.GetStr("ERR_CCODER_NOTFOUND", this));

                // WaitForExit blocks the calling thread until the tool ends; the exit code is not
                // inspected.
                Process proc = Process.Start(ccoderExe, m_ccoderArgs);

                proc.WaitForExit();
            }
            catch (CancelException)
            {
                // Cancellation passes through unchanged; every other exception is wrapped with the
                // component Name.
                throw;
            }
            catch (System.Exception e)
            {
                throw new BAException("Failed to execute " + Name, e);
            }
        }

        public static string GetCCoderExeFile()
        {
            // find the ccoder executable, and we're on our way
            object exeName = BARegistryUtilities.GetValue(RegistryRoots.LocalMachine, @"SOFTWARE\ESRI\Address Coder", "InstallPath");
            // A missing or non-string registry value becomes an empty path, giving plain
            // "acoder.exe".
            string path = exeName as string;
            if (path == null) path = "";
            return Path.Combine(path, CCODER_EXE_NAME);
        }
        public static int GetCCoderVersion()
        {
            object val = BARegistryUtilities.GetValue(RegistryRoots.LocalMachine, @"SOFTWARE\ESRI\Address Coder", "Last Update");
            string str = val as string;
            if (str == null) return 0;

            // The major version is the text before the first dot: "10.2" gives 10, while text with
            // no dot or a non-numeric prefix gives 0.
            int firstDot = str.IndexOf('.');
            if (firstDot == -1) return 0;
            str = str.Substring(0, firstDot);
            int version = 0;
            try { version = Convert.ToInt32(str); }
            catch (FormatException) { version = 0; }
            catch (OverflowException) { version = 0; }
            return version;
        }

        public static bool IsCCoderInstalled
        {
            get
            {
                if (!System.IO.File.Exists(GetCCoderExeFile())) return false;
                // E.g. a version of 8, or 0 from an unreadable value, fails here.
                if (CCODER_MIN_VERSION > GetCCoderVersion()) return false;
                return true;
            }
        }

        public override int LoadBitmap
        {
            get
            {
                string resourceName = this.m_bitmapId;
                // The bitmap is read from the embedded resource named by m_bitmapId, and its GDI
                // handle is returned as an int.
                Bitmap image = new Bitmap(this.GetType().Assembly.GetManifestResourceStream(resourceName));

                return image.GetHbitmap().ToInt32();
            }
        }

        public override string Category
        {
            get { return m_category; }
        }

        public override string Subcategory
        {
            get { return m_subcategory; }
        }

        public override uint Index
        {
            get { return m_index; }
        }

        public override string ParentGUID
        {
            get { return PGUID; }
        }

        public override string Name
        {
            get { return m_name; }
        }

        public override string Caption
        {
            get { return m_caption; }
        }

        public override string DefaultItemName
        {
            // Returns null.
            get { return null; }
        }
    }

    [System.Runtime.InteropServices.Guid("0DF986D6-AED0-4497-A4D4-E01C1CDCC353")]
    
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CustomerSetupRunACoderComponent : RunACoderComponent
    {
        public CustomerSetupRunACoderComponent()
            : base()
        {
            m_category = m_subcategory = "Customer Setup";
            // Fixed arguments passed to the executable by Execute.
            m_ccoderArgs = "-bac";
        }
    }
}
