namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// Which fields a field chooser (TVCombobox) lists; filters combine (Numeric | Text lists both kinds). The parts name the filters in several
    /// ways, so each has its aliases.
    /// </summary>
    [System.Flags]
    public enum tvComboBoxFieldsFilters
    {
        /// <summary>Every field but the geometry.</summary>
        All = 0,
        TABLE_FIELDS_ALL = All,
        tvcbffAllFields = All,
        tvfAll = All,

        /// <summary>Number fields (integers and reals).</summary>
        Numeric = 1,
        SHOW_NUMERICS = Numeric,
        TABLE_FIELDS_NUMERIC_ONLY = Numeric,
        fieldsfilterNumericTypes = Numeric,
        tvComboBoxFieldsFilterNumeric = Numeric,
        tvFieldsFilterNumeric = Numeric,
        tvFieldsFilterNumericRings = Numeric,
        tvcNumericFieldsOnly = Numeric,
        tvcbNumericFields = Numeric,
        tvcbffNumericFields = Numeric,
        tvcbff_Numerics = Numeric,
        tvcfNumericFieldsOnly = Numeric,
        tvfNumeric = Numeric,

        /// <summary>Text fields.</summary>
        Text = 2,
        SHOW_TEXTS = Text,
        byType_ESRIFIELDTYPESTRING = Text,
        ciStringOnly = Text,
        tvcTextFieldsOnly = Text,
        tvcfTextFieldsOnly = Text,
        tvfString = Text,

        /// <summary>Integer fields.</summary>
        Integer = 4,
        GPTableViewFieldsFilterIntegerField = Integer,
        ftInteger = Integer,
        tvcbLongFields = Integer,
        tvcbff_Integers = Integer,

        /// <summary>Real-number fields.</summary>
        Double = 8,
        ftDouble = Double,

        /// <summary>The object ID field.</summary>
        ObjectID = 16,
        tvComboBoxFieldsFilter_OIDFields = ObjectID,

        /// <summary>Date fields.</summary>
        Date = 32,
        tvfDate = Date,

        /// <summary>Fields that can identify a feature: object ID, integers and texts.</summary>
        IDs = ObjectID | Integer | Text,
        /// <summary>Integer and double fields (its one caller lists population counts with it).</summary>
        fieldsfilterIdis = Integer | Double
    }
}
