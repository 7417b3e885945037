/*
 * Names a statistical data collection and collects its sharing choices through a hosted WPF
 * ShareNewItemControl bound to a ShareNewItemVM. The wizard reads and restores state through three
 * linked properties. Their getters pull current values out of the view model into backing fields,
 * and their setters only store into those fields. OnLoad fetches the user's groups and existing
 * collection names from the portal in the background. Then, on the thread that called OnLoad, it
 * pushes the stored name, organization flag and group choices back into the view model and
 * re-checks the Next button.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using dalraRa.CommonPages;
using dalraRa.SharedControls;
using dalraRa.Common;
using PortalReports = dalraRa.Reports.ReportTemplates.PortalReports;

namespace dalraRa.BDSWizard
{
    /// <summary>
    /// Wizard page that names a statistical data collection and sets its sharing options.
    /// </summary>
    [ComVisible(false)]
    public class StatisticalDataCollectionNamePage : BaseStaticTextImagePage
    {
        #region Members
        /// <summary>
        /// The m_share organization
        /// </summary>
        private bool _shareOrg;

        /// <summary>
        /// The m_report name
        /// </summary>
        private string _statisticalDCName;

        /// <summary>
        /// The _sharing item VM
        /// </summary>
        private ShareNewItemVM _controlVM = new ShareNewItemVM();

        /// <summary>
        /// The groups the item is shared with.
        /// </summary>
        private List<GroupItem> _shareGroupsList = new List<GroupItem>();
        #endregion // members
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticalDataCollectionNamePage" /> class.
        /// </summary>
        public StatisticalDataCollectionNamePage()
        {
            InitializeComponent();
            // The view model gets its labels and duplicate-name message before it becomes the
            // control's DataContext. ErrorsChanged keeps the Next button in step with the view
            // model's validation.
            _controlVM.NewItemNameLabel = RMW.GetStr("IDS_WIZARD_SHARE_ITEM_DESCRIPTION", this);
            _controlVM.SharingOptionsLabel = RMW.GetStr("IDS_WIZARD_SHARING_OPTIONS_DESCRIPTION", this);
            _controlVM.RestrictedNameMessage = RMW.GetStr("IDS_WIZARD_SHARE_SDC_ALREADY_EXISTS", this);
            shareItemControl.DataContext = _controlVM;
            _controlVM.ErrorsChanged += _controlVM_ErrorsChanged;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets whether the statistical data collection is shared with the organization.
        /// </summary>
        /// <value>True when shared with the organization.</value>
        [WizardParamProperty]
        [SharedResultProperty(LinkedTo = "BDS.ShareOrganization")]
        public bool ShareOrganization
        {
            get
            {
                // Reading also refreshes _shareOrg from the view model. The result is true only
                // when organization sharing is ticked and AGOUtilities reports
                // SignedInWithOrganizationalLevel2Account, so a ticked box alone can still return
                // false.
                _shareOrg = _controlVM.ShareWithOrganization;
                return _shareOrg && AGOUtilities.SignedInWithOrganizationalLevel2Account;
            }
            set
            {
                // Only stores the value; it reaches the view model in the OnLoad continuation.
                _shareOrg = value;
            }
        }
        [SharedResultProperty(LinkedTo = "BDS.ShareGroupsList")]
        [WizardParamProperty]
        public List<GroupItem> ShareGroupsList
        {
            get
            {
                // Builds a new list of just the groups marked IsShared and caches it, so a later
                // OnLoad can restore those ticks by group ID.
                _shareGroupsList = _controlVM.Groups.Where(x => x.IsShared).ToList();
                return _shareGroupsList;
            }
            set
            {

                _shareGroupsList = value;
            }
        }
        /// <summary>
        /// Gets or sets the statistical data collection's name.
        /// </summary>
        /// <value>The report name.</value>
        [WizardParamProperty]
        [SharedResultProperty(LinkedTo = "BDS.FileName")]
        public string StatisticalDCName
        {
            get
            {
                _statisticalDCName = _controlVM.ItemName;
                return _statisticalDCName;
            }
            set
            {
                // Only stores the name; OnLoad copies it into the view model's ItemName.
                _statisticalDCName = value;
            }
        }
        #endregion // properties

        #region BaseWizardPage Members

        /// <summary>
        /// Called when [load].
        /// </summary>
        /// <returns></returns>
        public override bool OnLoad()
        {
            base.OnLoad();
            // Captured on the calling thread before Task.Run, so the continuation below runs back
            // on this synchronization context, where it calls MessageBox and the wizard.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Run(async () =>
            {
                var connection = new PortalReports.PortalConnection();
                // ConfigureAwait(false) lets the rest of this lambda continue on a pool thread,
                // which is why the view model updates below go through the control's Dispatcher.
                var userInfo = await connection.SelfInfo().ConfigureAwait(false);
                IList<PortalReports.PortalConnection.UserItem> restrictedNames = await connection.SearchSharedDataCollectionsAsync();

                // Access UI control as part of a UI-safe delegate
                shareItemControl.Dispatcher.Invoke(() =>
                {
                    // Groups are cleared first so a repeated OnLoad does not duplicate them, and
                    // they are added sorted by name. BusyMessage is cleared once groups and
                    // restricted names are in place.
                    _controlVM.Groups.Clear();
                    foreach (var group in userInfo.groups.Select(x => new GroupItem(x.title, x.id)).OrderBy(y => y.Name))
                    {
                        _controlVM.Groups.Add(group);
                    }
                    _controlVM.LoadRestrictedNames(restrictedNames.Select(x => x.title));
                    _controlVM.BusyMessage = null;

                });
            }).ContinueWith(t =>
            {
                // This continuation runs whether the background work succeeded or failed. On
                // failure it shows the innermost exception's message, but the stored values are
                // still pushed into the view model.
                if (t.IsFaulted)
                    MessageBox.Show(this, t.Exception.GetBaseException().Message);
                _controlVM.ItemName = _statisticalDCName;
                _controlVM.ShareWithOrganization = _shareOrg;
                // Each freshly loaded group's tick is copied from the saved list by ID; a null
                // list or no match leaves it false. Example: saved list {A shared} with loaded
                // groups A and B gives A ticked and B not.
                foreach (var group in _controlVM.Groups)
                    group.IsShared = _shareGroupsList?.FirstOrDefault(x => x.ID == group.ID)?.IsShared ?? false;

                // Re-evaluated because the name and sharing values were just replaced.
                UpdateEnabledStatus();

            }, scheduler);
            // Returns true at once, before the portal data arrives and before the stored values
            // are restored.
            return true;
        }
        protected virtual void UpdateEnabledStatus()
        {
            // Next is enabled only when the view model reports it is ready for sharing and the
            // name is non-blank and a valid file name, since the name is published as
            // BDS.FileName.
            Wizard.EnableNext(_controlVM.IsReadyForSharing
                && !string.IsNullOrWhiteSpace(_controlVM.ItemName)
                && IOUtilities.IsValidFileName(_controlVM.ItemName));
        }
        /// <summary>
        /// Any change in the view model's validation errors re-checks the Next button.
        /// </summary>
        private void _controlVM_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            UpdateEnabledStatus();
        }

        #endregion

        #region Region
        private global::System.Windows.Forms.Integration.ElementHost elementHost1;
        private ShareNewItemControl shareItemControl;

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatisticalDataCollectionNamePage));
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.shareItemControl = new dalraRa.SharedControls.ShareNewItemControl();
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.shareItemControl;
            // 
            // StatisticalDataCollectionNamePage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.elementHost1);
            this.Name = "StatisticalDataCollectionNamePage";
            this.Controls.SetChildIndex(this.elementHost1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bitmapPicBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
