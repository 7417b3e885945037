namespace dalraRa.BDSWizard
{
	partial class UT
	{
		/// <summary>The reporting script language of a summarization's script language.</summary>
		public static dalraRa.Shared.ScriptLanguage BABOScriptLan2ReportingScriptLan(BACommonInterfacesLib.esriBAScriptLanguage language)
		{
			return dalraRa.Common.Utilities.BABOScriptLan2ReportingScriptLan(language);
		}
	}
}
