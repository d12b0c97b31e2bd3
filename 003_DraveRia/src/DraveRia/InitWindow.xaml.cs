/*
 * Starts the application and decides which screen-share start-up path to run. The InitWindow
 * constructor works out the settings folder and reads the command-line switches. It keeps a single
 * instance with a named mutex, loads AppSetting, and shows a Startup progress window while dongle
 * data is read and the mode and host name are chosen. It then reads per-user registry values for
 * the time zone, UI skin paths and an encrypted serial number. When the Functions.ini license
 * switch is on, StartAP runs only after a key is accepted; otherwise it runs at the end of the
 * constructor. StartAP hands off by mode to one of three routines that fill the static panel and
 * mirror fields, which the static Show/Hide helpers and the two connection-state handlers then
 * use.
 */
namespace DraveRia
{
	using NSSModel;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Management;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Runtime.InteropServices;
	using System.Security.AccessControl;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Forms;
	using System.Windows.Input;
	using System.Windows.Media.Animation;
	using System.Windows.Media.Imaging;
	using Microsoft.Win32;
	using IxroVo;
	using com.talvivel.licensekey;
    using System.Diagnostics;


    public partial class InitWindow : Window
    {
        /// <summary>
        /// Skin paths start from the Default UI folder beside the executable, and each skin path is
        /// UiFolder plus a file name. The constructor may replace all three from registry values,
        /// falling back to these defaults when the folder or background file is missing.
        /// </summary>
        public static string UiFolder = System.Windows.Forms.Application.StartupPath+"\\UI\\Default\\";
        public static string BackgroundSkin = UiFolder+"\\Background.png";
        public static string FunctionPanelSkin = UiFolder+"\\FunctionPanel.png";
        /// <summary>
        /// Per-user settings folder under the roaming application-data folder. The constructor
        /// rebuilds it from the Log section of Functions.ini when that file exists, and creates it
        /// near the end of the constructor if it is absent.
        /// </summary>
        public static string SettingFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData).ToString() + "\\Renmelio\\nScreenShare\\";
        public static string StartFolder = Directory.GetCurrentDirectory()+"\\";
        /// <summary>
        /// Window last chosen by ShowAdminControlPanel: MainPanel or one of the two admin panels,
        /// depending on the settings scheme and m_AdminPanelMode.
        /// </summary>
        public static Window AdminPanel = null;
        public static PanelForm MainPanel;
        public static SetupWindow SetupWindowSF;
        public static int FormWidth = 450;
        public static int FormHeight = 253;
        /// <summary>
        /// Starts as the machine name. In ViewShare mode the constructor replaces it with a
        /// "ViewShare_" role prefix, then passes it to PMSystem and stores it as the settings'
        /// JoinerID.
        /// </summary>
        public static string HostName = Dns.GetHostName();
        //Setup form size
        public static int SetupWidth = 569;
        public static int SetupHeight = 600;
        //Pairing form
        public static PairingWindow PairingWin;
        /// <summary>
        /// Offset text with any leading plus sign removed, such as "8:00" or "-5:00". It is read
        /// from the registry, or computed by GetTimeZoneOffset when the registry value is empty.
        /// </summary>
        public static string TimeZoneOffset = "0:00";
        //serial number check
        public static string SerialNo = "allpass";
        /// <summary>
        /// Set to true by CheckSerialNo when a key's major value is accepted; both callers read it
        /// right after the check to decide whether to call StartAP.
        /// </summary>
        public static bool isAccept = false;
        /// <summary>
        /// Mirrors the registry value read by SelfTestConfirmation: an empty value means first run,
        /// "NO" shows the dialog, and any other value skips it.
        /// </summary>
        public static string DontShowAgain = "YES";
        /// <summary>
        /// Filled by GetSwitches from the LicenseKeyCheck section; when it stays false, the
        /// constructor calls StartAP directly without any serial-number step.
        /// </summary>
        bool bLicenseKeyCheck = false;
        
        /// <summary>
        /// Filled by GetSwitches. When true, StartAP_Normal goes through the diagnostics check and
        /// self-test confirmation instead of opening the setup window directly.
        /// </summary>
        bool bSelfTestSelection = false;
        public static Startup StartupWindow;
        /// <summary>
        /// Shared settings object from AppSetting.GetDefaultSetting. It is static so the static
        /// helpers, such as ShowAdminControlPanel, can read the panel scheme.
        /// </summary>
        private static AppSetting m_Setting = null;
        
        public static SetAdmPwd SetPwdWindow = null;
        /// <summary>
        /// Assigned by one StartAP routine. The display-change handler forwards to it, so each
        /// routine assigns it before subscribing that handler.
        /// </summary>
        private NSSScreenMirror m_ScreenMirror;
        public static AdminControlPanel m_AdmControlPanel = null;
        public static NewAdminControlPanel m_NewAdmControlPanel = null;
        /// <summary>
        /// 0 selects m_AdmControlPanel and any other value selects m_NewAdmControlPanel, but only
        /// when the settings' admin panel scheme is nonzero.
        /// </summary>
        public static int m_AdminPanelMode = 0;
        public static DocumentSharePanel m_DocumentPanel;
        public static string sDefaultLoginPwd = "<default-login-password>";
        public static AutoResetEvent waitEvent;
        /// <summary>
        /// Replaced by GetSwitches from the WaitingDiscoveryTime entry, which defaults to 20.
        /// </summary>
        public static int m_bWaitingTime = 20;
        public static bool m_bClosing = false;

        //Messagebox texts
        public string MessageBox_MacAdress_Warning;
        public string MessageBox_MacAdress_Compatible_Warning;
        public string MessageBox_SerialNumber_Warning;
        public string MessageBox_Key_Invalid_Warning;
        public string MessageBox_StartApp_Warning;
        public string MessageBox_Warning;

