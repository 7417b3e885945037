using System;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    /// <summary>
    /// Data of document (unique value can have more than one feature in case if multi line pushpins) for a given lucene indexedfield
    /// </summary>
    [Serializable]
    public class ABLLuceneDocumentData
    {
        /// <summary>
        /// Name of the LuceneDocument
        /// </summary>
        public string Name;

        /// <summary>
        /// Additional information of the LuceneDocument
        /// </summary>
        public string AdditionalInfo;

        /// <summary>
        /// Feature ids for the LuceneDocument
        /// </summary>
        public int[] IDs;

        /// <summary>
        /// A null ids argument becomes an empty array, so IDs is never null and ToString can read
        /// its Length.
        /// </summary>
        public ABLLuceneDocumentData(string name, string additionalInfo, int[] ids)
        {
            Name = name;
            AdditionalInfo = additionalInfo;
            IDs = ids != null ? ids : new int[0];
        }

        public ABLLuceneDocumentData(string name, string additionalInfo)
            :
            this(name, additionalInfo, null)
        {
        }

        public override string ToString()
        {
            // For example, name "Cafe", info "Main St" and 3 ids give "Cafe(Main St): 3 ids". An
            // empty info drops the parentheses.
            return Name + (!String.IsNullOrEmpty(AdditionalInfo) ? "(" + AdditionalInfo + ")" : "") + ": " + IDs.Length + " ids";
        }
    }
}
