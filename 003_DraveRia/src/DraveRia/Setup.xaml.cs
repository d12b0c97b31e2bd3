/*
 * Connection setup window for the app. The constructor first applies layout, text and images from
 * the Position.ini and Functions.ini files under InitWindow.UiFolder, then hosts the DiscoveryForm
 * grid inside svDiscoveryServer. Server connection-status events move the app between this window
 * and InitWindow.MainPanel. Whenever this window is shown or hidden, the discovery form is reset
 * and a scan is started or stopped. Closing the window, the exit button, WM_CLOSE and removal of
 * the dongle drive in the GoShare modes all end the process at once with Kill; only the exit
 * button saves AppSetting first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using NSSModel;
using IxroVo;
using TalviVel;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for SetupWindow.xaml
    /// </summary>
    public partial class SetupWindow : Window
    {
        /// <summary>
        /// Win32 window message value; WndProc reacts to it by killing the process, so the system
        /// close command never reaches normal WPF shutdown.
        /// </summary>
        private const int WM_CLOSE = 0x0010;

        /// <summary>
        /// Only the form's grBase grid is used: the constructor detaches it from the form and shows
        /// it in svDiscoveryServer. The radio-button and visibility handlers drive the form's
        /// controls and timer directly.
        /// </summary>
        public DiscoveryForm DiscoverySF = new DiscoveryForm();

        /// <summary>
        /// Loaded once in the constructor. It is read for the screen-share mode checks and written
        /// back only by the exit button.
        /// </summary>
        private AppSetting m_Setting;
        /// <summary>
        /// Counts consecutive failed relogin attempts in RetryLoginAction; it is reset to zero only
        /// after a successful relogin.
        /// </summary>
        private int RetryTimes;
        private System.Windows.Interop.HwndSource hwndSource;
        /// <summary>
        /// Held in a field so that the hook delegate stays reachable for as long as the window
        /// exists.
        /// </summary>
        private System.Windows.Interop.HwndSourceHook hshHwndSourceHook;
        /// <summary>
        /// Holds at most one About window; a second click closes the old one before opening a new
        /// one.
        /// </summary>
        private AboutForm af;

        public SetupWindow()
        {
            this.InitializeComponent();
            // FindResource throws when the key is missing, so GlobalFontStyle must exist in the
            // application or window resources; the null check only covers a key that maps to null.
            object resource = this.FindResource("GlobalFontStyle");
            if (resource != null)
            {
                this.Style = (Style)resource;
            }

            this.brBase.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.brBase_MouseLeftButtonDown);
            // Closing the window ends the whole process, and unlike the exit button this path does
            // not save settings.
            this.Closed += new EventHandler(this.SetupWindow_Closed);

            this.imAbout.MouseEnter += new System.Windows.Input.MouseEventHandler(this.imAbout_MouseEnter);
            this.imAbout.MouseLeave += new System.Windows.Input.MouseEventHandler(this.imAbout_MouseLeave);
            this.imAbout.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.imAbout_MouseLeftButtonDown);

            this.imMin.MouseEnter += new System.Windows.Input.MouseEventHandler(this.imMin_MouseEnter);
            this.imMin.MouseLeave += new System.Windows.Input.MouseEventHandler(this.imMin_MouseLeave);
            this.imMin.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.imMin_MouseLeftButtonDown);

            this.imExit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.imExit_MouseLeftButtonDown);
            this.imExit.MouseEnter += new System.Windows.Input.MouseEventHandler(this.imExit_MouseEnter);
            this.imExit.MouseLeave += new System.Windows.Input.MouseEventHandler(this.imExit_MouseLeave);

            // These run after InitializeComponent because they set properties on named XAML
            // controls. Each returns without changes when its ini file is missing, which leaves
            // the XAML defaults in place.
            this.ChangeLocation();
            this.ResetLanguage();
            this.ChangeFontSize();
            this.LoadImage();
            // Each time the window becomes visible the discovery form is cleared and a scan
            // starts; each time it is hidden the scan stops.
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(WindowVisibleChanged);

            NSSServer server = NSSServer.GetDefaultNSSServer();
            server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(this.ConnectionStatusChanged);

            m_Setting = AppSetting.GetDefaultSetting();
            // In Exam and ViewShare modes the startup window is hidden as soon as this window is
            // constructed.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.Exam || m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Hidden;
            }

            // A WPF element can have only one logical parent, so grBase must be released from the
            // form's Content before it can become the scroll viewer's content.
            DiscoverySF.Content = null;
            svDiscoveryServer.Content = DiscoverySF.grBase;
        }

        private void SetupWindow_Closed(object sender, EventArgs e)
        {
            Process.GetCurrentProcess().Kill();
        }

        private void brBase_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // drag starts only while the button is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }

        }
        public void ChangeFontSize()
        {
        }

        public void LoadImage()
        {
            // Without Functions.ini, none of the images below are loaded and the XAML sources
            // stay.
            if (File.Exists(InitWindow.UiFolder + "\\" + "Functions.ini") == false)
            {
                return;
            }

            GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\" + "Functions.ini");
            Uri oUri;
            ImageSource imgSource;

            try
            {
                // The logo is loaded whatever the ini flags say; any exception while building the
                // URI or image is swallowed, and the customised images below are still attempted.
                oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Company_logo_name.png", UriKind.Absolute);
                imgSource = new BitmapImage(oUri);
                this.imCompanyLogo.Source = imgSource;
            }
            catch { }

            try
            {
                //CustomizeConnectWindowUI.
                if (Convert.ToBoolean(getIniFile.GetIntValue("Functions", "CustomizeConnectWindowUI", 0)) == true)
                {
                    oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Connect-Window.png", UriKind.Absolute);
                    imgSource = new BitmapImage(oUri);
                    this.imBackground.Source = imgSource;

                    oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About.png", UriKind.Absolute);
                    imgSource = new BitmapImage(oUri);
                    this.imAbout.Source = imgSource;

                    oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit.png", UriKind.Absolute);
                    imgSource = new BitmapImage(oUri);
                    this.imExit.Source = imgSource;

                    oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min.png", UriKind.Absolute);
                    imgSource = new BitmapImage(oUri);
                    this.imMin.Source = imgSource;
                }
            }
            catch { }
            // Both catches swallow all exceptions, so the ini reader is disposed even when image
            // loading fails.
            getIniFile.Dispose();
        }

        public void ResetLanguage()
        {
            // This name is used both as the ini section that maps each control to a language key
            // and as the section name passed to GuiService.
            string strSessionName = "SetupWindow";
            if (File.Exists(InitWindow.UiFolder + "\\" + "Functions.ini") == false)
            {
                return;
            }

            GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\" + "Functions.ini");           

            try
            {
                // For each control, the ini value (or defaults such as "TITLE") selects a key,
                // which is passed to GuiService with the section name and a fallback string. An
                // exception on any line skips the lines after it, leaving their XAML text.
                this.Title = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue(strSessionName, "WINDOW_TITLE",               "TITLE"), strSessionName, CustomerInfo.m_NssProductionName);
                this.lbProductName.Content = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue(strSessionName, "LABEL_PRODUCT_NAME", "PRODUCT_NAME"), strSessionName, "nScreenShare");
                this.imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue(strSessionName, "IMAGE_MIN", "MINIMIZE"), strSessionName, "minimize");
                this.imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue(strSessionName, "IMAGE_ABOUT", "ABOUT"), strSessionName, "About");
                this.imExit.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue(strSessionName, "IMAGE_EXIT", "CLOSE"), strSessionName, "Close");
            }
            catch
            {

            }
            getIniFile.Dispose();
        }

        public void ChangeLocation()
        {
            if (File.Exists(InitWindow.UiFolder + "\\" + "Position.ini") == false)
            {
                return;
            }

            GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\" + "Position.ini");

            try
            {
                BrushConverter bc = new BrushConverter();
                // BrushConverter accepts WPF colour strings such as "#FFF0F0F0". An invalid value
                // throws here, and the empty catch then skips every remaining layout step, so all
                // sizes and visibilities below keep their XAML values.
                string strColor = getIniFile.GetStrValue("Company", "Color", "#FFF0F0F0");
                this.brBase.Background = (Brush)bc.ConvertFrom(strColor);
                this.grBase.Background = (Brush)bc.ConvertFrom(strColor);

                // The company logo is hidden unless Visible is nonzero; collapsing it also removes
                // it from layout.
                if (Convert.ToBoolean(getIniFile.GetIntValue("Company", "Visible", 0)) == true)
                {
                    this.imCompanyLogo.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.imCompanyLogo.Visibility = System.Windows.Visibility.Collapsed;
                }
                this.imCompanyLogo.Height = getIniFile.GetIntValue("Company", "Height", 30);
                this.imCompanyLogo.Width = getIniFile.GetIntValue("Company", "Width", 113);
                // Only left and top offsets come from the ini (defaults 10 and 4); the right and
                // bottom margins are always 0.
                this.imCompanyLogo.Margin = new Thickness(getIniFile.GetIntValue("Company", "Left", 10), getIniFile.GetIntValue("Company", "Top", 4), 0, 0);

                // The multicast radio button appears only when enabled in the ini; its Checked
                // handler disables server discovery.
                if (Convert.ToBoolean(getIniFile.GetIntValue("MulticastOpt", "Visible", 0)) == true)
                {
                    this.rbBCServer.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.rbBCServer.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Window size defaults to 386 by 196 when the keys are missing.
                this.Width = getIniFile.GetIntValue("SetupWindow", "Width", 386);
                this.Height = getIniFile.GetIntValue("SetupWindow", "Height", 196);

                // The product name defaults to visible (1), unlike the other flags here. This code
                // can only hide it, never show it.
                if (Convert.ToBoolean(getIniFile.GetIntValue("SetupWindow_ProductName", "Visible", 1)) == false)
                {
                    this.lbProductName.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Each title-bar button is shown only when its flag is nonzero. If the buttons are
                // right-aligned, the default widths of 24 and right margins 3, 27 and 51 place
                // Min, Exit and About side by side: 3+24=27 and 27+24=51.
                if (Convert.ToBoolean(getIniFile.GetIntValue("SetupWindow_About", "Visible", 0)) == true)
                {
                    this.imAbout.Visibility = System.Windows.Visibility.Visible;
                    this.imAbout.Width = getIniFile.GetIntValue("SetupWindow_About", "Width", 24);
                    this.imAbout.Height = getIniFile.GetIntValue("SetupWindow_About", "Height", 20);
                    this.imAbout.Margin = new Thickness(0, 0, getIniFile.GetIntValue("SetupWindow_About", "Right", 51), 0);                    
                }

                if (Convert.ToBoolean(getIniFile.GetIntValue("SetupWindow_Exit", "Visible", 0)) == true)
                {
                    this.imExit.Visibility = System.Windows.Visibility.Visible;
                    this.imExit.Width = getIniFile.GetIntValue("SetupWindow_Exit", "Width", 24);
                    this.imExit.Height = getIniFile.GetIntValue("SetupWindow_Exit", "Height", 20);
                    this.imExit.Margin = new Thickness(0, 0, getIniFile.GetIntValue("SetupWindow_Exit", "Right", 27), 0);                    
                }

                if (Convert.ToBoolean(getIniFile.GetIntValue("SetupWindow_Min", "Visible", 0)) == true)
                {
                    this.imMin.Visibility = System.Windows.Visibility.Visible;
                    this.imMin.Width = getIniFile.GetIntValue("SetupWindow_Min", "Width", 24);
                    this.imMin.Height = getIniFile.GetIntValue("SetupWindow_Min", "Height", 20);
                    this.imMin.Margin = new Thickness(0, 0, getIniFile.GetIntValue("SetupWindow_Min", "Right", 3), 0);                    
                }

                // The discovery area defaults to 380 by 190, just inside the 386 by 196 default
                // window.
                this.svDiscoveryServer.Width = getIniFile.GetIntValue("SetupWindow_svDiscoveryServer", "Width", 380);
                this.svDiscoveryServer.Height = getIniFile.GetIntValue("SetupWindow_svDiscoveryServer", "Height", 190);

            }
            catch
            {
            }

            getIniFile.Dispose();
        }

        /// <summary>
        /// Choosing the multicast option locks the login code and server list and stops discovery
        /// polling; the Basic and Admin options undo exactly these three steps.
        /// </summary>
        private void rbBCServer_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            DiscoverySF.pbLoginCode.IsEnabled = false;
            DiscoverySF.cbSelectServer.IsEnabled = false;
            DiscoverySF.tmDiscoveryTimer.Stop();
        }

        private void rbBasic_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            DiscoverySF.pbLoginCode.IsEnabled = true;
            DiscoverySF.cbSelectServer.IsEnabled = true;
            DiscoverySF.tmDiscoveryTimer.Start();
        }

        private void rbAdmin_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            DiscoverySF.pbLoginCode.IsEnabled = true;
            DiscoverySF.cbSelectServer.IsEnabled = true;
            DiscoverySF.tmDiscoveryTimer.Start();
        }

        private void WindowVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // For IsVisibleChanged, NewValue is the new bool visibility.
            if ((bool)(e.NewValue))
            {
                DiscoverySF.pbLoginCode.IsEnabled = true;
                // Clears the typed code, the listed servers and the discovered-server records, so
                // a reshown window starts an empty discovery.
                DiscoverySF.pbLoginCode.Password = "";
                DiscoverySF.cbSelectServer.IsEnabled = true;
                DiscoverySF.cbSelectServer.Items.Clear();
                DiscoverySF.m_ServerRecord = null;
                DiscoverySF.m_ServerRecord = new System.Collections.ArrayList();

                // A scan starts on every show and stops on every hide, so the two calls stay
                // paired with the window's visibility.
                NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings(); 
            }
            else
            {                
                NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings(); 
            }
        }

        /// <summary>
        /// Delegate type used to queue RetryLoginAction through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void RetryLogin();

        /// <summary>
        /// Attempts a relogin and, on failure, schedules itself again after 2 seconds. The counter
        /// is incremented before the check, so calls with counts 1 to 5 reschedule and the sixth
        /// failing call (count 6) gives up. After six failures in total, it shows the
        /// lost-connection message, hides the panels and returns to this window.
        /// </summary>
        private void RetryLoginAction()
        {
            NSSServer server = NSSServer.GetDefaultNSSServer();

            RetryTimes++;
            PMPlayerError code = server.Relogin();
            if (code != PMPlayerError.Success)
            {
                if (RetryTimes <= 5)
                {
                    // A new one-shot timer is created per attempt; the lambda captures it so the
                    // Tick handler can stop it.
                    DispatcherTimer timerRetry = new DispatcherTimer();
                    timerRetry.Interval = TimeSpan.FromSeconds(2);
                    timerRetry.Start();
                    timerRetry.Tick += (sender, args) =>
                    {
                        // Stopping in Tick makes the timer fire only once. The next attempt is
                        // queued at ApplicationIdle priority, so it runs after pending UI work.
                        timerRetry.Stop();
                        Console.WriteLine("Retry to login. retry times:{0}", RetryTimes);
                        this.Dispatcher.BeginInvoke(new RetryLogin(this.RetryLoginAction), DispatcherPriority.ApplicationIdle, new Object[] { });
                    };
                }
                else
                {
                    // The message box needs Functions.ini for its text keys; without the file, the
                    // panels are still hidden and the window is shown.
                    if (File.Exists(InitWindow.UiFolder + "\\" + "Functions.ini") == true)
                    {
                        GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\" + "Functions.ini");

                        string strMsg = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("SetupWindow", "MESSAGEBOX_LOST_CONNECT_WARNING", "LOST_CONNECT"),
                                                                                               "SetupWindow", "Lost Connect");
                        string strCap = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("SetupWindow", "CONNECT_ERROR", "CONNECT_ERROR"),
                                                                                               "SetupWindow", "Connect Error");  

                        System.Windows.MessageBox.Show(strMsg, strCap, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);

                        getIniFile.Dispose();
                    }
                    // AdminPanel may be null, so it is checked before being hidden; MainPanel is
                    // hidden unconditionally.
                    InitWindow.MainPanel.Hide(); 
                    if (InitWindow.AdminPanel != null && InitWindow.AdminPanel.IsVisible)
                        InitWindow.AdminPanel.Hide();
                    ShowUp();
                }
            }
            else
            {
                RetryTimes = 0;
            }
        }

        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            // The lost-connection message appears only on the 0 to 1 transition; other changes
            // into status 1 switch windows silently.
            if (oldValue == 0 && newValue == 1)
            {
                if (File.Exists(InitWindow.UiFolder + "\\" + "Functions.ini") == true)
                {
                    GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\" + "Functions.ini");

                    string strMsg = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("SetupWindow", "MESSAGEBOX_LOST_CONNECT_WARNING", "LOST_CONNECT"),
                                                                                           "SetupWindow", "Lost Connect");
                    string strCap = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("SetupWindow", "CONNECT_ERROR", "CONNECT_ERROR"),
                                                                                           "SetupWindow", "Connect Error");

                    System.Windows.MessageBox.Show(strMsg, strCap, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK); 
                    
                    getIniFile.Dispose();
                }
            }

            // Status 0 hides this window and shows the main panel; status 1 hides the panels and
            // shows this window. Other values leave the windows as they are.
            if (newValue == 0)
            {
                NSSServer server = NSSServer.GetDefaultNSSServer();
                this.Hide();

                InitWindow.MainPanel.Show();
                Window win = Window.GetWindow(grBase);

            }
            else if (newValue == 1)
            {
                InitWindow.MainPanel.Hide(); 
                if (InitWindow.AdminPanel != null && InitWindow.AdminPanel.IsVisible)
                    InitWindow.AdminPanel.Hide();
                ShowUp();
            }
        }

        private void ShowUp()
        {
            // Returns early while the app is closing, so a status change during shutdown does not
            // reopen this window.
            if (InitWindow.m_bClosing == true)
            {
                return;
            }

            if (InitWindow.StartupWindow != null)
            {
                InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Hidden;
            }

            // WindowState is reset to Normal so that a window minimised through imMin comes back
            // at full size.
            this.ShowInTaskbar = true;
            this.Show();
            this.WindowState = System.Windows.WindowState.Normal;

             // The window is centred on the work area using its rendered size. For example, a
             // work-area right edge of 1920 and an ActualWidth of 386 give Left = 960 - 193 = 767.
             Rect windowArea = SystemParameters.WorkArea;
             this.Left = (windowArea.Right  / 2.0) - (this.ActualWidth  / 2.0); 
             this.Top = (windowArea.Bottom / 2.0) - (this.ActualHeight / 2.0);

        }

        #region Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The hook is added on Loaded because the native window handle exists by then. The
            // null check skips hooking when no HwndSource is found.
            this.hwndSource = System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            if (this.hwndSource != null)
            {
                this.hshHwndSourceHook = new System.Windows.Interop.HwndSourceHook(this.WndProc);
                this.hwndSource.AddHook(this.hshHwndSourceHook);
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Always returns IntPtr.Zero and never sets handled, so every message still reaches normal
        /// processing unless the process has been killed first.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {            
            switch (msg)
            {
                case WM_CLOSE:
                    Process.GetCurrentProcess().Kill();
                    break;
                case Utility.WM_DEVICECHANGE:
                    // For device-change messages, wParam carries the event type; only complete
                    // removals are examined.
                    if (wParam.ToInt32() == Utility.DBT_DEVICEREMOVECOMPLETE)
                    {
                        // The broadcast header begins with a 4-byte size field, so the 32-bit
                        // value at offset 4 is the device type. It is checked before lParam is
                        // marshalled as a volume structure.
                        int nDBType = Marshal.ReadInt32(lParam, 4);
                        if (nDBType == Utility.DBT_DEVTYP_VOLUME)
                        {
                            Utility.DEV_BROADCAST_VOLUME db = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME));
                            string strDongle = String.Empty;
                            // The unit mask is converted to a drive letter and formatted as "X:"
                            // so that it can be compared with the stored dongle drive string.
                            strDongle = Utility.DriveMaskToLetter(db.dbcv_unitmask).ToString() + ":";
                            // Removing the dongle drive ends the process only in the GoShare and
                            // GoShare_MultiSaved modes; in other modes the removal is ignored.
                            if (strDongle == DongleControl.m_strDongleDrive && (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare || m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved))
                            {
                                PMSystem.OutputDebugMessage_F("SetupWindow - DBT_DEVICEREMOVECOMPLETE, {0}", DongleControl.m_strDongleDrive);
                                Process.GetCurrentProcess().Kill();
                            }
                        }
                    }
                    break;
            }

            return IntPtr.Zero;
        }
        #endregion

        private void imAbout_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover uses the _O image and leave restores the plain one; pressing uses _P. The same
            // pattern holds for Min, and for Exit with _D on press.
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imAbout.Source = imgSource;
        }

        private void imAbout_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About_O.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imAbout.Source = imgSource;
        }

        private void imAbout_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About_P.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imAbout.Source = imgSource;

            // Only one About window is kept: an existing one is closed and replaced, so repeated
            // clicks never stack windows.
            if (af == null)
                af = new AboutForm();
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            af.Show();
        }

        private void imMin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imMin.Source = imgSource;
        }

        private void imMin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min_O.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imMin.Source = imgSource;
        }

        private void imMin_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min_P.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imMin.Source = imgSource;


            // Only minimises the window; ShowUp later restores it to Normal.
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void imExit_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imExit.Source = imgSource;
        }

        private void imExit_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_O.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imExit.Source = imgSource;
        }

        private void imExit_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Uri oUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_D.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(oUri);
            this.imExit.Source = imgSource;            

            // The only path that saves the settings before killing the process.
            AppSetting.SaveSetting(m_Setting); 
            Process.GetCurrentProcess().Kill();
        }
    }
}
