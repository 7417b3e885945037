namespace BABusinessObjectsLib
{
    /// <summary>A numeric business field whose values are also classified into ranges.</summary>
    public interface IABLMainDataRangedFieldInfo : IABLMainDataFieldInfo
    {
        IABLSetOfRanges SetOfRanges { get; set; }
    }

    public class ABLMainDataRangedFieldInfoClass : ABLMainDataFieldInfoClass, IABLMainDataRangedFieldInfo
    {
        public IABLSetOfRanges SetOfRanges { get; set; }
    }
}
