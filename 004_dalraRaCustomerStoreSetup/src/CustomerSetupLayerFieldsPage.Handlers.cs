using System;

namespace dalraRa.CustomerStoreSetup
{
	/// <summary>
	/// The handlers the designer code of CustomerSetupLayerFieldsPage wires to its profile
	/// controls.
	/// </summary>
	public partial class CustomerSetupLayerFieldsPage
	{
		/// <summary>The profile name is asked for only while a profile is to be created.</summary>
		private void chbCreateCustomerProfile_CheckedChanged(object sender, EventArgs e)
		{
			tbProfileName.Enabled = chbCreateCustomerProfile.Enabled && chbCreateCustomerProfile.Checked;
			labelQuestionAboutProfileName.Enabled = tbProfileName.Enabled;
			tbProfileName_TextChanged(sender, e);
		}

		/// <summary>A profile to be created needs a name.</summary>
		private void tbProfileName_TextChanged(object sender, EventArgs e)
		{
			bool missing = chbCreateCustomerProfile.Checked && tbProfileName.Text.Trim().Length == 0;
			errorProvider1.SetError(tbProfileName, missing ? "Enter the name of the customer profile." : "");
		}
	}
}
