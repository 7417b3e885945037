/*
 * Tests for the analysis-layer and Add Excel Table wizards, driven the way their commands drive
 * them. Each test makes a fresh temp folder, fills it with shapefiles or a hand-built .xlsx, and
 * starts a HostSession over a repository there. It then hands the component, its wizard or one of
 * its pages a results property set, and checks the files, map contents and properties left behind.
 * Steps that may show a message box run inside CloseMessages, so a modal box cannot stall the
 * test, and every session is closed in a finally block. BDSWizardComponent gets only its base Init
 * through InitWithoutPages.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.BDSWizard;
using dalraRa.Common;
using Host;
using Xunit;
using static dalraRa.Tests.TestData;

namespace dalraRa.Tests
{
    /// <summary>
    /// Part 003 as its commands run it: the command's component through its wizard pages, then its Execute (the
    /// licence check in front of the commands stays in force, so the tests start behind it).
    /// </summary>
    [Collection("Repository")]
    public class BDSWizardTests : IDisposable
    {
        /// <summary>
        /// One per test, because xUnit builds a new instance of the class for each test; Dispose
        /// releases it once the test has ended.
        /// </summary>
        private readonly TestData.UserSettings m_settings = new TestData.UserSettings();

        public void Dispose()
        {
            m_settings.Dispose();
        }

        #region Helpers

        private static string NewFolder()
        {
            // A GUID in "N" format (32 hex digits, no dashes) gives each test its own folder, so
            // shapefiles and .bds files of different tests never share a name or a workspace.
            string folder = Path.Combine(Path.GetTempPath(), "bdswiz_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The program started over a repository of its own.</summary>
        private static HostSession Start(string folder)
        {
            // Both settings are written before HostSession.Start. The Excel tests expect the first
            // row of their workbooks (Store, Amount) to become field names, which is what
            // ExcelUseFirstLineAsFieldNames = True asks for.
            BARegistryUtilities.SetGlobalProperty("RepositoryFolder", Path.Combine(folder, "Repository"));
            BARegistryUtilities.SetGlobalProperty("ExcelUseFirstLineAsFieldNames", "True");
            return HostSession.Start();
        }

        /// <summary>Writes a one-sheet .xlsx workbook; each row's cells are text or numbers.</summary>
        private static void WriteWorkbook(string path, string sheetName, object[][] rows)
        {
            // Text cells are written as inline strings, so the package needs no shared-strings
            // part. Cell text and the sheet name go in unescaped, so they are expected to hold no
            // XML special characters such as < or &.
            StringBuilder sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < rows.Length; r++)
            {
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // The column letter is 'A' plus the cell's index and the row number is
                    // one-based. For example, the second cell of the first row gives "B1". This
                    // only works for up to 26 columns.
                    string cell = (char)('A' + c) + (r + 1).ToString();
                    // Anything that is not a string is written as a number with the invariant
                    // culture. So 120.5 becomes "120.5" and never "120,5", whatever the machine's
                    // locale.
                    if (rows[r][c] is string)
                        sheet.Append("<c r=\"" + cell + "\" t=\"inlineStr\"><is><t>" + rows[r][c] + "</t></is></c>");
                    else
                        sheet.Append("<c r=\"" + cell + "\"><v>" + Convert.ToString(rows[r][c], System.Globalization.CultureInfo.InvariantCulture) + "</v></c>");
                }
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            // The smallest package a reader accepts: content types, a package relationship to the
            // workbook, the workbook naming its one sheet as rId1, and the workbook's relationship
            // that maps rId1 to sheet1.xml. ZipFile.Open in Create mode needs a path that does not
            // exist yet.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Action<string, string> add = (name, text) =>
                {
                    // Disposing the writer closes the entry's stream before the next CreateEntry.
                    // A zip archive in Create mode can have only one entry open for writing at a
                    // time.
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
                        w.Write(text);
                };
                add("[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                add("_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                // The sheet's name is what the wizard selects by. OpenExcelWizard always presets
                // "Sales", so the tests name their sheet that.
                add("xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"" + sheetName + "\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                add("xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                add("xl/worksheets/sheet1.xml", sheet.ToString());
            }
        }

        /// <summary>A control of the page, with its window made (list views raise their events only then).</summary>
        private static T Find<T>(Control page, string name) where T : Control
        {
            // Controls.Find searches the whole control tree. Single throws when no control, or
            // more than one, has the name, and the cast throws on the wrong type, so each name
            // must be unique on the page.
            T control = (T)page.Controls.Find(name, true).Single();
            control.CreateControl();
            // Handle is read only for its side effect: it creates the window even where
            // CreateControl leaves a hidden control without one. The variable itself is never
            // used.
            IntPtr handle = control.Handle;
            return control;
        }

        /// <summary>The Add Excel Table wizard opened on a workbook (the page's own preset parameters).</summary>
        private static BAManagedWizardImpl OpenExcelWizard(HostSession session, AddExcelTableComponent component, string workbook, IPropertySet results)
        {
            // Presets are keyed by the page's full type name plus the setting. Here they give the
            // workbook path and the sheet "Sales".
            IPropertySet wizardParams = new PropertySetClass();
            wizardParams.SetProperty("dalraRa.BDSWizard.ExcelSelectDatasetPage.WorkspacePath", workbook);
            wizardParams.SetProperty("dalraRa.BDSWizard.ExcelSelectDatasetPage.SelectedDatasetName", "Sales");
            // The component is initialised before the wizard is built around it. The same results
            // set is later filled by the pages on Finish and read by Execute.
            component.Init(session.Application, new PropertySetClass());
            BAManagedWizardImpl wizard = new BAManagedWizardImpl(component, session.Application, wizardParams, results);
            // Start shows the first page. The tests assert that this is ExcelSelectDatasetPage
            // before they call Next.
            wizard.Start();
            return wizard;
        }

        /// <summary>A shapefile of the folder with the given shape type and fields (name, type).</summary>
        private static IFeatureClass NewShapefile(string folder, string name, esriGeometryType shapeType, params object[] fieldsAndTypes)
        {
            // The shapefile workspace is the folder itself, and each feature class becomes a .shp
            // of that name in it. The 0 is the window handle, which here is none.
            IFeatureWorkspace workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
            IFieldsEdit fields = new FieldsClass();
            IGeometryDefEdit geometryDef = new GeometryDefClass();
            // The _2 setters are the interop's write access on the edit interfaces.
            geometryDef.GeometryType_2 = shapeType;
            IFieldEdit shape = new FieldClass();
            shape.Name_2 = "Shape";
            shape.Type_2 = esriFieldType.esriFieldTypeGeometry;
            shape.GeometryDef_2 = geometryDef;
            fields.AddField(shape);
            // Arguments come in pairs of field name and esriFieldType. An odd count runs past the
            // array and throws.
            for (int i = 0; i < fieldsAndTypes.Length; i += 2)
            {
                IFieldEdit field = new FieldClass();
                field.Name_2 = (string)fieldsAndTypes[i];
                field.Type_2 = (esriFieldType)fieldsAndTypes[i + 1];
                // Every added field gets length 20. This bounds the text fields such as TRACT_ID
                // and ID.
                field.Length_2 = 20;
                fields.AddField(field);
            }
            // The geometry field's name must match the "Shape" given to the geometry field above.
            // Null class IDs and an empty config keyword take the workspace's defaults.
            return workspace.CreateFeatureClass(name, (IFields)fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
        }

        private static void AddFeature(IFeatureClass featureClass, IGeometry shape, params object[] namesAndValues)
        {
            // Arguments come in pairs of field name and value. A name the class lacks gives
            // FindField -1, and then set_Value throws. Store writes the feature to the shapefile.
            IFeature feature = featureClass.CreateFeature();
            feature.Shape = shape;
            for (int i = 0; i < namesAndValues.Length; i += 2)
                feature.set_Value(featureClass.FindField((string)namesAndValues[i]), namesAndValues[i + 1]);
            feature.Store();
        }

        private static IGeometry Square(double x, double y, double size)
        {
            // Five points close the ring by repeating its start, and the order runs clockwise.
            // Square(0, 0, 10) covers x and y from 0 to 10, and Square(10, 0, 10) covers x from 10
            // to 20.
            IPointCollection ring = new PolygonClass();
            foreach (double[] c in new[] { new[] { x, y }, new[] { x, y + size }, new[] { x + size, y + size }, new[] { x + size, y }, new[] { x, y } })
                ring.AddPoint(new PointClass { X = c[0], Y = c[1] });
            return (IGeometry)ring;
        }

        private static IGeometry At(double x, double y)
        {
            return new PointClass { X = x, Y = y };
        }

        /// <summary>A variable of the analysis layer: the field of the table and its summarization (SUM).</summary>
        private static FieldRecord Variable(TableRecord table, string name, string alias)
        {
            // The field and its single SUM summarization share the name, alias and the table's
            // DisplayName as category. This is the shape the ResultFields lists below are built
            // from.
            FieldRecord field = new FieldRecord { Name = name, Alias = alias, Table = table, Category = table.DisplayName };
            field.Sums.Add(new SumRecord { Name = name, Alias = alias, SummaryType = "SUM", BaseType = "POP", Field = field, Category = table.DisplayName });
            return field;
        }

        /// <summary>
        /// The component's Init without its pages: the wizard's variables page is WPF (CustomGrid in an
        /// ElementHost), which Mono can't load, so only BaseComponent.Init runs (called non-virtually).
        /// </summary>
        private static void InitWithoutPages(BaseComponent component, object application)
        {
            // GetMethod throws if Init is overloaded. The dynamic method's parameter types
            // (BaseComponent, object, IPropertySet) and its int return must match that Init
            // exactly, or the emitted IL fails.
            System.Reflection.MethodInfo init = typeof(BaseComponent).GetMethod("Init");
            System.Reflection.Emit.DynamicMethod call = new System.Reflection.Emit.DynamicMethod("BaseInit", typeof(int),
                new[] { typeof(BaseComponent), typeof(object), typeof(IPropertySet) }, typeof(BDSWizardTests).Module, true);
            System.Reflection.Emit.ILGenerator il = call.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_2);
            // A call opcode, unlike MethodInfo.Invoke, does not dispatch virtually. So
            // BaseComponent's own Init runs even though BDSWizardComponent overrides it.
            il.Emit(System.Reflection.Emit.OpCodes.Call, init);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            // A dynamic method is static, so the target is null. Every call gets a new empty
            // property set.
            call.Invoke(null, new object[] { component, application, new PropertySetClass() });
        }

        /// <summary>Runs the action; every message box it shows is answered Yes, or closed (and its text kept).</summary>
        private static List<string> CloseMessages(Action action)
        {
            List<string> texts = new List<string>();
            // A Forms timer ticks on the test's own thread. It fires only while that thread pumps
            // messages, which a modal message box does. So the scan runs while the box is open,
            // and stops once the using block disposes the timer after the action.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The open forms are copied first because closing one changes
                    // Application.OpenForms during the loop. Forms are picked by type name, so
                    // only message-box forms are answered.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!form.GetType().Name.Contains("MessageBox"))
                            continue;
                        texts.Add(MessageText(form));
                        // Mono's message-box form keeps its buttons in the private field
                        // msgbox_buttons. Where the field is missing, the box is simply closed.
                        System.Reflection.FieldInfo buttons = form.GetType().GetField("msgbox_buttons", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                        // Setting DialogResult ends the modal loop with Yes. So a Yes/No question,
                        // such as the offer to add the layer to the map, is accepted, and every
                        // other box is just closed after its text is kept.
                        if (buttons != null && (MessageBoxButtons)buttons.GetValue(form) == MessageBoxButtons.YesNo)
                            form.DialogResult = DialogResult.Yes;
                        else
                            form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        #endregion

        [Fact]
        public void AnalysisLayerFromOwnDataSummarizesThePointsByArea()
        {
            string folder = NewFolder();
            IFeatureClass tracts = NewShapefile(folder, "tracts", esriGeometryType.esriGeometryPolygon,
                "TRACT_ID", esriFieldType.esriFieldTypeString, "POP", esriFieldType.esriFieldTypeInteger);
            // Tract A spans x 0 to 10 and tract B spans x 10 to 20, both from y 0 to 10. Store
            // points (2,2) and (5,7) fall in A, and (15,5) and (12,8) fall in B.
            AddFeature(tracts, Square(0, 0, 10), "TRACT_ID", "A", "POP", 1200);
            AddFeature(tracts, Square(10, 0, 10), "TRACT_ID", "B", "POP", 800);
            IFeatureClass stores = NewShapefile(folder, "stores", esriGeometryType.esriGeometryPoint, "SALES", esriFieldType.esriFieldTypeDouble);
            AddFeature(stores, At(2, 2), "SALES", 100.0);
            AddFeature(stores, At(5, 7), "SALES", 50.0);
            AddFeature(stores, At(15, 5), "SALES", 30.0);
            AddFeature(stores, At(12, 8), "SALES", 20.0);

            HostSession session = Start(folder);
            try
            {
                // These layers are never added to the map. That is why the map holds exactly one
                // layer, the new one, after Execute.
                IFeatureLayer tractsLayer = new FeatureLayerClass { FeatureClass = tracts, Name = "Tracts" };
                IFeatureLayer storesLayer = new FeatureLayerClass { FeatureClass = stores, Name = "Stores" };
                string bdsFile = Path.Combine(folder, "tracts.bds");

                // What the wizard's pages hand over for "your own data": the main layer and its ID field,
                // the store points to summarize by tract, and the variables chosen.
                IPropertySet results = new PropertySetClass();
                results.SetProperty("BDS.FileName", bdsFile);
                results.SetProperty("BDS.MainLayer", tractsLayer);
                results.SetProperty("BDS.MainLayerIDField", "TRACT_ID");
                // Additional and AdditionalIDFieldNames are parallel lists: the ID field at index
                // i belongs to the layer at index i.
                results.SetProperty("BDS.Additional", new ArrayList { storesLayer });
                results.SetProperty("BDS.AdditionalIDFieldNames", new ArrayList { "TRACT_ID" });
                // UseSelected = false summarizes every store point, not just a selection.
                results.SetProperty("BDS.AdditionalToSummarize", new List<SelectAdditionalLayersPage.LayerInfo>
                    { new SelectAdditionalLayersPage.LayerInfo { Dataset = (IDataset)storesLayer, UseSelected = false } });
                results.SetProperty("BDS.ResultFields", new ArrayList
                {
                    Variable(new TableRecord((IDataset)tractsLayer), "POP", "Population"),
                    Variable(new TableRecord((IDataset)storesLayer), "SALES", "Store sales")
                });
                results.SetProperty("BDS.CreateINdex", "False");

                BDSWizardComponent component = new BDSWizardComponent();
                InitWithoutPages(component, session.Application);
                List<string> messages = CloseMessages(() => component.Execute(results, new PropertySetClass()));

                // The data collections were rebuilt with the new layer's, and the layer was offered to the map (and added).
                Assert.Contains("tracts", dalraRa.Common.DataCollectionHelper.DataCollections);
                Assert.Contains(dalraRa.Common.DataCollectionHelper.GetVariables(), v => v.Name == "SALES");
                Assert.Contains(messages, m => m.Contains("tracts.bds"));
                IMap map = ((IMxDocument)session.Application.Document).FocusMap;
                // A count of 1 shows that answering Yes to the offer added the new layer and
                // nothing else.
                Assert.Equal(1, map.LayerCount);
                Assert.EndsWith("tracts.bds", map.get_Layer(0).Name);

                // The layer's description lists both variables...
                BDSLib.IBDSReader bds = new BDSLib.BDSReaderProvider().GetBDSReader(bdsFile);
                Assert.NotNull(bds);
                // FindSummarization gives an index of 0 or more for a name it holds, so each
                // assert checks that one variable is present.
                Assert.True(bds.Summarizations.FindSummarization("POP") >= 0);
                Assert.True(bds.Summarizations.FindSummarization("SALES") >= 0);

                // ...and the store sales were summed by tract into the additional table it reads.
                ITable summarized = bds.AdditionalTables.GetTable(0).DataSourceInfo.OpenAsTable(folder);
                Dictionary<string, double> sales = new Dictionary<string, double>();
                ICursor cursor = summarized.Search(null, false);
                // Each row's SALES is keyed by its TRACT_ID. If a tract came twice, the later row
                // would overwrite the earlier one.
                for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                    sales[(string)row.get_Value(summarized.FindField("TRACT_ID"))] = Convert.ToDouble(row.get_Value(summarized.FindField("SALES")));
                // A is 100 + 50 from (2,2) and (5,7), and B is 30 + 20 from (15,5) and (12,8),
                // compared to 6 decimal places.
                Assert.Equal(150.0, sales["A"], 6);
                Assert.Equal(50.0, sales["B"], 6);
            }
            finally
            {
                // Closing in finally, even when an assert fails, ends the session before the next
                // test starts its own.
                session.Close();
            }
        }

        [Fact]
        public void AdditionalLayerKeptInTheWizardParametersOpensAgain()
        {
            string folder = NewFolder();
            IFeatureClass stores = NewShapefile(folder, "stores", esriGeometryType.esriGeometryPoint, "SALES", esriFieldType.esriFieldTypeDouble);
            HostSession session = Start(folder);
            try
            {
                // The wizard keeps an additional layer as its workspace factory's class ID and reopens it from that ID.
                AODatasetWrapper wrapper = new AODatasetWrapper();
                wrapper.SetDataset((IDataset)stores);
                IDataset reopened = wrapper.GetDataset();
                Assert.Equal("stores", reopened.Name);
                // The dataset comes back as a feature class, not just a table, so layers can be
                // built on it again.
                Assert.IsAssignableFrom<IFeatureClass>(reopened);
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void AnalysisLayerWhoseMainLayerIsNoLayerIsRefusedAndLeavesNoFile()
        {
            string folder = NewFolder();
            IFeatureClass tracts = NewShapefile(folder, "tracts", esriGeometryType.esriGeometryPolygon, "TRACT_ID", esriFieldType.esriFieldTypeString);
            AddFeature(tracts, Square(0, 0, 10), "TRACT_ID", "A");
            HostSession session = Start(folder);
            try
            {
                string bdsFile = Path.Combine(folder, "tracts.bds");
                IPropertySet results = new PropertySetClass();
                results.SetProperty("BDS.FileName", bdsFile);
                // A string where a layer belongs. The test expects Execute to refuse it before any
                // file is written.
                results.SetProperty("BDS.MainLayer", "not a layer");
                results.SetProperty("BDS.MainLayerIDField", "TRACT_ID");
                results.SetProperty("BDS.Additional", new ArrayList());
                results.SetProperty("BDS.AdditionalIDFieldNames", new ArrayList());
                results.SetProperty("BDS.ResultFields", new ArrayList());
                results.SetProperty("BDS.CreateINdex", "False");

                BDSWizardComponent component = new BDSWizardComponent();
                InitWithoutPages(component, session.Application);
                BAUserInfoException refused = null;
                // Assert.Throws runs inside CloseMessages, so a message box shown on the way is
                // closed instead of blocking. The exception is kept for the checks below.
                CloseMessages(() => refused = Assert.Throws<BAUserInfoException>(() => component.Execute(results, new PropertySetClass())));

                Assert.Contains(bdsFile, refused.Message);
                // The refused run must leave no partly written .bds behind at the path it was
                // given.
                Assert.False(File.Exists(bdsFile));
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void AddExcelTableAddsTheSheetWithTheEditedFields()
        {
            string folder = NewFolder();
            string workbook = Path.Combine(folder, "Stores.xlsx");
            WriteWorkbook(workbook, "Sales", new[]
            {
                new object[] { "Store", "Amount" },
                new object[] { "North", 120.5 },
                new object[] { "South", 80 },
                new object[] { "East", 40.25 },
            });
            HostSession session = Start(folder);
            try
            {
                AddExcelTableComponent component = new AddExcelTableComponent();
                IPropertySet results = new PropertySetClass();
                BAManagedWizardImpl wizard = OpenExcelWizard(session, component, workbook, results);
                // Start shows the dataset page. Next succeeds only if the preset workbook and
                // sheet can be read.
                Assert.IsType<ExcelSelectDatasetPage>(wizard.CurrentPage);
                Assert.True(wizard.Next());
                ExcelEditFieldsPage fieldsPage = Assert.IsType<ExcelEditFieldsPage>(wizard.CurrentPage);

                // The second field (Amount) renamed.
                ListView fields = Find<ListView>(fieldsPage, "fieldsLV");
                // Skip(1) leaves out the list's first item, so the fields are items 1 and 2, and
                // Items[2] is Amount.
                Assert.Equal(new[] { "Store", "Amount" }, fields.Items.Cast<ListViewItem>().Skip(1).Select(i => i.Text).ToArray());
                fields.Items[2].Selected = true;
                // Typing into the name box renames the selected item. The test expects Finish to
                // write that edit into results.
                Find<TextBox>(fieldsPage, "nameTextBox").Text = "SalesAmt";
                Assert.True(wizard.Finish());
                component.Execute(results, new PropertySetClass());

                // The parameters file keeps the edit, and the table in the map shows the sheet under it.
                XmlDocument parameters = new XmlDocument();
                parameters.Load(Path.Combine(folder, "Stores..xlsparams"));
                // The XPath looks for the renamed field under the Sales dataset. A null node means
                // the edit was not saved in the parameters file.
                Assert.NotNull(parameters.SelectSingleNode("XLSPARAMS/DATASETS/DATASET[@name='Sales']/FIELDS/FIELD[@name='SalesAmt']"));

                IStandaloneTableCollection tables = (IStandaloneTableCollection)((IMxDocument)session.Application.Document).FocusMap;
                Assert.Equal(1, tables.StandaloneTableCount);
                ITable table = tables.get_StandaloneTable(0).Table;
                int amount = table.FindField("SalesAmt");
                // FindField gives -1 for a missing field. Requiring more than 0 also rules out the
                // table's first column.
                Assert.True(amount > 0);
                double total = 0;
                ICursor cursor = table.Search(null, false);
                for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                    total += Convert.ToDouble(row.get_Value(amount));
                // 120.5 + 80 + 40.25 = 240.75, so every data row of the sheet was read with its
                // numbers intact.
                Assert.Equal(240.75, total, 6);
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void ExcelPagesRefuseAnUnreadableFileAndADuplicateFieldName()
        {
            string folder = NewFolder();
            string broken = Path.Combine(folder, "Broken.xlsx");
            // Plain text is not a zip package, so the workbook cannot be opened.
            File.WriteAllText(broken, "not a workbook");
            HostSession session = Start(folder);
            try
            {
                // An unreadable workbook: the first page lists nothing and doesn't go on.
                BAManagedWizardImpl wizard = OpenExcelWizard(session, new AddExcelTableComponent(), broken, new PropertySetClass());
                Assert.False(wizard.Next(), "Next from an unreadable workbook");
                Assert.IsType<ExcelSelectDatasetPage>(wizard.CurrentPage);

                // A readable one; on the fields page a name that another field has stops the wizard.
                File.Delete(broken);
                string workbook = Path.Combine(folder, "Stores.xlsx");
                WriteWorkbook(workbook, "Sales", new[] { new object[] { "Store", "Amount" }, new object[] { "North", 1 } });
                wizard = OpenExcelWizard(session, new AddExcelTableComponent(), workbook, new PropertySetClass());
                Assert.True(wizard.Next());
                Control fieldsPage = (Control)wizard.CurrentPage;
                // Items[2] is the second field, Amount, as in the list layout checked by the
                // previous test.
                Find<ListView>(fieldsPage, "fieldsLV").Items[2].Selected = true;
                Find<TextBox>(fieldsPage, "nameTextBox").Text = "Store";
                // "Store" is the name of the other field. A refused Finish stays on the fields
                // page, so the same text box can be edited again.
                Assert.False(wizard.Finish(), "Finish with a duplicate field name");
                Find<TextBox>(fieldsPage, "nameTextBox").Text = "Amount2";
                Assert.True(wizard.Finish());
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void AddExcelTableOpensWhenTheSavedSheetHasNoWorkbook()
        {
            string folder = NewFolder();
            HostSession session = Start(folder);
            try
            {
                // The saved settings name the sheet but no workbook: the first page opens and waits for one.
                BAManagedWizardImpl wizard = OpenExcelWizard(session, new AddExcelTableComponent(), "", new PropertySetClass());
                Assert.IsType<ExcelSelectDatasetPage>(wizard.CurrentPage);
                Assert.False(wizard.Next(), "Next without a workbook");
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void MovingAdditionalTablesDownShiftsTheSelectedBlockWithItsIdFields()
        {
            string folder = NewFolder();
            HostSession session = Start(folder);
            try
            {
                // The additional tables of an opened analysis layer, each with its ID field.
                ArrayList tables = new ArrayList();
                ArrayList idFields = new ArrayList();
                foreach (string name in new[] { "north", "south", "east", "west" })
                {
                    tables.Add(new FeatureLayerClass { FeatureClass = NewShapefile(folder, name, esriGeometryType.esriGeometryPoint, "ID", esriFieldType.esriFieldTypeInteger), Name = name });
                    idFields.Add(name.ToUpperInvariant() + "_ID");
                }
                IPropertySet results = new PropertySetClass();
                // The page is loaded as if an existing analysis layer were being edited, with
                // tables and idFields as its lists.
                results.SetProperty("BDS.EditExistingBDSFlag", true);
                results.SetProperty("BDS.Additional", tables);
                results.SetProperty("BDS.AdditionalIDFieldNames", idFields);
                SelectAdditionalLayersPage page = new SelectAdditionalLayersPage();
                page.Init(session.Application, new PropertySetClass(), results);
                page.OnLoad();
                ListBox list = Find<ListBox>(page, "lbxAdditionalLayers");
                Button down = Find<Button>(page, "MoveDownButton");
                // Calling the protected OnClick raises Click on a page that is never shown on
                // screen.
                System.Reflection.MethodInfo click = typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

                // The two middle tables move down one place together.
                list.SetSelected(1, true);
                list.SetSelected(2, true);
                click.Invoke(down, new object[] { EventArgs.Empty });
                // The page reorders the very ArrayLists that were put into results, so the test
                // reads the outcome straight from tables and idFields. West moves up above the
                // block and the ID fields follow their tables.
                Assert.Equal(new[] { "north", "west", "south", "east" }, tables.Cast<ILayer>().Select(l => l.Name).ToArray());
                Assert.Equal(new[] { "NORTH_ID", "WEST_ID", "SOUTH_ID", "EAST_ID" }, idFields.Cast<string>().ToArray());

                // Now the last two and still selected, they stay where they are.
                click.Invoke(down, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { "north", "west", "south", "east" }, tables.Cast<ILayer>().Select(l => l.Name).ToArray());
                Assert.Equal(new[] { "NORTH_ID", "WEST_ID", "SOUTH_ID", "EAST_ID" }, idFields.Cast<string>().ToArray());
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void OpeningAnAnalysisLayerListsItsCalculatedFieldsOnce()
        {
            string folder = NewFolder();
            IFeatureClass tracts = NewShapefile(folder, "tracts", esriGeometryType.esriGeometryPolygon,
                "TRACT_ID", esriFieldType.esriFieldTypeString, "POP", esriFieldType.esriFieldTypeInteger);
            AddFeature(tracts, Square(0, 0, 10), "TRACT_ID", "A", "POP", 1200);
            HostSession session = Start(folder);
            try
            {
                // An analysis layer made from own data, with a calculated variable besides the table's.
                IFeatureLayer tractsLayer = new FeatureLayerClass { FeatureClass = tracts, Name = "Tracts" };
                string bdsFile = Path.Combine(folder, "tracts.bds");
                // The table's Name is the component's constant for calculated fields. DENSITY's
                // script reads POP, which UsedFields names.
                TableRecord calculated = new TableRecord { Name = BDSWizardComponent.CALCULATED_FIELDS_TABLE_NAME, DisplayName = "Calculated Fields" };
                FieldRecord density = new FieldRecord { Name = "DENSITY", Alias = "Density", Table = calculated, Category = "Calculated Fields", Script = "returnValue(!POP! / 100)", UsedFields = "POP" };
                IPropertySet results = new PropertySetClass();
                results.SetProperty("BDS.FileName", bdsFile);
                results.SetProperty("BDS.MainLayer", tractsLayer);
                results.SetProperty("BDS.MainLayerIDField", "TRACT_ID");
                results.SetProperty("BDS.Additional", new ArrayList());
                results.SetProperty("BDS.AdditionalIDFieldNames", new ArrayList());
                results.SetProperty("BDS.ResultFields", new ArrayList { Variable(new TableRecord((IDataset)tractsLayer), "POP", "Population"), density });
                results.SetProperty("BDS.CreateINdex", "False");
                BDSWizardComponent component = new BDSWizardComponent();
                InitWithoutPages(component, session.Application);
                // This first run writes tracts.bds, which the page then opens for editing.
                CloseMessages(() => component.Execute(results, new PropertySetClass()));

                // The first page opens it for editing.
                BDSMainPage page = new BDSMainPage();
                IPropertySet opened = new PropertySetClass();
                page.Init(session.Application, new PropertySetClass(), opened);
                // The page is given a wizard built on the same component and on the opened results
                // set, which the page fills.
                page.Wizard = new BAManagedWizardImpl(component, session.Application, new PropertySetClass(), opened);
                page.OnLoad();
                Find<RadioButton>(page, "rbtOpenExisting").Checked = true;
                Find<TextBox>(page, "txtOpenFileName").Text = bdsFile;
                // WriteResults is private. It is looked up by its exact parameter list of one
                // IPropertySet.
                System.Reflection.MethodInfo writeResults = typeof(BDSMainPage).GetMethod("WriteResults", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(IPropertySet) }, null);
                CloseMessages(() => writeResults.Invoke(page, new object[] { opened }));

                ArrayList selected = (ArrayList)opened.GetProperty("BDS.SelectedFields");
                // The names are sorted so the order the page lists them in does not matter.
                // Exactly two entries means DENSITY is listed once beside POP.
                Assert.Equal(new[] { "DENSITY", "POP" }, selected.Cast<FieldRecord>().Select(f => f.Name).OrderBy(n => n).ToArray());

                // A definition that can't be read is named in a message.
                string broken = Path.Combine(folder, "broken.bds");
                // A truncated XML start tag that cannot be parsed as a definition.
                File.WriteAllText(broken, "<BDS");
                Find<TextBox>(page, "txtOpenFileName").Text = broken;
                // A new property set is used so the fields read from tracts.bds stay in opened.
                // The message text is expected to name the broken file's path.
                List<string> messages = CloseMessages(() => writeResults.Invoke(page, new object[] { new PropertySetClass() }));
                Assert.Contains(messages, m => m.Contains(broken));
            }
            finally
            {
                session.Close();
            }
        }
    }
}
