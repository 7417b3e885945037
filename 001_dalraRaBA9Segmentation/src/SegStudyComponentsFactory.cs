/*
 * Builds one segmentation study item by name: it asks a category server for the "Segmentation
 * Reports" options, keeps those that are ISegStudyItem, returns the one with the matching name and
 * disposes the rest. The collection is refilled on each call and emptied before it returns.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using BAInterfaces;

using dalraRa.Common;

using dalraRa.Repository;

namespace dalraRa.BA9Segmentation
{
    [System.Runtime.InteropServices.ComVisible( false )]
    public class SegStudyComponentsFactory
    {
        private IBA9CategoryInfo m_server = new CategoryServer();
        private IBA9ComponentCollection m_components = new IBA9ComponentCollection();

        public SegStudyComponentsFactory()
        {
        }

        /// <summary>
        /// Creates the component.
        /// </summary>
        /// <param name="componentName">Name of the component.</param>
        /// <returns></returns>
        public ISegStudyItem CreateComponent( string componentName )
        {
            // The list is reloaded on every call; if no name matches, null is returned, and if
            // several match, the last one wins.
            GetComponents();
            ISegStudyItem component = null;

            foreach ( IBA9ComponentInfo componentInfo in m_components )
            {
                if ( componentInfo.Name == componentName )
                    component = ( ISegStudyItem ) componentInfo;
                else
                    ( ( IDisposable ) componentInfo ).Dispose();
            }
            m_components.Clear();
            return component;
        }

        private void GetComponents()
        {
            m_components.Clear();

            IArray array;
            array = m_server.GetCategoryOptions( BAInterfaces.ba9CategoryType.ba9SegStudy,
                                                 "Segmentation Reports" );
            for ( int i = 0; i < array.Count; i++ )
            {
                // A failing element is skipped, so the remaining options still load.
                try
                {
                    ISegStudyItem component = array.get_Element(i) as ISegStudyItem;
                    if (component != null)
                        m_components.Add((IBA9Component)component);
                }
                catch 
                {
                }
            }
        }

    }
}
