namespace ViewShareMonitor
{
    /// <summary>
    /// Fixed product settings, read by other code through these static fields; m_NssProductionName is
    /// the client's product name: its program (velriTia.exe) that the monitor starts from its own folder,
    /// its process name and its windows' title.
    /// </summary>
    class CustomerInfo
    {
        public static string m_NssProductionName = "velriTia";
        public static string m_ProductionPath = @"Install_i3ALLSYNC\SYSTEM_\";
        public static string m_ShortcutName = "i3ALLSYNC_for_Windows";
        /// <summary>
        /// Registry key path for the settings, relative to a hive chosen elsewhere.
        /// </summary>
        public static string m_RegPath = @"SOFTWARE\Renmelio\nScreenShare";

    }
}
