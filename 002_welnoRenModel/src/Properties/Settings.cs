namespace welnoRen.Model.Properties
{
    /// <summary>
    /// Addresses of the web services the model's clients call, from the settings
    /// (HKLM\Software\Active+\welnoRen, value SpamCheckerUrl).
    /// </summary>
    internal sealed class Settings
    {
        private static readonly Settings _default = new Settings();

        public static Settings Default
        {
            get { return _default; }
        }

        public string welnoRen_Model_SpamChecker_SpamCheckerService
        {
            get { return Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + Constants.welnoRenRegistryKey, "SpamCheckerUrl", null) as string; }
        }
    }
}
