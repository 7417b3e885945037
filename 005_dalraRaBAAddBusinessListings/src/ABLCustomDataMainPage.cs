/*
 * A wizard page that offers two radio buttons, one to add custom data and one to remove or
 * synchronize existing custom data. The choice is exposed as the integer Way property, which is
 * stored as a wizard parameter defaulting to Add and shared as a result linked to "MainWay".
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using dalraRa.CommonPages;
using dalraRa.Repository;
using dalraRa.Common;
using dalraRa.Controls.Controls;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings
{
    [Guid("673BE337-E2C4-4103-A8AB-18EB5AA94A0D")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class ABLCustomDataMainPage : BaseStaticTextImagePage
    {
        public ABLCustomDataMainPage()
        {
            InitializeComponent();
        }

        [WizardParamProperty(DefaultValue = (int)ItemActions.Add)]
        [SharedResultProperty(LinkedTo = "MainWay")]
        public int Way
        {
            // Returns Add unless the manage option is checked, so Add is also reported when
            // neither button is checked.
            get
            {
                ItemActions item = ItemActions.Add;
                if (rbManageCustomFCs.Checked)
                    item = ItemActions.RemoveOrSynchronize;

                return (int)item;
            }

            // Values other than Add and RemoveOrSynchronize leave both radio buttons as they are.
            set
            {
                switch ((ItemActions)value)
                {
                    case ItemActions.Add:
                        rbAddCustomFCs.Checked = true;
                        break;
                    case ItemActions.RemoveOrSynchronize:
                        rbManageCustomFCs.Checked = true;
                        break;
                }
            }
        }
    }
}
