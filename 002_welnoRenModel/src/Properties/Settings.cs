namespace welnoRen.Model.Properties
{
	/// <summary>
	/// The model's application settings. A web.config may override them in the
	/// applicationSettings section "welnoRen.Model.Properties.Settings"; the default spam
	/// checker address is on this machine.
	/// </summary>
	internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[global::System.Configuration.ApplicationScopedSetting]
		[global::System.Configuration.SpecialSetting(global::System.Configuration.SpecialSetting.WebServiceUrl)]
		[global::System.Configuration.DefaultSettingValue("http://127.0.0.1:8080/SpamChecker/SpamCheckerService.asmx")]
		public string welnoRen_Model_SpamChecker_SpamCheckerService
		{
			get { return (string)this["welnoRen_Model_SpamChecker_SpamCheckerService"]; }
		}
	}
}
