/*
 * Wizard page where the user chooses which layer fields and summarizations go into the result.
 * Candidate records from the main layer, the additional layers and the calculated variables sit in
 * m_allFieldRecords and feed the left record list; chosen items become rows of m_sumsTable, which
 * the CustomGrid shows and edits. Each row holds either a bare FieldRecord or a SumRecord together
 * with its owning FieldRecord, and every add or remove must keep the rows, the selected lists and
 * the selected name sets in step, because visibility and duplicate checks read only the name sets.
 * OnLoad rebuilds all state from the result or wizard properties and calls InitializeSums to fill
 * the table, grid edits flow back into SumRecord objects through DataTable_ColumnChanged, and
 * WriteResults regroups the rows into field records stored under BDS.ResultFields.
 */
#region Using Directives

using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using System.Windows.Forms.Integration;
using Controls = System.Windows.Controls;
using PLC = BAShared.ProfileLocalizerClass;
using UT = dalraRa.Common.Utilities;
using RMW = dalraRa.Common.RMW;
using UIU = dalraRa.Common.Utilities;
using UtilitiesCommon = dalraRa.Common.Utilities;
using UtilitiesDesktop = dalraRa.Common.UtilitiesDesktop;
using MsgUtilities = dalraRa.Common.MsgUtilities;
using ExtensionMethods = dalraRa.Common.ExtensionMethods;


#endregion  //Using Directives

namespace dalraRa.BDSWizard
{
    [ComVisible(false)]
    public class BDSSumsPage2 : Common.BaseWizardPage
    {
        #region Private Fields

        /// <summary>
        /// Line separator used when building the multi-line reports shown by OnNext, btnAdd_Click
        /// and GetAdditionalFieldsReport, and to replace the %nl% marker in imported formulas.
        /// </summary>
        private const string c_lineFeed = "\r\n";

        /// <summary>
        /// Chosen records that appear as field rows (no SumRecord in the row), plus calculated
        /// fields created on this page; m_selectedFRNamesSet must hold exactly their names for
        /// IsFieldRecordVisible and CheckObject to agree with the grid.
        /// </summary>
        private List<FieldRecord> m_selectedFieldRecords = new List<FieldRecord>();
        /// <summary>
        /// Chosen summarizations that appear as sum rows; kept in step with m_selectedSRNamesSet,
        /// which is what the visibility and duplicate checks actually consult.
        /// </summary>
        private List<SumRecord> m_selectedSumRecords = new List<SumRecord>();
        /// <summary>
        /// Every candidate record from all layers and calculated variables; it is the ItemsSource
        /// of recordList, so as an ObservableCollection its adds and removes show up in the
        /// available list without rebinding.
        /// </summary>
        private ObservableCollection<FieldRecord> m_allFieldRecords = new ObservableCollection<FieldRecord>();
        /// <summary>
        /// BAHashCode values of the records placed in m_allFieldRecords, used to skip adding a
        /// calculated record whose equivalent is already listed.
        /// </summary>
        private HashSet<String> m_baHash = new HashSet<string>();
        /// <summary>
        /// Calculated field records handed to the CreateNewVariable dialog; after the dialog,
        /// btbCreateNewVar_Click adds rows for new entries and deletes rows for custom entries no
        /// longer in this list.
        /// </summary>
        private List<FieldRecord> m_calcFieldRecords = new List<FieldRecord>();
        /// <summary>
        /// Pseudo table record named "Calculated Fields"; code recognises calculated records by
        /// comparing a record's Table.Name with this record's Name rather than by reference.
        /// </summary>
        private TableRecord m_calcFieldsTR;

        /// <summary>
        /// Column positions filled in by AddColumns; they stay -1 until the table has columns, so
        /// row indexing with them only works after InitializeSums has run.
        /// </summary>
        private int m_AliasColumnIndex = -1;
        private int m_TypeColumnIndex = -1;

        private int m_nameColumnIndex = -1;
        /// <summary>
        /// Positions of the FieldRecord and SumRecord object columns, read by nearly every handler
        /// to find the records behind a grid row.
        /// </summary>
        private int m_frColumnIndex = -1;
        private int m_srColumnIndex = -1;

        private readonly string IDS_MANUAL_EDITS_MESSAGE;
        /// <summary>
        /// Aliases of further selected rows queued when one row switches to CALC; when such a row's
        /// type changes, DataTable_ColumnChanged reuses the script from the open dialog instead of
        /// showing it again.
        /// </summary>
        private Hashtable m_AliasesToProcess = new Hashtable();


        /// <summary>
        /// Main dataset chosen on an earlier page; it is also cast to ILayer and IFeatureLayer in
        /// several places, so it is expected to be a feature layer.
        /// </summary>
        private IDataset m_mainLayer;
        /// <summary>
        /// Reader for the main layer when it is a BDS layer, otherwise null; code that needs
        /// summarization metadata checks it for null first.
        /// </summary>
        private BDSLib.IBDSReader m_bdsReader;
        /// <summary>
        /// Base type given to new SUM summarizations; set by InitializeDefaultBaseType to the first
        /// base type of the default hierarchy or "GEOM".
        /// </summary>
        private string m_defaultBaseType = "";
        private BACommonInterfacesLib.esriBAScriptLanguage m_defaultScriptLanguage;
        /// <summary>
        /// Additional datasets from an earlier page; entries that also appear by reference in
        /// m_addLayersToSummarize contribute only numeric fields.
        /// </summary>
        private ArrayList m_additionalLayers;
        private List<SelectAdditionalLayersPage.LayerInfo> m_addLayersToSummarize;

        /// <summary>
        /// Name sets mirroring the selected lists for constant-time lookups; m_tableRecordNames is
        /// handed to each new TableRecord in AddFields.
        /// </summary>
        private HashSet<string> m_selectedFRNamesSet = new HashSet<string>();
        private HashSet<string> m_selectedSRNamesSet = new HashSet<string>();
        private HashSet<string> m_tableRecordNames = new HashSet<string>();
        /// <summary>
        /// Backing table of the grid; AddColumns makes Name its primary key, so two rows with the
        /// same Name cannot coexist and Rows.Find can locate a row by sum name.
        /// </summary>
        private DataTable m_sumsTable = new DataTable("Sums");
        /// <summary>
        /// Dialogs are created on first use and then reused, so each call re-initializes them
        /// before showing.
        /// </summary>
        private EditScriptDialog m_scriptDialog;
        private EditIndexDialog2 m_indexDialog;
        private EditPCTDialog m_editPCTDialog;
        /// <summary>
        /// Required fields of a new feature class description; names found here are refused by the
        /// add handlers through isReservedName.
        /// </summary>
        private IFields m_standardBDSFields;

        /// <summary>
        /// Field records restored by the SelectedFieldRecords setter; OnLoad uses them as the
        /// starting selection when not editing an existing layer.
        /// </summary>
        private ArrayList m_fieldsFromWizardParams;
        /// <summary>
        /// Backing field for the lazily created __DebugInfo property.
        /// </summary>
        protected _DebugInfo __debugInfo;
        
        #endregion

        #region Designer Fields

        private ElementHost gridHost;
        private CustomGrid grid;
        private ElementHost recordListHost;
        private RecordList recordList;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private dalraRa.SharedControls.FieldsFilterCtrl fieldsFilterCtrl1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Label label1;
        private dalraRa.Controls.Controls.FieldsListsControl fieldsListsControl1;
        private System.Windows.Forms.Button btnAddAll;
        private System.Windows.Forms.Button btnRemoveAll;
        private System.Windows.Forms.Button btbCreateNewVar;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button importMetadataButton;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Column Names Constants
        internal const string NameColumnName = "Name";
        internal const string AliasColumnName = "Variable";
        internal const string CategoryColumnName = "Category";
        internal const string TypeColumnName = "SumType";
        internal const string WeightColumnName = "Weight";
        internal const string BaseTypeColumnName = "BaseType";
        internal const string FieldRecordColumnName = "FieldRecord";
        internal const string SumRecordColumnName = "SumRecord";
        internal const string DecimalsColumnName = "Decimals";
        internal const string FormatColumnName = "Format";
        #endregion
        
        /// <summary>
        /// Builds the controls, wires the grid and record list events, and captures the required
        /// field set used for reserved-name checks.
        /// </summary>
        public BDSSumsPage2()
        {
            // Runs before InitializeComponent, which applies the localized designer resources.
            Common.Utilities.InitUICulture();
            InitializeComponent();

            IDS_MANUAL_EDITS_MESSAGE = RMW.GetStr("IDS_MANUAL_EDITS_MESSAGE", this);

            // Routes every cell edit made through the grid back into the row's SumRecord.
            m_sumsTable.ColumnChanged += new DataColumnChangeEventHandler(DataTable_ColumnChanged);

            // Add any initialization after the InitializeComponent() call.
            grid.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(dataGrid_SelectionChanged);
            grid.ModeChanged += new EventHandler(grid_ModeChanged);
            grid.EditScript += new EventHandler(grid_EditScript);

            grid.CreateIndex += new EventHandler(grid_CreateIndex);
            grid.EditIndex += new EventHandler(grid_EditIndex);
            grid.DeleteIndex += new EventHandler(grid_DeleteIndex);
            grid.CreatePCT += new EventHandler(grid_CreatePCT);
            grid.EditPCT += new EventHandler(grid_EditPCT);
            grid.DeletePCT += new EventHandler(grid_DeletePCT);
            
            // A double click on an item or on a category header acts like pressing Add.
            recordList.ItemDoubleClick += new System.Windows.RoutedEventHandler(availableVars_DoubleClick);
            recordList.CategoryDoubleClick += new System.Windows.RoutedEventHandler(availableVars_DoubleClick);
            recordList.SelectionChanged += new EventHandler(availableVars_SelectionChanged);

            // The required fields of a standard feature class description are kept so that fields
            // with those names can be refused when added.
            IObjectClassDescription ocDesc = new FeatureClassDescriptionClass();
            m_standardBDSFields = ocDesc.RequiredFields;
        }

        #region  Control Events

        /// <summary>
        /// Advanced grid mode needs more room, so the wizard is widened by 1.25 and narrowed back
        /// in simple mode; for example 800 becomes 1000 and then 800 again, with the cast
        /// truncating any fraction.
        /// </summary>
        private void grid_ModeChanged(object sender, EventArgs e)
        {
            if (grid.Mode == CustomGridMode.Simple)
                ((Common.BAManagedWizardImpl)Wizard).Width = (int)(((Common.BAManagedWizardImpl)Wizard).Width / 1.25);
            else
                ((Common.BAManagedWizardImpl)Wizard).Width = (int)(((Common.BAManagedWizardImpl)Wizard).Width * 1.25);
        }

        /// <summary>
        /// Opens the script editor for the first selected calculated row and then copies that
        /// record's script to every other selected calculated row, whether or not the dialog was
        /// confirmed.
        /// </summary>
        private void grid_EditScript(object sender, EventArgs e)
        {
            ArrayList records = new ArrayList();
            foreach (DataRow row in grid.SelectedRows)
            {
                FieldRecord fieldRecord = row[m_frColumnIndex] as FieldRecord;
                SumRecord sumRecord = row[m_srColumnIndex] as SumRecord ;
                // Only rows whose FieldRecord belongs to the calculated fields table qualify; for
                // sum rows the FieldRecord column holds the owning field, so calculated sum rows
                // qualify too.
                if (fieldRecord != null && fieldRecord.Table.Name == "Calculated Fields")
                {
                    records.Add(fieldRecord.Sums[0]);
                }
            }
            if (records.Count < 1) return;
            
            SumRecord sum = records[0] as SumRecord;
            EditSummScript(sum);

            if (records.Count > 1)
            {
                string script = sum.Script;
                for (int i = 1; i < records.Count; i++)
                {
                    sum = records[i] as SumRecord;
                    sum.Script = script;
                }
            }
        }

        #region Indices

