namespace BDSLib
{
    /// <summary>The base value an index variable is compared with, by the base variable's name.</summary>
    public interface IIndexBaseValueProvider
    {
        double GetBaseValue(string variableName);
    }

    /// <summary>
    /// Takes an index's base value from the standard BDS layer of the current data set: the index base
    /// value kept with the summarization of that name there; 0 when there is no such variable (or no
    /// data set).
    /// </summary>
    public class IndexBaseValueProviderClass : IIndexBaseValueProvider
    {
        public double GetBaseValue(string variableName)
        {
            dalraRa.Shared.DesktopBdsService service = new dalraRa.Shared.DesktopBdsService();
            foreach (dalraRa.Shared.IBDSVariable variable in service.GetSummarizations(service.GetDefaultBds().Result).Result)
                if (string.Equals(variable.Name, variableName, System.StringComparison.OrdinalIgnoreCase))
                    return variable.IndexBaseValue;
            return 0;
        }
    }
}
