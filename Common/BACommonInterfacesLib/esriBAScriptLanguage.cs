namespace BACommonInterfacesLib
{
    /// <summary>
    /// The language of the scripts that compute BDS variables.
    /// </summary>
    public enum esriBAScriptLanguage
    {
        esriBAScriptLanguageVBScript = 0,
        esriBAScriptVBScript = esriBAScriptLanguageVBScript,
        esriBAVBScript = esriBAScriptLanguageVBScript,
        esriBAScriptPython = 1
    }
}