        /// <summary>
        /// Adds an INDEX variable derived from the first selected row: it copies the source
        /// summarization's settings, lets the index dialog pick the percentage base and base value,
        /// and inserts a new calculated field row directly under the source row.
        /// </summary>
        private void grid_CreateIndex(object sender, EventArgs e)
        {
            DataRow selectedRow = grid.SelectedRows.FirstOrDefault();
            if (selectedRow == null)
                return;

            FieldRecord fieldRecord = selectedRow[m_frColumnIndex] as FieldRecord;
            SumRecord sumRecord = selectedRow[m_srColumnIndex] as SumRecord ;

            // A row can lack one of the two records, so each is recovered from the other: a sum
            // gives its Field, a field gives its first sum.
            if (fieldRecord == null)
                fieldRecord = sumRecord.Field;
            if (sumRecord == null)
                sumRecord = fieldRecord.Sums[0];

            string srcAlias = fieldRecord.Alias;

            if (fieldRecord == null)
                return;

            // One slot per selected sum plus one per sum of each selected field; for example 3
            // selected sums and selected fields with 1 and 2 sums give 6 names, which are then
            // passed on so the new name and alias avoid them.
            int count = m_selectedSumRecords.Count;
            int qty = count + m_selectedFieldRecords.Sum(f => f.Sums.Count);
            string[] names = new string[qty];
            string[] aliases = new string[qty];

            int index = 0;
            foreach (var item in m_selectedSumRecords)
            {
                names[index] = item.Name;
                aliases[index] = item.Alias;
                index++;
            }
            foreach (var selFieldRec in m_selectedFieldRecords)
            {
                foreach (var fieldSum in selFieldRec.Sums)
                {
                    names[index] = fieldSum.Name;
                    aliases[index] = fieldSum.Alias;
                    index++;
                }
            }

            // Name and alias start from the source field name plus "_I" and the source alias plus
            // "_Index", with "_" as the separator handed to GetFreeNameWithIndex.
            string newSumName = UtilitiesDesktop.GetFreeNameWithIndex(fieldRecord.Name + "_I", "_", names);
            string newSumAlias = UtilitiesDesktop.GetFreeNameWithIndex(srcAlias + "_Index", "_", aliases);

            SumRecord newSum = new SumRecord();
            newSum.Name = newSumName;
            newSum.Alias = newSumAlias;
            newSum.SummaryType = "INDEX";
            newSum.Field = fieldRecord;
            newSum.Category = sumRecord.Category;
            newSum.WeightField = "";
            newSum.BaseType = m_defaultBaseType;
            newSum.IndexBaseValue = sumRecord.IndexBaseValue;
            newSum.Indexable = sumRecord.Indexable;
            newSum.Decimals = sumRecord.Decimals;
            newSum.Format = sumRecord.Format;
            newSum.PercentageField = sumRecord.PercentageField;
            newSum.AlternativeDescription = sumRecord.AlternativeDescription;
            newSum.LongDescription = sumRecord.LongDescription;

            // Cancelling the dialog leaves all lists and the table untouched because nothing has
            // been registered yet.
            if (m_indexDialog == null)
            {
                m_indexDialog = new EditIndexDialog2();
            }
            m_indexDialog.Init(m_selectedSumRecords, sumRecord);
            DialogResult dlgResult = m_indexDialog.ShowDialog();
            if (dlgResult == DialogResult.Cancel)
                return;

            newSum.PercentageField = m_indexDialog.PercentageBaseName;
            newSum.IndexBaseValue = m_indexDialog.IndexBaseValue;

            // Used fields list the source field and, when chosen, the percentage base; for example
            // "POP" with base "HH" gives "POP,HH".
            newSum.UsedFields = fieldRecord.Name;
            if (!string.IsNullOrEmpty(newSum.PercentageField))
            {
                newSum.UsedFields += "," + newSum.PercentageField;
            }

            FieldRecord newField = new FieldRecord();
            newField.Name = newSum.Name;
            newField.Alias = newSum.Alias;
            newField.AlternativeDescription = newSum.AlternativeDescription;
            newField.Table = m_calcFieldsTR;
            newField.Summarized = true;
            newField.Sums.Add(newSum);
            string scr1;
            string usedFieldsString;

            string srcFieldName = fieldRecord.Name;
            string percentageBaseName = newSum.PercentageField;
            double indexBaseValue = newSum.IndexBaseValue;
            // The script that computes the index comes from the source field name, the base name
            // and the base value in the default script language, and replaces the field's script
            // and used fields.
            UT.GetIndexScript(srcFieldName, percentageBaseName, indexBaseValue, Common.Utilities.DefaultScriptLanguage, out scr1, out   usedFieldsString);

            newField.Script = scr1;
            newField.UsedFields = usedFieldsString;
            newField.ScriptLanguage = Common.Utilities.DefaultScriptLanguage;

            // The new field is registered as a selected field, as a candidate and in the hash set,
            // so removal and visibility logic treat it like any other calculated field.
            m_selectedFRNamesSet.Add(newField.Name);
            m_selectedFieldRecords.Add(newField);
            m_allFieldRecords.Add(newField);
            m_baHash.Add(newField.BAHashCode());

            m_sumsTable.BeginLoadData();
            DataRow row = m_sumsTable.NewRow();
            // The row is built from the FieldRecord, so its SumRecord cell stays empty and
            // GetSummRecordFromRow later reaches the INDEX sum through Sums[0].
            row.ItemArray  = GetRowValuesArray(newField);
            int sourceRowIndex = m_sumsTable.Rows.IndexOf(selectedRow);

            int index1 = sourceRowIndex + 1;
            m_sumsTable.Rows.InsertAt(row, index1);
            m_sumsTable.EndLoadData();
        }

        /// <summary>
        /// Re-edits an INDEX variable in place; only rows whose field has exactly one sum are
        /// handled, and on OK the index script and used fields are regenerated from the dialog's
        /// values.
        /// </summary>
        private void grid_EditIndex(object sender, EventArgs e)
        {
            DataRow selectedRow = grid.SelectedRows.FirstOrDefault();
            if (selectedRow == null)
                return;

            FieldRecord fieldRecord = selectedRow[m_frColumnIndex] as FieldRecord;
            SumRecord sumRecord = null;
            if (fieldRecord.Sums.Count == 1)
            {
                sumRecord = fieldRecord.Sums[0];
            }
            if (sumRecord == null)
                return;

            if (m_indexDialog == null)
            {
                m_indexDialog = new EditIndexDialog2();
            }
            m_indexDialog.Init(m_selectedSumRecords, sumRecord);
            DialogResult dlgResult = m_indexDialog.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                sumRecord.PercentageField = m_indexDialog.PercentageBaseName;
                sumRecord.IndexBaseValue = m_indexDialog.IndexBaseValue;

                string scr1;
                string usedFieldsString;
                string srcFieldName = sumRecord.Field.Name;
                string percentageBaseName = sumRecord.PercentageField;
                double indexBaseValue = sumRecord.IndexBaseValue;
                UT.GetIndexScript(srcFieldName, percentageBaseName, indexBaseValue, Common.Utilities.DefaultScriptLanguage, out scr1, out   usedFieldsString);

                fieldRecord.Script = scr1;
                fieldRecord.UsedFields = usedFieldsString;
                fieldRecord.ScriptLanguage = Common.Utilities.DefaultScriptLanguage;
            }
        }

        private void grid_DeleteIndex(object sender, EventArgs e)
        {
            DeleteSelectedSummarizations("INDEX");
        }

        #endregion

        #region PCTs

        /// <summary>
        /// Creates a PCT variable: the first selected row supplies the numerator summarization and
        /// an optional second row the denominator, and the result is inserted as a calculated field
        /// under the first row.
        /// </summary>
        private void grid_CreatePCT(object sender, EventArgs e)
        {
            DataRow[] selectedRows = grid.SelectedRows.Take(2).ToArray();
            SumRecord pctParentSumRecord = null;
            FieldRecord pctParentFieldRecord = null;
            if (selectedRows.Length > 0)
            {
                pctParentSumRecord = GetSummRecordFromRow(selectedRows[0], out pctParentFieldRecord);
            }
            if (pctParentSumRecord == null)
                return;

            //find denominators
            SumRecord pctBaseSummRecord = null;
            FieldRecord pctBaseFieldRec = null;
            if (selectedRows.Length > 1)
            {
                pctBaseSummRecord = GetSummRecordFromRow(selectedRows[1], out pctBaseFieldRec);
            }

            // Only names of selected sum records count as taken when choosing the new column name.
            HashSet<string> existingColumnNamesSet = new HashSet<string>();
            foreach (var sumRec in m_selectedSumRecords)
            {
                existingColumnNamesSet.Add(sumRec.Name);
            }

            Shared.IBDSVariable queriedSummarization = new Shared.BDSVariable();
            pctParentSumRecord.QuerySummarization(ref queriedSummarization);

            SumRecord newSum = new SumRecord();
            // The name is the parent name plus "_P", then "_P2", "_P3" and so on until it is free;
            // for example with "POP_P" and "POP_P2" taken, "POP_P3" is used.
            string pctColumnName = pctParentSumRecord.Name + "_P";
            string tempPctColName = pctColumnName;
            {
                int cnt = 2;
                while (existingColumnNamesSet.Contains(tempPctColName))
                {
                    tempPctColName = pctColumnName + cnt;
                    cnt++;
                }

                newSum.Name = tempPctColName;
                newSum.Alias = string.Format(res.localization.IDS_PCT_VARIABLE_ALIAS, pctParentSumRecord.Alias);
                newSum.SummaryType = "PCT";

                // The numerator is listed first in UsedFields and the denominator, when a second
                // row was selected, after a comma.
                newSum.UsedFields = pctParentSumRecord.Name;
                if (pctBaseSummRecord != null)
                    newSum.UsedFields += "," + pctBaseSummRecord.Name;

                // Nothing is registered until the PCT dialog returns OK, so cancelling leaves no
                // trace.
                if (EditPCTSummarization(newSum) != DialogResult.OK)
                {
                    return;
                }

                FieldRecord newField = new FieldRecord();
                newField.Name = newSum.Name;
                newField.Alias = newSum.Alias;
                newField.UsedFields = newSum.UsedFields;
                newField.Category = newSum.Category;
                newField.Keywords = newSum.Keywords;
                newField.Script = newSum.Script;
                newField.Table = m_calcFieldsTR;
                newField.Summarized = true;
                newField.Sums.Add(newSum);
                // The back-reference from sum to field is set so code that walks sum.Field, such
                // as GetResultantFieldRecords and CheckObject, reaches the new field.
                newSum.Field = newField;
                // Unlike the INDEX path, the PCT sum is also added to the selected sums, which
                // makes it available to the PCT and index dialogs built from m_selectedSumRecords.
                m_selectedSumRecords.Add(newSum);

                m_selectedFRNamesSet.Add(newField.Name);
                m_selectedFieldRecords.Add(newField);
                m_allFieldRecords.Add(newField);
                m_baHash.Add(newField.BAHashCode());

                m_sumsTable.BeginLoadData();
                DataRow row = m_sumsTable.NewRow();
                row.ItemArray = GetRowValuesArray(newField);

                if (selectedRows.Length > 0)
                {
                    int index = m_sumsTable.Rows.IndexOf(selectedRows[0]);
                    m_sumsTable.Rows.InsertAt(row, index+1);
                }
                else
                {
                    m_sumsTable.Rows.Add(row);
                }
                m_sumsTable.EndLoadData();
            }
        }

        /// <summary>
        /// Reopens the PCT dialog for the first selected row; the dialog's OK result only updates
        /// the record's used fields here.
        /// </summary>
        private void grid_EditPCT(object sender, EventArgs e)
        {
            DataRow selectedRow = grid.SelectedRows.FirstOrDefault();
            if (selectedRow == null)
                return;
            FieldRecord fieldRecord = null;
            SumRecord pctSumRecord = GetSummRecordFromRow(selectedRow, out fieldRecord);
            EditPCTSummarization(pctSumRecord);
        }

        /// <summary>
        /// Resolves both records behind a row: a missing FieldRecord is taken from the sum's Field,
        /// a missing SumRecord from the field's first sum; the result is null only when neither
        /// cell holds a record.
        /// </summary>
        private SumRecord GetSummRecordFromRow(DataRow row, out FieldRecord fieldRecord)
        {
            fieldRecord = row[m_frColumnIndex] as FieldRecord;
            SumRecord sumRecord = row[m_srColumnIndex] as SumRecord;

            if (fieldRecord == null && sumRecord != null)
            {
                fieldRecord = sumRecord.Field;
            }
            if (sumRecord == null && fieldRecord != null)
            {
                sumRecord = fieldRecord.Sums[0];
            }
            return sumRecord;
        }

        /// <summary>
        /// Shows the PCT dialog over the wizard form when the wizard is a Form, otherwise over the
        /// ArcGIS application window, and copies its used-fields string into the record only on OK.
        /// </summary>
        private DialogResult EditPCTSummarization(SumRecord pctSumm)
        {
            if (m_editPCTDialog == null)
                m_editPCTDialog = new EditPCTDialog();

            m_editPCTDialog.Init(pctSumm, m_bdsReader, m_selectedSumRecords);

            var owner = Wizard is Form ? 
                NativeWindow.FromHandle(((Form)Wizard).Handle) 
                : ArcGIS.Window;
            
            		m_editPCTDialog.StartPosition = FormStartPosition.CenterParent;
			if (m_editPCTDialog.ShowDialog(owner) == DialogResult.OK)
			{
				pctSumm.UsedFields = m_editPCTDialog.UsedFieldsString;
				return DialogResult.OK;
			}
			return DialogResult.Cancel;
        }

        private void grid_DeletePCT(object sender, EventArgs e)
        {
            DeleteSelectedSummarizations("PCT");
        }

        /// <summary>
        /// Removes selected rows whose summarization type equals the given type, together with
        /// their records in the candidate, selected and hash collections; rows of other types in
        /// the selection are left alone.
        /// </summary>
        private void DeleteSelectedSummarizations(string summaryType)
        {
            List<DataRow> rowsToDelete = new List<DataRow>();
            foreach (DataRow row in grid.SelectedRows)
            {
                FieldRecord fieldRecord;
                SumRecord srRecord = GetSummRecordFromRow(row, out fieldRecord);
                if (srRecord != null && srRecord.SummaryType == summaryType)
                {
                    rowsToDelete.Add(row);
                    m_allFieldRecords.Remove(fieldRecord);
                    m_selectedFieldRecords.Remove(fieldRecord);
                    m_selectedFRNamesSet.Remove(fieldRecord.Name);
                    m_baHash.Remove(fieldRecord.BAHashCode());
                    m_selectedSumRecords.Remove(srRecord);
                }
            }
            
            // Deletion waits until the loop over the selection is finished so the rows are not
            // changed while the selection is being enumerated.
            foreach (var rowToDelete in rowsToDelete)
            {
                rowToDelete.Delete();
            }
        }
        
        #endregion

        #endregion

        #region Overridables

        public override bool IsSizeable { get { return true; }}

