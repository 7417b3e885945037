namespace BABusinessObjectsLib
{
    /// <summary>How a search constraint combines with the constraints set before it.</summary>
    public enum bablBooleanOperator
    {
        bablBooleanOperatorAnd,
        bablBooleanOperatorOr,
    }
}
