/*
 * Static helpers that restore a saved field choice in a TVCombobox and read the default TMC field
 * name from the current dataset. When nothing was saved, each restore helper picks its own
 * fallback field.
 */
namespace dalraRa.TradeArea
{
    public sealed class CustomerMarketUtilities
    {
        #region CTOR

        /// <summary>
        /// The constructor is private and the class is sealed, so the members can only be used
        /// statically.
        /// </summary>
        private CustomerMarketUtilities()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A non-empty saved name is applied as the selection. A null or empty name lets
        /// ControlUtilities choose the link field instead.
        /// </summary>
        public static void RestoreStoreIDField(Controls.GPControls.TVCombobox cmb, string searchName, string defaultValue)
        {
            if (searchName != null && searchName.Length > 0)
            {
                cmb.SelectedFieldName = searchName;
            }
            else
            {
                Controls.ControlUtilities.SelectLinkField(cmb);
            }
        }

        public static void RestoreField(Controls.GPControls.TVCombobox cmb, string searchName, string defaultValue)
        {
            if (searchName != null && searchName.Length > 0)
            {
                cmb.SelectedFieldName = searchName;
            }
            else
            {
                // With no saved name, the helper tries a field whose name is similar to
                // defaultValue. Only if that fails and the list has fields does it fall back to
                // the first one.
                bool found = cmb.SelectSimilarFieldName(defaultValue, true, false);
                if (!found && cmb.FieldsCount > 0)
                {
                    cmb.SelectedIndex = 0;
                }
            }
        }

		/// <summary>
		/// Returns an empty string when no dataset is available, no "CustomerMarketAnalysis" task
		/// exists or the task has no simple properties. Otherwise it returns the stored
		/// "DefaultTMCFieldName" value.
		/// </summary>
		public static string DefaultTMCFieldName()
		{
			string res = "";
			if (Common.DatasetUtilities.IsDatasetAvailable)
			{
				BACommonInterfacesLib.IDSDataset ds = Common.DatasetUtilities.CurrentDataset;
				BACommonInterfacesLib.IDSTask task = ds.Tasks.FindTaskByID("CustomerMarketAnalysis");
				if (task != null)
				{
					BACommonInterfacesLib.IDSSimpleProperties props = task.SimpleProperties;
					if (props != null)
					{
						res = props.GetValueByName("DefaultTMCFieldName");
					}
				}
			}
			return res;
		}

        #endregion
    }
}
