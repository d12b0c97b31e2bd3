/*
 * Holds part of the admin control panel window: static routed commands that the window can raise,
 * and private string names. Neither set carries logic here; the commands only act where bindings
 * handle them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Forms;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for AdminControlPanel.xaml
    /// </summary>
    public partial class AdminControlPanel : Window
    {
        // Commands
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        /// <summary>
        /// Each command is one static instance shared by every window, and has no behaviour until a
        /// CommandBinding on the element route handles it.
        /// </summary>
        public static RoutedCommand scSelfTestCommand = new RoutedCommand();
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        public static RoutedCommand scEscZoomInCommand = new RoutedCommand();
        public static RoutedCommand scChangeModeCommand = new RoutedCommand();
        // Const
        private static string VSCONFIG_DEFAULT = "Default";
        /// <summary>
        /// These are static fields rather than const, so every instance of the window shares one
        /// copy.
        /// </summary>
        private static string PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name";
        private static string PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";
        private static string DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";
    }
}
