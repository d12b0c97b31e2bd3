/*
 * Holds part of the window class: three shared routed commands and private static string
 * constants.
 */
namespace DraveRia
{
    /// <summary>
    /// NewAdminControlPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NewAdminControlPanel : System.Windows.Window
    {
        /// <summary>
        /// These fields are static, so every window instance shares one command object; a
        /// RoutedCommand runs no logic itself, and its handler comes from a command binding.
        /// </summary>
        public static System.Windows.Input.RoutedCommand scClosedCommand = new System.Windows.Input.RoutedCommand();
        public static System.Windows.Input.RoutedCommand scSelfTestCommand = new System.Windows.Input.RoutedCommand();
        public static System.Windows.Input.RoutedCommand scDebugModeCommand = new System.Windows.Input.RoutedCommand();

        static private string VSCONFIG_DEFAULT = "Default";

        /// <summary>
        /// One declaration defines both constants.
        /// </summary>
        static private string PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name",
                              PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";

        static private string DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";
    }
}
