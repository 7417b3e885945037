/*
 * Declares the abstract named search, which holds a provider and a progress reporter and turns a
 * query plus options into a result, together with the progress contract. Each search starts with a
 * do-nothing progressor, and callers can replace it through the public setter.
 */
using System;
using dalraRa.Common;
using Lucene.Net.Index;
using Lucene.Net.Search;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

using dalraRa.BAAddBusinessListings.BusinessIndexBuilder;

using dalraRa.Repository;

namespace dalraRa.BAAddBusinessListings
{
    abstract class Search : Disposable
    {
        public SearchProgressor Progressor { get; set; }

        public SearchProvider Provider { get; private set; }

        public abstract string Name { get; }

        public Search(SearchProvider provider)
        {
            // Gives Progressor a usable value until a caller assigns a real one.
            Progressor = new DummyProgressor();
            Provider = provider;
        }

        public abstract SearchResult Invoke(string query, SearchOptions options);

        class DummyProgressor : SearchProgressor, IDisposable
        {
            public override ITrackCancel StartLongOperation()
            {
                // No cancel tracker is returned for long operations.
                return null;
            }

            public override IDisposable StartQuickOperation()
            {
                // Returns itself, so disposing a quick operation does nothing.
                return this;
            }

            public void Dispose()
            {
            }
        }
    }

    abstract class SearchProgressor
    {
        public abstract ITrackCancel StartLongOperation();

        public abstract IDisposable StartQuickOperation();
    }
}