        /// <summary>
        /// Rebuilds the page from the wizard state: picks the starting selection, resets all lists,
        /// reads the layers and reader, keeps only those earlier selections that still resolve, and
        /// then fills the table and the grid.
        /// </summary>
        public override bool OnLoad()
        {
            bool retVal = base.OnLoad();

            ArrayList selectedFieldsFromProps = null;

            // When editing an existing layer the previous page result BDS.ResultFields is the
            // starting selection; otherwise the list restored through SelectedFieldRecords is
            // used, which may be null.
            bool? editExisting = GetResultProperty("BDS.EditExistingBDSFlag") as bool?;
            if (editExisting == true)
            {
                try // Try to find it there first
                {
                    selectedFieldsFromProps = GetResultProperty("BDS.ResultFields") as ArrayList;
                }
                catch
                {
                }
            }
            else
            {
                selectedFieldsFromProps = m_fieldsFromWizardParams;
            }

            // All selection state is rebuilt on every load; the selected lists are replaced by new
            // instances rather than cleared.
            m_selectedSRNamesSet.Clear();
            m_selectedFRNamesSet.Clear();
            m_selectedFieldRecords = new List<FieldRecord>();
            m_selectedSumRecords = new List<SumRecord>();
            m_tableRecordNames.Clear();

            // A fresh calculated fields table record is created on each load, so records kept
            // below are moved onto it by assigning their Table.
            m_calcFieldsTR = new TableRecord();
            m_calcFieldsTR.Name = "Calculated Fields";
            m_calcFieldsTR.DisplayName = Common.RMW.GetStr("IDS_CALCULATED_FIELDS", this);

            m_calcFieldRecords = new List<FieldRecord>();
            m_allFieldRecords.Clear();
            m_baHash.Clear();

            m_mainLayer = GetResultProperty("BDS.MainLayer") as IDataset;
            try
            {
                m_additionalLayers = GetResultProperty("BDS.Additional") as ArrayList;
            }
            catch { }

            // If reading the list of layers to summarize fails, an empty list is used so later Any
            // checks still work.
            try
            {
                m_addLayersToSummarize = GetResultProperty("BDS.AdditionalToSummarize") as List<SelectAdditionalLayersPage.LayerInfo>;
            }
            catch
            {
                m_addLayersToSummarize = new List<SelectAdditionalLayersPage.LayerInfo>();
            }
            
            if (Common.Utilities.IsLayerBDS(m_mainLayer as ILayer))
            {
                m_bdsReader = Common.Utilities.GetBDSReader(m_mainLayer as ILayer);
                // The script language comes from the reader only when it supports IBDSReader4;
                // otherwise the previous value of the field is kept for BDS layers.
                var bdsReader4 = m_bdsReader as BDSLib.IBDSReader4;
                if (bdsReader4 != null)
                {
                    m_defaultScriptLanguage = bdsReader4.ScriptLanguage;
                }
                
            }
            else
            {
                m_bdsReader = null;
                m_defaultScriptLanguage = Common.Utilities.DefaultScriptLanguage;
            }

           

            if (selectedFieldsFromProps != null)
            {
                HashSet<string> usedAvailableFieldsHS = GetAllAvailableFields();

                HashSet<string> usedSummationResultsHS = GetUsedValidSums(selectedFieldsFromProps);


                foreach (FieldRecord fr in selectedFieldsFromProps)
                {
                    var srFromFr = fr.Sums.Count > 0 ? fr.Sums[0] : null;
                    // Calculated records are kept only when every name their formula uses is a
                    // field of some dataset or a name produced by a SUM-type summarization; for
                    // example used fields "POP,HH" with HH found nowhere drop the whole formula.
                    if (fr.Table.Name == m_calcFieldsTR.Name || srFromFr != null && srFromFr.SummaryType == "CALC")
                    {
                        //check that Formula engine knows all used fields/variables
                        bool canUseThisFormula = true;
                        foreach (string usedFldOrVar in UtilitiesCommon.SplitUsedFields(srFromFr.UsedFields))
                        {
                            if (!usedAvailableFieldsHS.Contains(usedFldOrVar)
                                && !usedSummationResultsHS.Contains(usedFldOrVar))
                            {//formula uses something that is unknown - do not use this formula
                                canUseThisFormula = false;
                                break;
                            }
                        }
                        if (canUseThisFormula)
                        {
                            m_calcFieldRecords.Add(fr);
                            fr.Table = m_calcFieldsTR;
                            m_selectedFieldRecords.Add(fr);
                            m_selectedFRNamesSet.Add(fr.Name);
                            m_allFieldRecords.Add(fr);
                            m_baHash.Add(fr.BAHashCode());
                        }
                    }
                    else if (usedAvailableFieldsHS.Contains(fr.Name))
                    {
                        if (!fr.Summarized || fr.Sums.Count == 0)
                        {
                            m_selectedFieldRecords.Add(fr);
                            m_selectedFRNamesSet.Add(fr.Name);
                        }
                        else
                        {
                            foreach (SumRecord sr in fr.Sums)
                            {
                                m_selectedSumRecords.Add(sr);
                                m_selectedSRNamesSet.Add(sr.Name);
                            }
                        }
                    }
                }
            }

            // The record list asks IsFieldRecordVisible for each item, which hides anything
            // already selected.
            recordList.ExternalFilter = this.IsFieldRecordVisible;

            InitializeDefaultBaseType();
            // At this point m_allFieldRecords holds only the calculated records kept above, so the
            // legacy check looks only at their sums.
            bool checkForLegacyBaseTypes = CheckForLegacyBaseTypes();
            // InitializeSums must run before grid.Initialize because it creates the columns and
            // rows the grid is bound to.
            InitializeSums();
            FillAvailableVars();

            grid.Initialize(m_sumsTable, checkForLegacyBaseTypes, DefaultHierarchy);
            splitContainer1.SplitterDistance = 300;
            splitContainer1.Panel1MinSize = 200;
            splitContainer1.Panel2MinSize = 200;
            ArrayList selFieldRecs = new ArrayList();
            foreach (var item in m_selectedFieldRecords)
            {
                selFieldRecs.Add(item);
            }

            return retVal;
        }

        /// <summary>
        /// Picks the base type for new SUM summarizations: the first base type of the default
        /// hierarchy, or "GEOM" when there is no hierarchy, no base types or an empty name.
        /// </summary>
        private void InitializeDefaultBaseType()
        {
            m_defaultBaseType = "";
            var hierarchy = DefaultHierarchy;
            if (hierarchy != null && hierarchy.BaseTypeCount > 0)
            {
                m_defaultBaseType = hierarchy.get_BaseType(0).Name;
            }
            if (m_defaultBaseType == "")
            {
                m_defaultBaseType = "GEOM";
            }
        }

        /// <summary>
        /// Collects the names of all sums of summarized records whose first sum is of type SUM; for
        /// example a field with sums [SUM, AVE] contributes both names, while one with [AVE, SUM]
        /// contributes none.
        /// </summary>
        private HashSet<string> GetUsedValidSums(ArrayList selectedFieldsFromProps)
        {
            HashSet<string> usedSummationResultsHS = new HashSet<string>();
            SumRecord sr0;
            foreach (FieldRecord fr in selectedFieldsFromProps)
            {
                if (fr.Summarized && fr.Sums.Count > 0)
                {
                    sr0 = fr.Sums[0];
                    if (sr0.SummaryType == "SUM")
                    {
                        //all summarizations are available
                        foreach (SumRecord sr in fr.Sums)
                        {
                            usedSummationResultsHS.Add(sr.Name);
                        }
                    }
                }
            }
            return usedSummationResultsHS;
        }

        /// <summary>
        /// Returns the names of the fields exposed by the main dataset and every additional
        /// dataset, as reported by GetAvailableFields.
        /// </summary>
        private HashSet<string> GetAllAvailableFields()
        {
            IEnumerable<IDataset> datasetsWithFields = new[] { m_mainLayer };
            if (m_additionalLayers != null)
            {
                datasetsWithFields = datasetsWithFields.Concat(m_additionalLayers.Cast<IDataset>());
            }

            IEnumerable<IField> allFields = datasetsWithFields.SelectMany(ds => ExtensionMethods.AsEnumerable(GetAvailableFields(ds)));
            return new HashSet<string>(allFields.Select(f => f.Name));
        }

        /// <summary>
        /// Looked up from the main layer on every access rather than cached.
        /// </summary>
        private BDSLib.IBDSHierarchy DefaultHierarchy
        {
            get { return UIU.GetDefaultBDSHierarchy(m_mainLayer); }
        }


        /// <summary>
        /// Returns true only when the default hierarchy has legacy base types and some sum in the
        /// candidate records uses one of them by name.
        /// </summary>
        private bool CheckForLegacyBaseTypes()
        {
            var hierarchy = DefaultHierarchy;
            HashSet<string> baseTypesHS = new HashSet<string>();
            if (hierarchy != null)
            {
                for (int i = 0; i < hierarchy.BaseTypeCount; i++)
                {
                    var bt = hierarchy.get_BaseType(i);
                    if (((BDSLib.IBDSBaseType3)bt).IsLegacy)
                        baseTypesHS.Add(bt.Name);
                }
            }
            if (baseTypesHS.Count == 0) return false;
            
            foreach (FieldRecord fr in m_allFieldRecords)
            {
                foreach (SumRecord sr in fr.Sums)
                {
                    if (baseTypesHS.Contains(sr.BaseType))
                        return true;
                }
            }
            return false;
        }
        
        public override void OnUnload()
        {
            base.OnUnload();
        }