        /// <summary>
        /// Read from Functions.ini, where any nonzero value means true. It selects the reconnect
        /// path: dongle data is read without progress messages, and ViewShare skips the AP search
        /// and reconnects from saved pairing data.
        /// </summary>
        public static bool ReConnectionType = false;
        DongleConnectionController m_DongleConnectionController;
        public int m_DiscoveryMode = 1; //The discovery mode of discovery tab, 1:View/Wired, 2:IP Subnet, 3:UWB IP Subnet
        public int m_SupportMode;
        /// <summary>
        /// The order matters: the settings folder is fixed before the log path is built, the
        /// single-instance check runs before any window appears, and InitializeComponent runs
        /// before the serial-number controls are touched.
        /// </summary>
        public InitWindow()
        {
            bool bNotExist = false;
            // When Functions.ini exists, its Log section can rename the company and product folder
            // parts; the defaults match the field initializer.
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                TalviVel.GetIniFile objIniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string Company = objIniFile.GetStrValue("Log", "Company", "Renmelio");
                string Product = objIniFile.GetStrValue("Log", "Product", "nScreenShare");
                SettingFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData).ToString() + "\\" + Company + "\\" + Product + "\\";
                objIniFile.Dispose();
            }
            String[] cmdLineArgs = Environment.GetCommandLineArgs();
            Dictionary<string, string> optionsPair = new Dictionary<string, string>();

            // "/m" is the only switch without a value; every other argument is taken as a switch
            // and consumes the next argument as its value. Example: "app.exe /x 5 /m" gives {"/x":
            // "5", "/m": ""}.
            for (int idx = 1; idx < cmdLineArgs.Length;) {
                Utility.OutputDebugMessage("Parse args - arg:{0}", cmdLineArgs[idx]);
                if (cmdLineArgs[idx] == "/m") {
                    optionsPair.Add(cmdLineArgs[idx], "");
                    idx += 1;
                }
                else {
                    optionsPair.Add(cmdLineArgs[idx], cmdLineArgs[idx + 1]);
                    idx += 2;
                }
            }

            // "/m" turns off the single-instance check, and the flag is copied into the settings
            // further down.
            if (optionsPair.ContainsKey("/m")) {
                m_bMultiInstance = true;
            }

            // If the named mutex can be opened, another instance already created it, so this
            // process kills itself. Only a WaitHandleCannotBeOpenedException leads to creating the
            // mutex, and any other failure to open it also kills the process.
            if (!m_bMultiInstance) {
                try {

                    // Open Mutex 
                    m = Mutex.OpenExisting("DraveRia_MUX");
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    // Cannot open mutex, open a new one.
                    bNotExist = true;
                }
                catch {
                    Process.GetCurrentProcess().Kill();
                }

                if (bNotExist == true)
                {
                    MutexSecurity mSec = new MutexSecurity();
                    // Created as initially owned and stored in the field m, which keeps it
                    // referenced while the window lives, so later launches find it and exit.
                    m = new Mutex(true, "DraveRia_MUX");
                }
                else
                {
                    Process.GetCurrentProcess().Kill();
                }
            }

            // Settings are loaded before any mode decision below; the support and discovery modes
            // are copied into fields for the branching that follows.
            m_Setting = AppSetting.GetDefaultSetting();
            m_SupportMode = m_Setting.SupportMode;
            m_DiscoveryMode = m_Setting.m_DiscoveryMode;
            Console.WriteLine("20191212 - InitWindow - InitWindow is called - m_SupportMode = " + m_SupportMode);
            Console.WriteLine("20191212 - InitWindow - InitWindow is called - m_DiscoveryMode = " + m_DiscoveryMode);
            m_Setting.m_bMultiInstance = m_bMultiInstance;

            string sLogFilePath = SettingFolder + "PMPlayer.log";
            // Reuses the default PMSystem if one exists, otherwise creates it with a log file in
            // the settings folder. Each StartAP routine repeats the same pattern.
            PMSystem pmSystem = PMSystem.GetDefaultPMSystem();
            if (pmSystem == null)
            {				
			    pmSystem = new PMSystem(sLogFilePath);
            }
			PMSystem.OutputDebugMessage_F("In");

            // Constructed before the first GetDefaultGuiService call, which supplies every
            // progress and warning text below.
            new GuiService();

            // SearchAPName feeds CustomerInfo.m_PriorityName. ReConnectionType converts the
            // integer entry, so 1 gives true and 0 gives false.
            TalviVel.GetIniFile objIniFile2 = new TalviVel.GetIniFile(UiFolder + "\\Functions.ini");
            CustomerInfo.m_PriorityName = objIniFile2.GetStrValue("Functions", "SearchAPName", "ViewSync3");
            ReConnectionType = Convert.ToBoolean(objIniFile2.GetIntValue("Functions", "ReConnectionType", 0));
            // Topmost progress window whose tbkMsg text is updated at each step; Utility.RedrawUi
            // is called after each change, before the next long call.
            StartupWindow = new Startup();
            StartupWindow.ResetLanguage();
            StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_INITIAL_SYSTEM", "WarningWindow", "Initial system...");
            StartupWindow.Topmost = true;
            StartupWindow.Show();
            Mouse.OverrideCursor = null;
            // In SYVOMEX_ONLY or ALL support modes, Dual discovery reads no dongle and forces the
            // MultiCast share mode. The reconnect type reads the dongle without messages, and the
            // remaining case shows search and setting messages. Other support modes follow the
            // same two dongle branches without the Dual check.
            if (m_SupportMode == (int)SUPPORT_MODE.SYVOMEX_ONLY
                || m_SupportMode == (int)SUPPORT_MODE.ALL) {
                if (m_DiscoveryMode == (int)Utility.eDiscoveryMode.Dual) {
                    m_Setting.m_essmMode = Utility.eScreenShareMode.MultiCast;
                }
                else if (ReConnectionType) {
                    DongleControl.Init();
                    DongleControl.GetDongleData();
                }
                else {
                    StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_SEARCH_DONGLE", "WarningWindow", "Searching dongle...");
                    Utility.RedrawUi();
                    DongleControl.Init();
                    StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_INITIAL_SYSTEM_SETTING", "WarningWindow", "Initial system setting...");
                    Utility.RedrawUi();
                    DongleControl.GetDongleData();
                }
            }
            else if (ReConnectionType)
            {
                DongleControl.Init();
                DongleControl.GetDongleData();
            }
            else
            {
                StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_SEARCH_DONGLE", "WarningWindow", "Searching dongle...");
                Utility.RedrawUi();
                DongleControl.Init();
                StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_INITIAL_SYSTEM_SETTING", "WarningWindow", "Initial system setting...");
                Utility.RedrawUi();
                DongleControl.GetDongleData();
            }
            // With the reconnect type, only ViewShare with at least one pairing record may
            // continue. With only an OK button the result is never Yes, so any other combination
            // ends the process after the warning.
            if (ReConnectionType)
            {
                bool flag = true;// Check whether Dongle or Pairing Data Exist
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && m_Setting.m_psSetting.listPairingRecords.Count > 0)
                {
                    flag = false;
                }
				if (flag)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IDS_NO_DONGLE_OR_PAIRING_DATA", "WarningWindow", "No dongle or pairing data!"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    if (result != MessageBoxResult.Yes)
                    {
                        Process.GetCurrentProcess().Kill();
                    }
                }
            }
            // Searches for APs always in GoShare and Normal_MultiSaved, and in GoShare_MultiSaved
            // or ViewShare only when no pairing record exists. The Startup window is hidden once
            // TestConnect returns.
            if ((m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare) || 
                (m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved) ||
				((m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved ||
				m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)&& m_Setting.m_psSetting.listPairingRecords.Count == 0)) //Pairing data
            {
                bool bNotSearch = true;// Check whether Connection is Reconnection when Mode is View Share.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && ReConnectionType)
                {
                    bNotSearch = false;
                }
				if (bNotSearch) //avoid searching AP list at reconnection
				{
					StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("SEARCH_AP", "Startup", "Searching AP list...");
					Utility.RedrawUi();
					DongleControl.TestConnect();
					StartupWindow.Visibility = Visibility.Hidden;
				}
            }
            // Subscribes both handlers before StartAP, so the dongle connect started in
            // StartAP_MultiSaved drives the rest through DongleConnectionStatusChanged and
            // ConnectionStatusChanged.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && ReConnectionType &&
                m_Setting.m_psSetting.listPairingRecords.Count > 0)//重新嘗試連線
            {
                StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CONNECTING", "Startup", "Connecting...");
                Utility.RedrawUi();
                m_DongleConnectionController = DongleConnectionController.GetDefaultDongleConnectionController();
                DongleConnectionController.Init();
                m_DongleConnectionController.ConnectStatusChanged += new DongleConnectionController.ConnectStatusChangedEventHandler(DongleConnectionStatusChanged);
                NSSModel.NSSServer.GetDefaultNSSServer().ConnectStatusChanged += new NSSModel.NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            }
            // The dongle's role becomes part of the name: a role value R on machine PC1 gives
            // "ViewShare_R_PC1".
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                m_Setting.m_erRole = DongleControl.GetRole();
                HostName = "ViewShare_" + m_Setting.m_erRole.ToString() + "_";
                HostName += System.Net.Dns.GetHostName();
            }

            pmSystem.SetHostName(HostName);
            m_Setting.JoinerID = HostName;
			PMSystem.OutputDebugMessage_F("Mode: {0}, HostName: {1}", m_Setting.m_essmMode, HostName);
			// The window's controls, such as lbSerialNumber and btnOK, exist only after this call,
			// so ResetLanguage must come after it.
			InitializeComponent();

            object obj = this.FindResource("GlobalFontStyle");
            if (obj != null)
            {
                this.Style = (Style)obj;
            }

            // Closing this window shuts down the whole application through OnWindowClosed.
            this.Closed += new EventHandler(OnWindowClosed);

            ResetLanguage();
            AppSetting.LoadSetting(m_Setting);
            // Stays hidden unless a serial number has to be entered; the key-check branches call
            // Show to bring it back.
            this.Hide();
            // Must run before the registry block, because it sets bLicenseKeyCheck, which that
            // block and the final StartAP call depend on.
            GetSwitches();
            // Opened writable from the settings' registry path. When the key is absent, the
            // license, time zone and skin steps below are all skipped.
            m_RegistrySetting = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);
            if (m_RegistrySetting != null)
            {

                TimeZoneOffset = Convert.ToString(m_RegistrySetting.GetValue("TimeZone", ""));
                if (bLicenseKeyCheck)
                {

                    // The stored value decrypts to a MAC address followed by a 20-character key.
                    // For example, 12 hex digits plus 20 characters gives 32, and Substring(0, 12)
                    // yields the MAC. This layout matches what SetRegistryKey writes.
                    SerialNo = Convert.ToString(m_RegistrySetting.GetValue("SerialNumber", ""));
                    try
                    {
                        if (SerialNo != "")
                        {
                            TalviVel.KW_CryptoIni_AES encrypt = new TalviVel.KW_CryptoIni_AES();
                            SerialNo = encrypt.Decrypt(SerialNo);
                            string macAddr = SerialNo.Substring(0, SerialNo.Length - 20);
                            bool flag = false;
                            // Any Ethernet or Wi-Fi adapter whose address matches is enough, so
                            // the key stays valid even if adapter order changes.
                            // PhysicalAddress.ToString gives hex digits without separators, the
                            // same form GetMACAddress stores.
                            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                            {
                                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                                    || adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                                {
                                    if (macAddr == adapter.GetPhysicalAddress().ToString())
                                    {
                                        flag = true;
                                        break;
                                    }
                                }

                            }
                            // No adapter matches, so the window is shown and the user can enter a
                            // key again.
                            if (!flag)
                            {
                                System.Windows.MessageBox.Show(MessageBox_MacAdress_Compatible_Warning, MessageBox_Warning);
                                Show();
                            }
                            else
									{
                                // Only the last 20 characters are checked. When CheckSerialNo
                                // rejects them it has already shown the window, so nothing else is
                                // needed here.
                                SerialNo = SerialNo.Substring(SerialNo.Length - 20, 20);
                                CheckSerialNo(SerialNo);
                                if (InitWindow.isAccept)
                                {
                                    StartAP();
                                }
                            }
                        }
                        else
										{
                            // An empty stored value means no key was ever saved, so the user is
                            // asked to enter one.
                            System.Windows.MessageBox.Show(MessageBox_SerialNumber_Warning, MessageBox_Warning);
                            Show();

                        }

                    }
                    catch
                    {
                        // Covers a failed decryption or a decrypted value shorter than 20
                        // characters, where Substring throws; both are reported as an invalid key.
                        System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                        Show();
                    }
                }
                //timezone offset
					{
                    // Runs whenever the registry key exists, whatever the license setting. A
                    // stored "+8:00" becomes "8:00", while an empty value is computed from the
                    // system clock.
                    string[] findString;
                    if (TimeZoneOffset.Contains("+"))
                    {
                        findString = TimeZoneOffset.Split('+');
                        TimeZoneOffset = findString[1];
                    }
                    if (TimeZoneOffset == String.Empty)
                    {
                        GetTimeZoneOffset();
                    }
                    //ui skin
                    UiFolder = Convert.ToString(m_RegistrySetting.GetValue("UIFolder", System.Windows.Forms.Application.StartupPath + "\\UI\\Default\\"));
                    // A registry value names the file within UiFolder, such as "Background.png".
                    BackgroundSkin = UiFolder + "\\" + Convert.ToString(m_RegistrySetting.GetValue("BackgroundSkin", "Background.png"));
                    FunctionPanelSkin = UiFolder + "\\" + Convert.ToString(m_RegistrySetting.GetValue("FunctionPanelSkin", "FunctionPanel.png"));

                    // A missing folder resets all three paths to the Default folder. A missing
                    // background file resets only both file names, within whichever folder was
                    // chosen.
                    if (!System.IO.Directory.Exists(UiFolder))
						{
                        UiFolder = System.Windows.Forms.Application.StartupPath + "\\UI\\Default\\";
                        BackgroundSkin = UiFolder + "\\Background.png";
                        FunctionPanelSkin = UiFolder + "\\FunctionPanel.png";
                    }
                    if (!System.IO.File.Exists(BackgroundSkin))
							{
                        BackgroundSkin = UiFolder + "\\Background.png";
                        FunctionPanelSkin = UiFolder + "\\FunctionPanel.png";
                    }
                }
            }

            if (!System.IO.Directory.Exists(SettingFolder))
            {
                System.IO.Directory.CreateDirectory(SettingFolder);
            }
            // With the license check on, StartAP is reached only through an accepted stored key or
            // btnOK_Click.
            if (!bLicenseKeyCheck)
            {
                StartAP();
            }
        }
        #region TimeZone function
        /// <summary>
        /// Structure to use with the TimeZoneInformation method below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wYear;

            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wMonth;

            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wDayOfWeek;

            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wDay;

            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wHour;

            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wMinute;

            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wSecond;

            /// <summary>
            /// WORD->unsigned short
            /// </summary>
            public short wMilliseconds;
        }

        /// <summary>
        /// Structure to use with the GetTimeZoneInformation method below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TimeZoneInformation
        {
            /// <summary>
            /// Minutes to add to local time to get UTC, as in the Win32 TIME_ZONE_INFORMATION
            /// structure; UTC+8 gives -480.
            /// </summary>
            public int bias;

            /// <summary>
            /// A fixed 32-character inline buffer, matching the WCHAR[32] field in the native
            /// structure so the later fields land at the right offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string standardName;

            /// <summary>
            /// Kept private but still declared, because the sequential layout needs every native
            /// field in order.
            /// </summary>
            private SYSTEMTIME standardDate;

            public int standardBias;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string daylightName;

            private SYSTEMTIME daylightDate;

            public int daylightBias;
        }

        /// <summary>
        /// Retrieves the current time zone settings.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetTimeZoneInformation(out TimeZoneInformation lpTimeZoneInformation);

        /// <summary>
        /// Stores the current time zone offset (e.g. -4:00, 5:00).
        /// </summary>
        private void GetTimeZoneOffset()
        {
            // The final value comes from formatting DateTime.Now with "zzz": "+08:00" becomes
            // "08:00", while "-05:00" keeps its sign. Any exception leaves the previous value.
            TimeZoneInformation tzi;
            GetTimeZoneInformation(out tzi);
            try
            {
                string s = string.Format("{0:zzz}", DateTime.Now);
                if (s.Contains("+"))
                {
                    string[] findString = s.Split('+');
                    s = findString[1];
                }
                TimeZoneOffset = s;
            }
            catch
            {
            }
        }
        #endregion
        #region Multi Language
        /// <summary>
        /// Closing the init window ends the whole application, including any panels still open.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }
        #endregion

        /// <summary>
        /// Holds the single-instance mutex created in the constructor; it stays null when "/m" is
        /// given.
        /// </summary>
        private Mutex m;

        RegistryKey m_RegistrySetting;
        bool m_bMultiInstance = false;

        /// <summary>
        /// Hides first, then checks the typed key. When the key is accepted, it is stored encrypted
        /// before start-up. When it is rejected, CheckSerialNo shows the window again.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            SerialNo = this.tbSerialNumber.Text.ToString();

            CheckSerialNo(SerialNo);
            if (InitWindow.isAccept)
            {
                SetRegistryKey(SerialNo);
                StartAP();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Strips unwanted characters first; an empty result just shows the window again with no
        /// message. The customer, product and serial parts are read with widths 4 and 3, and a null
        /// part means an invalid key. The first two serial characters are the major value, and only
        /// "03" or "05" is accepted, so "05..." passes and "04..." does not. Any exception is
        /// reported as an invalid key.
        /// </summary>
        private void CheckSerialNo(string key)
        {
            key = KeyTransform.RemoveUnusedChar(key);
            if (key != "")
            {
                try
                {
                    string realCustomerID;
                    string productID;
                    string realSerialNumber;
                    //get ProductID etc

                    realCustomerID = KeyTransform.GetCustomerID(key, 4);   //first 4 byte
                    productID = KeyTransform.GetProductID(key, 4, 3);
                    realSerialNumber = KeyTransform.GetSerialNumber(key, 4, 3);
                    if (realCustomerID == null || productID == null || realSerialNumber == null)
                    {
                        System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                        this.Show();
                        return;
                    }
                    string strMajor = realSerialNumber.Substring(0, 2);
                    realSerialNumber = realCustomerID + realSerialNumber.Substring(2, realSerialNumber.Length - 2);
                    if (strMajor == "03" || strMajor == "05")
                    {
                        InitWindow.isAccept = true;
                    }
                    else
                    {

                        System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                        this.Show();
                        return;
                    }
                }
                catch
                {
                    System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                    this.Show();
                }

            }
            else
            {

                this.Show();
            }

        }

        /// <summary>
        /// Stores AES-encrypted MAC-plus-key text under "SerialNumber", the layout the constructor
        /// decrypts and splits. If no MAC is found, the application shuts down without storing
        /// anything; a missing registry key also stores nothing.
        /// </summary>
        private void SetRegistryKey(string key)
        {
            key = KeyTransform.RemoveUnusedChar(key);
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);

            if (regKey != null)
            {

                TalviVel.KW_CryptoIni_AES encrypt = new TalviVel.KW_CryptoIni_AES();
                // Uses the first Ethernet or Wi-Fi adapter. The constructor's check accepts any
                // matching adapter, so this choice does not need to stay first.
                string macAddr = GetMACAddress();
                if (macAddr == "")
                {
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
                string tmp = macAddr + key;
                string value = encrypt.Encrypt(tmp);
                regKey.SetValue("SerialNumber", value);
            }
        }

        /// <summary>
        /// Scheme 0 always uses MainPanel; otherwise m_AdminPanelMode picks the old or new admin
        /// panel. These panels are assigned by StartAP_MultiSaved and StartAP_Normal.
        /// </summary>
        public static void ShowAdminControlPanel()
        {
            if (m_Setting.m_AdmControlPanelScheme == 0)
                AdminPanel = MainPanel;
            else
            {
                if (m_AdminPanelMode == 0)
                    AdminPanel = m_AdmControlPanel;
                else
                    AdminPanel = m_NewAdmControlPanel;
            }
            AdminPanel.Show();
        }

        public static void ChangeAdminPanelMode(int mode)
        {
            // Takes effect at the next ShowAdminControlPanel call, which reads this mode.
            m_AdminPanelMode = mode;
            if (mode == 0)
            {
                if (m_AdmControlPanel == null) return;
            }
            else if (mode == 1)
            {
                if (m_NewAdmControlPanel == null) return;
            }
        }

        public static void HideAdminControlPanel()
        {
            // Hides whichever window ShowAdminControlPanel last chose.
            AdminPanel.Hide();
        }

        public static void ShowDocumentSharePanel(int SelectedFunction)
        {
            // Shows the document panel created by StartAP_MultiSaved or StartAP_Normal.
            m_DocumentPanel.Show();
        }
        public static void HideDocumentSharePanel()
        {
            m_DocumentPanel.Hide();
        }

        public static bool IsDocumentSharePanelVisible()
        {
            return m_DocumentPanel.IsVisible;
        }
        public static int UncheckedDownloadSessionCount()
        {
            // Count of new share sessions the document panel reports as not yet seen.
            return m_DocumentPanel.UndiscoverNewShareSessionCount;
        }

        /// <summary>
        /// Start-up for ViewShare, GoShare_MultiSaved and Normal_MultiSaved. It prepares pairing,
        /// then creates the mirror and panels.
        /// </summary>
        void StartAP_MultiSaved()
        {
            string sLogFilePath = SettingFolder + "PMPlayer.log";
            PMSystem pmSystem = PMSystem.GetDefaultPMSystem();
            if (pmSystem == null)
            {
                pmSystem = new PMSystem(sLogFilePath);
            }

            NSSServer pobjServer = NSSServer.GetDefaultNSSServer();
            pobjServer.AllowConnectFormerRx = m_Setting.AllowConnectFormerRx;
            SetPwdWindow = new SetAdmPwd();

            //If it is ViewShare mode and system connected with dongle at first,
            //and not disconnect each other.
            //動態判斷conf檔，確保流程在每次執行過程都會判斷
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                if (ReConnectionType)
                {
                    #region 上一次程式結束時，有pairing data 
                    if (m_Setting.m_psSetting.listPairingRecords.Count>=0)
                    {
                        // For ViewShare with the reconnect type, the constructor has already ended
                        // the process when no pairing record existed. So index 0 is present here,
                        // and that record becomes the current one.
                        m_Setting.m_prRecord = m_Setting.m_psSetting.listPairingRecords[0];
                    }
                    else
                    {
                        PairingWin = new PairingWindow();
                    }
                    #endregion   
                }
                else
                {
                    PairingWin = new PairingWindow();
                }
            }
            else
            {
                PairingWin = new PairingWindow();
            }

            // In ViewShare reconnect, StartConnect begins the dongle connection, and the handlers
            // subscribed in the constructor carry it on. Otherwise the pairing window is shown
            // minimized and then hidden, leaving it open but invisible for later use.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved ||
                m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                StartupWindow.Visibility = Visibility.Visible;
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare &&
                    ReConnectionType)
                {
                    #region 上一次程式結束時，有pairing data 自動連線到Dongle
                    if (m_Setting.m_psSetting.listPairingRecords.Count >= 0)
                    {
                        DongleConnectionController.StartConnect();
                    }
                    #endregion
                }
                else
                {
                    PairingWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    PairingWin.WindowState = WindowState.Minimized;
                    PairingWin.Show();
                    PairingWin.Hide();
                }
            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved)
            {
                StartupWindow.Visibility = Visibility.Hidden;
                BitmapImage bitmap = new BitmapImage(new Uri(InitWindow.UiFolder + "PairingWindow\\WifiPairing_2_bg_small.png"));
                PairingWin.Width = PairingWin.Background_Small_Width;
                PairingWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                PairingWin.WindowState = WindowState.Normal;
                PairingWin.Show();
                PairingWin.Activate();
            }

            // The mirror must be assigned before the display-change subscription, since the
            // handler calls it. All panels share this one mirror.
            m_ScreenMirror = new NSSScreenMirror();
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            MainPanel = new PanelForm(m_ScreenMirror);
            m_AdmControlPanel = new AdminControlPanel(m_ScreenMirror);
            m_NewAdmControlPanel = new NewAdminControlPanel(m_ScreenMirror);
            m_DocumentPanel = new DocumentSharePanel();
        }

        /// <summary>
        /// Start-up for modes not routed elsewhere; the panels are created first, then it may stop
        /// early for the self-test dialog, which opens the setup window itself.
        /// </summary>
        void StartAP_Normal()
        {
            string sLogFilePath = SettingFolder + "PMPlayer.log";
            PMSystem pmSystem = PMSystem.GetDefaultPMSystem();
            if (pmSystem == null)
            {
                pmSystem = new PMSystem(sLogFilePath);
            }

            NSSServer pobjServer = NSSServer.GetDefaultNSSServer();
            pobjServer.AllowConnectFormerRx = m_Setting.AllowConnectFormerRx;
            SetPwdWindow = new SetAdmPwd();
            // The panels exist before any window of this start, the self-test one included, can use them.
            m_ScreenMirror = new NSSScreenMirror();
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            MainPanel = new PanelForm(m_ScreenMirror);
            m_AdmControlPanel = new AdminControlPanel(m_ScreenMirror);
            m_NewAdmControlPanel = new NewAdminControlPanel(m_ScreenMirror);
            m_DocumentPanel = new DocumentSharePanel();
            //
            // are you going to show self-test diag confirmation dialog every time this program starting. 
            //
            if (bSelfTestSelection)
            {

                // If the diagnostics tool is not running, SelfTestConfirmation decides what opens
                // next. If it is running, the setup window is created hidden and the application
                // stays in the background after a warning.
                bool flag = CheckProcessExist();

                if (flag == false)
                {
                    SelfTestConfirmation();
                    return;			// return, and stay hide by invoked method
                }
                else
                {
                    SetupWindowSF = new SetupWindow();
                    SetupWindowSF.Hide();
                    System.Windows.MessageBox.Show(MessageBox_StartApp_Warning);
                    return;
                }

            }
            else
            {
                SetupWindowSF = new SetupWindow();
            }

            // Modes other than Normal create the setup window minimized and then hide it, start
            // scanning and show "Auto login..."; Normal mode shows the setup window and gives it
            // focus.
            if (m_Setting.m_essmMode != Utility.eScreenShareMode.Normal)
            {
                StartupWindow.Show();
                SetupWindowSF.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                SetupWindowSF.WindowState = WindowState.Minimized;
                SetupWindowSF.Show();
                SetupWindowSF.Hide();
                NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
                StartupWindow.Visibility = Visibility.Visible;
                StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("AUTO_LOGIN", "Startup", "Auto login...");
                Utility.RedrawUi();
            }
            else
            {
                SetupWindowSF.Show();
                SetupWindowSF.Activate();
            }
        }

        /// <summary>
        /// Dispatches on the share mode: the three multi-saved or ViewShare modes, MultiCast, and
        /// every other mode through StartAP_Normal.
        /// </summary>
        void StartAP()
        {
            Console.WriteLine("20191212 - InitWindow - StartAP is called - m_essmMode = " + m_Setting.m_essmMode);
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare ||
                m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved ||
                m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved)
            {
                StartAP_MultiSaved();
            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.MultiCast)
            {
                StartAP_MultiCast();
            }
            else
            {
                StartAP_Normal();
            }
        }

        /// <summary>
        /// MultiCast uses an NSSScreenMultiCast mirror and its own MultiCastPanel. MainPanel, the
        /// admin panels and the document panel are not created here, and no display-change handler
        /// is added.
        /// </summary>
        void StartAP_MultiCast()
        {
            StartupWindow.Visibility = Visibility.Hidden;
            string sLogFilePath = SettingFolder + "PMPlayer.log";
            PMSystem pmSystem = PMSystem.GetDefaultPMSystem();
            if (pmSystem == null)
            {
                pmSystem = new PMSystem(sLogFilePath);
            }

            NSSServer pobjServer = NSSServer.GetDefaultNSSServer();
            pobjServer.GetPMSystem().StartScanBelongings();
            m_ScreenMirror = new NSSScreenMultiCast();
            Console.WriteLine("StartAP_MultiCast - m_ScreenMirror feature id = " + m_ScreenMirror.m_FeatureID);
            MultiCastPanel multiCastPanel = new MultiCastPanel(m_ScreenMirror);
            multiCastPanel.Show();
        }
        /// <summary>
        /// Subscribed by StartAP_MultiSaved and StartAP_Normal right after m_ScreenMirror is
        /// assigned.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            m_ScreenMirror.OnScreenChanged();
        }

        private bool CheckProcessExist()
        {
            // True when at least one process with this exact name is running.
            Process[] processes = System.Diagnostics.Process.GetProcessesByName("ScreenShare Diagnostics");
            if (processes.Length == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// An empty registry value is first run: it writes "NO" and shows the modal dialog. "NO"
        /// shows the dialog again, and any other value opens the setup window directly. With no
        /// registry key nothing opens. ShowDialog blocks until the dialog closes.
        /// </summary>
        private void SelfTestConfirmation()
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);

            if (regKey != null)
            {
                DontShowAgain = Convert.ToString(regKey.GetValue("DontShowAgain", ""));

                if (DontShowAgain == "")
                {
                    regKey.SetValue("DontShowAgain", "NO");
                    DiagConfirmation diagConfirmation = new DiagConfirmation();
                    diagConfirmation.ShowDialog();
                }
                else if (DontShowAgain == "NO")
                {
                    DiagConfirmation diagConfirmation = new DiagConfirmation();
                    diagConfirmation.ShowDialog();
                }
                else
                {
                    SetupWindowSF = new SetupWindow();
                    SetupWindowSF.Show();
                }
            }
        }

        /// <summary>
        /// Returns the first Ethernet or Wi-Fi adapter's address in enumeration order, as hex
        /// digits without separators. When none exists it warns and returns "", which
        /// SetRegistryKey treats as failure.
        /// </summary>
        private string GetMACAddress()
        {
            string macAddress = "";

            bool flag = false;
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    || adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                )
                {
                    macAddress = adapter.GetPhysicalAddress().ToString();
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                System.Windows.MessageBox.Show(MessageBox_MacAdress_Warning);
            }
            return macAddress;
        }



        /// <summary>
        /// Without Functions.ini every switch keeps its default, so the license check stays off.
        /// Nonzero integers mean true. The LAN protocol value is posted as a notification under
        /// "VALUE". An exception keeps whatever values were read before it.
        /// </summary>
        public void GetSwitches()
        {
            string FunctionSettingFile = UiFolder + "\\Functions.ini";
            if (!File.Exists(FunctionSettingFile))
                return;
            TalviVel.GetIniFile objIniFile = new TalviVel.GetIniFile(FunctionSettingFile);
            try
            {
                bLicenseKeyCheck = Convert.ToBoolean(objIniFile.GetIntValue("LicenseKeyCheck", "Enable", 0));
                bSelfTestSelection = Convert.ToBoolean(objIniFile.GetIntValue("SelfTestDialog", "Enable", 0));
                m_bWaitingTime = Convert.ToInt32(objIniFile.GetIntValue("Functions", "WaitingDiscoveryTime", 20));
                int iLanAdvProtocol = objIniFile.GetIntValue("Functions", "LanAdvProtocol", 0);
                NotificationManagerManaged objNotification = NotificationManagerManaged.defaultNotificationManager();
                Dictionary<string, object> info = new Dictionary<string, object>();
                info.Add("VALUE", iLanAdvProtocol);
                objNotification.PostNotification("PM_LanDomain_Config_AdvProtocol", info);
            }
            catch
            {
            }
            objIniFile.Dispose();
        }

        /// <summary>
        /// For each text, an InitWindow entry in Functions.ini can give the language string ID, or
        /// the built-in ID is used. GuiService then looks that ID up, with the English text passed
        /// as the third argument.
        /// </summary>
        public void ResetLanguage()
        {
            string TabName = "InitWindow";
            string FunctionSettingFile = InitWindow.UiFolder + "\\Functions.ini";
            if (!File.Exists(FunctionSettingFile))
                return;
            TalviVel.GetIniFile objIniFile = new TalviVel.GetIniFile(FunctionSettingFile);

            try
            {
                this.Title = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "WINDOW_TITLE", "TITLE"), TabName, CustomerInfo.m_NssProductionName);
                this.lbSerialNumber.Content = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "TEXTBOX_SERIALNUMBER", "SERIALNUMBER"), TabName, "Serial Number");
                this.btnOK.Content = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "BUTTTON_OK", "OK"), TabName, "OK");
                this.btnExit.Content = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "BUTTTON_EXIT", "EXIT"), TabName, "EXIT");
                this.MessageBox_MacAdress_Warning = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "MESSAGEBOX_MACADDRESS_WARNING", "MACADDRESS_WARNING"), TabName, "Can't find available MAC address, ScreenShare is not able to store product serial number.\nPlease check your network settings");
                this.MessageBox_MacAdress_Compatible_Warning = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "MESSAGEBOX_MACADDRESS_COMPATIBLE_WARNING", "MACADDRESS_COMPATIBLE_WARNING"), TabName, "Key is invalid!!\nCan't find compatible MAC address in this system, please check your network settings or re-enter product serial number.");
                this.MessageBox_SerialNumber_Warning = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "MESSAGEBOX_SERIALNUMBER_WARNING", "SERIALNUMBER_WARNING"), TabName, "Please Enter Serial Number.");
                this.MessageBox_Key_Invalid_Warning = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "MESSAGEBOX_KEY_INVALID_WARNING", "KEY_INVALID_WARNING"), TabName, "Key is invalid!!");
                this.MessageBox_StartApp_Warning = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "MESSAGEBOX_STARTAPP_WARNING", "STARTAPP_WARNING"), TabName, "Launch ScreenShare in background since Diagnostic tool is running!");
                this.MessageBox_Warning = GuiService.GetDefaultGuiService().GetLanuageString(objIniFile.GetStrValue(TabName, "WARNING", "WARNING"), TabName, "Warning");
            }
            catch
            {
            }

            objIniFile.Dispose();

        }
        #region ---------Self test and connection------------------
        /// <summary>
        /// Cached self-test window, shared by every caller of GetSelfTester until it closes.
        /// </summary>
        private static SelfTestWindow m_SelfTestWin = null;
        /// <summary>
        /// Created and shown once, then the same window is returned on each later call until it closes.
        /// </summary>
        public static SelfTestWindow GetSelfTester()
        {
            if (m_SelfTestWin != null) return m_SelfTestWin;

            m_SelfTestWin = new SelfTestWindow();
            // Clearing the cache on close makes the next call build and show a fresh window.
            m_SelfTestWin.Closed += (s, e) => m_SelfTestWin = null;
            // Receives MainPanel and the new admin panel, so a StartAP routine that creates them
            // must have run first.
            m_SelfTestWin.SetPanel(MainPanel, m_NewAdmControlPanel);
            m_SelfTestWin.Show();
            return m_SelfTestWin;
        }
        private void DongleConnectionStatusChanged(
          Object Sender
          , int oldValue
          , int newValue
          )
        {
            // Only the start (WiFiSearching) and Wi-Fi connected states start work; ServerConnected
            // hides the start-up window and other states do nothing here.
            if (newValue == (int)DongleConnectionState.kDongle_ConnectionState_Init)
                return;
            // WiFiSearching triggers WifiConnect, and WiFiConnected then triggers StartScan, so
            // the dongle connection advances one state at a time.
            if (newValue == (int)DongleConnectionState.kDongle_ConnectionState_WiFiSearching)
            {
                DongleConnectionController.WifiConnect();
            }
            else if (newValue == (int)DongleConnectionState.kDongle_ConnectionState_WiFiConnecting)
            {
            }
            else if (newValue == (int)DongleConnectionState.kDongle_ConnectionState_WiFiConnected)
            {
                DongleConnectionController.StartScan();
            }
            else if (newValue == (int)DongleConnectionState.kDongle_ConnectionState_ServerDiscovering)
            {
            }
            else if (newValue == (int)DongleConnectionState.kDongle_ConnectionState_ServerConnecting)
            {

            }
            else if (newValue == (int)DongleConnectionState.kDongle_ConnectionState_ServerConnected)
            {
                // Reaching the server ends the connecting phase, so the progress window is hidden.
                if (StartupWindow != null)
                    StartupWindow.Visibility = Visibility.Hidden;
            }
        }

        private void ConnectionStatusChanged(
          Object Sender
          , int oldValue
          , int newValue
          )
        {

            #region 動態判斷conf檔，確保流程通每次執行至此會都判斷
            // Connected to Disconnected means a lost connection being retried: panels are hidden and, in
            // ViewShare, the dongle is found again before reconnecting.
            if (oldValue == (int)NSSServer.ConnectionStatus.Connected && newValue == (int)NSSServer.ConnectionStatus.Disconnected)
            {
                // Shows "Connecting..." and hides both panels while the connection is being
                // recovered.
                PMSystem.OutputDebugMessage_F("Start Re-Connect");
                StartupWindow.Visibility = Visibility.Visible;
                StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CONNECTING", "Startup", "Connecting...");
                Utility.RedrawUi();
                if (MainPanel != null)
                    MainPanel.Hide();
                if (AdminPanel != null)
                    AdminPanel.Hide();

                Utility.RedrawUi();

                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    // Looks for the dongle drive by the profile's label; reconnecting starts only
                    // when the dongle was not removed.
                    DongleControl.SearchDrive(m_Setting.m_pdProfile.sLabelName);
                    if (!DongleControl.dongleRemove)
                    {
                        DongleConnectionController.StartConnect();
                    }
                }
                // The LED status is reset after every lost connection, in any mode.
                DongleControl.ResetLedStatus();
            }
            else if (newValue == (int)NSSServer.ConnectionStatus.Connected)
            {
                NSSServer pobjServer = NSSServer.GetDefaultNSSServer();
                // A connection from any state hides the init window and shows MainPanel.
                this.Hide();
                MainPanel.Show();
                return;
            }
            else if (newValue == (int)NSSServer.ConnectionStatus.Disconnected)
            {
                // Disconnected reached from any state other than Connected hides the panels
                // without trying to reconnect.
                MainPanel.Hide();
                if (AdminPanel != null && AdminPanel.IsVisible) //hide AdminPanel.
                {
                    AdminPanel.Hide();
                }
            }
            #endregion
        }
        #endregion //-------------------------
    }
}
