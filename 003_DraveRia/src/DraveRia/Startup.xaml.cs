/*
 * Shows a small startup window while the program loads, styled from Position.ini and labelled from
 * Functions.ini in the UI folder. The constructor applies layout, then images, then text, so
 * LoadImage can override colours that ChangeLocation set. Once loaded, the window hooks its native
 * message loop and can kill the whole process when a device is removed, under the conditions
 * WndProc checks. Cancel, Alt+F4 and that removal all end the program through Process.Kill.
 * Ctrl+Alt+D flips the debug flag in the shared AppSetting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using NSSModel;
using TalviVel;


namespace DraveRia
{
    /// <summary>
    /// Startup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Startup : Window
    {
        /// <summary>
        /// Static, so gestures added to it belong to the command itself and are seen by every
        /// window that binds it; the constructor adds Alt+F4 and binds it to closeWindows.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        /// <summary>
        /// Set in Window_Loaded; WndProc and scDebugMode read it, and both are wired up only after
        /// it is assigned.
        /// </summary>
        private AppSetting m_Setting;
        private HwndSource hwndSource;
        /// <summary>
        /// Holds the hook delegate added in Window_Loaded, so the delegate stays referenced for the
        /// window's lifetime.
        /// </summary>
        private HwndSourceHook hshHwndSourceHook;

        public Startup()
        {
            InitializeComponent();
            // FindResource throws if the key is missing rather than returning null, so the null
            // check only guards a resource defined as null.
            object resource = FindResource("GlobalFontStyle");
            if (resource != null)
                Style = (Style)resource;

            // Order matters: ChangeLocation paints brBase and grBase with the company colour, and
            // LoadImage may then make them transparent when a background image is used.
            ChangeLocation();
            LoadImage();
            ResetLanguage();
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_Setting = AppSetting.GetDefaultSetting();

            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Alt | ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            // The native handle is available by the time Loaded fires; FromHwnd gives null if no
            // HwndSource wraps it, and then no hook is added.
            this.hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (this.hwndSource != null)
            {
                this.hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                this.hwndSource.AddHook(this.hshHwndSourceHook);
            }
        }
        /// <summary>
        /// Sees each native message before WPF handles it. handled is never set, so every message
        /// still continues to WPF's own processing.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0010:
                    break;

                case Utility.WM_DEVICECHANGE:
                    switch (wParam.ToInt32())
                    {
                        // Arrival and the other removal notifications, including code 0x8002, are
                        // caught and left alone; only a completed removal acts.
                        case Utility.DBT_DEVICEARRIVAL:    // Add device
                        case Utility.DBT_DEVICEQUERYREMOVE:
                        case 0x8002:
                        case Utility.DBT_DEVICEREMOVEPENDING:
                            break;

                        case Utility.DBT_DEVICEREMOVECOMPLETE:    // Remove device
                            // Acts only when InitWindow.ReConnectionType is true; if no main panel
                            // exists yet, the process is killed at once, whatever device went
                            // away.
                            if (InitWindow.ReConnectionType == true)
                            {
                                if (InitWindow.MainPanel == null)
                                {
                                    Process.GetCurrentProcess().Kill();
                                    break;
                                }
                                // With the main panel present, the dongle check runs only while
                                // its loadedWindows flag is false.
                                if (InitWindow.MainPanel.loadedWindows == false)
                                {
                                    if (InitWindow.MainPanel.loadedWindows == false)
                                    {
                                        // Reads the 32-bit device type at byte offset 4 of the
                                        // DEV_BROADCAST header that lParam points to; only volume
                                        // notifications are mapped to the full volume structure.
                                        int devType = Marshal.ReadInt32(lParam, 4);
                                        if (devType == Utility.DBT_DEVTYP_VOLUME)
                                        {
                                            Utility.DEV_BROADCAST_VOLUME vol;

                                            vol = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME));
                                            string devVol = string.Empty;

                                            // Builds a drive name from the volume's unit mask,
                                            // e.g. a letter E gives "E:", and looks for it
                                            // anywhere in the dongle's drive string, ignoring
                                            // case, so "e:" also matches "E:\".
                                            devVol = Utility.DriveMaskToLetter(vol.dbcv_unitmask).ToString() + ":";
                                            if (DongleControl.m_strDongleDrive.IndexOf(devVol, StringComparison.OrdinalIgnoreCase) >= 0)
                                            {
                                                // Only the GoShare, GoShare_MultiSaved and ViewShare
                                                // modes end the program when the dongle's drive
                                                // goes; other modes keep running.
                                                if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare ||
                                                    m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved ||
                                                    m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                                                {
                                                    //Remove Dongle

                                                    NSSModel.PMSystem.OutputDebugMessage_F("SetupWindow - DBT_DEVICEREMOVECOMPLETE, {0}", DongleControl.m_strDongleDrive);
                                                    Process.GetCurrentProcess().Kill();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Bound to Ctrl+Alt+D. The two log lines bracket the flip and both print the same old
        /// -&gt; new pair, e.g. False -&gt; True.
        /// </summary>
        void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        #region Public Functions

        /// <summary>
        /// Reads section Startup of Position.ini; each switch is an integer turned into a bool, so
        /// 0 is off and any other number is on. Without the file nothing changes and the XAML
        /// defaults stay.
        /// </summary>
        public void LoadImage()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Position.ini"))
                return;

            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            bool bUse = false;

            /* Logo */
            bUse = Convert.ToBoolean(ini.GetIntValue("Startup", "Logo", 0));
            if (bUse)
            {
                // Images load from the UI\Default folder under the program's base directory, not
                // from InitWindow.UiFolder where the ini lives.
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Company_logo_name.png", UriKind.Absolute);
                System.Windows.Media.ImageSource myImageSource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imCompanyLogo.Source = myImageSource;
            }

            /* Background */
            bUse = Convert.ToBoolean(ini.GetIntValue("Startup", "Background", 0));
            if (bUse)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Startup_bg.png", UriKind.Absolute);
                System.Windows.Media.ImageSource myImageSource = new System.Windows.Media.Imaging.BitmapImage(uri);
                imBackground.Source = myImageSource;
                
                // With a background image the window takes its size from the ini, 360 by 180 by
                // default, and the base border and grid become fully transparent (#00FFFFFF has
                // alpha 0) so the image shows through.
                this.Width = ini.GetIntValue("Startup", "Width", 360);
                this.Height = ini.GetIntValue("Startup", "Height", 180);
                System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();

                brBase.BorderBrush = (System.Windows.Media.Brush)bc.ConvertFrom("#00FFFFFF");
                brBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#00FFFFFF");
                grBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#00FFFFFF");

                // This fixed margin is replaced later in this method when BtnCancel is also on,
                // since that section sets btnCancel.Margin from BtnCancelMargin.
                btnCancel.Margin = new Thickness(250, 130, 0, 0);

            }

            /* ProductName */
            bUse = Convert.ToBoolean(ini.GetIntValue("Startup", "Title", 1));
            // Title defaults to 1, so the product name stays shown unless the ini sets Title to 0.
            if (!bUse)
            {
                lbProductName.Visibility = Visibility.Hidden;
            }

            /* Message */
            bUse = Convert.ToBoolean(ini.GetIntValue("Startup", "Message", 0));
            if (bUse)
            {
                System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();

                tbkMsg.Foreground = (System.Windows.Media.Brush)bc.ConvertFrom(ini.GetStrValue("Startup", "MsgFontColor", "#FFFFFFFF"));

                tbkMsg.FontSize = ini.GetIntValue("Startup", "MsgFontSize", 12);

                // The margin comes as text, "0,60,0,0" by default, and Utility.String2Thickness
                // turns it into a Thickness.
                tbkMsg.Margin = Utility.String2Thickness(ini.GetStrValue("Startup", "MsgMargin", "0,60,0,0"));
            }

            /* Cancel Button */
            bUse = Convert.ToBoolean(ini.GetIntValue("Startup", "BtnCancel", 0));
            if (bUse)
            {
                // The cancel button is shown only when BtnCancel is on; its colour, font size and
                // margin then come from the ini.
                btnCancel.Visibility = Visibility.Visible;

                System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();

                btnCancel.Foreground = (System.Windows.Media.Brush)bc.ConvertFrom(ini.GetStrValue("Startup", "BtnCancelFontColor", "#FFFFFFFF"));

                btnCancel.FontSize = ini.GetIntValue("Startup", "BtnCancelFontSize", 12);
                
                btnCancel.Margin = Utility.String2Thickness(ini.GetStrValue("Startup", "BtnCancelMargin", "270,85,0,0"));
            }
        }

        /// <summary>
        /// Looks up the window's texts through Functions.ini: for each control the Startup section
        /// names a key (e.g. BUTTON_CANCEL, default CANCEL), which is passed to GuiService with the
        /// section name and a literal text. Any exception is swallowed, so the first failing lookup
        /// leaves that control and all later ones with their current text.
        /// </summary>
        public void ResetLanguage()
        {
            string XmlPath = "Startup";

            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
                return;

            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");

            try
            {
                this.Title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(XmlPath, "WINDOW_TITLE", "TITLE"), XmlPath, CustomerInfo.m_NssProductionName);

                lbProductName.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(XmlPath, "LABEL_PRODUCT_NAME", "PRODUCT_NAME"), XmlPath, "ScreenShare");

                tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(XmlPath, "LABEL_START_MESSAGE", "START_MESSAGE"), XmlPath, "Please wait...");

                btnCancel.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(XmlPath, "BUTTON_CANCEL", "CANCEL"), XmlPath, "Cancel");
            }
            catch
            {
            }

            // The ini is disposed after the try, so it is released even when a lookup throws.
            ini.Dispose();
        }

        /// <summary>
        /// Colours the base border and grid with the Company colour, #FFF0F0F0 by default, and
        /// places the company logo: visible only if Visible is non-zero, 113 wide and 30 high by
        /// default, 10 from the left and 4 from the top. Errors are swallowed.
        /// </summary>
        public void ChangeLocation()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Position.ini"))
                return;

            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");

            try
            {
                System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();
                string color = ini.GetStrValue("Company", "Color", "#FFF0F0F0");
                brBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom(color);
                grBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom(color);

                if (Convert.ToBoolean(ini.GetIntValue("Company", "Visible", 0)))
                {
                    imCompanyLogo.Visibility = Visibility.Visible;
                }
                else
                {
                    imCompanyLogo.Visibility = Visibility.Collapsed;
                }
                imCompanyLogo.Height = ini.GetIntValue("Company", "Height", 30);
                imCompanyLogo.Width = ini.GetIntValue("Company", "Width", 113);
                imCompanyLogo.Margin = new Thickness(ini.GetIntValue("Company", "Left", 10), ini.GetIntValue("Company", "Top", 4), 0, 0);
            }
            catch
            {
            }

            ini.Dispose();
        }


        #endregion

        #region GUI Events

        /// <summary>
        /// Ends the process at once with Process.Kill, so no closing events or cleanup run. Alt+F4
        /// also reaches this method, through closeWindows.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Process.GetCurrentProcess().Kill();
        }

        private void brBase_MouseMove(object sender, MouseEventArgs e)
        {
            // Calls the window's own OnMouseMove first, then lets the user drag the window while
            // the left button is held.
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// From the first left press on the base border, the window is made non-resizable, and the
        /// layout is refreshed once at that change.
        /// </summary>
        private void brBase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if ( e.LeftButton == MouseButtonState.Pressed )
            {
                if (this.ResizeMode != System.Windows.ResizeMode.NoResize)
                {
                    this.ResizeMode = System.Windows.ResizeMode.NoResize;
                    this.UpdateLayout();
                }
            }
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Brings the window to the foreground and gives it focus each time it becomes visible.
            if (this.Visibility == Visibility.Visible)
            {
                Activate();
            }
        }

        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes null event args; btnCancel_Click does not read them.
            btnCancel_Click(this, null);
        }


        #endregion
    }
}