        /// <summary>
        /// Clears the rows, creates the columns once, loads candidates from every dataset, adds
        /// rows for the current selection, and finally turns reader summarizations that are not
        /// physical fields into calculated candidates.
        /// </summary>
        private void InitializeSums()
        {
            m_sumsTable.Clear();

            if (m_sumsTable.Columns.Count == 0)
            {
                AddColumns(m_sumsTable);
            }

            // The main layer contributes all eligible field types; an additional layer is limited
            // to numeric fields only when the same dataset object is listed for summarizing.
            AddFields(m_mainLayer, false);
            if (m_additionalLayers != null)
            {
                foreach (var item in m_additionalLayers)
                {
                    bool onlySummarizable = false;
                    if (m_addLayersToSummarize.Any(item1 => object.ReferenceEquals(item1.Dataset, item)))
                    {
                        onlySummarizable = true;
                    }
                    AddFields(item as IDataset, onlySummarizable);
                }
            }

            if (m_selectedFieldRecords == null)
            {
                m_selectedFieldRecords = new List<FieldRecord>();
            }
            else
            {
                m_sumsTable.BeginInit();
                foreach (FieldRecord fldRecord in m_selectedFieldRecords)
                {
                    // Unsummarized selected fields get one field row each, calculated ones one row
                    // per sum; other summarized fields get no row here because their sums are
                    // already in m_selectedSumRecords.
                    if (!fldRecord.Summarized)
                    {
                        m_sumsTable.Rows.Add(GetRowValuesArray(fldRecord));
                    }
                    else if (fldRecord.Table.Name == m_calcFieldsTR.Name)
                    {
                        foreach (SumRecord sum in fldRecord.Sums)
                        {
                            m_sumsTable.Rows.Add(GetRowValuesArray(sum));
                        }
                    }
                }
                foreach (SumRecord sumRecord in m_selectedSumRecords)
                {
                    m_sumsTable.Rows.Add(GetRowValuesArray(sumRecord));
                }
                m_sumsTable.EndInit();
            }


            //find calculated variables
            HashSet<string> usedFieldsHS = new HashSet<string>();
            IFields resFlds = GetAvailableFields(m_mainLayer);
            int fldCnt = resFlds.FieldCount;
            for (int i = 0; i < fldCnt; i++)
            {
                usedFieldsHS.Add(resFlds.get_Field(i).Name);
            }

            if (m_bdsReader != null)
            {
                BDSLib.IBDSSummarizations allSums = m_bdsReader.Summarizations;
                for (int i = 0; i < allSums.Count; i++)
                {
                    BDSLib.IBDSSummarization sum = allSums.GetSum(i);
                    string name = sum.Name;

                    bool usedAlready = usedFieldsHS.Contains(name);

                    if (!usedAlready && m_additionalLayers != null)
                    {
                        var enumLayers = m_additionalLayers.GetEnumerator();
                        while (enumLayers.MoveNext())
                        {
                            if ((enumLayers.Current as ITable).Fields.FindField(name) != -1)
                            {
                                usedAlready = true;
                                break;
                            }
                        }
                    }

                    if (!usedAlready)
                    {
                        FieldRecord fr = new FieldRecord();
                        fr.Name = name;
                        fr.Alias = sum.Alias;
                        fr.Category = sum.Category;
                        fr.Script = sum.SummarizationScript;
                        fr.UsedFields = sum.UsedFields;
                        fr.Table = m_calcFieldsTR;
                        fr.Summarized = true;
                        fr.Sums = new List<SumRecord>();
                        SumRecord sr = new SumRecord(sum);
                        fr.Sums.Add(sr);
                        sr.Field = fr;
                        // The record is listed as a candidate only if an equal one is not already
                        // there, but it always joins m_calcFieldRecords so the CreateNewVariable
                        // dialog sees it.
                        if (!m_baHash.Contains(fr.BAHashCode()))
                        {
                            m_allFieldRecords.Add(fr);
                            m_baHash.Add(fr.BAHashCode());
                        }
                        m_calcFieldRecords.Add(fr);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the eligible fields of one dataset into candidate records, reusing the already
        /// selected record of the same name so that the selection and the list share objects.
        /// </summary>
        private void AddFields(IDataset table, bool onlySummarizable)
        {
            //have to first check that there is a summarization for this field
            TableRecord tableRecord = new TableRecord(table, m_tableRecordNames);
            IFields fields = GetAvailableFields(table);
            ILayer tableLyr = table as ILayer;
            BDSLib.IBDSReader bdsReader = null;
            if (tableLyr != null && Common.Utilities.IsLayerBDS(tableLyr))
            {
                bdsReader = Common.Utilities.GetBDSReader(tableLyr);
            }

            // Selected fields and the owners of selected sums are indexed by name; Add throws on a
            // repeated key, so names in m_selectedFieldRecords must be unique.
            Dictionary<string, FieldRecord> fieldRecsSelectedInAddLayer = new Dictionary<string, FieldRecord>();
            foreach (FieldRecord fldRec in m_selectedFieldRecords)
            {
                fieldRecsSelectedInAddLayer.Add(fldRec.Name, fldRec);
            }
            foreach (SumRecord sumrec in m_selectedSumRecords)
            {
                string fldName = sumrec.Field.Name;
                if (!fieldRecsSelectedInAddLayer.ContainsKey(fldName))
                {
                    fieldRecsSelectedInAddLayer.Add(fldName, sumrec.Field);
                }
            }

            int fieldCount = fields.FieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
                IField field = fields.get_Field(i);
                esriFieldType fType = field.Type;

                // Only double, integer, single and small integer fields can be summarized; others
                // appear as plain fields unless the dataset is limited to numeric fields.
                bool isFieldSummarizable = (fType == esriFieldType.esriFieldTypeDouble ||
                                            fType == esriFieldType.esriFieldTypeInteger ||
                                            fType == esriFieldType.esriFieldTypeSingle ||
                                            fType == esriFieldType.esriFieldTypeSmallInteger);

                if (onlySummarizable && !isFieldSummarizable)
                    continue;

                //Do not summarize blobs, object ids and shape fields
                if (fType == esriFieldType.esriFieldTypeBlob ||
                   fType == esriFieldType.esriFieldTypeOID ||
                   fType == esriFieldType.esriFieldTypeGeometry)
                {
                    continue;
                }

                

				FieldRecord fr;
                if (!fieldRecsSelectedInAddLayer.TryGetValue(field.Name, out fr))
                {
                    fr = new FieldRecord();
                    fr.Alias = fields.get_Field(i).AliasName;
                    // The layer's own field alias, when the layer exposes field infos, takes
                    // precedence over the class alias.
                    if (table is ITableFields)
                    {
                        int inf = (table as ITableFields).FindField(field.Name);
                        if (inf != -1)
                            fr.Alias = (table as ITableFields).get_FieldInfo(inf).Alias;
                    }
                    if (onlySummarizable)
                    {
                        // Fields from layers that are only summarized get " (SUM)" appended to
                        // their alias to set them apart in the list.
                        fr.Alias += " (SUM)";
                    }

                    fr.Name = field.Name;

                    fr.Summarized = isFieldSummarizable;

                    // Category and comma-separated search keywords come from the main layer's
                    // reader, not from the dataset being read.
                    if (m_bdsReader != null)
                    {
                        var bdsField = Common.UtilitiesDesktop.GetBDSField(field, m_bdsReader);
                        if (bdsField != null)
                        {
                            fr.Category = bdsField.Category;
                        }

                        var bdsField4 = bdsField as BDSLib.IBDSField4;
                        if (bdsField4 != null)
                        {
                            string searchTags = bdsField4.SearchTags;
                            if (!string.IsNullOrEmpty(searchTags))
                            {
                                fr.Keywords = searchTags.Split(new char[] { ',' });
                            }
                        }
                    }

                    if (fr.Summarized)
                    {
                        // For point main layers each numeric field gets seven summarizations, each
                        // added to the field by CreateDefaultSummarization; for example field
                        // "POP" gets "POP_SUM", "POP_AVE" through "POP_ACS_MOE", with the type in
                        // parentheses appended to the alias.
                        if ((m_mainLayer as IFeatureLayer).FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                        {
                            var srSUM = CreateDefaultSummarization(fr);
                            srSUM.SummaryType = "SUM";
                            srSUM.Name += "_SUM";
                            srSUM.Alias += "(SUM)";

                            var srAVE = CreateDefaultSummarization(fr);
                            srAVE.SummaryType = "AVE";
                            srAVE.Name += "_AVE";
                            srAVE.Alias += "(AVE)";

                            var srMIN = CreateDefaultSummarization(fr);
                            srMIN.SummaryType = "MIN";
                            srMIN.Name += "_MIN";
                            srMIN.Alias += "(MIN)";

                            var srMAX = CreateDefaultSummarization(fr);
                            srMAX.SummaryType = "MAX";
                            srMAX.Name += "_MAX";
                            srMAX.Alias += "(MAX)";

                            var srSTD_DEV = CreateDefaultSummarization(fr);
                            srSTD_DEV.SummaryType = "STD_DEV";
                            srSTD_DEV.Name += "_STD_DEV";
                            srSTD_DEV.Alias += "(STD_DEV)";

                            var srVARIANCE = CreateDefaultSummarization(fr);
                            srVARIANCE.SummaryType = "VARIANCE";
                            srVARIANCE.Name += "_VARIANCE";
                            srVARIANCE.Alias += "(VARIANCE)";

                            var srACS_MOE = CreateDefaultSummarization(fr);
                            srACS_MOE.SummaryType = "ACS_MOE";
                            srACS_MOE.Name += "_ACS_MOE";
                            srACS_MOE.Alias += "(ACS MOE)";
                        }
						else
						{
						    // For other geometries the field takes the summarization of the same
						    // name from this dataset's own reader, and a default one otherwise.
						    SumRecord summRecord = null;
						    if (bdsReader != null)
                            {
                                var bdsForField = bdsReader.Summarizations;
                            var summFldInd = bdsForField.FindSummarization(fr.Name);
                            if (summFldInd != -1)
                            {
                                summRecord = new SumRecord(bdsForField.GetSum(summFldInd));
                                summRecord.Field = fr;
                                fr.Sums.Add(summRecord);
                                }
                            }
                            if (summRecord == null)
                            {
                            var sr = CreateDefaultSummarization(fr);
                            }
						}
                    }
                }
                // Reused selected records are also moved onto this dataset's table record and
                // listed as candidates again.
                fr.Table = tableRecord;
                m_allFieldRecords.Add(fr);
                m_baHash.Add(fr.BAHashCode());
            }
        }

        /// <summary>
        /// Feature layers report the fields chosen by Common.Utilities.GetAvailableFields for their
        /// feature class, plain tables all their fields, and any other dataset null.
        /// </summary>
        private IFields GetAvailableFields(IDataset ds)
        {
            IFeatureLayer fl = ds as IFeatureLayer;
            if (fl != null)
                return Common.Utilities.GetAvailableFields(fl.FeatureClass);
            var tbl = ds as ITable;
            if (tbl != null)
                return tbl.Fields;
            return null;
        }

        public override void Init(object application, IPropertySet wizardParams, IPropertySet resultProperties)
        {
            base.Init(application, wizardParams, resultProperties);
            
        }

       public override bool OnActivate ()
       {
			bool retVal = base.OnActivate ();
			return retVal;
        }

       public override bool OnDeactivate()
       {
			bool retVal = base.OnDeactivate ();
			return retVal;
        }

        /// <summary>
        /// Before leaving the page, finds names used by chosen summarizations that are not
        /// themselves chosen, reports them with their aliases and, on Yes, adds the matching
        /// summarizations as sum rows; navigation continues whatever the answer.
        /// </summary>
        public override bool OnNext()
        {
            //here we need to verify that all the fields used in selected Sums are also selected
            HashSet<string> selectedVariables = new HashSet<string>();
            // Every name produced by a chosen sum counts as available to formulas, whether it came
            // through a selected field or a selected sum.
            for (int i = 0; i < m_selectedFieldRecords.Count; i++)
            {
                var field = m_selectedFieldRecords[i];
                foreach (SumRecord sr in field.Sums)
                {
                    if (sr != null)
                        selectedVariables.Add(sr.Name);
                }
            }
            foreach (var sumrec in m_selectedSumRecords)
            {
                if (!selectedVariables.Contains(sumrec.Name))
                    selectedVariables.Add(sumrec.Name);
            }

            string missingUsedFieldString = "";
            {
                const string resourceKey = "ID_NECESSARY_FIELD_REPORT";
                string sNecessaryFieldReportFormat = "";
                try
                {
                    sNecessaryFieldReportFormat = RMW.GetStr(resourceKey, this);
                }
                catch { }

                // Fallback report line when the resource is missing or fails; {0} is the missing
                // name or alias and {1} the record that needs it.
                if (sNecessaryFieldReportFormat == "")
                {
                    sNecessaryFieldReportFormat = "{0} (necessary for {1})";
                }
                BDSLib.IBDSFields bdsFlds = null;
                List<string> usedFieldList = new List<string>();
                BDSLib.IBDSTable bdsTable;
                if (m_bdsReader != null)
                {
                    bdsTable = m_bdsReader.MainLayer;
                    if (bdsTable != null)
                    {
                        bdsFlds = bdsTable.Fields;
                    }
                }
                List<SumRecord> allSumRecsList = new List<SumRecord>();
                foreach (FieldRecord fr in m_selectedFieldRecords)
                {
                    foreach (var item in fr.Sums)
                    {
                        allSumRecsList.Add(item);
                    }
                }

                foreach (SumRecord item in m_selectedSumRecords)
                {
                    allSumRecsList.Add(item);
                }
                List<string> additionalFieldNames = new List<string>();
                HashSet<string> usedFieldsHash = new HashSet<string>();

                foreach (SumRecord sr in allSumRecsList)
                {
                    foreach (var usedFieldName in sr.GetUsedFields())
                    {
                        if (string.IsNullOrEmpty(usedFieldName)) continue;
                        // Each missing name is reported once, no matter how many summarizations
                        // use it.
                        if (!selectedVariables.Contains(usedFieldName))
                        {
                            if (!usedFieldsHash.Contains(usedFieldName))
                            {
                                additionalFieldNames.Add(usedFieldName);
                                usedFieldsHash.Add(usedFieldName);
                                bool usedFieldOrFieldRecFound = false;
                                if (bdsFlds != null)
                                {
                                    int fnInd = bdsFlds.FindField(usedFieldName);
                                    // Index 0 of the main table's BDS fields is not treated as a
                                    // match by this check.
                                    if (fnInd > 0 && !usedFieldList.Contains(usedFieldName))
                                    {
                                        usedFieldOrFieldRecFound = true;
                                        BDSLib.BDSField bf = bdsFlds.GetField(fnInd);
                                        if (!string.IsNullOrEmpty(bf.Alias))
                                        {
                                            // The owning FieldRecord itself is formatted as {1},
                                            // so its string form appears in the line.
                                            missingUsedFieldString += string.Format(sNecessaryFieldReportFormat, bf.Alias, sr.Field) + c_lineFeed;
                                        }
                                        else
                                        {
                                            missingUsedFieldString += string.Format(sNecessaryFieldReportFormat, usedFieldName, sr.Field) + c_lineFeed;
                                        }
                                        usedFieldList.Add(usedFieldName);
                                    }
                                }
                                if (!usedFieldOrFieldRecFound)
                                {
                                    foreach (var fieldRec in m_allFieldRecords)
                                    {
                                        if (fieldRec.Name == usedFieldName)
                                        {
                                            if (!string.IsNullOrEmpty(fieldRec.Alias))
                                            {
                                                missingUsedFieldString += string.Format(sNecessaryFieldReportFormat, fieldRec.Alias, sr.Field) + c_lineFeed;
                                            }
                                            else
                                            {
                                                missingUsedFieldString += string.Format(sNecessaryFieldReportFormat, usedFieldName, sr.Field) + c_lineFeed;
                                            }

                                        }
                                    }
                                }
                                // When the main table lookup found nothing, a line with the raw
                                // name is added as well.
                                if (!usedFieldOrFieldRecFound)
                                {
                                    missingUsedFieldString += string.Format(sNecessaryFieldReportFormat, usedFieldName, sr.Field) + c_lineFeed;
                                }
                            }
                        }
                    }
                }

                if (additionalFieldNames.Count > 0)
                {
                    string missingFldRprtMsg = RMW.GetStr("ID_MISSING_FIELD_MESSAGE", this);
                    DialogResult dlgRes = MsgUtilities.ShowLargeMessage(missingUsedFieldString.ToString(), RMW.GetStr("IDS_BA", this), missingFldRprtMsg, MessageBoxButtons.YesNo);
                    if (dlgRes == DialogResult.Yes)
                    {
                        m_sumsTable.BeginLoadData();

                        // For each missing name the last sum with that name among all candidates
                        // is added; names that no summarization produces are left out.
                        foreach (string name in additionalFieldNames)
                        {
                            SumRecord sr = null;
                            foreach (FieldRecord fr in m_allFieldRecords)
                            {
                                foreach (SumRecord testSr in fr.Sums)
                                {
                                    if (testSr.Name == name)
                                    {
                                        sr = testSr;
                                    }
                                }
                            }

                            if (sr != null)
                            {
                                m_selectedSumRecords.Add(sr);
                                DataRow row = m_sumsTable.NewRow();
                                row.ItemArray = GetRowValuesArray(sr);
                                m_sumsTable.Rows.Add(row);
                                m_selectedSRNamesSet.Add(sr.Name);
                            }
                        }

                        m_sumsTable.EndLoadData();
                    }
                }
            }
            return base.OnNext();
        }

        protected override void ReadFromPropertySet(IPropertySet propertySet)
        {
        }

        protected override void WriteToPropertySet(IPropertySet propertySet)
        {
        }

        /// <summary>
        /// Stores the regrouped selection under BDS.ResultFields, the same key OnLoad reads when
        /// editing an existing layer; a null property set is ignored.
        /// </summary>
        protected override void WriteResults(IPropertySet propertySet)
        {
            if (propertySet == null)
                return;
            ArrayList retVal = GetResultantFieldRecords();
            propertySet.SetProperty("BDS.ResultFields", retVal);
        }

        /// <summary>
        /// Walks the rows in grid order: sum rows are grouped under one new copy of their source
        /// field per BAHashCode, and field rows are passed through unchanged; for example rows
        /// POP_SUM, POP_AVE and HH give a copy of POP with both sums appended, followed by HH.
        /// </summary>
        private ArrayList GetResultantFieldRecords()
        {
            ArrayList retVal = new ArrayList();
            Dictionary<string, FieldRecord> fieldRecordsDict = new Dictionary<string, FieldRecord>();

            var rows = m_sumsTable.Rows;
            foreach (DataRow row in rows)
            {
                SumRecord sr = row[m_srColumnIndex] as SumRecord;
                FieldRecord dbgFr = row[m_frColumnIndex] as FieldRecord;
                if (sr != null)
                {
                    FieldRecord sumSrcField = sr.Field;
                    string hashCode = sumSrcField.BAHashCode();
                    FieldRecord newFieldRecCopy = null;
                    if (!fieldRecordsDict.TryGetValue(hashCode, out newFieldRecCopy))
                    {
                        newFieldRecCopy = new FieldRecord(sumSrcField);
                        retVal.Add(newFieldRecCopy);
                        fieldRecordsDict.Add(hashCode, newFieldRecCopy);
                    }
                    newFieldRecCopy.Sums.Add(sr);
                }
                else if (dbgFr != null)
                {
                    retVal.Add(dbgFr);
                    // Adding a field row's hash throws if an earlier row already used the same
                    // hash.
                    fieldRecordsDict.Add(dbgFr.BAHashCode(), dbgFr);
                }
                else
                {
                    throw new Common.BAException("Neither SR or FR are selected for the row");
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies a grid cell edit into the row's SumRecord; field rows have no SumRecord and are
        /// ignored.
        /// </summary>
        private void DataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            string columnName = e.Column.ColumnName;
            string alias = (string)e.Row[AliasColumnName];
            SumRecord sr = e.Row[m_srColumnIndex] as SumRecord;
            FieldRecord fr = e.Row[m_frColumnIndex] as FieldRecord;

            if (sr == null) return;

            if (columnName == TypeColumnName)
            {
                bool m_AliasesToProcessContains = m_AliasesToProcess.Contains(alias);

                if (sr != null)
                {
                    string summType = (string)e.Row[TypeColumnName];
                    // The script is reset when the type actually changes or the row was queued;
                    // switching to CALC then fills it either from the open dialog or by showing
                    // the editor.
                    if (sr.SummaryType != summType || m_AliasesToProcessContains == true)
                    {
                        sr.Script = "";
                        if (summType == "CALC")
                        {
                            if (m_AliasesToProcessContains == true)
                            {
                                sr.Script = m_scriptDialog.Script;
                                m_AliasesToProcess.Remove(alias);
                            }
                            else
                            {
                                // The other selected rows are queued before the editor opens, so
                                // when their types change to CALC they take the same script
                                // without another dialog.
                                var skip = grid.SelectedRows.Skip(1);
                                //add rest of rows
                                foreach (DataRow r in skip)
                                {
                                    string alias1 = r[AliasColumnName].ToString();
                                    if (m_AliasesToProcess.Contains(alias1) != true)
                                    {
                                        m_AliasesToProcess.Add(alias1, true);
                                    }
                                }
                                EditSummScript(sr);
                            }
                        }
                        sr.SummaryType = summType;
                        return;
                    }
                }
            }
            else if (columnName == WeightColumnName)
            {
                string val = e.Row[WeightColumnName] as string;
                // "DISABLE" is the placeholder used for rows that have no weight or base type and
                // is stored as an empty string.
                if (val == "DISABLE")
                {
                    val = "";
                }
                sr.WeightField = val;
                return;
            }
            else if (columnName == BaseTypeColumnName)
            {
                string val = e.Row[BaseTypeColumnName] as string;
                if (val == "DISABLE")
                {
                    val = "";
                }
                sr.BaseType = val;
                return;
            }
            else if (columnName == CategoryColumnName)
            {
                sr.Category = e.Row[CategoryColumnName] as string;
                return;
            }
            else if (columnName == AliasColumnName)
            {
                sr.Alias = e.Row[AliasColumnName] as string;
                return;
            }
            else if (columnName == DecimalsColumnName)
            {
                // A value that does not convert to an integer leaves the previous decimals in
                // place.
                try
                {
                    sr.Decimals = Convert.ToInt32(e.Row[DecimalsColumnName]);
                }
                catch
                {
                }
            }
            else if (columnName == FormatColumnName)
            {
                sr.Format = e.Row[FormatColumnName] as string;
                return;
            }
        }

        private void fieldsFilterCtrl1_FilterChanged(object sender, EventArgs e)
        {
            recordList.Filter = fieldsFilterCtrl1.Filter;
        }

        #region Work with CustomGrid

        /// <summary>
        /// Removes every selected row and its selection entries; sum rows also carry their owning
        /// field, so removing one also removes that field from the selected fields and their names.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            m_sumsTable.BeginLoadData();
            ArrayList objectsToRemove = new ArrayList();
            foreach (DataRow row in grid.SelectedRows)
            {

                SumRecord sr = row[m_srColumnIndex] as SumRecord;
                FieldRecord fr = row[m_frColumnIndex] as FieldRecord;

                if (sr != null)
                {
                    m_selectedSumRecords.Remove(sr);
                    m_selectedSRNamesSet.Remove(sr.Name);
                }
                if (fr != null)
                {
                    m_selectedFieldRecords.Remove(fr);
                    m_selectedFRNamesSet.Remove(fr.Name);
                }
                // Every row must carry at least one record; a row without either is treated as
                // corrupt and raises BAException.
                if (sr == null && fr == null)
                {
                    throw new Common.BAException("Item in sumstable has neither SR or FR");
                }
                objectsToRemove.Add(row);
            }
            foreach (DataRow row in objectsToRemove)
            {
                row.Delete();
            }
            m_sumsTable.EndLoadData();
            // With the names gone from the sets, IsFieldRecordVisible accepts the records again,
            // and the list is asked to re-evaluate visibility.
            recordList.ResetItemsVisibility();
        }

        #endregion

        #region FieldRecord and SumRecords

        private void availableVars_DoubleClick(object sender, System.Windows.RoutedEventArgs e)
        {
            btnAdd_Click(sender, e);
            // Marking the routed event handled stops it from travelling further up the element
            // tree.
            e.Handled = true;
        }

        private void availableVars_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        #endregion

        private void dataGrid_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        #region Work with FieldsListControl

        /// <summary>
        /// Replaces the current selection with a saved field list: clears everything, then adds
        /// each candidate whose name is in the list, as its first sum when it is a summarized
        /// non-calculated field and as a field row otherwise.
        /// </summary>
        private void fieldsListsControl1_onChangeIndex()
        {
            var rl = fieldsListsControl1.CurrentFieldList;
            if (rl != null)
            {
                IMouseCursor mouseCursor = new MouseCursorClass();
                m_sumsTable.BeginLoadData();
                try
                {
                    // The mouse cursor is changed while the list is applied, and the finally block
                    // sets it again even when applying fails.
                    mouseCursor.SetCursor(2);
                    IArray flds = rl.ListVisibleFields;

                    btnRemoveAll_Click(this, null);

                    HashSet<string> flds1 = new HashSet<string>();
                    for (int i = 0; i < flds.Count; i++)
                    {
                        string s = (string)flds.get_Element(i);
                        flds1.Add(s);
                    }
                    foreach (var fr in m_allFieldRecords)
                    {
                        if (flds1.Contains(fr.Name))
                        {
                            if (fr.Summarized && fr.Table.Name != m_calcFieldsTR.Name)
                            {
                                if (fr.Sums.Count != 0)
                                {
                                    var sr = fr.Sums[0];
                                    m_selectedSumRecords.Add(sr);
                                    DataRow row = m_sumsTable.NewRow();
                                    row.ItemArray = GetRowValuesArray(sr);
                                    m_sumsTable.Rows.Add(row);
                                    m_selectedSRNamesSet.Add(sr.Name);
                                }
                            }
                            else
                            {
                                m_selectedFieldRecords.Add(fr);
                                DataRow row = m_sumsTable.NewRow();
                                row.ItemArray = GetRowValuesArray(fr);
                                m_sumsTable.Rows.Add(row);
                                m_selectedFRNamesSet.Add(fr.Name);
                            }
                        }
                    }

                
					m_sumsTable.EndLoadData();
	                recordList.SelectItems(null);
					recordList.ResetItemsVisibility();
				}
                catch { }
                finally
                {
                    mouseCursor.SetCursor(0);
                }
            }
        }

        /// <summary>
        /// Saves the names of the current rows as a user list; because sum rows also carry their
        /// owning field, they are saved under the field name, which onChangeIndex maps back to the
        /// first sum.
        /// </summary>
        private void fieldsListsControl1_onSaveUserList()
        {
            IArray list = new ESRI.ArcGIS.esriSystem.ArrayClass();
            foreach (DataRow row in m_sumsTable.Rows)
            {
                FieldRecord fr = row[m_frColumnIndex] as FieldRecord;
                SumRecord sr = row[m_srColumnIndex] as SumRecord;
                if (fr != null)
                {
                    list.Add(fr.Name);
                }
                else if (sr != null)
                {
                    list.Add(sr.Name);
                }
                else
                {
                    throw new Common.BAException("Row doesn't contain neither SR nor FR");
                }
            }
            fieldsListsControl1.SetListSelectedFields = list;
        }

        #endregion


        /// <summary>
        /// Add all items to "Selected Variables"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddAll_Click(object sender, EventArgs e)
        {
            // Adds every candidate not yet selected, reserved names excepted; unsummarized records
            // become field rows, summarized ones add each of their sums.
            m_sumsTable.BeginLoadData();
            List<string> objectsToAddToSumsTable = new List<string>();
            for (int i = 0; i < m_allFieldRecords.Count; i++)
            {
                FieldRecord fr = m_allFieldRecords[i];
                // Candidates whose names are required standard fields are never added and are
                // listed in one message instead.
                if (isReservedName(fr))
                {
                    string name = fr == null ? string.Empty : fr.Name;
                    objectsToAddToSumsTable.Add(name);
                }
                else if (!fr.Summarized)
                {
                    if (CheckObject(fr) == true && !m_selectedFRNamesSet.Contains(fr.Name))
                    {
                        m_selectedFieldRecords.Add(fr);
                        DataRow row = m_sumsTable.NewRow();
                        row.ItemArray = GetRowValuesArray(fr);
                        m_sumsTable.Rows.Add(row);
                        m_selectedFRNamesSet.Add(fr.Name);
                    }
                }
                else
                {
                    foreach (SumRecord sr in fr.Sums)
                    {
                        if (CheckObject(sr) == true && !m_selectedSRNamesSet.Contains(sr.Name))
                        {
                            m_selectedSumRecords.Add(sr);
                            DataRow row = m_sumsTable.NewRow();
                            row.ItemArray = GetRowValuesArray(sr);
                            m_sumsTable.Rows.Add(row);
                            m_selectedSRNamesSet.Add(sr.Name);
                        }
                    }
                }
            }

            //add comments if wrong field names were selected
            if (objectsToAddToSumsTable.Count > 0)
            {
                string noSupportedFieldsMsg = RMW.GetStr("ID_INCORRECT_FIELD_NAME_CAPTION", this);

                var messageString = new StringBuilder();
                foreach (string name in objectsToAddToSumsTable)
                {
                    // Names are joined with ", " into a single message body.
                    if (messageString.Length > 0)
                        messageString.Append(", ");
                    messageString.Append(name);
                }
                DialogResult dlgRes = MsgUtilities.ShowLargeMessage(messageString.ToString(), RMW.GetStr("IDS_BA", this), noSupportedFieldsMsg);
            }

            m_sumsTable.EndLoadData();
            recordList.ResetItemsVisibility();
        }

        /// <summary>
        /// Empties the table and all four selection structures; the records stay in
        /// m_allFieldRecords and reappear in the list.
        /// </summary>
        private void btnRemoveAll_Click(object sender, EventArgs e)
        {
            m_sumsTable.BeginLoadData();
            m_sumsTable.Clear();

            m_selectedFRNamesSet.Clear();
            m_selectedFieldRecords.Clear();

            m_selectedSumRecords.Clear();
            m_selectedSRNamesSet.Clear();

            m_sumsTable.EndLoadData();
            recordList.ResetItemsVisibility();
        }

        #region Work with formulas

        /// <summary>
        /// Opens the variable editor on the shared calculated lists and then reconciles the grid
        /// with m_calcFieldRecords in both directions; the dialog result is not checked.
        /// </summary>
        private void btbCreateNewVar_Click(object sender, EventArgs e)
        {
            CreateNewVariable newVar = new CreateNewVariable();
            if (m_calcFieldsTR == null)
            {
                m_calcFieldsTR = new TableRecord();
                m_calcFieldsTR.Name = "Calculated Fields";
                m_calcFieldsTR.DisplayName = Common.RMW.GetStr("IDS_CALCULATED_FIELDS", this);
            }

            newVar.Init(m_selectedFieldRecords, m_calcFieldRecords, m_selectedSumRecords, m_calcFieldsTR, m_defaultScriptLanguage, m_application);

            newVar.ShowDialog();
            m_sumsTable.BeginLoadData();
            ArrayList objectsToAddToSumsTable = new ArrayList();
            bool found;
            if (m_calcFieldRecords != null)
                foreach (var newFr in m_calcFieldRecords)
                {
                    found = false;
                    foreach (DataRow row in m_sumsTable.Rows)
                    {
                        // Matching is by reference on the FieldRecord column, which holds the
                        // owner in sum rows too, so any row already showing the record counts.
                        if (newFr == row[m_frColumnIndex])
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found && !m_baHash.Contains(newFr.BAHashCode()))
                    {
                        objectsToAddToSumsTable.Add(newFr);
                    }
                }

            foreach (FieldRecord fr in objectsToAddToSumsTable)
            {
                fr.Table = m_calcFieldsTR;

                m_selectedFRNamesSet.Add(fr.Name);
                m_selectedFieldRecords.Add(fr);
                m_allFieldRecords.Add(fr);
                m_baHash.Add(fr.BAHashCode());

                // The formula is rewritten to refer to field names before the row is created.
                ConvertScriptsForFieldRecords(fr);

                DataRow row = m_sumsTable.NewRow();
                // Each calculated field must have exactly one sum, since that sum is the row's
                // content.
                if (fr.Sums.Count != 1)
                {
                    throw new Common.BAException("Sums count != 1 for a calculated field");
                }
                SumRecord sr = fr.Sums[0];
                row.ItemArray = GetRowValuesArray(sr);
                m_sumsTable.Rows.Add(row);
            }

            ArrayList rowsToDelete = new ArrayList();
            foreach (DataRow row in m_sumsTable.Rows)
            {
                FieldRecord fr = row[m_frColumnIndex] as FieldRecord;
                SumRecord sr = row[m_srColumnIndex] as SumRecord;
                if (fr == null && sr != null)
                {
                    fr = sr.Field;
                }
                // Only custom calculated records are checked; those no longer in
                // m_calcFieldRecords lose their rows and are dropped from the selected and
                // candidate collections.
                if (fr != null && fr.Table.Name == m_calcFieldsTR.Name && fr.FRType == esriBAFRType.esriBAFRCustom)
                {
                    bool exists = false;
                    foreach (FieldRecord frs in m_calcFieldRecords)
                    {
                        if (frs == fr)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        rowsToDelete.Add(row);
                        m_selectedFieldRecords.Remove(fr);
                        m_allFieldRecords.Remove(fr);
                        m_baHash.Remove(fr.BAHashCode());
                    }
                }
            }
            foreach (DataRow row in rowsToDelete)
            {
                m_sumsTable.Rows.Remove(row);
            }
            m_sumsTable.EndLoadData();
            UpdateControls();
        }

        /// <summary>
        /// Rewrites a calculated field's formula from summarization names to the names of their
        /// owning fields; for example used name "POP_SUM" owned by field "POP" turns "POP_SUM/2"
        /// into "POP/2" and UsedFields into "POP".
        /// </summary>
        private void ConvertScriptsForFieldRecords(FieldRecord fr)
        {
            string script = fr.Script;
            // Splitting on both comma and space yields empty entries for ", " separators; they
            // match no sum and are dropped.
            string[] usedVariables = fr.UsedFields.Split(", ".ToCharArray());
            List<string> convertedUsedFldsVars = new List<string>();

            foreach (var usedVar in usedVariables)
            {
                SumRecord sr = null;
                // The inner break only leaves the current field, so when several selected fields
                // have a sum of that name the last one wins.
                foreach (FieldRecord field in m_selectedFieldRecords)
                {
                    foreach (SumRecord fldSr in field.Sums)
                    {
                        if (fldSr.Name == usedVar)
                        {
                            sr = fldSr;
                            break;
                        }
                    }
                }
                if (sr == null)
                {
                    foreach (SumRecord sumrec in m_selectedSumRecords)
                    {
                        if (sumrec.Name == usedVar)
                        {
                            sr = sumrec;
                            break;
                        }
                    }
                }
                if (sr != null)
                {
                    var fldVarName = sr.Field.Name;
                    // Replace is plain text substitution, so every occurrence of the name in the
                    // script changes, also inside longer names.
                    script = script.Replace(usedVar, fldVarName);
                    convertedUsedFldsVars.Add(fldVarName);
                }
            }

            var sb = new StringBuilder();
            foreach (var cfn in convertedUsedFldsVars)
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append(cfn);
            }
            fr.Script = script;
            fr.UsedFields = sb.ToString();
        }

        #endregion
        
        /// <summary>
        /// Checks a FieldRecord or SumRecord name against the required standard fields; other
        /// objects are checked under an empty name.
        /// </summary>
        private bool isReservedName(Object o)
        {
            FieldRecord f = o as FieldRecord;
            SumRecord s = o as SumRecord;

            string name = f != null ? f.Name : s != null ? s.Name : String.Empty;
            return this.m_standardBDSFields.FindField(name) >= 0;
        }

        /// <summary>
        /// Adds the items selected in the list, then for a BDS main layer offers to add the
        /// summarizations their formulas depend on, found recursively.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Summarized records with sums are replaced by their first sum, so only unsummarized
            // FieldRecords and SumRecords reach the loop; the query is deferred and is enumerated
            // again for the dependency check.
            var selItemsWithFieldRecsConvertedIntoValidSr = recordList.SelectedItems.Cast<FieldRecord>()
                                                            .Select(f => (!f.Summarized || f.Sums.Count <= 0) ? (object)f : f.Sums[0]);

            m_sumsTable.BeginLoadData();
            List<string> objectsToAddToSumsTable = new List<string>();
            foreach (object o in selItemsWithFieldRecsConvertedIntoValidSr)
            {
                if (CheckObject(o) == true)
                {
                    FieldRecord fr = o as FieldRecord;
                    SumRecord sr = o as SumRecord;

                    if (isReservedName(o))
                    {
                        string name = fr != null ? fr.Name : sr != null ? sr.Name : String.Empty;
                        objectsToAddToSumsTable.Add(name);
                    }
                    else
                    {

                        if (fr != null)
                        {
                            m_selectedFieldRecords.Add(fr);

                            // The mapping above never yields a summarized FieldRecord with sums,
                            // so this branch guards against a changed mapping.
                            if (fr.Summarized)
                            {
                                throw new Common.BAException("Summarized FieldRecord is returned in SelectedObjects");
                            }
                            else
                            {
                                DataRow row = m_sumsTable.NewRow();
                                row.ItemArray = GetRowValuesArray(fr);

                                m_sumsTable.Rows.Add(row);
                                m_selectedFRNamesSet.Add(fr.Name);
                            }
                        }
                        if (sr != null)
                        {
                            DataRow row = m_sumsTable.NewRow();
                            row.ItemArray = GetRowValuesArray(sr);
                            m_sumsTable.Rows.Add(row);
                            m_selectedSumRecords.Add(sr);
                            m_selectedSRNamesSet.Add(sr.Name);
                        }
                    }
                }
            }

            //add comments if wrong field names were selected
            if (objectsToAddToSumsTable.Count > 0)
            {
                string noSupportedFieldsMsg = RMW.GetStr("ID_INCORRECT_FIELD_NAME_CAPTION", this);

                var messageString = new StringBuilder();
                foreach (string name in objectsToAddToSumsTable)
                {
                    if (messageString.Length > 0)
                        messageString.Append(", ");
                    messageString.Append(name);
                }
                DialogResult dlgRes = MsgUtilities.ShowLargeMessage(messageString.ToString(), RMW.GetStr("IDS_BA", this),  noSupportedFieldsMsg);
            }
            m_sumsTable.EndLoadData();

            // The dependency check runs only when the main feature class is a BDS class, and uses
            // that class's reader.
            var messageStringForFullSizeFields = new StringBuilder();
            {
                IFeatureLayer fl = m_mainLayer as IFeatureLayer;
                IFeatureClass fc = fl.FeatureClass;
                IDataset dSet = fc as IDataset;

                if (Common.Utilities.IsFeatureClassBDS(fc))
                {
                    BDSLib.IBDSReader2 bdsReader = Common.Utilities.GetBDSReader(fc) as BDSLib.IBDSReader2;
                    BDSLib.IBDSSummarizations bdsSums = bdsReader.Summarizations;
                    string sNecessaryFieldReportFormat = "";
                    try
                    {
                        sNecessaryFieldReportFormat = RMW.GetStr("ID_NECESSARY_FIELD_REPORT", this);
                    }
                    catch { }

                    if (sNecessaryFieldReportFormat == "")
                    {
                        sNecessaryFieldReportFormat = "{0} (necessary for {1})";
                    }
                    List<SumRecord> additionalSummRecs = new List<SumRecord>();
                    foreach (object o in selItemsWithFieldRecsConvertedIntoValidSr)
                    {
                        SumRecord sr = o as SumRecord;
                        if (sr != null)
                        {
                            GetAdditionalFieldsReport(sr, sNecessaryFieldReportFormat, dSet, messageStringForFullSizeFields, additionalSummRecs);
                        }
                    }
                    if (additionalSummRecs.Count > 0)
                    {
                        string missingFldRprtMsg = "";
                        try
                        {
                            missingFldRprtMsg = RMW.GetStr("ID_NECESSARY_FIELD_REPORT_CAPTION", this);
                        }
                        catch { }

                        if (missingFldRprtMsg == "")
                        {
                            // Fallback caption used when the resource is missing or fails.
                            missingFldRprtMsg = "Some fields are missing that are necessary to calculate values during report aggregation. Click Yes to automatically add these necessary fields to the BDS layer.";
                        }
                        DialogResult dlgRes = MsgUtilities.ShowLargeMessage(messageStringForFullSizeFields.ToString(), RMW.GetStr("IDS_BA", this), missingFldRprtMsg, MessageBoxButtons.YesNo);
                        if (dlgRes == DialogResult.Yes)
                        {
                            m_sumsTable.BeginLoadData();
                            foreach (SumRecord sr in additionalSummRecs)
                            {
                                m_selectedSumRecords.Add(sr);
                                DataRow row = m_sumsTable.NewRow();
                                row.ItemArray = GetRowValuesArray(sr);
                                m_sumsTable.Rows.Add(row);
                                m_selectedSRNamesSet.Add(sr.Name);
                            }
                            m_sumsTable.EndLoadData();
                        }
                    }
                }
            }
            recordList.SelectItems(null);
            recordList.ResetItemsVisibility();
        }

        /// <summary>
        /// Appends one summarization to a summarized field and returns it: the main reader's
        /// summarization of the same name when present, otherwise CALC for fields with a script and
        /// SUM with the default base type for the rest; unsummarized fields get nothing and null is
        /// returned.
        /// </summary>
        private SumRecord CreateDefaultSummarization(FieldRecord field)
        {
            SumRecord sr = null;
            if (!field.Summarized)
                return null;
            if (m_bdsReader != null)
            {
                BDSLib.IBDSSummarizations summs = m_bdsReader.Summarizations;
                int ind = summs.FindSummarization(field.Name);
                if (ind != -1)
                {
                    BDSLib.IBDSSummarization summ = summs.GetSum(ind);
                    sr = new SumRecord(summ);
                    sr.Field = field;
                    // The reader's alias is replaced by the field's alias so the grid shows the
                    // same label as the list.
                    sr.Alias = field.Alias;
                }
            }
            if (sr == null)
            {
                sr = new SumRecord();
                sr.Name = field.Name;
                sr.Alias = field.Alias;
                sr.Field = field;
                sr.WeightField = "";
                if (field.Script != "")
                {
                    sr.SummaryType = "CALC";
                    sr.Script = field.Script;
                    sr.UsedFields = field.UsedFields;
                    sr.BaseType = "";
                }
                else
                {
                    sr.SummaryType = "SUM";
                    sr.BaseType = m_defaultBaseType;
                }
                sr.Category = field.Category;
            }
            // Each call adds another sum, which is how AddFields builds the several summarizations
            // of point layers.
            field.Sums.Add(sr);
            return sr;
        }

        #endregion

        #region SummRecord Editing

        /// <summary>
        /// Creates the grid columns; their order must match the positions used by both
        /// GetRowValuesArray overloads, because rows are filled through ItemArray.
        /// </summary>
        private void AddColumns(DataTable table)
        {
            table.BeginInit();
            DataColumn column = null;

            column = new DataColumn(AliasColumnName, typeof(string));
            table.Columns.Add(column);
            m_AliasColumnIndex = table.Columns.Count - 1;

            column = new DataColumn(TypeColumnName, typeof(string));
            column.Caption = "Aggregation Method";
            table.Columns.Add(column);
            m_TypeColumnIndex = table.Columns.Count - 1;

            column = new DataColumn(WeightColumnName, typeof(string));
            column.Caption = WeightColumnName;
            table.Columns.Add(column);

            column = new DataColumn(BaseTypeColumnName, typeof(string));
            column.Caption = Common.RMW.GetStr("IDS_APPORTIONMENT_METHOD", this);
            table.Columns.Add(column);

            column = new DataColumn(CategoryColumnName, typeof(string));
            column.Caption = CategoryColumnName;
            table.Columns.Add(column);

            column = new DataColumn(NameColumnName, typeof(string));
            table.Columns.Add(column);
            m_nameColumnIndex = table.Columns.Count - 1;

            // Name is the primary key, so adding a second row with the same Name throws and
            // Rows.Find in ImportFromMetadataTable locates rows by sum name.
            table.PrimaryKey = new DataColumn[] { column };

            column = new DataColumn(FieldRecordColumnName, typeof(FieldRecord));
            table.Columns.Add(column);
            m_frColumnIndex = table.Columns.Count - 1;

            column = new DataColumn(SumRecordColumnName, typeof(SumRecord));
            table.Columns.Add(column);
            m_srColumnIndex = table.Columns.Count - 1;

            column = new DataColumn(DecimalsColumnName, typeof(string));
            column.Caption = DecimalsColumnName;
            table.Columns.Add(column);
            
            column = new DataColumn(FormatColumnName, typeof(string));
            column.Caption = FormatColumnName;
            table.Columns.Add(column);
            
            table.EndInit();
        }

        /// <summary>
        /// Sum rows store both the owning field and the sum, in column order.
        /// </summary>
        private object[] GetRowValuesArray(SumRecord sum)
        {
            return new object[]{sum.Alias, sum.SummaryType, 
                sum.WeightField, sum.BaseType, sum.Category, 
                sum.Name, sum.Field, sum, sum.Decimals, sum.Format};
        }

        /// <summary>
        /// Field rows mark type, weight, base type and format with "DISABLE", set decimals to 0 and
        /// leave the SumRecord cell empty.
        /// </summary>
        private object[] GetRowValuesArray(FieldRecord fldRec)
        {
            object[] retVal = new object[10];
            retVal[0] = fldRec.Alias;
            retVal[1] = "DISABLE";
            retVal[2] = "DISABLE";
            retVal[3] = "DISABLE";
            retVal[4] = fldRec.Category;
            retVal[5] = fldRec.Name;
            retVal[6] = fldRec;
            retVal[8] = 0;
            retVal[9] = "DISABLE";
            return retVal;
        }



        #region Work with scripts

        /// <summary>
        /// Shows the shared script editor for one summarization and on OK stores the script, its
        /// language and the parsed used fields; the variable list is filled from the selected sums
        /// only when the dialog is first created.
        /// </summary>
        private void EditSummScript(SumRecord sum)
        {
            Hashtable hash = new Hashtable();
            if (m_scriptDialog == null)
            {
                m_scriptDialog = new EditScriptDialog();
                for (int i = 0; i < m_selectedSumRecords.Count; i++)
                {
                    SumRecord sr = m_selectedSumRecords[i];
                    m_scriptDialog.Variables.Add(new SharedControls.VariableListItem(sr.Name, sr.Alias, new string[0]));
                    hash.Add(sr.Name, i);
                }
            }
            m_scriptDialog.Script = sum.Script;
            m_scriptDialog.ScriptLanguage = sum.ScriptLanguage;
            DialogResult res = m_scriptDialog.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                string scr = m_scriptDialog.Script;
                sum.Script = scr;
                sum.ScriptLanguage = m_scriptDialog.ScriptLanguage;
                FieldRecord field = sum.Field;
                // Calculated fields carry their formula on the field as well, so both copies stay
                // equal.
                if (field.Table.Name == m_calcFieldsTR.Name)
                {
                    field.Script = scr;
                    field.ScriptLanguage = sum.ScriptLanguage;
                }
                sum.UsedFields = Shared.ScriptHelper.GetUsedFieldsAsString(scr, UT.BABOScriptLan2ReportingScriptLan(sum.ScriptLanguage));
                if ((field.Table.Name == m_calcFieldsTR.Name))
                {
                    field.Script = scr;
                }
            }
        }

        /// <summary>
        /// Find sum by its Alias
        /// </summary>
        /// <param name="Alias">Value to find</param>
        private SumRecord FindSum(string Alias)
        {
            // Only sums of selected fields are searched, not m_selectedSumRecords; the first alias
            // match is returned.
            foreach (var fldr in m_selectedFieldRecords)
            {
                if (fldr != null && fldr.Sums != null)
                {
                    foreach (var item in fldr.Sums)
                    {
                        if (item != null && item.Alias == Alias)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as FindSum but by name.
        /// </summary>
        private SumRecord FindSumByName(string name)
        {
            foreach (FieldRecord fldr in m_selectedFieldRecords)
            {
                if (fldr != null && fldr.Sums != null)
                {
                    foreach (SumRecord item in fldr.Sums)
                    {
                        if (item != null && item.Name == name)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        private FieldRecord FindFieldBySummAlias(string Alias)
        {
            var sum = FindSum(Alias);
            if (sum != null)
                    return sum.Field;
            return null;
        }

        #endregion

        #region FillAvailableVariables

        /// <summary>
        /// Fill AvailableVars with updated values
        /// </summary>
        protected void FillAvailableVars()
        {
            // Binding the observable collection makes later adds and removes appear in the list
            // without calling this again.
            recordList.ItemsSource = m_allFieldRecords;
        }
        #endregion
        #endregion

        /// <summary>
        /// Hides a record when its name is selected as a field, or when it has exactly one sum and
        /// that sum is selected; a record with several sums stays visible even if some of them are
        /// selected.
        /// </summary>
        private bool IsFieldRecordVisible(FieldRecord fr)
        {
            if (m_selectedFRNamesSet.Contains(fr.Name) == false)
            {
                if (fr.Sums.Count == 1)
                {
                    var sr = fr.Sums[0];
                    if (m_selectedSRNamesSet.Contains(sr.Name) == true)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the object is already in the grid: a field by name, a sum by name, or
        /// a sum whose single-sum owner is selected as a field.
        /// </summary>
        private bool CheckObject(object o)
        {
            FieldRecord fr = o as FieldRecord;
            SumRecord sr = o as SumRecord;
            if (fr != null && m_selectedFRNamesSet.Contains(fr.Name) == true)
            {
                return false;
            }
            if (sr != null)
            {
                if (m_selectedSRNamesSet.Contains(sr.Name) == true)
                {
                    return false;
                }
                fr = sr.Field;
                if (fr.Sums.Count == 1)
                {
                    if (m_selectedFRNamesSet.Contains(fr.Name) == true)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// getting all used fields for selected frames
        /// </summary>
        /// <param name="mainDS">Main dataset with fields frames</param>
        /// <param name="additionalFieldsReport">report for fields which were not add in this frame</param>
        /// <param name="fieldsToAdd">selected fields without frame</param>
        private void GetAdditionalFieldsReport(SumRecord srToAnalyze, string reportFormat, IDataset mainDS, StringBuilder additionalFieldsReport, List<SumRecord> fieldsToAdd)
        {
            SumRecord sr = null;
            foreach (string varName in srToAnalyze.GetUsedFields())
            {
                if (varName != "")
                {
                    if (!m_selectedSRNamesSet.Contains(varName) && !m_selectedFRNamesSet.Contains(varName))
                    {
                        sr = null;
                        foreach (FieldRecord fr in m_allFieldRecords)
                        {
                            foreach (SumRecord testSr in fr.Sums)
                            {
                                if (testSr.Name == varName)
                                {
                                    sr = testSr;
                                }
                            }
                        }
                        // The sum is recorded before recursing, so formulas that refer to each
                        // other end the recursion instead of looping.
                        if (sr != null && !fieldsToAdd.Contains(sr))
                        {
                            fieldsToAdd.Add(sr);
                            if (additionalFieldsReport.Length != 0)
                                additionalFieldsReport.Append(c_lineFeed);

                            additionalFieldsReport.Append(string.Format(reportFormat, sr.Alias, srToAnalyze.Alias));
                            GetAdditionalFieldsReport(sr, reportFormat, mainDS, additionalFieldsReport, fieldsToAdd);

                        }
                    }
                }
            }
        }

        #region UpdateControls

        /// <summary>
        /// Enables Add when items are selected in the list, Add All while any candidate name is not
        /// selected as a field, Remove when grid rows are selected, and Remove All when the table
        /// has rows.
        /// </summary>
        private void UpdateControls()
        {
            bool enableAdd = false;
            bool enableRemove = false;
            bool enableAddAll = false;
            bool enableRemoveAll = false;

            if (recordList.SelectedItems.Cast<Object>().Any())
            {
                enableAdd = true;
            }

            foreach (FieldRecord fr in m_allFieldRecords)
            {
                if (m_selectedFRNamesSet.Contains(fr.Name) == false)
                {
                    enableAddAll = true;
                    break;
                }
            }

            if (grid.SelectedRows.Any()) 
            {
                enableRemove = true;
            }
            if (m_sumsTable.Rows.Count > 0)
            {
                enableRemoveAll = true;
            }

            btnAdd.Enabled = enableAdd;
            btnRemove.Enabled = enableRemove;
            btnAddAll.Enabled = enableAddAll;
            btnRemoveAll.Enabled = enableRemoveAll;
        }

		#endregion

        #region Import From Metadata Table

        private void importMetadataButton_Click(object sender, EventArgs e)
        {
            MetadataTableParametersForm parametersForm = new MetadataTableParametersForm(m_application);
            if (parametersForm.ShowDialog() == DialogResult.OK)
            {
                ImportFromMetadataTable(parametersForm.Parameters);
            }
        }

        /// <summary>
        /// Enumerates every row with a recycling cursor, so each row is valid only until the next
        /// NextRow call; the cursor is released when enumeration ends or is abandoned.
        /// </summary>
        private IEnumerable<IRow> GetRows(ITable table)
        {
            ICursor cursor = table.Search(new QueryFilterClass(), true);
            try
            {
                IRow row;
                // The do-while yields the final null as well, which ImportFromMetadataTable skips
                // because reading values from it returns null.
                do
                {
                    row = cursor.NextRow();
                    yield return row;
                }
                while (row != null);
            }
            finally
            {
                if (cursor != null)
                    Marshal.ReleaseComObject(cursor);
            }
        }

        /// <summary>
        /// Returns null for a missing column or any read failure; DBNull values come back as the
        /// empty string.
        /// </summary>
        private string GetStringValue(IRow row, int fieldIndex)
        {
            try
            {
                if (fieldIndex == -1)
                    return null;
                object value = row.get_Value(fieldIndex);
                return value != null ? value.ToString() : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 for a missing column, null or a failed conversion; for example DBNull fails
        /// Convert.ToInt32 and yields 0.
        /// </summary>
        private int GetIntValue(IRow row, int fieldIndex)
        {
            try
            {
                if (fieldIndex == -1)
                    return 0;
                object value = row.get_Value(fieldIndex);
                return value != null ? Convert.ToInt32(value) : 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Same rules as GetIntValue, returning 0 for anything that cannot be read as a double.
        /// </summary>
        private double GetDoubleValue(IRow row, int fieldIndex)
        {
            try
            {
                if (fieldIndex == -1)
                    return 0d;
                object value = row.get_Value(fieldIndex);
                return value != null ? Convert.ToDouble(value) : 0d;
            }
            catch
            {
                return 0d;
            }
        }

        /// <summary>
        /// Applies a metadata table to the candidates: each row whose variable names an existing
        /// field overwrites that field's last summarization, and the summarization's grid row is
        /// updated or created and selected.
        /// </summary>
        private void ImportFromMetadataTable(MetadataTableParameters parameters)
        {
            ITable table = parameters.Table;
            if (table == null)
                return;

            // FindField gives -1 for fields the table lacks, which the value readers turn into
            // null or 0.
            int variableIndex = table.FindField(parameters.VariableField);
            int descriptionIndex = table.FindField(parameters.DescriptionField);
            int categoryIndex = table.FindField(parameters.CategoryField);
            int summaryTypeIndex = table.FindField(parameters.SummaryTypeField);
            int baseTypeIndex = table.FindField(parameters.BaseTypeField);
            int decimalsIndex = table.FindField(parameters.DecimalsField);
            int percentBaseIndex = table.FindField(parameters.PercentBaseField);
            int formatIndex = table.FindField(parameters.FormatField);

            // Optional columns are looked up only when a field name was given and otherwise stay
            // -1.
            int formulaIndex = -1;
            if (!string.IsNullOrEmpty(parameters.FormulaField))
                formulaIndex = table.FindField(parameters.FormulaField);

            int alternativeDescriptionIndex = -1;
            if (!string.IsNullOrEmpty(parameters.AlternativeDescriptionField))
                alternativeDescriptionIndex = table.FindField(parameters.AlternativeDescriptionField);

            int longDescriptionIndex = -1;
            if (!string.IsNullOrEmpty(parameters.LongDescriptionField))
                longDescriptionIndex = table.FindField(parameters.LongDescriptionField);

            int indexIndicatorIndex = -1;
            if (!string.IsNullOrEmpty(parameters.IndexIndicatorField))
                indexIndicatorIndex = table.FindField(parameters.IndexIndicatorField);

            int indexBaseIndex = -1;
            if (!string.IsNullOrEmpty(parameters.IndexBaseField))
                indexBaseIndex = table.FindField(parameters.IndexBaseField);

            int weightIndex = -1;
            if (!string.IsNullOrEmpty(parameters.WeightField))
                weightIndex = table.FindField(parameters.WeightField);

            Dictionary<string, SumRecord> sumsByFieldName = new Dictionary<string, SumRecord>();
            foreach (FieldRecord fr in m_allFieldRecords)
            {
                foreach (SumRecord sr in fr.Sums)
                {
                    // Keyed by field name, so for a field with several sums the last one is the
                    // one updated.
                    sumsByFieldName[fr.Name] = sr;
                }
            }

            m_sumsTable.BeginLoadData();
            foreach (IRow metadataRow in GetRows(table))
            {
                string variable = GetStringValue(metadataRow, variableIndex);
                string description = GetStringValue(metadataRow, descriptionIndex);
                string category = GetStringValue(metadataRow, categoryIndex);
                string summaryType = GetStringValue(metadataRow, summaryTypeIndex);
                string baseType = GetStringValue(metadataRow, baseTypeIndex);
                int decimals = GetIntValue(metadataRow, decimalsIndex);
                string percentBase = GetStringValue(metadataRow, percentBaseIndex);
                string format = GetStringValue(metadataRow, formatIndex);
                string formula = GetStringValue(metadataRow, formulaIndex);
                if (!string.IsNullOrEmpty(formula))
                {
                    // Formulas store line breaks as %nl%, which becomes a CRLF before the used
                    // fields are parsed.
                    formula = formula.Replace("%nl%", c_lineFeed);
                }
                string usedFields = Shared.ScriptHelper.GetUsedFieldsAsString(formula, UT.BABOScriptLan2ReportingScriptLan(m_defaultScriptLanguage));
                string alternativeDescription = GetStringValue(metadataRow, alternativeDescriptionIndex);
                string longDescription = GetStringValue(metadataRow, longDescriptionIndex);
                string indexIndicator = GetStringValue(metadataRow, indexIndicatorIndex);
                double indexBase = GetDoubleValue(metadataRow, indexBaseIndex);
                string weight = GetStringValue(metadataRow, weightIndex);

                if (string.IsNullOrEmpty(variable))
                    continue;

                SumRecord sumRecord = null;
                if (!sumsByFieldName.TryGetValue(variable, out sumRecord) || sumRecord == null)
                    continue;

                // Category and description are written to both the sum and its field, replacing
                // previous values even when the metadata cell is empty.
                sumRecord.Category = category;
                sumRecord.Alias = description;
                sumRecord.Field.Category = category;
                sumRecord.Field.Alias = description;
                sumRecord.SummaryType = summaryType;
                sumRecord.BaseType = baseType;
                sumRecord.Decimals = decimals;
                sumRecord.PercentageField = percentBase;
                sumRecord.Format = format;

                // CALC rows also move the field into the calculated table and list it in
                // m_calcFieldRecords so the variable editor sees it.
                if (sumRecord.SummaryType == "CALC")
                {
                    sumRecord.UsedFields = usedFields;
                    sumRecord.Script = formula;
                    sumRecord.Field.Script = formula;
                    sumRecord.Field.UsedFields = usedFields;
                    sumRecord.Field.Table = m_calcFieldsTR;
                    sumRecord.Field.Summarized = true;
                    m_calcFieldRecords.Add(sumRecord.Field);
                }

                sumRecord.LongDescription = string.Empty;
                if (!string.IsNullOrEmpty(longDescription))
                {
                    sumRecord.LongDescription = longDescription;
                    sumRecord.Field.LongDescription = longDescription;
                }

                sumRecord.AlternativeDescription = string.Empty;
                sumRecord.Field.AlternativeDescription = string.Empty;
                if (!string.IsNullOrEmpty(alternativeDescription))
                {
                    sumRecord.AlternativeDescription = alternativeDescription;
                    sumRecord.Field.AlternativeDescription = alternativeDescription;
                }

                sumRecord.Indexable = false;
                if (!string.IsNullOrEmpty(indexIndicator))
                {
                    indexIndicator = indexIndicator.ToLower();
                    // Accepted true markers, compared in lower case, are "true", "yes", "y", "1"
                    // and "-1"; for example "Y" enables indexing, and only then is the base value
                    // taken.
                    if (indexIndicator == bool.TrueString.ToLower() || indexIndicator == "yes" || indexIndicator == "y"
                        || indexIndicator == "1" || indexIndicator == "-1")
                    {
                        sumRecord.Indexable = true;
                        sumRecord.IndexBaseValue = indexBase;
                    }
                }

                sumRecord.WeightField = string.Empty;
                if (!string.IsNullOrEmpty(weight))
                {
                    sumRecord.WeightField = weight;
                }

                // Rows are found by sum name through the primary key; existing rows are refreshed,
                // others are added and the sum joins the selection.
                DataRow row = m_sumsTable.Rows.Find(sumRecord.Name);
                if (row != null)
                {
                    row.ItemArray = GetRowValuesArray(sumRecord);
                }
                else
                {
                    row = m_sumsTable.NewRow();
                    row.ItemArray = GetRowValuesArray(sumRecord);
                    m_sumsTable.Rows.Add(row);
                    m_selectedSumRecords.Add(sumRecord);
                    m_selectedSRNamesSet.Add(sumRecord.Name);
                }
            }
            m_sumsTable.EndLoadData();
            recordList.SelectItems(null);
            recordList.ResetItemsVisibility();
        }

        #endregion

        #region Control Inspector Support



        /// <summary>
        /// Reflects the grid mode, with Advanced standing for true.
        /// </summary>
        [Common.WizardParamPropertyAttribute(DefaultValue = false)]
		public bool ShowAdvancedOptions 
		{
			get { return grid.Mode == CustomGridMode.Advanced; }
			set { grid.Mode = value ? CustomGridMode.Advanced : CustomGridMode.Simple; }
		}


        [Common.WizardParamPropertyAttribute()]
		public string SelectedFieldRecords
		{
			// Serializes the current result records, regrouped as in WriteResults, to a UTF-8 XML
			// string of a FieldRecord list.
			get
			{
				var tt = GetResultantFieldRecords();
                var frlist = new List<FieldRecord>();
                foreach (var item in tt)
                {
                    frlist.Add(item as FieldRecord);
                }
                var serializer = new XmlSerializer(frlist.GetType());
                var ms = new MemoryStream();
                serializer.Serialize(ms, frlist);
                var sWantedResults = Encoding.UTF8.GetString(ms.ToArray());
				return sWantedResults;
			}
			set 
			{
                // An empty or null value leaves the previous list untouched; otherwise the XML
                // becomes the starting selection that OnLoad uses when not editing an existing
                // layer.
                var sWantedResults = value;
                if (!string.IsNullOrEmpty(sWantedResults))
                {
                    var serializer = new XmlSerializer(new List<FieldRecord>().GetType());
                    var ms = new MemoryStream();
                    
                    ms.Write(Encoding.UTF8.GetBytes(sWantedResults), 0, Encoding.UTF8.GetByteCount(sWantedResults));
                    ms.Position = 0;
                    var frlist = serializer.Deserialize(ms) as List<FieldRecord>;

                    m_fieldsFromWizardParams = new ArrayList();

                    foreach (var frItemPar in frlist)
                    {
                        //rebuild references from SR to FR
                        foreach (var srItemPar in frItemPar.Sums)
                        {
                            srItemPar.Field = frItemPar;
                        }
                        m_fieldsFromWizardParams.Add(frItemPar);
                    }
                }		
            }
		}

        #endregion

        #region Debug Info

        /// <summary>
        /// Created on first access around the page's grid.
        /// </summary>
        protected _DebugInfo __DebugInfo
        {
            get
            {
                if (__debugInfo == null)
                {
                    __debugInfo = new _DebugInfo(grid);
                }
                return __debugInfo;
            }
        }

        /// <summary>
        /// Read-only views of the grid's items and selection, as name and value pairs, rows and
        /// counts.
        /// </summary>
        protected class _DebugInfo
        {
            private CustomGrid grid_;

            public _DebugInfo(CustomGrid grid)
            {
                grid_ = grid;
            }

            public List<KeyValuePair<string, object>>[] ValuesWithNamesOfRows
            {
                get
                {
                    if (grid_ == null)
                        return null;

                    // One list of name and value pairs per grid item, in item order.
                    var rowsValues = new List<KeyValuePair<string, object>>[grid_.listView.Items.Count];
                    Func<string, object, KeyValuePair<string, object>> pair = MakePair<string, object>;
                    int rowIndex = 0;
                    foreach (CustomGrid.ViewItem item in grid_.listView.Items)
                    {
                        if (rowsValues[rowIndex] == null)
                            rowsValues[rowIndex] = new List<KeyValuePair<string, object>>();

                        var values = rowsValues[rowIndex];
                        values.Add(pair(AliasColumnName, item.Variable));
                        values.Add(pair(BaseTypeColumnName, item.BaseType));
                        values.Add(pair("BaseTypeEnabled", item.BaseTypeEnabled));
                        values.Add(pair(NameColumnName, item.Name));
                        values.Add(pair(CategoryColumnName, item.Category));
                        values.Add(pair(DecimalsColumnName, item.Decimals));
                        values.Add(pair("EditMode", item.EditMode));
                        values.Add(pair(FormatColumnName, item.Format));
                        values.Add(pair("Row", item.Row));
                        values.Add(pair(TypeColumnName, item.SumType));
                        values.Add(pair("SumTypeEnabled", item.SumTypeEnabled));
                        values.Add(pair(WeightColumnName, item.Weight));
                        values.Add(pair("WeightEnabled", item.WeightEnabled));
                        rowIndex++;
                    }
                    return rowsValues;
                }
            }

            private static KeyValuePair<TKey, TValue> MakePair<TKey, TValue>(TKey name, TValue value)
            {
                return new KeyValuePair<TKey, TValue>(name, value);
            }

            public string FilterOfItemPropertyNameToShowValues { get; set; }

            public string ValuesWithNamesOfRowsAsStr
            {
                get
                {
                    var rowsValues = ValuesWithNamesOfRows;
                    if (rowsValues == null)
                        return null;

                    StringBuilder sb = new StringBuilder();
                    int rowIndex = 0;
                    foreach (var values in rowsValues)
                    {
                        DataRow row = null;
                        foreach (var value in values)
                        {
                            if (value.Key == "Row")
                            {
                                row = (DataRow)value.Value;
                                break;
                            }
                        }

                        bool selected = false;
                        foreach (DataRow selectedRow in grid_.SelectedRows)
                        {
                            if (row == selectedRow)
                            {
                                selected = true;
                                break;
                            }
                        }

                        sb.AppendLine("Item values for row #" + rowIndex + " (Selected: " + selected + ")");
                        foreach (var value in values)
                        {
                            bool show = false;
                            if (string.IsNullOrEmpty(FilterOfItemPropertyNameToShowValues))
                            {
                                show = true;
                            }
                            else
                            {
                                // The filter is a comma-separated list of key prefixes; for
                                // example "Sum, Weight" shows SumType, SumTypeEnabled, Weight and
                                // WeightEnabled.
                                foreach (string filter in FilterOfItemPropertyNameToShowValues.Split(','))
                                {
                                    if (value.Key.StartsWith(filter.Trim()))
                                    {
                                        show = true;
                                        break;
                                    }
                                }
                            }
                            if (show)
                            {
                                sb.AppendLine("    " + value.Key + ": " + value.Value);
                            }
                        }
                        rowIndex++;
                    }
                    return sb.ToString();
                }
            }

            public DataRow[] DataRowsOfGridItems
            {
                get
                {
                    if (grid_ == null)
                        return null;

                    DataRow[] rows = new DataRow[grid_.listView.Items.Count];
                    int index = 0;
                    foreach (CustomGrid.ViewItem item in grid_.listView.Items)
                    {
                        rows[index] = item.Row;
                        index++;
                    }
                    return rows;
                }
            }

            public object[][] ValuesOfRows
            {
                get
                {
                    DataRow[] rows = DataRowsOfGridItems;
                    if (rows == null)
                        return null;

                    object[][] values = new object[rows.Length][];
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Each row's values are returned as a separate array copy.
                        values[i] = (object[])rows[i].ItemArray.Clone();
                    }
                    return values;
                }
            }

            public int NumberOfSelectedRowsInGrid
            {
                get
                {
                    // -1 signals that no grid is attached, as opposed to an empty selection.
                    if (grid_ == null)
                        return -1;
                    return grid_.SelectedRows.Count();
                }
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the split layout with the record list and filter on the left and the grid and
        /// buttons on the right, and wires the button, filter and field list events.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BDSSumsPage2));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.recordListHost = new System.Windows.Forms.Integration.ElementHost();
            this.recordList = new RecordList();
            this.label1 = new System.Windows.Forms.Label();
            this.fieldsFilterCtrl1 = new dalraRa.SharedControls.FieldsFilterCtrl();
            this.gridHost = new System.Windows.Forms.Integration.ElementHost();
            this.grid = new CustomGrid();
            this.importMetadataButton = new System.Windows.Forms.Button();
            this.btbCreateNewVar = new System.Windows.Forms.Button();
            this.fieldsListsControl1 = new dalraRa.Controls.Controls.FieldsListsControl();
            this.btnRemoveAll = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAddAll = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.recordListHost);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.fieldsFilterCtrl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gridHost);
            this.splitContainer1.Panel2.Controls.Add(this.importMetadataButton);
            this.splitContainer1.Panel2.Controls.Add(this.btbCreateNewVar);
            this.splitContainer1.Panel2.Controls.Add(this.fieldsListsControl1);
            this.splitContainer1.Panel2.Controls.Add(this.btnRemoveAll);
            this.splitContainer1.Panel2.Controls.Add(this.btnRemove);
            this.splitContainer1.Panel2.Controls.Add(this.btnAddAll);
            this.splitContainer1.Panel2.Controls.Add(this.btnAdd);
            // 
            // recordListHost
            // 
            resources.ApplyResources(this.recordListHost, "recordListHost");
            this.recordListHost.Name = "recordListHost";
            this.recordListHost.Child = this.recordList;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // fieldsFilterCtrl1
            // 
            resources.ApplyResources(this.fieldsFilterCtrl1, "fieldsFilterCtrl1");
            this.fieldsFilterCtrl1.FilterString = "";
            this.fieldsFilterCtrl1.MatchCase = false;
            this.fieldsFilterCtrl1.Name = "fieldsFilterCtrl1";
            this.fieldsFilterCtrl1.FilterChanged += new dalraRa.SharedControls.FieldsFilterCtrl.OnFilterChanged(this.fieldsFilterCtrl1_FilterChanged);
            // 
            // gridHost
            // 
            resources.ApplyResources(this.gridHost, "gridHost");
            this.gridHost.Name = "gridHost";
            this.gridHost.Child = this.grid;
            // 
            // importMetadataButton
            // 
            resources.ApplyResources(this.importMetadataButton, "importMetadataButton");
            this.importMetadataButton.Name = "importMetadataButton";
            this.importMetadataButton.UseVisualStyleBackColor = true;
            this.importMetadataButton.Click += new System.EventHandler(this.importMetadataButton_Click);
            // 
            // btbCreateNewVar
            // 
            resources.ApplyResources(this.btbCreateNewVar, "btbCreateNewVar");
            this.btbCreateNewVar.Name = "btbCreateNewVar";
            this.btbCreateNewVar.UseVisualStyleBackColor = true;
            this.btbCreateNewVar.Click += new System.EventHandler(this.btbCreateNewVar_Click);
            // 
            // fieldsListsControl1
            // 
            resources.ApplyResources(this.fieldsListsControl1, "fieldsListsControl1");
            this.fieldsListsControl1.Name = "fieldsListsControl1";
            this.fieldsListsControl1.onChangeIndex += new dalraRa.Controls.Controls.FieldsListsControl.MyHandler(this.fieldsListsControl1_onChangeIndex);
            this.fieldsListsControl1.onSaveUserList += new dalraRa.Controls.Controls.FieldsListsControl.MyHandler(this.fieldsListsControl1_onSaveUserList);
            // 
            // btnRemoveAll
            // 
            resources.ApplyResources(this.btnRemoveAll, "btnRemoveAll");
            this.btnRemoveAll.Name = "btnRemoveAll";
            this.btnRemoveAll.UseVisualStyleBackColor = true;
            this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAddAll
            // 
            resources.ApplyResources(this.btnAddAll, "btnAddAll");
            this.btnAddAll.Name = "btnAddAll";
            this.btnAddAll.UseVisualStyleBackColor = true;
            this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // BDSSumsPage2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "BDSSumsPage2";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
