/*
 * Groups search-result filters into a three-level tree: the results hold categories, a category
 * holds the filters of one field, and each category names its field through a field-info object
 * that also tells whether its filters are ranges or values. All three classes keep the lists they
 * are given by reference and only index into them, so they are built once the filters are ready
 * and read afterwards.
 */
using System.Collections.Generic;

namespace BABusinessObjectsLib
{
    /// <summary>How a field of the business index classifies search results.</summary>
    public interface IABLBusinessIndexFieldInfo
    {
        string Name { get; }

        /// <summary>True for a numeric field, whose category holds ranges; false for values.</summary>
        bool IsCategoryOfRangeFilters { get; }
    }

    public class ABLBusinessIndexFieldInfoClass : IABLBusinessIndexFieldInfo
    {
        /// <summary>
        /// isCategoryOfRangeFilters is whatever the caller passes; the search results pass true
        /// exactly when the field's type is numeric.
        /// </summary>
        public ABLBusinessIndexFieldInfoClass(string name, bool isCategoryOfRangeFilters)
        {
            Name = name;
            IsCategoryOfRangeFilters = isCategoryOfRangeFilters;
        }

        public string Name { get; private set; }
        public bool IsCategoryOfRangeFilters { get; private set; }
    }

    /// <summary>The filters of one field that the search results can be narrowed by.</summary>
    public interface ABLFilterCategory
    {
        IABLBusinessIndexFieldInfo ClassificatorFieldInfo { get; }
        int FieldIndex { get; }
        string FieldName { get; }
        int NumberOfFilters { get; }
        ABLFilter GetFilter(int filterIndex);
    }

    public class ABLFilterCategoryClass : ABLFilterCategory
    {
        private readonly List<ABLFilter> m_filters;

        public ABLFilterCategoryClass(IABLBusinessIndexFieldInfo fieldInfo, int fieldIndex, List<ABLFilter> filters)
        {
            ClassificatorFieldInfo = fieldInfo;
            FieldIndex = fieldIndex;
            // The list is kept, not copied: filters the caller adds to it later show up in
            // NumberOfFilters and GetFilter.
            m_filters = filters;
        }

        public IABLBusinessIndexFieldInfo ClassificatorFieldInfo { get; private set; }
        public int FieldIndex { get; private set; }

        public string FieldName
        {
            // Reads through the field info, so a category built with null info throws here.
            get { return ClassificatorFieldInfo.Name; }
        }

        public int NumberOfFilters
        {
            get { return m_filters.Count; }
        }

        public ABLFilter GetFilter(int filterIndex)
        {
            // Valid indices run from 0 to NumberOfFilters - 1; others throw as List indexing does.
            return m_filters[filterIndex];
        }
    }

    /// <summary>The categories (one per filterable field) of search results.</summary>
    public interface IABLClassificatorResults
    {
        int NumberOfCategories { get; }
        ABLFilterCategory GetCategory(int categoryIndex);
    }

    public class ABLClassificatorResultsClass : IABLClassificatorResults
    {
        private readonly List<ABLFilterCategory> m_categories;

        public ABLClassificatorResultsClass(List<ABLFilterCategory> categories)
        {
            m_categories = categories;
        }

        public int NumberOfCategories
        {
            get { return m_categories.Count; }
        }

        public ABLFilterCategory GetCategory(int categoryIndex)
        {
            return m_categories[categoryIndex];
        }
    }
}
