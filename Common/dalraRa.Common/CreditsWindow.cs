using System;
using System.Drawing;
using System.Windows.Forms;
using dalraRa.Common.GEClient;

namespace dalraRa.Common
{
	/// <summary>
	/// A small window beside the wizard that tells how much an online operation will use (the
	/// addresses to geocode, the service areas to solve) and, after it, what it used.
	/// </summary>
	public class CreditsWindow : Form
	{
		private readonly Label textLabel;
		private CreditConsumptionParameters m_last;

		public CreditsWindow()
		{
			Text = "Credits";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(260, 60);
			textLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6) };
			Controls.Add(textLabel);
		}

		private static string Describe(CreditConsumptionParameters parameters)
		{
			if (parameters == null)
				return "";
			if (parameters.AddressCount > 0)
				return "Addresses to geocode online: " + parameters.AddressCount;
			if (parameters.ServiceAreaCount > 0)
				return "Service areas to solve online: " + parameters.ServiceAreaCount;
			return "No online operation.";
		}

		/// <summary>Shows what the operation will use.</summary>
		public void ShowAsync(CreditConsumptionParameters parameters)
		{
			m_last = parameters;
			textLabel.Text = Describe(parameters);
			if (!Visible)
				Show();
		}

		/// <summary>Updates the shown figures without showing the window.</summary>
		public void UpdateResultAsync(CreditConsumptionParameters parameters)
		{
			m_last = parameters;
			textLabel.Text = Describe(parameters);
		}

		/// <summary>Shows a message of its own (e.g. the credits a search consumed).</summary>
		public void ShowMessageAsync(string message)
		{
			textLabel.Text = message;
			if (!Visible)
				Show();
		}

		/// <summary>Shows the figures of the last operation.</summary>
		public void ShowLastResultsAsync()
		{
			textLabel.Text = Describe(m_last);
			if (!Visible)
				Show();
		}
	}
}
