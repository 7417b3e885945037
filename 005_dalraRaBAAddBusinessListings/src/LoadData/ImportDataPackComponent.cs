using System.IO;
using dalraRa.Common;
using dalraRa.GpFunctions;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.LoadData
{
    /// <summary>
    /// Imports an add-on data pack (ImportDataPackCommand): the page asks for the pack's file, and
    /// GPImportDataPack unpacks its data sets into the repository's data folder ("Data" under the
    /// repository) and registers them where the data set manager lists them.
    /// </summary>
    public class ImportDataPackComponent : BaseComponent
    {
        public const string DATA_FOLDER_NAME = "Data";

        public override string Caption
        {
            get { return "Import Data Pack"; }
        }

        public override int Init(object Application, IPropertySet propertySet)
        {
            base.Init(Application, propertySet);
            AddPage(new ImportDataPackPage(), null, Caption);
            return 0;
        }

        public override void Execute(IPropertySet resultProperties, IPropertySet wizardParams)
        {
            GPImportDataPack function = new GPImportDataPack();
            IArray parameters = function.ParameterInfo;
            function.ParamsSupport.SetDEFileValue(GPImportDataPack.DATA_PACK, (string)GetProperty(ImportDataPackPage.DATA_PACK_PATH, resultProperties));
            function.ParamsSupport.SetDEFolderValue(GPImportDataPack.DATA_FOLDER, Path.Combine(dalraRa.Repository.BARepository.HomePath, DATA_FOLDER_NAME));
            ExecuteGPFunction(function, parameters);
        }
    }
}
