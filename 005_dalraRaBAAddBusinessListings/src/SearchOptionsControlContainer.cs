using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>
    /// The search options at the top of the results form: it hosts the options control
    /// (SearchOptionsAdvancedControl: query, exact match, company names only, search area, limit,
    /// show all), passes its query and options through, and raises Go when it asks for a search.
    /// </summary>
    internal class SearchOptionsControlContainer : UserControl
    {
        private readonly ISearchOptionsControl optionsControl;

        public SearchOptionsControlContainer()
        {
            var control = new SearchOptionsAdvancedControl();
            optionsControl = control;
            Size = control.Size;
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            optionsControl.Go += (s, e) => { if (Go != null) Go(this, e); };
        }

        public event EventHandler Go;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SearchOptions SearchOptions
        {
            get { return optionsControl.SearchOptions; }
            set { optionsControl.SearchOptions = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SearchQuery
        {
            get { return optionsControl.SearchQuery; }
            set { optionsControl.SearchQuery = value; }
        }

        /// <summary>The options control shows all of its options (the only view it has).</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AdvancedView { get; set; }
    }
}
