namespace dalraRa.Common
{
    /// <summary>
    /// What a setup wizard page is working for. Every spelling of a kind has the same value.
    /// </summary>
    public enum SetupTypes
    {
        BA_SETUP_UNDEFINED = 0,

        /// <summary>Customer setup.</summary>
        CustomerSetup = 1,
        Customer = CustomerSetup,
        stCustomer = CustomerSetup,
        BA_SETUP_CUSTOMER = CustomerSetup,
        /// <summary>The customer XY setup's single-item wizard.</summary>
        SingleItem = CustomerSetup,

        /// <summary>Store setup.</summary>
        Store = 2,
        stStore = Store,
        STORE_SETUP = Store,
        BA_SETUP_STORE = Store
    }
}
