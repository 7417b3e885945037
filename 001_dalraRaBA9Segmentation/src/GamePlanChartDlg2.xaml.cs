/*
 * Dialog window that hands its chart control to callers through ChartControl, closes with a true
 * result on OK, opens a help page, and disposes the chart on Dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using dalraRa.Common;
using dalraRa.Controls.Controls;
using dalraRa.Controls.Repository;
 
namespace dalraRa.BA9Segmentation
{
	/// <summary>
	/// Interaction logic for GamePlanChartDlg2.xaml
	/// </summary>
	public partial class GamePlanChartDlg2 : Window, IDisposable
	{
        public GamePlanChartDlg2()
		{
			InitializeComponent();
		}

		public ExtChartCtrl ChartControl
		{
			get { return m_chart; }
		}

		/// <summary>
		/// Setting DialogResult closes a window opened with ShowDialog, which then returns true.
		/// </summary>
		private void OK_Click(object sender, RoutedEventArgs e) { DialogResult = true; }

		public void Dispose()
		{
			// Disposes only the chart; the window itself stays open.
			m_chart.Dispose();
		}

		private void Help_Click(object sender, RoutedEventArgs e)
		{
			ContextHelpUtilities.ShowPageHelp("dalraRa.BA9Segmentation.GamePlanChartDlg", null);
		}
	}
}
