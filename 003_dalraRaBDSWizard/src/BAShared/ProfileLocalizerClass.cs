namespace BAShared
{
    /// <summary>
    /// Localizes the names of segmentation profiles. BDSSumsPage2 names it in a using alias (PLC) and
    /// calls none of its members.
    /// </summary>
    public class ProfileLocalizerClass
    {
    }
}
