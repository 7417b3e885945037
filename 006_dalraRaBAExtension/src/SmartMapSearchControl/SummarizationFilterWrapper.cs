/*
 * Hosts the WinForms summarization filter inside WPF so that its manager follows the host's
 * DataContext.
 */
using System.Windows.Forms.Integration;
using System.Windows;

namespace SmartMapSearchControl
{
    public class SummarizationFilterWrapper: WindowsFormsHost
    {
        public SummarizationFilterWrapper() 
        {
            this.DataContextChanged += SmartMapVariableControlHost_DataContextChanged;
            Child = new SummarizationFilterControl();
        }

        /// <summary>
        /// A DataContext that is not a SmartMapSummarizationManager yields null here, which
        /// detaches the control from its previous manager.
        /// </summary>
        void SmartMapVariableControlHost_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (Child as SummarizationFilterControl).Manager = this.DataContext as SmartMapSummarizationManager;
        }
    }
}
