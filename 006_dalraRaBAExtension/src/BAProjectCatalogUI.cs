/*
 * Catalog actions for projects. Displaying and importing a project open modal WinForms dialogs
 * owned by the ArcGIS main window. Upload, download and report-template upload load a companion UI
 * assembly from this assembly's folder at run time, create one of its forms by type name, and call
 * a method on it that is found by name, passing the project and a wrapper around the ArcMap window
 * handle. Sharing opens a WPF window owned by the application window and, for a new project, runs
 * the share asynchronously and reports the result in a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Interop;

using BAInterfaces;
using dalraRa.Common;
using dalraRa.BAExtension.ProjectSharing;
using dalraRa.BAExtension.res;

namespace dalraRa.BAExtension
{
	[Guid("62180587-675A-4394-A272-032551C9B25E")]
	[ComVisible(true)]
    public class BAProjectCatalogUI : IBAProjectCatalogUI, IBAProjectCatalogUI2
    {
        public void DisplayProject(IBAProject ri)
        {
            ExportBackupPropertiesForm dlg = new ExportBackupPropertiesForm();
            dlg.Project = ri;
            dlg.ShowDialog(ArcGIS.Window);
        }

        public void ImportProject(IBAProject ri, string nameZipFile)
        {
            ImportForm dlg = new ImportForm();
            dlg.Project = ri;
            // The zip path is handed to the form as given; this method does no checking of it.
            dlg.NameZipFile = nameZipFile;
            dlg.ShowDialog(ArcGIS.Window);
        }

        public void UploadProject(IBAProject ri)
        {
            try
            {
                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // The companion DLL must be in the same folder as this assembly; LoadFrom throws
                // if it is absent, and the catch below shows the full exception text.
                string fName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(thisExe.Location), "BAASBDataExchangeUI.dll");
                Assembly asmb = System.Reflection.Assembly.LoadFrom(fName);
                // CreateInstance returns null when the type is not found, and wt.GetType() then
                // throws, which also ends in the message box.
                object wt = asmb.CreateInstance("BAASBExtension.UploadProjectForm");
                
                // находим тип объекта методы которого будем вызывать через Invoke
                Type tt = wt.GetType(); 
  
                //берем все методы объекта 
                System.Reflection.MethodInfo[] mm = tt.GetMethods();

                //выбираем из них нужный (проще всего - по имени)
                foreach (System.Reflection.MethodInfo m in mm)
                {
                    // Matching is by name only: the first method with this name in GetMethods
                    // order is invoked. If no method matches, the loop ends and nothing is shown.
                    if (m.Name == "InitAndShowUploadDialog2")/* нужный метод на вызов*/
                    {
                        //получаем handle ArcMap
                        var app = dalraRa.Common.UtilitiesDesktop.GetApplication();
                        var hWnd = new WindowObject(app.hWnd);

                        //вызываем метод объекта с параметрами
                        m.Invoke(wt, new object[] { ri, hWnd });
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }                
        }

        public void DownloadProject(IBAProject ri)
        {
            // Any failure in this block is swallowed by the empty catch below, so the user gets no
            // message.
            try
            {
                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                string fName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(thisExe.Location), "BAASBDataExchangeUI.dll");
                Assembly asmb = System.Reflection.Assembly.LoadFrom(fName);
                // The same reflective pattern as UploadProject, but against the download form.
                object wt = asmb.CreateInstance("BAASBExtension.DownloadProjectForm");


                // находим тип объекта методы которого будем вызывать через Invoke
                Type tt = wt.GetType();

                //берем все методы объекта 
                System.Reflection.MethodInfo[] mm = tt.GetMethods();

                //выбираем из них нужный (проще всего - по имени)
                foreach (System.Reflection.MethodInfo m in mm)
                {
                    if (m.Name == "InitAndShowDownloadDialog2")/* нужный метод на вызов*/
                    {
                        //получаем handle ArcMap
                        var app = dalraRa.Common.UtilitiesDesktop.GetApplication();
                        var hWnd = new WindowObject(app.hWnd);

                        //вызываем метод объекта с параметрами
                        m.Invoke(wt, new object[] { hWnd });
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        public void UploadReportTemplates(IBAProject ri)
        {
            try
            {
                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                string fName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(thisExe.Location), "BAASBDataExchangeUI.dll");
                Assembly asmb = System.Reflection.Assembly.LoadFrom(fName);
                // Reuses the upload form type and calls a different method on it.
                object wt = asmb.CreateInstance("BAASBExtension.UploadProjectForm");

                // находим тип объекта методы которого будем вызывать через Invoke
                Type tt = wt.GetType();

                //берем все методы объекта 
                System.Reflection.MethodInfo[] mm = tt.GetMethods();

                //выбираем из них нужный (проще всего - по имени)
                foreach (System.Reflection.MethodInfo m in mm)
                {
                    if (m.Name == "InitAndShowUploadReportTemplatesDialog")/* нужный метод на вызов*/
                    {
                        //получаем handle ArcMap
                        var app = dalraRa.Common.UtilitiesDesktop.GetApplication();
                        var hWnd = new WindowObject(app.hWnd);

                        //вызываем метод объекта с параметрами
                        m.Invoke(wt, new object[] { ri, hWnd });
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }

        public void ShareProject(IBAProject ri)
        {
            ShareProjectWindow shareWindow = new ShareProjectWindow(ri);
            shareWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            WindowInteropHelper helper = new WindowInteropHelper(shareWindow);
            // Setting the Win32 owner to the application window makes CenterOwner center the WPF
            // dialog on it and keeps the dialog in front of the application.
            helper.Owner = new IntPtr(Utilities.GetApplicationHWHD());

            // ShowDialog returns a nullable bool; comparing with true treats both false and null
            // as cancelled.
            if (shareWindow.ShowDialog() == true)
            {
                ProjectParameters parameters = shareWindow.GetProjectSelection();
                // Only a new-project selection starts a share here; any other selection way ends
                // this method with no further action.
                if (parameters.SelectionWay == ProjectSelectionWay.CreateNewProject)
                {
                    ArcGisShare share = new ArcGisShare();
                    Task<ArcGisShare.ShareResult> shareTask = share.ShareProjectServiceAsync(shareWindow.GetSelectedProjectItems(), parameters);
                    // ShareProject returns before the share finishes. The continuation reads
                    // task.Result, which rethrows as an AggregateException if the share task
                    // faulted.
                    shareTask.ContinueWith(task =>
                    {
                        // Shows the localized success text, or the error string carried by the
                        // result.
                        string text = task.Result.IsSucceeded ? localization.IDS_SHARED_SUCCESSFULLY : task.Result.Error;
                        System.Windows.Forms.MessageBox.Show(ArcGIS.Window, text, localization.IDS_SHARE_RESULT);
                    });
                }
            }
        }
    }
}
