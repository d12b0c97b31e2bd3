/*
 * Lets the user choose a screen-share receiver from three sources (saved pairing records, devices
 * discovered on the LAN, and nearby Wi-Fi access points) and then logs in to it through NSSServer.
 * Buttons are built from numbered Position.ini sections when the window loads, and
 * SwitchButtonState enables, disables and moves controls for each step of the flow. PMSystem
 * reports discovered records and probe progress through addDiscoverBelongingRecord and
 * OnScanEvent, which hand their work to the window's dispatcher and update m_listServerRecord, the
 * list boxes and the m_bDomainProbing flag. The window has two layouts: a small basic one with a
 * single combined list, and a wide advanced one with Wi-Fi password, device list and login-code
 * controls, switched by RollingWindow. Handlers that must stop probing before going on create
 * ProbeStoppedEvent, ask PMSystem to stop, and wait until StopSpinAction sets the event.
 */
using TalviVel;
using NSSModel;
using IxroVo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DraveRia
{
    public partial class PairingWindow : System.Windows.Window, BelongingsScanObserver
    {

        /// <summary>
        /// Sets the size of m_imgButtons, and so the number of skin button sections LoadButtons can
        /// hold; GetButtonSectionName also scans exactly this many section indices, 0 to 15.
        /// </summary>
        const int nMaxBtns = 16;
        /// <summary>
        /// Bit tested in a record's m_Attr. When the bit is set, the login-code box is disabled and
        /// cleared and no code is asked for; when it is clear, the user must supply a login code
        /// before Login.
        /// </summary>
        const int nAccessCodeAttr = 1;
        /// <summary>
        /// Roaming application-data folder for settings and logs. It ends with a backslash so that
        /// file names such as PMPlayer.log in Window_Loaded can be appended directly.
        /// </summary>
        public static string m_sSettingFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).ToString() + "\\Renmelio\\nScreenShare\\";
        /// <summary>
        /// Filled in order by LoadButtons, one slot per loaded skin section. Slots past the last
        /// loaded button stay null, and GetButton skips them.
        /// </summary>
        private ImageButton[] m_imgButtons = new ImageButton[nMaxBtns];

        /// <summary>
        /// Prefix for button bitmaps; LoadButtons appends the file names read from the bmp0 to bmp3
        /// keys of each button section.
        /// </summary>
        private string m_sSkinPath = InitWindow.UiFolder + "PairingWindow\\";
        private int m_nAnimationInterval = 100;

        /// <summary>
        /// Source lists that RefreshItemList concatenates under title rows: saved pairing records
        /// first, then devices found in basic mode, then access points.
        /// </summary>
        List<ImgItem> m_listApItems = new List<ImgItem>();
        List<ImgItem> m_listBrItems = new List<ImgItem>();
        List<ImgItem> m_listSavedItems = new List<ImgItem>();
        /// <summary>
        /// Each value selects one case in SwitchButtonState. A case changes only the controls it
        /// names, so the visible result also depends on which states were applied before it.
        /// </summary>
        public enum eButtonState
        {
            State_None = 0,
            State_Saved_Click = 1,
            State_BelongingRecord_Click = 2,
            State_AP_Click = 3,
            State_Item_Selected = 4,
            State_Saved_Selected = 5,
            State_BelongingRecord_Selected = 6,
            State_AP_Selected = 7,
            State_Wifi_Pwd_Click = 8,
            State_Wifi_Pwd = 9,
            State_Probe_Start = 10,
            State_Probe_Stop = 11,
            State_Closing = 12,
            State_Find_IP_Click = 13,
        }
        /// <summary>
        /// Display name of the item last selected in the combined list, or of the record last
        /// saved. After a reconnect, ConnectionStatusChanged looks this name up to reselect the
        /// item and replay the SelectItem action.
        /// </summary>
        private string m_nLastSavedSeletedName;
        /// <summary>
        /// Timeout for waiting on a saved device. It is started when a saved record is chosen,
        /// stopped when addDiscoverBelongingRecord sees the matching name, and otherwise fires
        /// DiscoveryTimer_Tick to ask the user whether to keep waiting.
        /// </summary>
        private System.Windows.Forms.Timer m_trDiscoveryTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Assigned in Window_Loaded, not in the constructor, so everything that reads settings
        /// runs only after the window has loaded.
        /// </summary>
        private AppSetting m_Setting = null;

        /// <summary>
        /// Set after joining an open access point. RollingWindow reads it when switching to the
        /// advanced layout, restarts the belongings scan if it is set, and then clears it.
        /// </summary>
        private bool m_bStartScan = false;
        /// <summary>
        /// True between the probe-started and probe-stopped notifications handled by
        /// StartSpinAction and StopSpinAction. Handlers read it to choose between starting and
        /// stopping a probe, and to decide whether they must wait for a probe to stop first.
        /// </summary>
        private bool m_bDomainProbing = false;
        /// <summary>
        /// True for the small single-list layout. It becomes false after an access point is picked
        /// or SearchIP is pressed. It decides which button spins during probing and where
        /// discovered devices are listed.
        /// </summary>
        private bool m_bBasicMode = true;
        /// <summary>
        /// True while a chosen saved record waits for its device to be rediscovered. In that state
        /// addDiscoverBelongingRecord logs in as soon as a record with the saved name arrives,
        /// instead of listing it.
        /// </summary>
        private bool m_bSavedData = false;

        /// <summary>
        /// Holds every discovered record accepted by CheckServerExist. The advanced device list
        /// shows names only, so FindServerRecord looks the full record up here by name. Refreshing
        /// and starting a scan both clear it.
        /// </summary>
        private ArrayList m_listServerRecord = new ArrayList();

        NSSServer m_Server;

        /// <summary>
        /// Set by SearchIP. While it is true, Play logs in to the typed IP address, and a reconnect
        /// shows the window instead of reselecting a list item.
        /// </summary>
        bool m_bConnectByIP = false;
        /// <summary>
        /// Read from the FindServerByIp key in Functions.ini; any nonzero value enables it. Play
        /// calls ConnectByIP only when it is set.
        /// </summary>
        bool findIPenable = false;
        /// <summary>
        /// Window sizes read from Position.ini by loadWindowsParameter: the large pair for the
        /// advanced layout, the small pair for the basic one.
        /// </summary>
        public double Background_Width;
        public double Background_Height;
        public double Background_Small_Width;
        public double Background_Small_Height;
        /// <summary>
        /// Static so the XAML command binding can reach it; the constructor maps Ctrl+Alt+D to
        /// scDebugMode.
        /// </summary>
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();

        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;
        /// <summary>
        /// Counts Relogin attempts in RetryLoginAction and returns to zero on success.
        /// ConnectionStatusChanged only brings the window back on a plain status of 1 while this is
        /// zero, so that branch stays quiet during a retry sequence.
        /// </summary>
        private int RetryTimes;
        /// <summary>
        /// Non-null only while some handler is waiting for a probe to stop. The handler creates it,
        /// calls StopProbeLanDomain, and passes it to NSSModelUtils.Wait; StopSpinAction sets it. A
        /// second handler that finds it non-null returns at once rather than waiting too.
        /// </summary>
        private AutoResetEvent ProbeStoppedEvent;
        /// <summary>
        /// When true, basic mode leaves out a discovered device whose name equals the SSID of a
        /// listed access point.
        /// </summary>
        private bool m_isMergeSameDeviceAp;

        /// <summary>
        /// Does only the work that needs no settings: the window title, the feature flag, the
        /// connection-status subscription, the discovery timer, the version label, the debug
        /// shortcut and the window sizes. Settings and lists are loaded later, in Window_Loaded.
        /// </summary>
        public PairingWindow()
        {
            InitializeComponent();
            var dict = this.FindResource("GlobalFontStyle");
            if (dict != null) this.Style = (Style)dict;
            TalviVel.GetIniFile SkinFile;
            SkinFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // The title key comes from the PairingWindow/WINDOW_TITLE entry in Functions.ini, with
            // "TITLE" as the fallback key, and is then translated with the production name as the
            // default text.
            Title = GuiService.GetDefaultGuiService().GetLanuageString(SkinFile.GetStrValue("PairingWindow", "WINDOW_TITLE", "TITLE"), "PairingWindow", CustomerInfo.m_NssProductionName);
            if (Convert.ToBoolean(SkinFile.GetIntValue("Functions", "FindServerByIp", 0))) findIPenable = true;
            
            
            m_Server = NSSServer.GetDefaultNSSServer();
            // Subscribes to the shared NSSServer instance, so status changes from any later login
            // reach ConnectionStatusChanged for the whole life of the window.
            m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);

            // The interval is given in seconds and converted to milliseconds: for example, a
            // waiting time of 10 gives 10000 ms before the first timeout prompt.
            m_trDiscoveryTimer.Tick += new EventHandler(DiscoveryTimer_Tick);
            // the time of probing
            m_trDiscoveryTimer.Interval = InitWindow.m_bWaitingTime * 1000;

            string sAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            tbkVersion.Text = "V"+sAssemblyVersion;
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Alt|ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, new ExecutedRoutedEventHandler(scDebugMode)));
            
            // Must run here rather than on load, because Window_Loaded sizes the window from
            // Background_Small_Width and Background_Small_Height.
            loadWindowsParameter();
        }

        /// <summary>
        /// Flips m_Setting.m_bDebug. Both log lines print the same old-to-new transition, once
        /// computed before the change and once after it.
        /// </summary>
        void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        /// <summary>
        /// Order matters: the settings are read first, then the buttons are created
        /// (SwitchButtonState and GetButton need them), the observer is registered, scanning
        /// starts, the lists are built, and finally the startup path is chosen by share mode.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //从GLOBAL获取配置信息
            m_Setting = AppSetting.GetDefaultSetting();
            
            // The window always opens in the small basic layout; RollingWindow later switches to
            // the large background.
            PairingBg.Source = new BitmapImage(new System.Uri(InitWindow.UiFolder + "PairingWindow\\WifiPairing_2_bg_small.png"));
            PairingBg.Visibility = Visibility.Visible;
            
            Width = Background_Small_Width;
            Height = Background_Small_Height;

            // ConfigItems sets fixed margins and LoadOtherWidget then overwrites them from
            // Position.ini, so the INI values win. For example, the login code box moves from Top
            // 332 to the default of 330.
            LoadButtons();
            ConfigItems();
            LoadOtherWidget();

            string sPMPlayLogFile = m_sSettingFolder + "PMPlayer.log";
            // Reuses the shared PMSystem if one exists, otherwise creates one that logs to
            // PMPlayer.log. In both cases this window is registered as the scan observer, so
            // discovery callbacks reach addDiscoverBelongingRecord and OnScanEvent.
            PMSystem oPmSystem = PMSystem.GetDefaultPMSystem();
            if (oPmSystem == null)
            {
                oPmSystem = new PMSystem(sPMPlayLogFile);
            }
            oPmSystem.m_BelongingsScanObserver = this;
            

            // Start scan AP belongings when pairing window loaded
            StartScanBelongings();

            // 初始化列表元素，加载AP与设备列表
            LoadItems();
            RefreshItemList();

            //初始化按钮状态
            SwitchButtonState(eButtonState.State_None);

            //按照状态做初步运行调整
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                ShowInTaskbar = false;
                // When saved records exist, RefreshItemList puts the "Saved" title row at index 0,
                // so index 1 is the first saved record. Pressing SelectItem on it starts the
                // automatic connection to that record.
                if (m_Setting.m_psSetting.listPairingRecords.Count > 0)
                {
                    //确认有存档之后才执行这段,尝试执行SelectItem按钮事件
                    lbxAllList.SelectedIndex = 1;
                    ImageButton btn = GetButton("SelectItem");
                    ImgBtnClick(btn, null);
                }
                else
                {
                    // With no saved records, the window resets, comes forward, and starts a LAN
                    // probe.
                    SwitchButtonState(eButtonState.State_None);
                    ShowUp();//换成弹出窗口
                    ProbeLanDomain();//系统启动时探索域名，但是无法连接domain，timeout了的只显示AP
                }
            }
            else
            {
                ProbeLanDomain();//系统启动时探索域名，但是无法连接domain，timeout了的只显示AP
            }

            // The window handle exists only after loading, which is why the message hook is
            // attached here and not in the constructor.
            this.hwndSource = System.Windows.Interop.HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (this.hwndSource != null)
            {
                this.hshHwndSourceHook = new System.Windows.Interop.HwndSourceHook(WndProc);
                this.hwndSource.AddHook(this.hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Handles only WM_CLOSE, by ending the whole process at once. It returns zero and never
        /// sets handled, so every other message goes on to normal processing.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_CLOSE = 0x0010;

            switch (msg)
            {
                case WM_CLOSE:
                    Process.GetCurrentProcess().Kill();
                    break;
            }

            return IntPtr.Zero;
        }
        /// <summary>
        /// Defaults are 700 by 425 for the advanced layout and 348 by 423 for the basic one, used
        /// when Position.ini lacks the keys.
        /// </summary>
        private void loadWindowsParameter()
        {
            TalviVel.GetIniFile PosFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            Background_Width = PosFile.GetIntValue("PairingWindow", "Background_Width", 700);
            Background_Height = PosFile.GetIntValue("PairingWindow", "Background_Height", 425);
            Background_Small_Width = PosFile.GetIntValue("PairingWindow", "Background_Small_Width", 348);
            Background_Small_Height = PosFile.GetIntValue("PairingWindow", "Background_Small_Height", 423);
        }

        /// <summary>
        /// load other widgets on Pairing window
        /// </summary>
        private void LoadOtherWidget()
        {
            // Every control follows the same pattern: the Visible key (nonzero means visible),
            // then height, width, and left and top margins, with right and bottom margins always
            // 0. Only the two IP-input controls default to hidden, because State_Find_IP_Click
            // shows them.
            TalviVel.GetIniFile PosFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            //VersionNumberLabel
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_VersionNumberLabel", "Visible", 1)))
            {
                tbkVersion.Visibility = Visibility.Visible;
            }
            else
            {
                tbkVersion.Visibility = Visibility.Collapsed;
            }
            tbkVersion.Height = PosFile.GetIntValue("PairingWindow_VersionNumberLabel", "Height", 20);
            tbkVersion.Width = PosFile.GetIntValue("PairingWindow_VersionNumberLabel", "Width", 150);
            tbkVersion.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_VersionNumberLabel", "Left", 50),
                PosFile.GetIntValue("PairingWindow_VersionNumberLabel", "Top", 375),
                0, 0);

            //DeviceAndAPList
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_DeviceAndAPList", "Visible", 1)))
            {
                // The combined list of saved, device and AP rows. Hiding it here also hides
                // everything the basic layout offers for selection.
                lbxAllList.Visibility = Visibility.Visible;
            }
            else
            {
                lbxAllList.Visibility = Visibility.Collapsed;
            }
            lbxAllList.Height = PosFile.GetIntValue("PairingWindow_DeviceAndAPList", "Height", 254);
            lbxAllList.Width = PosFile.GetIntValue("PairingWindow_DeviceAndAPList", "Width", 224);
            lbxAllList.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_DeviceAndAPList", "Left", 50),
                PosFile.GetIntValue("PairingWindow_DeviceAndAPList", "Top", 107),
                0, 0);

            //DeviceList
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_DeviceList", "Visible", 1)))
            {
                lbxBrList.Visibility = Visibility.Visible;
            }
            else
            {
                lbxBrList.Visibility = Visibility.Collapsed;
            }
            lbxBrList.Height = PosFile.GetIntValue("PairingWindow_DeviceList", "Height", 85);
            lbxBrList.Width = PosFile.GetIntValue("PairingWindow_DeviceList", "Width", 230);
            lbxBrList.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_DeviceList", "Left", 400),
                PosFile.GetIntValue("PairingWindow_DeviceList", "Top", 200),
                0, 0);

            //WifiPwdLabel
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_WifiPwdLabel", "Visible", 1)))
            {
                tbkWifiPwd.Visibility = Visibility.Visible;
            }
            else
            {
                tbkWifiPwd.Visibility = Visibility.Collapsed;
            }
            tbkWifiPwd.Height = PosFile.GetIntValue("PairingWindow_WifiPwdLabel", "Height", 25);
            tbkWifiPwd.Width = PosFile.GetIntValue("PairingWindow_WifiPwdLabel", "Width", 230);
            tbkWifiPwd.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_WifiPwdLabel", "Left", 400),
                PosFile.GetIntValue("PairingWindow_WifiPwdLabel", "Top", 82),
                0, 0);

            //WifiPwd
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_WifiPwd", "Visible", 1)))
            {
                pbxWifiPwd.Visibility = Visibility.Visible;
            }
            else
            {
                pbxWifiPwd.Visibility = Visibility.Collapsed;
            }
            pbxWifiPwd.Height = PosFile.GetIntValue("PairingWindow_WifiPwd", "Height", 25);
            pbxWifiPwd.Width = PosFile.GetIntValue("PairingWindow_WifiPwd", "Width", 230);
            pbxWifiPwd.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_WifiPwd", "Left", 400),
                PosFile.GetIntValue("PairingWindow_WifiPwd", "Top", 104),
                0, 0);

            //DeviceLabel
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_DeviceLabel", "Visible", 1)))
            {
                tbkBrList.Visibility = Visibility.Visible;
            }
            else
            {
                tbkBrList.Visibility = Visibility.Collapsed;
            }
            tbkBrList.Height = PosFile.GetIntValue("PairingWindow_DeviceLabel", "Height", 23);
            tbkBrList.Width = PosFile.GetIntValue("PairingWindow_DeviceLabel", "Width", 230);
            tbkBrList.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_DeviceLabel", "Left", 400),
                PosFile.GetIntValue("PairingWindow_DeviceLabel", "Top", 178),
                0, 0);

            //LoginCodeLabel
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_LoginCodeLabel", "Visible", 1)))
            {
                tbkLoginCode.Visibility = Visibility.Visible;
            }
            else
            {
                tbkLoginCode.Visibility = Visibility.Collapsed;
            }
            tbkLoginCode.Height = PosFile.GetIntValue("PairingWindow_LoginCodeLabel", "Height", 25);
            tbkLoginCode.Width = PosFile.GetIntValue("PairingWindow_LoginCodeLabel", "Width", 230);
            tbkLoginCode.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_LoginCodeLabel", "Left", 400),
                PosFile.GetIntValue("PairingWindow_LoginCodeLabel", "Top", 310),
                0, 0);

            //LoginCode
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_LoginCode", "Visible", 1)))
            {
                tbxLoginCode.Visibility = Visibility.Visible;
            }
            else
            {
                tbxLoginCode.Visibility = Visibility.Collapsed;
            }
            tbxLoginCode.Height = PosFile.GetIntValue("PairingWindow_LoginCode", "Height", 25);
            tbxLoginCode.Width = PosFile.GetIntValue("PairingWindow_LoginCode", "Width", 230);
            tbxLoginCode.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_LoginCode", "Left", 400),
                PosFile.GetIntValue("PairingWindow_LoginCode", "Top", 330),
                0, 0);

            //InputIPLabel
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_InputIPLabel", "Visible", 0)))
            {
                // These controls stay collapsed until SearchIP runs State_Find_IP_Click;
                // State_Item_Selected hides them again.
                tbkInputIP.Visibility = Visibility.Visible;
            }
            else
            {
                tbkInputIP.Visibility = Visibility.Collapsed;
            }
            tbkInputIP.Height = PosFile.GetIntValue("PairingWindow_InputIPLabel", "Height", 25);
            tbkInputIP.Width = PosFile.GetIntValue("PairingWindow_InputIPLabel", "Width", 230);
            tbkInputIP.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_InputIPLabel", "Left", 400),
                PosFile.GetIntValue("PairingWindow_InputIPLabel", "Top", 310),
                0, 0);

            //InputIP 
            if (Convert.ToBoolean(PosFile.GetIntValue("PairingWindow_InputIP", "Visible", 0)))
            {
                tbxInputIP.Visibility = Visibility.Visible;
            }
            else
            {
                tbxInputIP.Visibility = Visibility.Collapsed;
            }
            tbxInputIP.Height = PosFile.GetIntValue("PairingWindow_InputIP", "Height", 25);
            tbxInputIP.Width = PosFile.GetIntValue("PairingWindow_InputIP", "Width", 230);
            tbxInputIP.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_InputIP", "Left", 400),
                PosFile.GetIntValue("PairingWindow_InputIP", "Top", 330),
                0, 0);
        }

        /// <summary>
        /// Reads sections "PairingWindowButton 0", "PairingWindowButton 1" and so on, stopping at
        /// the first section that lacks a name or a group, or whose group is not 1. Button sections
        /// must therefore be numbered without gaps, with all group-1 buttons first.
        /// </summary>
        private void LoadButtons()
        {
            TalviVel.GetIniFile PosFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            int i = 0;
            // Scale factor applied to button sizes, font sizes and margins; it is fixed at 1, so
            // the skin values are used unchanged.
            double m_DPIrate = 1;// DPI aware of window scale = 1;
            string sSize = "";


            Utility.SystemInfo _tempSys;
            // Colours are parsed from strings such as "#FFFFFFFF". ColorConverter throws on a
            // string it cannot parse, so a malformed skin value stops window loading.
            _tempSys.clFontColor = (Color)ColorConverter.ConvertFromString(PosFile.GetStrValue("PairingWindow", "FontColor", "#FFFFFFFF"));
            _tempSys.clFontColorHover = (Color)ColorConverter.ConvertFromString(PosFile.GetStrValue("PairingWindow", "FontColorHover", "#FFFFFFFF"));

            // Create all buttons of main window by skin file settings.
            while (true)
            {
                string sPrefix = "PairingWindowButton ";
                string sName = PosFile.GetStrValue(sPrefix + i, "name", "");
                string sGroup = PosFile.GetStrValue(sPrefix + i, "group", "");
                // A missing name or group marks the end of the button list.
                if (string.IsNullOrEmpty(sName) || string.IsNullOrEmpty(sGroup))
                    break;
                // Get buttons of main page
                if (Convert.ToInt32(sGroup) != 1)
                    break;

                // i is both the INI section number and the array slot, so slot k always holds the
                // button from "PairingWindowButton k".
                m_imgButtons[i] = new ImageButton();
                // Loaded only to measure bmp0, whose pixel size becomes the button's width and
                // height.
                BitmapImage oBimg = new BitmapImage(new Uri(m_sSkinPath + PosFile.GetStrValue(sPrefix + i, "bmp0", "")));
                
                
                m_imgButtons[i].Name = sName;
                m_imgButtons[i].Group = Convert.ToInt32(sGroup);
                m_imgButtons[i].Type = PosFile.GetIntValue(sPrefix + i, "type", 1);
                // bmp2 serves as both the up and the hover image; bmp0 is the load image, bmp1 the
                // pressed image, and bmp3 the disabled image.
                m_imgButtons[i].ImageUp = new BitmapImage(new Uri(m_sSkinPath + PosFile.GetStrValue(sPrefix + i, "bmp2", "")));
                m_imgButtons[i].ImageLoad = new BitmapImage(new Uri(m_sSkinPath + PosFile.GetStrValue(sPrefix + i, "bmp0", "")));
                m_imgButtons[i].ImageHover = new BitmapImage(new Uri(m_sSkinPath + PosFile.GetStrValue(sPrefix + i, "bmp2", "")));
                m_imgButtons[i].ImageDown = new BitmapImage(new Uri(m_sSkinPath + PosFile.GetStrValue(sPrefix + i, "bmp1", "")));
                m_imgButtons[i].ImageDisable = new BitmapImage(new Uri(m_sSkinPath + PosFile.GetStrValue(sPrefix + i, "bmp3", "")));
                m_imgButtons[i].Margin = Utility.String2Thickness(PosFile.GetStrValue(sPrefix + i, "position", "0, 0, 0, 0"), m_DPIrate);
                m_imgButtons[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                // A left margin of zero means the button is anchored to the right edge instead, so
                // its right margin then sets its position.
                if (m_imgButtons[i].Margin.Left == 0)
                    m_imgButtons[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                m_imgButtons[i].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                m_imgButtons[i].Width = oBimg.PixelWidth * m_DPIrate;
                m_imgButtons[i].Height = oBimg.PixelHeight * m_DPIrate;
                string sText = PosFile.GetStrValue(sPrefix + i, "text", "");
                // The text key is translated through the PairingWindow language section; the font
                // size defaults to 12.
                m_imgButtons[i].Text = GuiService.GetDefaultGuiService().GetLanuageString(sText, "PairingWindow");
                sSize = PosFile.GetStrValue(sPrefix + i, "fontsize", "12");
                m_imgButtons[i].TextFamily = new FontFamily("Microsoft JhengHei");
                m_imgButtons[i].TextSize = Convert.ToDouble(sSize) * m_DPIrate;
                m_imgButtons[i].TextColor = new SolidColorBrush(_tempSys.clFontColor);
                m_imgButtons[i].TextColorHover = new SolidColorBrush(_tempSys.clFontColorHover);
                // All buttons share one click handler, which dispatches on the button's Name, so
                // the names in the skin file must match the case labels in ImgBtnClick.
                m_imgButtons[i].Click += new RoutedEventHandler(ImgBtnClick);
                MainGrid.Children.Add(m_imgButtons[i]);

                i++;
            }
        }

        /// <summary>
        /// GetButton returns null for a name that is absent from the skin. Only SearchIP and
        /// Setting are checked before use, so every other button named here must exist in
        /// Position.ini.
        /// </summary>
        private void SwitchButtonState(eButtonState bState)
        {
            switch (bState)
            {
                case eButtonState.State_None:
                    // SearchIP is optional in the skin, so its section is looked up first and the
                    // button is touched only if the section exists.
                    if (GetButtonSectionName("SearchIP") != "")
                    {
                        ImageButton SearchIP = GetButton("SearchIP");
                        SearchIP.IsEnable = true;
                    }
                    ImageButton RefreshAll = GetButton("RefreshAll");
                    RefreshAll.IsEnable = true;
                    ImageButton DeleteItem_4 = GetButton("DeleteItem");
                    DeleteItem_4.IsEnable = false;
                    lbxAllList.IsEnabled = true;
                    // Clearing the selection triggers lbxAllList_SelectionChanged with index -1,
                    // which disables DeleteItem again.
                    lbxAllList.SelectedIndex = -1;
                    ImageButton SelectItem_4 = GetButton("SelectItem");
                    SelectItem_4.Reset();
                    SelectItem_4.IsEnable = false;
                    ImageButton wifiPwd_4 = GetButton("ConfirmWifiPwd");
                    wifiPwd_4.Reset();
                    wifiPwd_4.IsEnable = true;
                    pbxWifiPwd.Password = "";
                    ImageButton probebr_4 = GetButton("ProbeBr");
                    probebr_4.IsEnable = false;
                    lbxBrList.Items.Clear();
                    tbkBrList.Foreground = new SolidColorBrush(Colors.Gray);
                    lbxBrList.IsEnabled = false;
                    tbxLoginCode.Text = "";
                    ImageButton PlayB_4 = GetButton("Play");
                    PlayB_4.IsEnable = false;

                    ImageButton CloseWin = GetButton("CloseWin");
                    CloseWin.Reset();
                    CloseWin.IsEnable = true;
                    break;
                case eButtonState.State_Saved_Click:
                    ImageButton SelectItem = GetButton("SelectItem");
                    SelectItem.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_PLAY", "PairingWindow");
                    SelectItem.IsEnable = true;
                    ImageButton DeleteItem_0 = GetButton("DeleteItem");
                    DeleteItem_0.IsEnable = true;
                    break;
                case eButtonState.State_BelongingRecord_Click:
                    ImageButton SelectItem_1 = GetButton("SelectItem");
                    SelectItem_1.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SELECT", "PairingWindow");
                    SelectItem_1.IsEnable = true;
                    ImageButton DeleteItem_1 = GetButton("DeleteItem");
                    DeleteItem_1.IsEnable = false;
                    break;

                case eButtonState.State_AP_Click:
                    ImageButton SelectItem_2 = GetButton("SelectItem");
                    SelectItem_2.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SELECT", "PairingWindow");
                    SelectItem_2.IsEnable = true;
                    ImageButton DeleteItem_2 = GetButton("DeleteItem");
                    DeleteItem_2.IsEnable = false;
                    break;

                // Prepares the advanced layout: it shows the password, device-list and save
                // controls, hides the IP input, and returns the login-code controls and Play to
                // their normal INI positions, undoing the "Other" positions used by
                // State_Find_IP_Click.
                case eButtonState.State_Item_Selected:
                    TalviVel.GetIniFile PosFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
                    ImageButton wifiPwd_1 = GetButton("ConfirmWifiPwd");
                    wifiPwd_1.Visibility = Visibility.Visible;
                    wifiPwd_1.IsEnable = false;
                    ImageButton probebr_1 = GetButton("ProbeBr");
                    probebr_1.Visibility = Visibility.Visible;
                    probebr_1.IsEnable = false;
                    tbkWifiPwd.Visibility = Visibility.Visible;
                    pbxWifiPwd.Visibility = Visibility.Visible;
                    tbkBrList.Visibility = Visibility.Visible;
                    lbxBrList.Visibility = Visibility.Visible;
                    chkSaved.Visibility = Visibility.Visible;
                    tbkInputIP.Visibility = Visibility.Hidden;
                    tbxInputIP.Visibility = Visibility.Hidden;
                    // Reads the same keys and defaults as LoadOtherWidget, so the positions match
                    // the first layout.
                    tbkLoginCode.Margin = new Thickness(
                       PosFile.GetIntValue("PairingWindow_LoginCodeLabel", "Left", 400),
                       PosFile.GetIntValue("PairingWindow_LoginCodeLabel", "Top", 310),
                       0, 0);
                    tbxLoginCode.Margin = new Thickness(
                        PosFile.GetIntValue("PairingWindow_LoginCode", "Left", 400),
                        PosFile.GetIntValue("PairingWindow_LoginCode", "Top", 330),
                        0, 0);
                    ImageButton PlayC = GetButton("Play");
                    PlayC.Visibility = Visibility.Visible;
                    PlayC.Margin = new Thickness(
                        PosFile.GetIntValue(GetButtonSectionName("Play"), "Left", 538),
                        PosFile.GetIntValue(GetButtonSectionName("Play"), "Top", 368),
                        0, 0);
                    ImageButton RefreshAll0 = GetButton("RefreshAll");
                    RefreshAll0.IsEnable = false;
                    ImageButton DeleteItem = GetButton("DeleteItem");
                    DeleteItem.IsEnable = false;
                    lbxAllList.IsEnabled = false;
                    ImageButton SelectItem1 = GetButton("SelectItem");
                    SelectItem1.IsEnable = false;
                    ImageButton SettingBT = GetButton("Setting");
                    if (SettingBT != null) { SettingBT.IsEnable = false; }
                    tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                    tbxLoginCode.IsEnabled = false;
                    break;

                // Saved records are already stored, so the Save checkbox is cleared and locked.
                case eButtonState.State_Saved_Selected:
                    chkSaved.IsChecked = false;
                    chkSaved.IsEnabled = false;
                    chkSaved.Foreground = new SolidColorBrush(Colors.Gray);
                    break;

                // Casts the selected row to a device record, so this state may only be applied
                // while a BelongingRecord row is selected.
                case eButtonState.State_BelongingRecord_Selected:
                    ImageButton wifiPwd0 = GetButton("ConfirmWifiPwd");
                    wifiPwd0.IsEnable = false;
                    pbxWifiPwd.IsEnabled = false;
                    tbkBrList.Foreground = new SolidColorBrush(Colors.Gray);
                    lbxBrList.IsEnabled = false;
                    ImageButton probebr0 = GetButton("ProbeBr");
                    probebr0.IsEnable = false;
                    chkSaved.IsChecked = false;
                    chkSaved.IsEnabled = false;
                    chkSaved.Foreground = new SolidColorBrush(Colors.Gray);
                    ImgItem oImgItem = (ImgItem)lbxAllList.SelectedItem;
                    BelongingsRecordManaged oRecord = (BelongingsRecordManaged)oImgItem.ItemData;
                    // With the access-code bit set, no login code is needed, so the box is locked
                    // and emptied; otherwise it is enabled for typing.
                    if ((oRecord.m_Attr & nAccessCodeAttr) != 0)       
                    {
                        tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                        tbxLoginCode.IsEnabled = false;
                        tbxLoginCode.Text = "";
                    }
                    else
                    {
                        tbkLoginCode.Foreground = new SolidColorBrush(Colors.White);
                        tbxLoginCode.IsEnabled = true;
                    }
                    break;

                // Casts the selected row to ApInfo, so an AP row must be selected. Save starts
                // checked and enabled for a new pairing.
                case eButtonState.State_AP_Selected:
                    if (GetButtonSectionName("SearchIP") != "")
                    {
                        ImageButton SearchIP = GetButton("SearchIP");
                        SearchIP.IsEnable = false;
                    }
                    ImageButton SettingBT1 = GetButton("Setting");
                    if (SettingBT1 != null) { SettingBT1.IsEnable = false; }
                    chkSaved.IsChecked = true;
                    chkSaved.IsEnabled = true;
                    chkSaved.Foreground = new SolidColorBrush(Colors.White);
                    ImgItem oImgItem1 = (ImgItem)lbxAllList.SelectedItem;
                    ApInfo oApInfo = (ApInfo)oImgItem1.ItemData;
                    Wlan.WlanAvailableNetwork temp = oApInfo.ItemValue;
                    string sAuthAlgorithm = Wlan.getAuthAlgorithm(temp.dot11DefaultAuthAlgorithm);
                    string sCipherAlgorithm = Wlan.getCipherAlgorithm(temp.dot11DefaultCipherAlgorithm);

                    ImageButton wifiPwd1 = GetButton("ConfirmWifiPwd");
                    // An AP with open authentication and no cipher needs no password, so the
                    // device list and probe button are enabled at once. Any other pair of
                    // algorithm names enables the password field and its confirm button instead.
                    if (string.Compare(sAuthAlgorithm, "open", true) == 0 &&
                        string.Compare(sCipherAlgorithm, "none", true) == 0)
                    {
                        tbkWifiPwd.Foreground = new SolidColorBrush(Colors.Gray);
                        pbxWifiPwd.IsEnabled = false;
                        wifiPwd1.IsEnable = false;
                        tbkBrList.Foreground = new SolidColorBrush(Colors.White);
                        lbxBrList.IsEnabled = true;

                        ImageButton probebr1 = GetButton("ProbeBr");
                        probebr1.IsEnable = true;

                    }
                    else
                    {
                        tbkWifiPwd.Foreground = new SolidColorBrush(Colors.White);
                        pbxWifiPwd.IsEnabled = true;
                        wifiPwd1.IsEnable = true;
                    }
                    break;

                // Locks the password input while the connection attempt runs; State_Wifi_Pwd or
                // State_AP_Selected later decides what to unlock.
                case eButtonState.State_Wifi_Pwd_Click:
                    pbxWifiPwd.IsEnabled = false;
                    ImageButton wifiPwd2 = GetButton("ConfirmWifiPwd");
                    wifiPwd2.IsEnable = false;
                    break;

                // Applied after the access point has been joined: password entry stays locked, and
                // the device list, probe button and Save box become usable.
                case eButtonState.State_Wifi_Pwd:
                    pbxWifiPwd.IsEnabled = false;
                    ImageButton wifiPwd = GetButton("ConfirmWifiPwd");
                    wifiPwd.IsEnable = false;
                    tbkBrList.Foreground = new SolidColorBrush(Colors.White);
                    lbxBrList.IsEnabled = true;
                    ImageButton probebr = GetButton("ProbeBr");
                    probebr.IsEnable = true;
                    chkSaved.IsEnabled = true;
                    break;

                // In the advanced layout, probing also locks Play, the login code and Save until
                // StopSpinAction applies State_Wifi_Pwd.
                case eButtonState.State_Probe_Start:
                    ImageButton SelectItem0 = GetButton("SelectItem");
                    SelectItem0.IsEnable = false;
                    // The basic layout has no Play flow during probing, so only SelectItem is
                    // locked there.
                    if (m_bBasicMode == false)
                    {
                        ImageButton PlayA = GetButton("Play");
                        PlayA.IsEnable = false;
                        tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                        tbxLoginCode.IsEnabled = false;
                        chkSaved.IsEnabled = false;
                    }
                    break;

                // Same reset as State_None, except that the combined list, its selection and the
                // SearchIP button are left as they were.
                case eButtonState.State_Probe_Stop:
                    ImageButton RefreshAll1 = GetButton("RefreshAll");
                    RefreshAll1.IsEnable = true;
                    ImageButton DeleteItem2 = GetButton("DeleteItem");
                    DeleteItem2.IsEnable = false;
                    ImageButton SelectItem2 = GetButton("SelectItem");
                    SelectItem2.Reset();
                    SelectItem2.IsEnable = false;
                    ImageButton wifiPwd5 = GetButton("ConfirmWifiPwd");
                    wifiPwd5.Reset();
                    wifiPwd5.IsEnable = true;
                    pbxWifiPwd.Password = "";
                    ImageButton probebr2 = GetButton("ProbeBr");
                    probebr2.IsEnable = false;
                    lbxBrList.Items.Clear();
                    tbkBrList.Foreground = new SolidColorBrush(Colors.Gray);
                    lbxBrList.IsEnabled = false;
                    tbxLoginCode.Text = "";
                    ImageButton PlayB = GetButton("Play");
                    PlayB.IsEnable = false;
                    ImageButton CloseWin1 = GetButton("CloseWin");
                    CloseWin1.Reset();
                    CloseWin1.IsEnable = true;
                    break;
                // Builds the IP-entry layout: it hides all AP and device controls, moves the
                // login-code controls up, and shows the IP box and an enabled Play button.
                case eButtonState.State_Find_IP_Click:
                    ImageButton SearchIP0 = GetButton("SearchIP");
                    SearchIP0.IsEnable = false;
                    ImageButton RefreshAll2 = GetButton("RefreshAll");
                    RefreshAll2.IsEnable = false;
                    ImageButton SettingBT2 = GetButton("Setting");
                    if (SettingBT2 != null) { SettingBT2.IsEnable = false; }
                    ImageButton SelectItem3 = GetButton("SelectItem");
                    SelectItem3.IsEnable = false;
                    ImageButton wifiPwd3 = GetButton("ConfirmWifiPwd");
                    wifiPwd3.Visibility = Visibility.Hidden;
                    wifiPwd3.IsEnable = false;
                    ImageButton probebr3 = GetButton("ProbeBr");
                    probebr3.Visibility = Visibility.Hidden;
                    probebr3.IsEnable = false;
                    lbxAllList.IsEnabled = false;
                    tbkWifiPwd.Visibility = Visibility.Hidden;
                    pbxWifiPwd.Visibility = Visibility.Hidden;
                    tbkBrList.Visibility = Visibility.Hidden;
                    lbxBrList.Visibility = Visibility.Hidden;
                    chkSaved.Visibility = Visibility.Hidden;
                    TalviVel.GetIniFile PosFile2 = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
                    // The "Other" keys default to the normal position shifted 8 right and 58 up:
                    // for example, the label moves from (400, 310) to (408, 252).
                    tbkLoginCode.Margin = new Thickness(
                      PosFile2.GetIntValue("PairingWindow_LoginCodeLabel", "LeftOther", 400+8),
                      PosFile2.GetIntValue("PairingWindow_LoginCodeLabel", "TopOther", 310-58),
                      0, 0);
                    tbkLoginCode.Foreground = new SolidColorBrush(Colors.White);
                    tbxLoginCode.Margin = new Thickness(
                      PosFile2.GetIntValue("PairingWindow_LoginCode", "LeftOther", 400+8),
                      PosFile2.GetIntValue("PairingWindow_LoginCode", "TopOther", 330 - 58),
                      0, 0);
                    tbxLoginCode.IsEnabled = true;
                    tbkInputIP.Visibility = Visibility.Visible;
                    tbxInputIP.Visibility = Visibility.Visible;
                    ImageButton PlayD = GetButton("Play");
                    PlayD.Visibility = Visibility.Visible;
                    PlayD.IsEnable = true;
                    PlayD.Margin = new Thickness(
                        PosFile2.GetIntValue(GetButtonSectionName("Play"), "LeftOther", 474),
                        PosFile2.GetIntValue(GetButtonSectionName("Play"), "TopOther", 373),
                        0, 0);
                    break;
                // Disables Close while a close request waits for probing to stop, so it cannot be
                // pressed twice.
                case eButtonState.State_Closing:
                    ImageButton CloseWin0 = GetButton("CloseWin");
                    CloseWin0.IsEnable = false;
                    break;
            }
        }

        /// <summary>
        /// Opens Position.ini and checks the names of sections 0 to 15. It returns the last section
        /// whose name matches, such as "PairingWindowButton 7" for "Play", or an empty string when
        /// none matches.
        /// </summary>
        private string GetButtonSectionName(string name)
        {
            string sReturn = "";
            int i = 0;
            TalviVel.GetIniFile PosFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            for (; i < m_imgButtons.Length; i++)
            {
                if (PosFile.GetStrValue("PairingWindowButton " + i, "name", "") == name)
                {
                    sReturn = "PairingWindowButton " + i;
                }
            }
            return sReturn;
        }
        private void ConfigItems()
        {
            // Config string for displayed items in pairing window 
            tbkWifiPwd.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_PWD", "PairingWindow", "Wi-Fi Password");
            // Text, colour and size are fixed here. The margins set below are overwritten by
            // LoadOtherWidget, which runs next in Window_Loaded.
            tbkWifiPwd.Foreground = new SolidColorBrush(Colors.White);
            tbkWifiPwd.FontSize = 16;
            tbkWifiPwd.Margin = new Thickness(400, 82, 0, 0);
            pbxWifiPwd.Margin = new Thickness(400, 104, 0, 0);

            // Config string for displayed device list under AP 
            tbkBrList.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_BR_LIST", "PairingWindow", "Devices Under AP");
            tbkBrList.Foreground = new SolidColorBrush(Colors.White);
            tbkBrList.FontSize = 16;
            tbkBrList.Margin = new Thickness(400, 178, 0, 0);
            lbxBrList.Margin = new Thickness(400, 200, 0, 0);

            // Config string for displayed item to input login code
            tbkLoginCode.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_LOGIN_CODE", "PairingWindow", "Login Code");
            tbkLoginCode.Foreground = new SolidColorBrush(Colors.White);
            tbkLoginCode.FontSize = 16;
            tbkLoginCode.Margin = new Thickness(400, 310, 0, 0);
            tbxLoginCode.Margin = new Thickness(400, 332, 0, 0);

            //InputIP
            tbkInputIP.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_INPUT_IP", "PairingWindow", "Input IP");
            tbkInputIP.Foreground = new SolidColorBrush(Colors.White);
            tbkInputIP.FontSize = 16;

            // Check saved or not
            chkSaved.Content = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SAVE", "PairingWindow", "Save");
            chkSaved.Foreground = new SolidColorBrush(Colors.White);
            chkSaved.FontSize = 16;
            TalviVel.GetIniFile PosFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            chkSaved.Margin = new Thickness(
                PosFile.GetIntValue("PairingWindow_Save", "Left", 460),
                PosFile.GetIntValue("PairingWindow_Save", "Top", 372),
                0, 0);
            // Save starts checked, so a successful advanced login is stored unless the user clears
            // the box.
            chkSaved.IsChecked = true;
        }

        /// <summary>
        /// Called both by real clicks and directly with a null argument from list, key and
        /// reconnect handlers. The second argument is never read, and a null sender is ignored.
        /// </summary>
        public void ImgBtnClick(object sender, EventArgs e)
        {
            if (sender == null) return;

            ImageButton btn = (ImageButton)sender;

            switch (btn.Name)
            {
                case "HideWin":
                    WindowState = WindowState.Minimized;
                    break;

                // In the basic layout Close ends the application. In the advanced layout it only
                // returns to the basic layout, after waiting for any running probe to stop.
                case "CloseWin":
                    if (m_bDomainProbing == true) NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();

                    // Before exiting, scanning stops, settings are written, and any attached
                    // extended display is detached and its saved entry cleared, because the
                    // process is killed right after.
                    if (m_bBasicMode)
                    {
                        NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
                        AppSetting.SaveSetting(m_Setting);
                        ExtendedDisplayControllerManaged _displayController = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
                        if (_displayController != null)
                        {
                            _displayController.DeattachExtendedDisplay();
                            AppSetting.SaveAttachedDisplay("", 0);

                        }
                        Process.GetCurrentProcess().Kill();
                    }
                    else
                    {
                        if (m_bDomainProbing == true)
                        {
                            SwitchButtonState(eButtonState.State_Closing);
                            // Only one handler may wait at a time. If another is already waiting
                            // for the probe to stop, this click returns and leaves the window as
                            // it is.
                            if (ProbeStoppedEvent == null)
                            {
                                ProbeStoppedEvent = new AutoResetEvent(false);
                                NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                                NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                                ProbeStoppedEvent = null;
                            }
                            else return;
                        }
                        // StartScanBelongings is called only after m_bDomainProbing has gone
                        // false, because it starts a scan only when no probe is running.
                        StartScanBelongings();
                        RollingWindow(true);
                        m_bBasicMode = true;
                        m_bConnectByIP = false;
                        SwitchButtonState(eButtonState.State_None);
                    }
                    break;
                // Works as a toggle: when idle, it clears the discovered records, refreshes the
                // access points if a Wi-Fi interface exists, and starts a probe; while probing, it
                // stops the probe. In both cases the list is rebuilt.
                case "RefreshAll":
                    lbxAllList.Focusable = false;
                    if (m_bDomainProbing == false)
                    {
                        m_listServerRecord.Clear();
                        m_listBrItems.Clear();
                        if (m_Setting.m_psSetting.niWlanInterface != null)
                            DongleControl.RefreshAp(1, true);
                        NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
                    }
                    else NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();

                    LoadItems();
                    RefreshItemList();
                    break;

                case "DeleteItem":
                    // Saved rows come right after the title row at index 0, so list index k maps
                    // to saved index k-1. For example, index 2 removes m_listSavedItems[1] and
                    // listPairingRecords[1]. Both lists are built in the same order, so they stay
                    // aligned.
                    if (m_listSavedItems.Count > lbxAllList.SelectedIndex - 1 && lbxAllList.SelectedIndex > 0)
                        m_listSavedItems.RemoveAt(lbxAllList.SelectedIndex - 1);
                    if (m_Setting.m_psSetting.listPairingRecords.Count > lbxAllList.SelectedIndex - 1 && lbxAllList.SelectedIndex > 0)
                        m_Setting.m_psSetting.listPairingRecords.RemoveAt(lbxAllList.SelectedIndex - 1);

                    // The list is rebuilt before the records are written, and the button state
                    // drops back to one with Delete disabled, because the selection is gone.
                    RefreshItemList();
                    SwitchButtonState(eButtonState.State_BelongingRecord_Click);
                    DongleControl.SavePairingData();
                    break;

                // Acts on the selected row's type. Scanning is stopped first, and any running
                // probe must stop before the connection attempt begins.
                case "SelectItem":
                    // Title rows never stay selected, so a null selection means there is nothing
                    // to act on.
                    if (lbxAllList.SelectedItem == null) return;
                    ImgItem oItem0 = (ImgItem)lbxAllList.SelectedItem;
                    NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
                    PMSystem.OutputDebugMessage_F("StopScanBelongings");
                    if (m_bDomainProbing == true)
                    {
                        if (ProbeStoppedEvent == null)
                        {
                            ProbeStoppedEvent = new AutoResetEvent(false);
                            NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                            NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                            ProbeStoppedEvent = null;
                        }
                        else return;
                    }

                    switch (oItem0.ItemType)
                    {
                        // A saved record is reconnected by checking that the Wi-Fi interface is
                        // already joined to the saved router. Then a scan and a probe start, and
                        // the timer waits for the device; addDiscoverBelongingRecord finishes the
                        // login when the device name arrives.
                        case Utility.eDataType.Saved:
                            Utility.PairingRecord stPairingRecord = (Utility.PairingRecord)oItem0.ItemData;
                            Visibility = Visibility.Hidden;
                            InitWindow.StartupWindow.Visibility = Visibility.Visible;
                            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("SEARCH_AP", "Startup", "Searching AP list...");
                            Utility.RedrawUi();
                            // The chosen record becomes the current pairing, which
                            // addDiscoverBelongingRecord later compares against incoming device
                            // names.
                            m_Setting.m_prRecord = stPairingRecord;
                            PMSystem.OutputDebugMessage_F("Ready to connect pairing data: {0}, Router: {1}", m_Setting.m_prRecord.sPairingName, m_Setting.m_prRecord.sPairingRouterName);
                            DongleControl.TestConnect();
                            bool bCanConnectToAP = true;
                            List<ApInfo> ListApInfo = new List<ApInfo>();
                            // A null AP list is treated as having no Wi-Fi interface: the user is
                            // warned and the window resets.
                            ListApInfo = DongleControl.GetApInfo();
                            ListApInfo.Find(x => x.ItemSsid.Contains(stPairingRecord.sPairingRouterName));
                            if (ListApInfo == null)
                            {
                                MessageBox.Show((System.Windows.Window)InitWindow.StartupWindow,
                                GuiService.GetDefaultGuiService().GetLanuageString("IDS_NO_WIFI_INTERFACE", "WarningWindow", "No Wi-Fi interface in this device."),
                                GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                ShowUp();
                                SwitchButtonState(eButtonState.State_None);
                                return;
                            }
                            // Connection needs an interface in the Connected state whose current
                            // SSID equals the saved router name exactly, with case counted. For
                            // example, "Office" does not match "office".
                            if (m_Setting.m_psSetting.niWlanInterface != null)
                            {
                                if (m_Setting.m_psSetting.niWlanInterface.InterfaceState == TalviVel.Wlan.WlanInterfaceState.Connected)
                                {
                                    string sCurrentSSID = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                                    if (string.Compare(m_Setting.m_prRecord.sPairingRouterName, sCurrentSSID, false) != 0)
                                    {
                                        PMSystem.OutputDebugMessage_F("Error! Current SSID: {0}, Item SSID: {1}", sCurrentSSID, m_Setting.m_prRecord.sPairingRouterName);
                                        bCanConnectToAP = false;
                                    }
                                }
                                else
                                {
                                    PMSystem.OutputDebugMessage_F("Error! WiFi interface state: {0}", m_Setting.m_psSetting.niWlanInterface.InterfaceState);
                                    bCanConnectToAP = false;
                                }
                            }
                            else
                            {
                                PMSystem.OutputDebugMessage_F("No WIFI interface");
                                bCanConnectToAP = false;
                            }
                            // On failure the window comes back with the saved list reloaded and
                            // Play and Delete enabled for the same saved row.
                            if (!bCanConnectToAP)
                            {
                                MessageBox.Show((System.Windows.Window)InitWindow.StartupWindow,
                                    GuiService.GetDefaultGuiService().GetLanuageString("IDS_NOT_FOUND_AP", "WarningWindow", "Unable to find AP after scanning!"),
                                    GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);

                                ShowUp();
                                LoadItems();
                                RefreshItemList();
                                SwitchButtonState(eButtonState.State_Saved_Click);
                                return;
                            }
                            else
                            {
                                // The timeout is started before scanning, so a device that never
                                // answers still leads to the DiscoveryTimer_Tick prompt.
                                m_trDiscoveryTimer.Start();
                                m_bSavedData = true;
                                StartScanBelongings();
                                ProbeLanDomain();//SaveMAC try to get NTV                         
                                InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("WAIT_DEVICE", "Startup", "Waiting device response...");
                                Utility.RedrawUi();
                            }
                            break;

                        // A device found in basic mode is logged in to directly. Its MAC becomes
                        // the pairing's NTV MAC, which Save later uses as the lookup key.
                        case Utility.eDataType.BelongingRecord:
                            Hide();
                            SwitchButtonState(eButtonState.State_BelongingRecord_Selected);
                            BelongingsRecordManaged stDeviceRecord = (BelongingsRecordManaged)oItem0.ItemData;
                            // The MAC is copied out of native memory and turned into uppercase hex
                            // without separators: for example, bytes 00 11 22 AA BB CC give
                            // "001122AABBCC".
                            byte[] bMAC = new byte[stDeviceRecord.m_MACLength];
                            System.Runtime.InteropServices.Marshal.Copy(stDeviceRecord.m_MAC, bMAC, 0, stDeviceRecord.m_MACLength);
                            string sMAC = BitConverter.ToString(bMAC).Replace("-", "");
                            m_Setting.m_prRecord.sPairingName = oItem0.ItemName;
                            m_Setting.m_prRecord.sPairingNtvMac = sMAC;

                            // Without the access-code bit, a modal login-code dialog is shown. The
                            // code is then read from m_Setting.m_prRecord.sLoginCode, and an empty
                            // value ends the attempt.
                            if ((stDeviceRecord.m_Attr & nAccessCodeAttr) == 0)
                            {
                                InitWindow.StartupWindow.Visibility = Visibility.Collapsed;
                                PMSystem.OutputDebugMessage_F("Login code");
                                LoginCodeWindow loginCodeWin = new LoginCodeWindow();
                                loginCodeWin.ShowDialog();
                                if (string.IsNullOrEmpty(m_Setting.m_prRecord.sLoginCode))
                                {
                                    SwitchButtonState(eButtonState.State_None);
                                    ShowUp();
                                    return;
                                }
                                stDeviceRecord.m_Password = m_Setting.m_prRecord.sLoginCode;
                            }
                            else
                            {
                                PMSystem.OutputDebugMessage_F("No login code");
                            }
                            InitWindow.StartupWindow.Visibility = Visibility.Visible;
                            InitWindow.StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("AUTO_LOGIN", "Startup", "Auto login...");
                            Utility.RedrawUi();

                            // On a failed login the window comes back in its initial state; Login
                            // has already shown the matching error message.
                            if (!Login(stDeviceRecord))
                            {
                                SwitchButtonState(eButtonState.State_None);
                                ShowUp();
                                Utility.RedrawUi();
                            }
                            break;

                        // Picking an access point opens the advanced layout. An open network is
                        // joined at once with an empty password; a secured one waits for
                        // ConfirmWifiPwd.
                        case Utility.eDataType.ApStation:
                            SwitchButtonState(eButtonState.State_Item_Selected);
                            ApInfo oApInfo0 = (ApInfo)oItem0.ItemData;
                            Wlan.WlanAvailableNetwork temp = oApInfo0.ItemValue;
                            string sAuthAlgorithm = Wlan.getAuthAlgorithm(temp.dot11DefaultAuthAlgorithm);
                            string sCipherAlgorithm = Wlan.getCipherAlgorithm(temp.dot11DefaultCipherAlgorithm);

                            if (string.Compare(sAuthAlgorithm, "open", true) == 0 &&
                                string.Compare(sCipherAlgorithm, "none", true) == 0)
                            {
                                InitWindow.StartupWindow.Visibility = Visibility.Visible;
                                InitWindow.StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_AP", "Startup", "AP changing...");
                                Utility.RedrawUi();
                                Hide();
                                // A successful join sets m_bStartScan, so RollingWindow below
                                // starts a belongings scan on the new network.
                                if (DongleControl.Connect2Ap(temp, "", true))
                                {
                                    m_bStartScan = true;
                                    ShowUp();
                                }
                                else
                                {
                                    MessageBox.Show((System.Windows.Window)InitWindow.StartupWindow,
                                    GuiService.GetDefaultGuiService().GetLanuageString("IDS_NOT_FOUND_AP", "WarningWindow", "Unable to find AP after scanning!"),
                                    GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                    ShowUp();
                                    SwitchButtonState(eButtonState.State_None);
                                    return;
                                }
                            }

                            // RollingWindow runs while m_bBasicMode is still true; otherwise its
                            // same-mode check would make it do nothing.
                            RollingWindow(false);
                            m_bBasicMode = false;
                            SwitchButtonState(eButtonState.State_AP_Selected);
                            break;
                        default:
                            break;
                    }
                    break;

                case "ConfirmWifiPwd":
                    // An empty password is ignored, and the controls stay as they were.
                    if (string.IsNullOrEmpty(pbxWifiPwd.Password))
                        return;
                    SwitchButtonState(eButtonState.State_Wifi_Pwd_Click);
                    ImgItem oItem1 = (ImgItem)lbxAllList.SelectedItem;
                    ApInfo oApInfo1 = (ApInfo)oItem1.ItemData;
                    Wlan.WlanAvailableNetwork oApStationInfo = oApInfo1.ItemValue;

                    InitWindow.StartupWindow.Visibility = Visibility.Visible;
                    InitWindow.StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_AP", "Startup", "AP changing...");
                    Utility.RedrawUi();
                    Hide();

                    // The typed password is passed through Utility.Encrypt before Connect2Ap, the
                    // same form later stored as sPairingRouterWord.
                    bool bConnectResult = DongleControl.Connect2Ap(oApStationInfo, Utility.Encrypt(pbxWifiPwd.Password), true);

                    // On failure the AP-selected state re-enables password entry so the user can
                    // try again.
                    if (!bConnectResult)
                    {
                        InitWindow.StartupWindow.Visibility = Visibility.Collapsed;
                        PMSystem.OutputDebugMessage_F("Failed to connected AP station");
                        SwitchButtonState(eButtonState.State_AP_Selected);
                        MessageBox.Show(this,
                            GuiService.GetDefaultGuiService().GetLanuageString("IDS_FAIL_TO_CONNECT_TO_AP", "WarningWindow", "Failed to connect AP station, please check network status!"),
                            GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        ShowUp();
                        return;
                    }

                    ShowUp();

                    // After joining, the device list is unlocked and a scan starts on the new
                    // network to fill it.
                    SwitchButtonState(eButtonState.State_Wifi_Pwd);
                    StartScanBelongings();

                    break;
                // Toggles the advanced-layout probe: it stops a running probe, or clears the
                // device names and records and starts a new one.
                case "ProbeBr":
                    if (m_bDomainProbing == true)
                        NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                    else
                    {
                        m_listServerRecord.Clear();
                        lbxBrList.Items.Clear();
                        NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
                    }
                    break;

                // Leaves the list and switches to the IP-entry layout; scanning and any probe are
                // stopped first, as with SelectItem.
                case "SearchIP":
                    ImgItem oItemIPfind = (ImgItem)lbxAllList.SelectedItem;
                    NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
                    PMSystem.OutputDebugMessage_F("StopScanBelongings");
                    if (m_bDomainProbing == true)
                    {
                        if (ProbeStoppedEvent == null)
                        {
                            ProbeStoppedEvent = new AutoResetEvent(false);
                            NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                            NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                            ProbeStoppedEvent = null;
                        }
                        else return;
                    }
                    RollingWindow(false);
                    m_bBasicMode = false;
                    SwitchButtonState(eButtonState.State_Find_IP_Click);
                    m_bConnectByIP = true;
                    break;
                // Opens the options dialog modally. While the server reports back-channel control,
                // USB back-channel and remote cursor are switched off in the dialog.
                case "Setting":
                    AdvancedOptions dlg1 = new AdvancedOptions();
                    if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
                    {
                        dlg1.isAllowUSBBackChannel = false;
                        dlg1.isAllowRemoteCursor = false;
                    }
                    dlg1.ShowDialog();
                    dlg1.Close();
                    dlg1 = null;
                    break;

                // Waits for any probe to stop, then logs in either to the typed IP address or to
                // the device chosen in the advanced layout.
                case "Play":
                    if (m_bDomainProbing == true)
                    {
                        if (ProbeStoppedEvent == null)
                        {
                            ProbeStoppedEvent = new AutoResetEvent(false);
                            NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                            NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                            ProbeStoppedEvent = null;
                        }
                        else return;
                    }
                    // When IP search is disabled in Functions.ini, Play does nothing in IP mode.
                    if (m_bConnectByIP)
                    {
                        #region
                        if (findIPenable)
                            ConnectByIP(tbxInputIP.Text);
                        #endregion
                    }
                    else
                    {
                        #region
                        BelongingsRecordManaged stDeviceRecord1 = new BelongingsRecordManaged();
                        ImgItem oItem = (ImgItem)lbxAllList.SelectedItem;
                        // For a device row, the login code comes from the text box rather than
                        // from a dialog, and the window reappears if the login fails.
                        if (oItem.ItemType == Utility.eDataType.BelongingRecord)
                        {
                            Hide();
                            stDeviceRecord1 = (BelongingsRecordManaged)oItem.ItemData;
                            byte[] bMAC1 = new byte[stDeviceRecord1.m_MACLength];
                            System.Runtime.InteropServices.Marshal.Copy(stDeviceRecord1.m_MAC, bMAC1, 0, stDeviceRecord1.m_MACLength);
                            string sMAC1 = BitConverter.ToString(bMAC1).Replace("-", "");
                            m_Setting.m_prRecord.sPairingName = oItem.ItemName;
                            m_Setting.m_prRecord.sPairingNtvMac = sMAC1;
                            m_Setting.m_prRecord.sLoginCode = tbxLoginCode.Text;
                            stDeviceRecord1.m_Password = m_Setting.m_prRecord.sLoginCode;
                            if (!Login(stDeviceRecord1))
                            {
                                Show();
                                ShowUp();
                                Utility.RedrawUi();
                            }
                        }
                        else if (oItem.ItemType == Utility.eDataType.ApStation)
                        {
                            // An access point alone cannot be logged in to, so a device name must
                            // be selected in the device list.
                            if (lbxBrList.SelectedValue == null) return;
                            InitWindow.StartupWindow.Visibility = Visibility.Visible;
                            InitWindow.StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("INITIAL_AUTO_LOGIN", "Startup", "Initial auto login...");
                            Utility.RedrawUi();
                            Hide();
                            ApInfo oApStationInfo1 = (ApInfo)oItem.ItemData;

                            // The router SSID, the router MAC as plain hex, the device name and
                            // the encrypted Wi-Fi password are recorded first, so that Save can
                            // store the full pairing after login.
                            m_Setting.m_prRecord.sPairingRouterName = oApStationInfo1.ItemSsid;
                            m_Setting.m_prRecord.sPairingRouterMac = BitConverter.ToString(oApStationInfo1.ItemMac).Replace("-", "");
                            m_Setting.m_prRecord.sPairingName = lbxBrList.SelectedValue.ToString();
                            m_Setting.m_prRecord.sPairingRouterWord = Utility.Encrypt(pbxWifiPwd.Password);

                            // The record is looked up by the selected device name. If it is no
                            // longer in the record list, the window is shown again.
                            stDeviceRecord1 = FindServerRecord(m_Setting.m_prRecord.sPairingName);
                            if (stDeviceRecord1 == null)
                            {
                                ShowUp();
                                return;
                            }
                            byte[] bMAC1 = new byte[stDeviceRecord1.m_MACLength];
                            System.Runtime.InteropServices.Marshal.Copy(stDeviceRecord1.m_MAC, bMAC1, 0, stDeviceRecord1.m_MACLength);
                            string sMAC1 = BitConverter.ToString(bMAC1).Replace("-", "");
                            m_Setting.m_prRecord.sPairingNtvMac = sMAC1;
                            m_Setting.m_prRecord.sLoginCode = tbxLoginCode.Text;
                            stDeviceRecord1.m_Password = m_Setting.m_prRecord.sLoginCode;
                            if (!Login(stDeviceRecord1))
                            {
                                ShowUp();
                                Utility.RedrawUi();
                            }
                            else
                            {
                                // Only a successful login is stored, and only when Save is
                                // checked.
                                if (chkSaved.IsChecked.Value)
                                    Save();
                            }
                        }
                        #endregion
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 嘗試連線到ip位址，成功的話回傳該位址的record，不成功回null
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        private BelongingsRecordManaged makerecord(string ip)
        {
            #region 嘗試連到這個IP
            string IPRegex = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
                            @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
                            @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
                            @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            bool check = false;
            BelongingsRecordManaged record = null;
            if (System.Text.RegularExpressions.Regex.IsMatch(ip, IPRegex)) check = true;
            else check = false;
            // A valid address becomes a hand-built Wi-Fi record with fixed port and feature values
            // and an empty password, tied to the shared PMSystem domain handle, and is then probed
            // directly.
            if (check)
            {
                record = new BelongingsRecordManaged();
                record.m_Address = ip;
                record.m_bValid = true;
                record.m_Port = 6618;
                record.m_WantedFeature = 128;
                record.m_DiscoveringState = BelongingsState.SynBelongingsState_ProbeFinished;
                record.m_CommWay = DiscoveryWay.DISCOVERY_WAY_WIFI;
                record.m_Password = "";
                record.DomainHandle = NSSModel.PMSystem.GetDefaultPMSystem().m_DomainHandle;
                // If the probe fails, the user sees "device not found" and null is returned;
                // ConnectByIP treats null as a failed login.
                if (!NSSServer.GetDefaultNSSServer().GetPMSystem().ProbeBelonging(record))
                {
                    MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("DEVICE_NOT_FOUND", "PairingWindow", "Device not found"),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "PairingWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Stop);
                    record = null;
                }
            }
            else
            {
                MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IP_FORMAT", "PairingWindow", "Please check IP format"),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "PairingWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            #endregion
            return record;
        }
        /// <summary>
        /// 用輸入的IP連線到該台Server。
        /// </summary>
        /// <param name="address"></param>
        public void ConnectByIP(string address)
        {
            BelongingsRecordManaged stDeviceRecord = null;
            #region
            InitWindow.StartupWindow.Visibility = Visibility.Visible;
            InitWindow.StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("INITIAL_AUTO_LOGIN", "Startup", "Initial auto login...");
            Utility.RedrawUi();
            // The window is hidden before probing, and the startup window shows progress until
            // Login or the failure path brings a window back.
            Hide();
            stDeviceRecord = makerecord(address);
            bool loginResult = false;
            if (stDeviceRecord != null)
            {
                // The typed login code replaces the empty password makerecord set.
                stDeviceRecord.m_Password = tbxLoginCode.Text;
                #region 嘗試Login server
                if (Login(stDeviceRecord))
                {
                    loginResult = true;
                }
                #endregion
            }
            // Any failure, whether a bad format, a failed probe or a refused login, brings the
            // window back; the message has already been shown by makerecord or Login.
            if (!loginResult)//彈出錯誤訊息再show出搜尋列表
            {
                //show出搜尋列表
                ShowUp();
                Utility.RedrawUi();
            }
            #endregion
        }
        /// <summary>
        /// 使指定的BelongingsRecordManaged連線到Server
        /// </summary>
        /// <param name="record"></param>
        private bool Login(BelongingsRecordManaged record)
        {// this function start login RX and change admin panel and start pmplayerwindow from user clicked
            // Prepares the record (owner ID, admin panel mode, version checks), calls
            // NSSServer.Login, and on success stops discovery and hands off to the main panel
            // according to the share mode. It returns false on a version block or a login error.
            PMSystem.OutputDebugMessage_F("In");
            InitWindow.StartupWindow.Visibility = Visibility.Visible;
            InitWindow.StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("AUTO_LOGIN", "Startup", "Auto login...");
            Utility.RedrawUi();

            InitWindow.MainPanel.WindowState = WindowState.Minimized;
            Utility.RedrawUi();
            int pid;
            // With multiple instances allowed, the owner ID is the host name followed by the
            // process id: for example, host "PC1" with pid 4321 gives "PC14321". Otherwise the
            // joiner ID from settings is used.
            if (m_Setting.m_bMultiInstance)
            {
                pid = System.Diagnostics.Process.GetCurrentProcess().Id;
                record.m_OwnerID = InitWindow.HostName + System.Convert.ToString(pid);
            }
            else
            {
                record.m_OwnerID = m_Setting.JoinerID;
            }
            NSSServer oNsServer = NSSServer.GetDefaultNSSServer();
            Console.WriteLine("Record - m_Version = " + record.m_Version);

            //保持 控制面板執行緒 的啟動與否與 server端一致
            InitWindow.ChangeAdminPanelMode(0);
            // The admin panel mode is reset to 0 for every login and set to 1 only for a server at
            // version 2.0 or later with device type 4 or 10.
            if (record.IsVersionGreaterThan_EqualTo(2,0))
            {
                if (record.m_DeviceType == 4 || record.m_DeviceType == 10)
                {
                    InitWindow.ChangeAdminPanelMode(1);
                }
            }

            // Servers below version 2.0 turn document-share control off in the settings.
            if (record.IsVersionLessThan(2, 0))
            {
                m_Setting.AllowDocShareControl = false;
            }
            // A server at version 2.9 or later with device type 4 or 10 is refused before any
            // login: the user sees the upgrade message and the method returns false.
            if (record.IsVersionGreaterThan_EqualTo(2, 9))
            {
                if (record.m_DeviceType == 4 || record.m_DeviceType == 10)
                {
                    TalviVel.GetIniFile SkinFile;
                    SkinFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    string msgTitle = GuiService.GetDefaultGuiService().GetLanuageString(SkinFile.GetStrValue("PairingWindow", "WARNING", "WARNING"), "PairingWindow", "Warning");
                    string msg = GuiService.GetDefaultGuiService().GetLanuageString(SkinFile.GetStrValue("PairingWindow", "MESSAGEBOX_IDS_PAIRING_WIN_RX_VERSION", "IDS_PAIRING_WIN_RX_VERSION"), "PairingWindow", "Please upgrade or choose another server.");
                    string msg9 = msg;
                    string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    // The skin text may contain the two characters backslash and n, which become a
                    // real line break, and a #RxVersionNumber placeholder, which becomes the
                    // server's display version.
                    msg9 = msg9.Replace("\\n", "\n");
                    msg9 = msg9.Replace("#RxVersionNumber", record.m_DisplayVersionNumber);
                    SkinFile.Dispose();
                    MessageBox.Show(msg9, msgTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
                }
            }
            //登入後開啟pmpayerwindow

            PMPlayerError result = oNsServer.Login(record);

            // The startup window is hidden whatever the result; on an error the main panel is
            // hidden too, and a message matching the error code is shown.
            if (InitWindow.StartupWindow != null)
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;
            if (result != PMPlayerError.PMPlayerErrorNone)
            {
                InitWindow.MainPanel.Hide();

                string ErrorMsg = "LoginError";
                ShowPMSErrorMessage(ErrorMsg, result);
                return false;
            }
            // A successful login ends discovery, so later callbacks no longer change the lists.
            NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
            if (m_bDomainProbing == true)
            {
                NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
            }
            // In ViewShare mode with control mode 0, a host opens the main panel and the
            // conference control, and other roles start playing at once. In the GoShare and
            // Normal_MultiSaved modes playback starts at once; any other mode just shows the main
            // panel.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                if (m_Server.CurrentControlMode == 0)
                {
                    if (m_Setting.m_erRole == Utility.eRole.Host)
                    {
                        InitWindow.MainPanel.ShowUp();
                        m_Setting.m_AdmControlPanelScheme = 1;
                        InitWindow.MainPanel.ConfCtrl_Click(null, null);
                    }
                    else
                    {
                        InitWindow.MainPanel.AutoPlay();
                    }
                }
                else
                {
                    InitWindow.MainPanel.ShowUp();
                }
            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare)
            {
                InitWindow.MainPanel.AutoPlay();
            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved)
            {
                InitWindow.MainPanel.AutoPlay();
            }
            else
            {
                InitWindow.MainPanel.ShowUp();
            }
            return true;
        }

        private void Save()
        {
            // Records are matched by NTV MAC using CompareTo. A record with the same MAC is
            // replaced in place, so saving one device twice keeps a single entry; otherwise the
            // record is appended.
            int nIndex = m_Setting.m_psSetting.listPairingRecords.FindIndex(
                        delegate(Utility.PairingRecord data)
                        {
                            return data.sPairingNtvMac.CompareTo(m_Setting.m_prRecord.sPairingNtvMac) == 0;
                        });

            if (nIndex > -1)
                m_Setting.m_psSetting.listPairingRecords[nIndex] = m_Setting.m_prRecord;
            else
                m_Setting.m_psSetting.listPairingRecords.Add(m_Setting.m_prRecord);

            // Remembered so that a later reconnect can reselect this device by name.
            m_nLastSavedSeletedName = m_Setting.m_prRecord.sPairingName;

            DongleControl.SavePairingData();
        }

        /// <summary>
        /// 依錯誤碼顯示錯誤訊息
        /// </summary>
        /// <param name="ErrorMsg"></param>
        /// <param name="result"></param>
        private void ShowPMSErrorMessage(string ErrorMsg, PMPlayerError result)
        {
            // Turns a login error code into a translated warning owned by this window. ErrorMsg is
            // never read, and None, WindowClosed and any unlisted code all show the generic error.
            switch (result)
            {
                case PMPlayerError.PMPlayerErrorNotFound:
                    MessageBox.Show((System.Windows.Window)this,
                        GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERUNREACHABLE_WARNING", "DiscoveryForm", "WiFi signal is unstable, Try moving closer please."),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case PMPlayerError.PMPlayerErrorForbidden:
                    MessageBox.Show((System.Windows.Window)this,
                        GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERNOTACCEPT_WARNING", "DiscoveryForm", "Login failed. "),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case PMPlayerError.PMPlayerErrorAuthenticationFailed:
                    MessageBox.Show((System.Windows.Window)this,
                        GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_AUTHENTICATIONFAILED_WARNING", "DiscoveryForm", "Login Failed. Please re-enter login code."),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case PMPlayerError.PMPlayerErrorForbidden_MaxUser:
                    MessageBox.Show((System.Windows.Window)this,
                        GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERNOTACCEPT_MAXCLIENT_WARNING", "DiscoveryForm", "Over maximum number of users connected."),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;

                case PMPlayerError.PMPlayerErrorUSBServerIsBusy:
                    string sProductName = string.Empty;
                    // The product name comes from Functions.ini. If the file is absent, the name
                    // stays empty and the busy message begins with a space.
                    if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                    {
                        TalviVel.GetIniFile SkinFile;
                        SkinFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                        sProductName = SkinFile.GetStrValue("Information", "Product", "nScreenShare");
                        SkinFile.Dispose();
                    }
                    string SystemBisy = sProductName + " " + GuiService.GetDefaultGuiService().GetLanuageString("SYSTEM_IS_BUSY_PLEASE_WAIT", "DiscoveryForm", " is busy, please wait a second.");
                    MessageBox.Show((System.Windows.Window)this, SystemBisy,
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;

                // This one message is fixed English text, not a translated string.
                case PMPlayerError.PMPlayerErrorVersionIncompatible:
                    MessageBox.Show("Please upgrade or choose another server.", "Version Incompatible", MessageBoxButton.OK, MessageBoxImage.Stop);
                    break;
                case PMPlayerError.PMPlayerErrorGlobalRxBackChannelNotAllow:
                    MessageBox.Show((System.Windows.Window)this,
                        GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERNOTACCEPT_NOTALLOW_WARNING", "DiscoveryForm", "The software serial number does not support this function, please contact Seldarex customer service!"),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case PMPlayerError.PMPlayerErrorNone://正常
                case PMPlayerError.PMPlayerErrorWindowClosed:
                default://PMPlayerError.PMPlayerErrorOthers
                    MessageBox.Show((System.Windows.Window)this,
                    GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_OTHER_ERROR_WARNING", "DiscoveryForm", "Unspecified Error."),
                        GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; it returns null when no loaded button has
        /// that name.
        /// </summary>
        private ImageButton GetButton(string sName)
        {
            foreach (var Button in m_imgButtons)
            {
                if (Button != null && string.Compare(sName, Button.Name) == 0)
                    return Button;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds only the saved and AP sources. m_listBrItems is filled by discovery alone and
        /// is left as it is here.
        /// </summary>
        private void LoadItems()
        {
            LoadSavedData();
            LoadApData();
        }

        private void LoadSavedData()
        {
            if (m_Setting.m_psSetting.listPairingRecords.Count == 0)
                return;

            m_listSavedItems.Clear();

            // One Saved row per pairing record, in the same order, which the index arithmetic in
            // DeleteItem relies on.
            for (int i = 0; i < m_Setting.m_psSetting.listPairingRecords.Count; i++)
            {
                Image oImg = new Image() { Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\Empty.png")) };
                m_listSavedItems.Add(new ImgItem(oImg, m_Setting.m_psSetting.listPairingRecords[i].sPairingName, Utility.eDataType.Saved, m_Setting.m_psSetting.listPairingRecords[i]));
            }
        }

        /// <summary>
        /// Clears the discovered records and the basic device list even when no scan is started, so
        /// devices rediscovered later are not rejected as duplicates of stale entries.
        /// </summary>
        private void StartScanBelongings()
        {
            m_listServerRecord.Clear();
            m_listBrItems.Clear();
            // A scan is started only while no LAN probe is running.
            if (m_bDomainProbing == false)
            {
                PMSystem.OutputDebugMessage_F("StartScan, items: {0}, ServerRecord: {1}", lbxBrList.Items.Count, m_listServerRecord.Count);
                NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
            }
        }

        /// <summary>
        /// Works as a toggle: it starts a LAN probe when none is running and stops the current one
        /// otherwise. The flag itself changes only when OnScanEvent reports the change.
        /// </summary>
        private void ProbeLanDomain()
        {
            if (m_bDomainProbing == false)
            {
                NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
            }
            else
            {
                NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
            }
        }

        private void LoadApData()
        {
            // One AP row per entry from DongleControl.GetApInfo, with its SSID as the row name and
            // the ApInfo as its data.
            m_listApItems.Clear();

            List<ApInfo> temp = DongleControl.GetApInfo();
            for (int i = 0; i < temp.Count; ++i)
            {
                Image oImg = new Image() { Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\Empty.png")) };
                m_listApItems.Add(new ImgItem(oImg, temp[i].ItemSsid, Utility.eDataType.ApStation, temp[i]));
            }
        }

        private void RefreshItemList()
        {
            PMSystem.OutputDebugMessage_F("In");
            // A new list is built each time and assigned to ItemsSource, which makes the list box
            // show the new rows.
            List<ImgItem> allList = new List<ImgItem>();
            allList.Clear();
            Image oImg;

            // Set title of Saved item
            oImg = new Image()
            {
                Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\Title_Saved.png"))
            };
            string sTitleMsg = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_LIST_SAVE_TITLE", "PairingWindow", "Saved");
            Utility.PairingRecord stPRecord = new Utility.PairingRecord() { sPairingName = sTitleMsg };
            // A title row is added only for a non-empty section. For example, 2 saved records, no
            // devices and 3 access points give 7 rows: Saved title, 2 saved rows, AP title, 3 AP
            // rows.
            if (m_listSavedItems.Count > 0)
                allList.Add(new ImgItem(oImg, stPRecord.sPairingName, Utility.eDataType.Title, stPRecord));
            allList.AddRange(m_listSavedItems);

            // Set title of BelongingsRecord item
            oImg = new Image()
            {
                Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\Title_Device.png"))
            };
            sTitleMsg = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_LIST_TITLE", "PairingWindow", "Device Around You");
            stPRecord = new Utility.PairingRecord() { sPairingName = sTitleMsg };
            if (m_listBrItems.Count > 0)
                allList.Add(new ImgItem(oImg, stPRecord.sPairingName, Utility.eDataType.Title, stPRecord));
            allList.AddRange(m_listBrItems);

            // Set title of AP item
            oImg = new Image()
            {
                Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\Title_AP.png"))
            };
            sTitleMsg = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_LIST_TITLE", "PairingWindow", "WiFi AP Around You");
            stPRecord = new Utility.PairingRecord() { sPairingName = sTitleMsg };
            if (m_listApItems.Count > 0)
                allList.Add(new ImgItem(oImg, stPRecord.sPairingName, Utility.eDataType.Title, stPRecord));
            allList.AddRange(m_listApItems);

            lbxAllList.ItemsSource = allList;
        }

        /// <summary>
        /// The prompt runs through the window's dispatcher, since it shows a message box owned by
        /// the startup window.
        /// </summary>
        private void DiscoveryTimer_Tick(object sender, EventArgs e)
        {

            PMSystem.OutputDebugMessage_F("In");
            this.Dispatcher.Invoke(new CheckRecords(CheckRecordsAction));
        }

        private delegate void CheckRecords();
        /// <summary>
        /// The timer and scan are stopped before asking, so no further tick arrives while the
        /// question is open. Yes restarts both and keeps waiting for the saved device; No brings
        /// the window back with the lists reloaded.
        /// </summary>
        private void CheckRecordsAction()
        {
            m_trDiscoveryTimer.Stop();
            NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
            MessageBoxResult result = MessageBox.Show((System.Windows.Window)InitWindow.StartupWindow,
                GuiService.GetDefaultGuiService().GetLanuageString("IDS_TIMEOUT_FOR_WAITING", "WarningWindow", "Timeout for waiting device, keep waiting?"),
                GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"),
                MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                m_trDiscoveryTimer.Start();
                StartScanBelongings();
            }
            else if (result == MessageBoxResult.No)
            {
                ShowUp();
                LoadItems();
                RefreshItemList();
            }
        }

        private void ShowUp()
        {
            // Hides the startup window and shows this one again. Positioning and restoring are
            // queued at Background priority, so they run after the pending layout work.
            if (InitWindow.StartupWindow != null)
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;

            this.Visibility = Visibility.Visible;

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
                // Centres on the work area using half its right and bottom edges: for example, a
                // right edge of 1920 and a width of 348 give Left = 960 - 174 = 786.
                this.Left = (workingArea.Right) / 2 - (this.Width / 2);
                this.Top = (workingArea.Bottom) / 2 - (this.Height / 2);
                this.ShowInTaskbar = true;
                this.WindowState = WindowState.Normal;
            }));

            this.Activate();

            //如果當起動ViewShare並且連線成功，回到本視窗時，把燈關掉
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                // In ViewShare mode, returning to this window turns the dongle ring, twinkle and
                // steady lights off.
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_TWINKLE_OFF);
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_OFF);
            }
        }

        private void lbxAllList_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Ignored unless the pairing window is visible; otherwise a double click acts exactly
            // like SelectItem.
            if (InitWindow.PairingWin.Visibility != Visibility.Visible) return;
            ImageButton btn = GetButton("SelectItem");
            ImgBtnClick(btn, null);
        }

        private void lbxAllList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A cleared selection only disables Delete.
            ImageButton DelBtn = GetButton("DeleteItem");
            if (lbxAllList.SelectedIndex < 0)
            {
                DelBtn.IsEnable = false;
                return;
            }

            ImgItem oItem = (ImgItem)lbxAllList.SelectedItem;
            m_nLastSavedSeletedName = oItem.ItemName;
            if (oItem == null) return;
            switch (oItem.ItemType)
            {
                // Title rows cannot be chosen: the selection is cleared at once, which runs this
                // handler again with index -1.
                case Utility.eDataType.Title:                    
                    lbxAllList.SelectedIndex = -1;
                    break;

                case Utility.eDataType.Saved:
                    // Saved rows can be deleted, and SelectItem reads "Play"; device and AP rows
                    // disable Delete, and SelectItem reads "Select".
                    SwitchButtonState(eButtonState.State_Saved_Click);

                    ImageButton SelectSaved = GetButton("SelectItem");     
                    SelectSaved.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_PLAY", "PairingWindow");
                    break;

                case Utility.eDataType.BelongingRecord:
                    SwitchButtonState(eButtonState.State_BelongingRecord_Click);
                    break;

                case Utility.eDataType.ApStation:
                    SwitchButtonState(eButtonState.State_AP_Click);                    
                    ImageButton SelectAp = GetButton("SelectItem");     
                    SelectAp.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SELECT", "PairingWindow");
                    break;

                default:
                    break;
            }
        }

        //===============================================Simple/Advanced rolling================================================
        public void RollingWindow(bool bToBasicMode)
        {
            // Does nothing when the window is already in the requested layout, which is why
            // callers change m_bBasicMode only after calling it.
            if (m_bBasicMode == bToBasicMode)
                return;

            // Changing layout always ends any wait for a saved device.
            m_bSavedData = false;
            // The basic branch returns early, so m_bStartScan is not cleared when the window
            // shrinks.
            if (bToBasicMode == true)
            {
                BitmapImage temp_big = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\WifiPairing_2_bg_small.png"));
                PairingBg.Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\WifiPairing_2_bg_small.png"));
                
                this.Width = Background_Small_Width;
                this.Height = Background_Small_Height;
                return;
            }
            else
            {
                PairingBg.Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\WifiPairing_2_bg.png"));
                this.Width = Background_Width;
                this.Height = Background_Height;
                // Entering the advanced layout restarts scanning only after an open access point
                // was joined, and the flag is then consumed.
                if (m_bStartScan)
                    StartScanBelongings();
            }
            m_bStartScan = false;
        }

        /// <summary>
        /// record的名稱，通訊方式，IP或jid是否與listserverrecord中的其中一个相同，判定為此台Server已存在
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        private bool CheckServerExist(BelongingsRecordManaged record)
        {
            // A record counts as a duplicate in three cases: a cloud record with the same jid, an
            // IP record with the same address, or any record whose name matches an existing IP
            // record. For example, a Wi-Fi record "RoomA" is a duplicate when an IP record "RoomA"
            // exists, but two Wi-Fi records named "RoomA" are not caught by this check.
            BelongingsRecordManaged TempRecord = null;
            for (int i = 0; i < m_listServerRecord.Count; i++)
            {
                TempRecord = (BelongingsRecordManaged)m_listServerRecord[i];
                if (record.m_CommWay == DiscoveryWay.DISCOVERY_WAY_CLOUD)
                {
                    if (record.jid == TempRecord.jid)
                    {
                        return true;
                    }
                }
                else if (record.m_CommWay == DiscoveryWay.DISCOVERY_WAY_IP)
                {
                    if (record.m_Address == TempRecord.m_Address)
                    {
                        return true;
                    }
                }

                if (record.m_Name == TempRecord.m_Name && TempRecord.m_CommWay == DiscoveryWay.DISCOVERY_WAY_IP)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first record with exactly this name, or null. Name is the only key, so among
        /// same-named records the earlier one wins.
        /// </summary>
        private BelongingsRecordManaged FindServerRecord(string sName)
        {
            foreach (BelongingsRecordManaged oRecord in m_listServerRecord)
            {
                if (oRecord.m_Name == sName)
                    return oRecord;
            }
            return null;
        }

        /// <summary>
        /// Double-clicking a device starts Play at once only when the access-code bit is set.
        /// Otherwise the user must type a code and press Play or Enter.
        /// </summary>
        private void lbxBrList_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("In");
            BelongingsRecordManaged desBelongingRecord;

            if (lbxBrList.SelectedIndex < 0) return;
            desBelongingRecord = FindServerRecord(lbxBrList.SelectedValue.ToString());
            if (desBelongingRecord == null) return;
            if ((desBelongingRecord.m_Attr & nAccessCodeAttr) != 0)
            {
                ImageButton PlayA = GetButton("Play");
                ImgBtnClick(PlayA, null);
            }
        }

        private void lbxBrList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Play becomes usable whenever a device name is selected. With the selection cleared,
            // the login code is emptied and locked and Play is disabled.
            ImageButton temp = GetButton("Play");
            if (lbxBrList.SelectedIndex < 0)
            {
                tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                tbxLoginCode.IsEnabled = false;
                tbxLoginCode.Text = "";
                temp.IsEnable = false;
                return;
            }
            BelongingsRecordManaged oRecord = FindServerRecord(lbxBrList.SelectedValue.ToString());
            if (oRecord == null) return;
            // The login-code box follows the selected record's access-code bit, the same rule as
            // in State_BelongingRecord_Selected.
            if ((oRecord.m_Attr & nAccessCodeAttr) != 0)
            {
                tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                tbxLoginCode.IsEnabled = false;
                tbxLoginCode.Text = "";
            }
            else
            {
                tbkLoginCode.Foreground = new SolidColorBrush(Colors.White);
                tbxLoginCode.IsEnabled = true;
            }
            temp.IsEnable = true;
        }

        /// <summary>
        /// 重試login
        /// </summary>
        private void RetryLoginAction()
        {
            // The counter is raised before each Relogin. Attempts 1 to 5 schedule another try
            // after 2 seconds; a sixth failure gives up, shows the lost-connection message, hides
            // the panels and brings this window back.
            NSSServer oNsServer = NSSServer.GetDefaultNSSServer();
            RetryTimes++;
            PMPlayerError result = oNsServer.Relogin();
            if (result != PMPlayerError.PMPlayerErrorNone)
            {
                if (RetryTimes <= 5)
                {
                    // Each retry uses a one-shot timer that stops itself on its first tick, then
                    // queues the next attempt at ApplicationIdle priority.
                    DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                    timer.Start();
                    timer.Tick += (sender, args) =>
                    {
                        timer.Stop();
                        Console.WriteLine("Retry to login. retry times:{0}", RetryTimes);
                        this.Dispatcher.BeginInvoke(new RetryLogin(RetryLoginAction), DispatcherPriority.ApplicationIdle);
                    };
                }
                else
                {
                    // The lost-connection message is shown only if Functions.ini exists; the
                    // panels are hidden and this window is shown either way.
                    if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                    {
                        TalviVel.GetIniFile SkinFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                        string messageBoxMsg = GuiService.GetDefaultGuiService().GetLanuageString(SkinFile.GetStrValue("SetupWindow", "MESSAGEBOX_LOST_CONNECT_WARNING", "LOST_CONNECT"), "SetupWindow", "Lost Connect");
                        string messageBoxTitle = GuiService.GetDefaultGuiService().GetLanuageString(SkinFile.GetStrValue("SetupWindow", "CONNECT_ERROR", "CONNECT_ERROR"), "SetupWindow", "Connect Error");
                        MessageBox.Show(messageBoxMsg, messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                        SkinFile.Dispose();
                    }
                    InitWindow.MainPanel.Hide();
                    if (InitWindow.AdminPanel != null && InitWindow.AdminPanel.IsVisible == true)
                    {
                        InitWindow.AdminPanel.Hide();
                    }
                    ShowUp();
                }
            }
            else
            {
                // Success resets the counter, so a later failure again gets the full set of
                // retries.
                RetryTimes = 0;
            }
        }
        private delegate void RetryLogin();
        /// <summary>
        /// A change from 0 to 1 starts a reconnect on the dispatcher; a new value of 0 hides this
        /// window and shows the main panel; any other change to 1 brings this window back, but only
        /// while no Relogin retries are counting.
        /// </summary>
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            #region
            if (oldValue == 0 && newValue == 1)
            {
                //區塊近案一開始執行就重疊到頁面畫面，導致mainpanel看不到本體，把這區塊放到BeginInvoke之後。
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Outside IP mode, the startup window shows progress while both panels are
                    // hidden and the lists are reloaded.
                    PMSystem.OutputDebugMessage_F("Start Re-Connect");
                    if (m_bConnectByIP == false)
                    {
                        InitWindow.StartupWindow.Visibility = Visibility.Visible;
                        InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_START_RECONNECT", "WarningWindow", "Start reconnect...");
                        Utility.RedrawUi();
                    }
                    if (InitWindow.MainPanel != null)
                    {
                        InitWindow.MainPanel.Hide();
                    }
                    if (InitWindow.AdminPanel != null)
                    {
                        InitWindow.AdminPanel.Hide();
                    }
                    Utility.RedrawUi();
                    LoadItems();
                    RefreshItemList();

                    //以下判斷是否為ip連線，若為ip連線則不用去呼叫select這個按鈕，因為列表是空的
                    if (m_bConnectByIP == false)
                    {
                        // Reselects the row named m_nLastSavedSeletedName. FindIndex returns -1
                        // for a name no longer listed, which clears the selection, and the
                        // SelectItem call then returns because nothing is selected.
                        List<ImgItem> oList = (List<ImgItem>)lbxAllList.ItemsSource;
                        int nIndex = oList.FindIndex(data => data.ItemName.CompareTo(m_nLastSavedSeletedName) == 0);
                        lbxAllList.SelectedIndex = nIndex;
                        ImageButton SelectItem = GetButton("SelectItem");

                        // In ViewShare mode the dongle drive is searched first, and the automatic
                        // reconnect runs only if the dongle is still present.
                        if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                        {
                            DongleControl.SearchDrive(m_Setting.m_pdProfile.sLabelName);
                            if (DongleControl.dongleRemove == false) ImgBtnClick(SelectItem, null);
                        }
                        else ImgBtnClick(SelectItem, null);

                    }
                    else
                    {
                        ShowUp();
                    }//結束ip連線判斷
                    DongleControl.ResetLedStatus();
                }), DispatcherPriority.ApplicationIdle);
            }
            #endregion
            #region
            else if (newValue == 0)
            {
                // The window is hidden and the main panel shown directly, without the dispatcher.
                NSSServer.GetDefaultNSSServer();
                this.Hide();
                InitWindow.MainPanel.Show();
            }
            else if (newValue == 1 && RetryTimes == 0)
            {
                InitWindow.MainPanel.Hide();
                if (InitWindow.AdminPanel != null && InitWindow.AdminPanel.IsVisible == true)
                {
                    InitWindow.AdminPanel.Hide();
                }
                ShowUp();
            }
            #endregion
        }

        /// <summary>
        /// Pressing Enter in the login-code box acts like Play.
        /// </summary>
        private void tbxLoginCode_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ImageButton btn = GetButton("Play");
                ImgBtnClick(btn, null);
            }
        }

        /// <summary>
        /// Pressing Enter in the password box acts like ConfirmWifiPwd.
        /// </summary>
        private void pbxWifiPwd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ImageButton btn = GetButton("ConfirmWifiPwd");
                ImgBtnClick(btn, null);
            }
        }
        /// <summary>
        /// 取得到與自己同一網段的Server時，觸發的函式
        /// </summary>
        /// <param name="record"></param>
        public void addDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            #region
            // Records found other than over Wi-Fi are kept only when m_SupportedFeatures is 7, and
            // any kept record must have m_SupportedFeatures above 0. For example, an IP record
            // with 5, or a Wi-Fi record with 0, is dropped.
            if (record.m_CommWay != DiscoveryWay.DISCOVERY_WAY_WIFI && record.m_SupportedFeatures != 7)
            {
                return;
            }
            else if (record.m_SupportedFeatures > 0)
            {
                // Features 2 or 3 request feature 2; any other positive value requests feature 1.
                // For example, a Wi-Fi record with 3 gets 2, and an IP record with 7 gets 1.
                if (record.m_SupportedFeatures == 2 || record.m_SupportedFeatures == 3)
                    record.m_WantedFeature = 2;
                else
                    record.m_WantedFeature = 1;

                // All list and login work runs on the dispatcher at ApplicationIdle priority.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Duplicates are dropped before the record is stored, so m_listServerRecord
                    // holds at most one record per key that CheckServerExist compares.
                    if (CheckServerExist(record)) return;
                    PMSystem.OutputDebugMessage_F("Receive record {0}", record.m_Name);
                    m_listServerRecord.Add(record);
                    //如果曾經選過建檔，等待Discovery
                    if (m_bSavedData)
                    {
                        // While a saved record is pending, the first record whose name matches the
                        // saved pairing name, with case ignored, ends the wait and stops the
                        // timeout. Records with other names are stored but not listed.
                        if (string.Compare(m_Setting.m_prRecord.sPairingName, record.m_Name, true) == 0)
                        {
                            m_bSavedData = false;
                            m_trDiscoveryTimer.Stop();
                            PMSystem.OutputDebugMessage_F("Get NTV: {0}", record.m_Name);
                            if ((record.m_Attr & nAccessCodeAttr) == 0)
                            {
                                PMSystem.OutputDebugMessage_F("Login Code");
                                if (InitWindow.StartupWindow != null)
                                {
                                    InitWindow.StartupWindow.Visibility = Visibility.Hidden;

                                }
                                // These two modes use the default login password instead of
                                // asking. In the other modes the dialog fills sLoginCode, and an
                                // empty code cancels the login.
                                if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                                {
                                    //使用自動登入密碼
                                    m_Setting.m_prRecord.sLoginCode = InitWindow.sDefaultLoginPwd;
                                }
                                else
                                {
                                    LoginCodeWindow loginCodeWin = new LoginCodeWindow();
                                    loginCodeWin.ShowDialog();
                                }
                                if (string.IsNullOrEmpty(m_Setting.m_prRecord.sLoginCode))
                                {
                                    SwitchButtonState(eButtonState.State_Saved_Click);
                                    ShowUp();
                                    return;
                                }
                                record.m_Password = m_Setting.m_prRecord.sLoginCode;
                            }
                            else
                            {
                                PMSystem.OutputDebugMessage_F("No Login Code");
                            }

                            // A running probe must stop before the login, using the same
                            // one-waiter rule as the button handlers.
                            if (m_bDomainProbing == true)
                            {
                                if (ProbeStoppedEvent == null)
                                {
                                    ProbeStoppedEvent = new AutoResetEvent(false);
                                    NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                                    NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                                    ProbeStoppedEvent = null;
                                }
                                else return;
                            }
                            // On failure the window comes back with Play and Delete enabled for
                            // the saved row.
                            if (Login(record) == false)
                            {
                                SwitchButtonState(eButtonState.State_Saved_Click);
                                ShowUp();
                                Utility.RedrawUi();
                            }
                        }
                    }
                    else
                    {
                        //判斷是否要統合相同廠牌機器的RX
                        if (m_bBasicMode)
                        {
                            // A device is listed unless merging is on and an access point with the
                            // same name is already listed.
                            if (!m_isMergeSameDeviceAp || !CheckDeviceInApList(record.m_Name))
                            {
                                Image oImg = new Image() { Source = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\Empty.png")) };
                                m_listBrItems.Add(new ImgItem(oImg, record.m_Name, Utility.eDataType.BelongingRecord, record));
                                // The device rows are re-sorted by name after every addition, and
                                // the combined list is then rebuilt.
                                m_listBrItems = m_listBrItems.OrderBy(i => i.ItemName).ToList();
                                RefreshItemList();
                            }
                        }
                        else if (lbxBrList.IsEnabled == true)
                        {
                            // In advanced mode, lbxBrList holds names only. The Play,
                            // SelectionChanged and DoubleClick handlers look the selected name up
                            // in m_listServerRecord.
                            if (lbxBrList.Items.IndexOf(record.m_Name) < 0)
                            {
                                // Each name is added only once, even when the record store holds
                                // several records for it.
                                PMSystem.OutputDebugMessage_F("Add {0}", record.m_Name);
                                lbxBrList.Items.Add(record.m_Name);
                            }
                        }
                    }
                }), DispatcherPriority.ApplicationIdle);
            }
            #endregion

        }
        //當某台Server被斷線或逾時發現Timeout的時候，會呼叫本函式
        public void delDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
        }

        //判斷該AP是否與專屬機器相同
        private bool CheckDeviceInApList(string sDeviceName)
        {
            // Compares the device name with each AP SSID exactly, counting case.
            foreach (var oItem in m_listApItems)
            {
                if (oItem.ItemName.CompareTo(sDeviceName) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Signature shared by StartSpinAction and StopSpinAction, which OnScanEvent queues on the
        /// dispatcher.
        /// </summary>
        private delegate void ToggleSpinButton();
        /// <summary>
        /// Marks probing as running, applies State_Probe_Start, and spins the button that started
        /// the probe: RefreshAll in the basic layout, ProbeBr in the advanced one.
        /// </summary>
        private void StartSpinAction()
        {
            m_bDomainProbing = true;
            SwitchButtonState(eButtonState.State_Probe_Start);
            ImageButton button;
            if (m_bBasicMode)
                button = GetButton("RefreshAll");
            else
                button = GetButton("ProbeBr");
            // The spinning button stays enabled, so clicking it again stops the probe.
            button.IsEnable = true;
            button.StartSpin();
        }
        /// <summary>
        /// Clears the probing flag and resets the controls for the current layout before releasing
        /// any handler that is waiting, so that handler sees m_bDomainProbing as false when it
        /// resumes.
        /// </summary>
        private void StopSpinAction()
        {
            m_bDomainProbing = false;
            ImageButton button;
            if (m_bBasicMode)
            {
                SwitchButtonState(eButtonState.State_Probe_Stop);
                button = GetButton("RefreshAll");
            }
            else
            {
                SwitchButtonState(eButtonState.State_Wifi_Pwd);
                button = GetButton("ProbeBr");
            }
            // Releases the handler waiting in NSSModelUtils.Wait, if any.
            if (ProbeStoppedEvent != null) ProbeStoppedEvent.Set();
            button.IsEnable = true;
            button.StopSpin();
        }
        /// <summary>
        /// Only the probing-start and probing-stopped statuses, 3 and 5, change the UI, by queuing
        /// the spin actions on the dispatcher. Statuses 0, 2 and 4 are only logged, and any other
        /// value is ignored.
        /// </summary>
        public void OnScanEvent(int status)
        {
            switch (status)
            {
                case 0:
                    PMSystem.OutputDebugMessage("Domain Scan Start");
                    break;
                case 2:
                    PMSystem.OutputDebugMessage("Domain Scan stopped");
                    break;
                case 3:
                    PMSystem.OutputDebugMessage("Domain probing Start, change UI");
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StartSpinAction));
                    break;
                case 4:
                    PMSystem.OutputDebugMessage("Domain probing Inprogress");
                    break;
                case 5:
                    PMSystem.OutputDebugMessage("Domain probing Stopped, change UI");
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StopSpinAction));
                    break;
                default:
                    break;
            }

        }

    }

}
