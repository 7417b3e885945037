/*
 * Sets the inherited RunACoderComponent to the "Store Setup" category and subcategory, with "-bas"
 * as its coder arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace dalraRa.CustomerStoreSetup
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("94CB30D5-4C86-41c6-B439-E0CAD0D513EC")]
    public class StoreSetupRunACoderComponent:RunACoderComponent
    {
        public StoreSetupRunACoderComponent()
        {
            m_category = m_subcategory = "Store Setup";
            m_ccoderArgs = "-bas";
        }
    }
}
