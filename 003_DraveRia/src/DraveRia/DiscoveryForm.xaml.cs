using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections;
using System.IO;
using System.Timers;
using NSSModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using IxroVo;
using TalviVel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for DiscoveryForm.xaml
    /// </summary>
    public partial class DiscoveryForm : System.Windows.Window, BelongingsScanObserver
    {
        /// <summary>
        /// Static routed commands shared by every instance; the constructor adds the Alt+F4 and
        /// Ctrl+Alt+D gestures to them and binds them to closeWindows and scDebugMode through this
        /// window's CommandBindings.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        public ShowVideo m_pShowVideo;
        /// <summary>
        /// Set to true on the first addDiscoverBelongingRecord call, before any filtering, so even
        /// a record that is then dropped as a duplicate counts as found. CheckRecordsAction reads
        /// it to decide whether to show the connect-to-Wi-Fi warning.
        /// </summary>
        private bool m_bRecordFound = false;
        /// <summary>
        /// One-shot timer whose interval is InitWindow.m_bWaitingTime seconds; it fires on a
        /// thread-pool thread, which is why OnTimedEvent marshals to the Dispatcher. Checking
        /// cbxEnable stops it, unchecking restarts the full interval, and AutoPlay disables it so
        /// no warning appears after a successful automatic connect.
        /// </summary>
        public System.Timers.Timer tmDiscoveryTimer;
        public static DiscoveryForm m_pThis = null;
        private string m_strCompany = "";
        private string m_strProduct = "";
        /// <summary>
        /// Records in the same order as the strings in cbSelectServer.
        /// cbSelectServer_SelectionChanged and VerifySelectrecord index this list with
        /// cbSelectServer.SelectedIndex, so every add or remove here has to be matched by the same
        /// change to the combo items.
        /// </summary>
        public ArrayList m_ServerRecord = new ArrayList();
        HwndSource hwndSource;
        HwndSourceHook hshHwndSourceHook;
        NSSServer m_Server;
        public AppSetting m_Setting;
        /// <summary>
        /// Set by OnReturnGetRes when the device reports band 2 or 5; OnWatchDogEvent reads it on
        /// each tick to stop waiting.
        /// </summary>
        private bool m_bReturn = false;
        /// <summary>
        /// Static tick counter for the watchdog, starting at 1 and incremented on every tick
        /// without a reply. Traced: ticks one to five raise it from 1 to 6; on the sixth tick,
        /// about six seconds after enabling, it is greater than 5, so the timeout box is shown and
        /// the process is killed.
        /// </summary>
        private static int m_nWatchDogCount = 1;
        private static System.Timers.Timer tmWatchDogTimer;

        /// <summary>
        /// English defaults for the message texts. ResetLanguage overwrites them with translated
        /// strings when Functions.ini exists; its fallback for the PeerNotAccept text differs from
        /// the default set here.
        /// </summary>
        public string MessageBox_kPMSError_PeerUnreachable_Warning = "WiFi signal is unstable, Try moving closer please.";
        public string MessageBox_kPMSError_PeerNotAccept_Warning = "This syverio is keeping in use, please wait a second.";
        public string MessageBox_kPMSError_AuthenticationFailed_Warning = "Login Fail! Please check login code again.";
        public string MessageBox_kPMSError_PeerNotAccept_MaxClient_Warning = "Unable to login! Over max clients.";
        public string MessageBox_kPMSError_Other_Error_Warning = "Other error.";
        public string MessageBox_RadioBand_2_4_GHZ_Warning = "Use 5G. Adjust setting of device, please.";
        public string MessageBox_RadioBand_5_GHZ_Warning = "Radio Band is in 5G preferred, please turn Radio Band to 2.4G preferred!";
        public string MessageBox_Connect_Wifi_Message_Warning = "Please connect Wi-Fi to ";
        public string MessageBox_TimeOut_Message_Warning = "Timeout for waiting response, please reboot device.";
        public string MessageBox_kPMSError_NotAllow_Warning = "The software serial number does not support this function, please contact Seldarex customer service!";
        public string MessageBox_Warning = "Warning";
        public string Connect_Failed_Message = "Connection Failed!";
        public string Messagebox_IP_IPFormatFail ="Please check IP format";
        public string IMB_Connect = "Connect";
        public string IMB_Exit = "Exit";
        public string Messagebox_Check_Devices_version = "New version of firmware is avalible. Please upgrade or choose another server.";
        public string MessageBox_Device_not_found = "Device not found";
        private ImageButton imb_close;
        private ImageButton imb_connect;
        /// <summary>
        /// True only when Functions.ini sets FindServerByIp to a non-zero value; imConnect_Action
        /// reads the IP boxes only when this flag and cbxEnable are both set.
        /// </summary>
        bool findIPenable = false;
        /// <summary>
        /// TbList holds the four IP octet boxes and LBList the three dot labels, in left-to-right
        /// order. The order matters: tbIPaddr_KeyDown moves focus to the next index, and
        /// imConnect_Action joins the box texts with dots in index order.
        /// </summary>
        ArrayList TbList = new ArrayList();
        ArrayList LBList = new ArrayList();
        /// <summary>
        /// Flipped only by StartSpinAction and StopSpinAction (scan events 3 and 5) and cleared
        /// after a successful login; it decides whether a refresh click starts or stops LAN domain
        /// probing.
        /// </summary>
        private bool m_bDomainProbing = false;
        private string InputMethod;
        private short[] langIDs;

        /// <summary>
        /// Values are compared with record.m_CommWay by casting to IxroVo.DiscoveryWay, which works
        /// by numeric value, so these numbers have to match that enum's values. makerecord marks
        /// typed-in records with 0, the DC_MANUAL value.
        /// </summary>
        private enum DiscoveryWay
        {
            DC_MANUAL = 0,
            DC_Lan = 1,
            DC_Jingle = 2,
        }
        public Process serverProcess = null;
        /// <summary>
        /// The order of the steps matters: TbList, LBList and both ImageButtons must exist before
        /// ChangeLocation, which positions and configures them, and ResetLanguage runs after
        /// ChangeLocation so the translated imb_connect and imb_close texts replace the fixed
        /// "Connect" and "Exit" set there.
        /// </summary>
        public DiscoveryForm()
        {
            InitializeComponent();

            object resFont = FindResource("GlobalFontStyle");
            if (resFont != null)
            {
                Style = (Style)(resFont);
            }

            // Without Functions.ini the company stays empty, the product name keeps its default
            // and IP entry stays off. m_strProduct is used as the prefix of the Wi-Fi and busy
            // messages.
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile info = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_strCompany = info.GetStrValue("Information", "Company", "");
                m_strProduct = info.GetStrValue("Information", "Product", "nScreenShare");
                if (Convert.ToBoolean(info.GetIntValue("Functions", "FindServerByIp", 0)))
                    findIPenable = true;
                info.Dispose();
            }

            // Registering as the PMSystem's BelongingsScanObserver is how discovery callbacks
            // reach addDiscoverBelongingRecord, delDiscoverBelongingRecord and OnScanEvent on this
            // instance.
            m_Server = NSSServer.GetDefaultNSSServer();
            PMSystem m_PMSystem = m_Server.GetPMSystem();
            m_PMSystem.m_BelongingsScanObserver = this;
            m_Setting = AppSetting.GetDefaultSetting();
            cbSelectServer.SelectionChanged += cbSelectServer_SelectionChanged;

            grServerDetial.Visibility = Visibility.Collapsed;

            btConnect.Click += btConnect_Click;
            btSetting.Click += btSetting_Click;
            btClose.Click += btClose_Click;

            //choose image of Close event
            imClose.MouseEnter += imClose_MouseEnter;
            imClose.MouseLeave += imClose_MouseLeave;
            imClose.MouseLeftButtonDown += imClose_MouseLeftButtonDown;

            imConnect.MouseEnter += imConnect_MouseEnter;
            imConnect.MouseLeave += imConnect_MouseLeave;
            imConnect.MouseLeftButtonDown += imConnect_MouseLeftButtonDown;

            cbxEnable.Checked += cbxEnable_Checked;
            cbxEnable.Unchecked += cbxEnable_Unchecked;
            cbxEnable.Visibility = Visibility.Collapsed;

            // The octet boxes share one set of key and focus handlers and start collapsed;
            // ChangeLocation makes them visible only when Position.ini asks for it.
            TbList.Add(tbIPaddr1);
            TbList.Add(tbIPaddr2);
            TbList.Add(tbIPaddr3);
            TbList.Add(tbIPaddr4);

            for (int i = 0; i < TbList.Count; i++)
            {
                ((TextBox)TbList[i]).KeyDown += tbIPaddr_KeyDown;
                ((TextBox)TbList[i]).KeyUp += tbIPaddr_KeyUp;
                ((TextBox)TbList[i]).GotFocus += tbIPaddr_GotFocus;
                ((TextBox)TbList[i]).LostFocus += tbIPaddrm_LostFocus;
                ((TextBox)TbList[i]).Visibility = Visibility.Collapsed;
            }

            LBList.Add(lbDot1);
            LBList.Add(lbDot2);
            LBList.Add(lbDot3);
            for (int i = 0; i < LBList.Count; i++)
            {
                ((Label)LBList[i]).Content = ".";
            }

            // Both ImageButtons are built in code, start collapsed and are added to grBase below;
            // Position.ini decides whether they appear.
            imb_connect = new ImageButton();
            imb_connect.ImageLoad = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Connect.png"));
            imb_connect.ImageUp = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Connect_O.png"));
            imb_connect.ImageDown = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Connect_P.png"));
            imb_connect.ImageHover = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Connect_O.png"));
            imb_connect.Visibility = System.Windows.Visibility.Collapsed;
            imb_connect.Name = "connect";
            imb_connect.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imbConnect_MouseLeftButtonDown);
            imb_connect.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(imbConnect_MouseLeftButtonUp);
            imb_connect.MouseLeave += new System.Windows.Input.MouseEventHandler(imb_connect_MouseLeave);

            imb_close = new ImageButton();
            imb_close.ImageLoad = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button.png"));
            imb_close.ImageUp = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button_O.png"));
            imb_close.ImageDown = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button_P.png"));
            imb_close.ImageHover = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button_O.png"));
            imb_close.Visibility = System.Windows.Visibility.Collapsed;
            imb_close.Name = "close";
            imb_close.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imbClose_MouseLeftButtonDown);
            imb_close.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(imbClose_MouseLeftButtonUp);
            imb_close.MouseLeave += new System.Windows.Input.MouseEventHandler(imb_close_MouseLeave);

            this.grBase.Children.Add(imb_connect);
            this.grBase.Children.Add(imb_close);

            // ChangeLocation, LoadImage and ResetLanguage each return early, leaving XAML and
            // constructor state in place, when their INI file is missing.
            ChangeLocation();
            LoadImage();
            ResetLanguage();
            ChangeFontSize();

            // Interval in milliseconds is the waiting time in seconds times 1000; for example a
            // waiting time of 5 gives 5000 ms. With AutoReset false it fires once per Start.
            tmDiscoveryTimer = new System.Timers.Timer(InitWindow.m_bWaitingTime * 1000);
            tmDiscoveryTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmDiscoveryTimer.AutoReset = false;
            tmDiscoveryTimer.Enabled = true;

            //imgRefresh
            btnRefresh.Type = ImageButton.ButtonType.PUSH_BUTTON;
            btnRefresh.ImageUp = new BitmapImage(
                new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\refresh.png", UriKind.Absolute));
            btnRefresh.ImageLoad = new BitmapImage(
                new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\refresh.png", UriKind.Absolute));
            btnRefresh.ImageHover = new BitmapImage(
                new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\refresh_o.png", UriKind.Absolute));
            btnRefresh.ImageDown = new BitmapImage(
                new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\refresh_p.png", UriKind.Absolute));
            btnRefresh.ImageDisable = new BitmapImage(
                new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\refresh_p.png", UriKind.Absolute));

            btnRefresh.Click += btnRefresh_Click;
            btnRefresh.MouseLeftButtonDown += btnRefresh_MouseLeftButtonDown;

            // Repeats every second but stays disabled until SetStatus sends GetRadioBand;
            // OnWatchDogEvent disables it again on reply or timeout.
            tmWatchDogTimer = new System.Timers.Timer(1000);
            tmWatchDogTimer.Elapsed += new ElapsedEventHandler(OnWatchDogEvent);
            tmWatchDogTimer.AutoReset = true;
            tmWatchDogTimer.Enabled = false;

            // The gestures are added to the static commands, and the bindings to this window, so
            // the shortcuts act only while this window has focus.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));
            this.grBase.MouseLeftButtonDown += grBase_MouseLeftButtonDown;
            return;
        }
        /// <summary>
        /// Drags the window held in InitWindow.SetupWindowSF rather than this instance. DragMove
        /// requires the left button to be down, which is why the state is checked first.
        /// </summary>
        private void DiscoveryForm_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            { 
                InitWindow.SetupWindowSF.DragMove();
            }
        }

        //重新整理
        void btnRefresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same toggle as btnRefresh_Click: it only sends the start or stop request.
            // m_bDomainProbing and the button's enabled state change later, when OnScanEvent
            // reports event 3 or 5 and StartSpinAction or StopSpinAction re-enables the button.
            if (!m_bDomainProbing)
            {
                NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();

                // Disable to prevent probe LAN Domain command is sent to NVC server too often 
                btnRefresh.IsEnabled = false;
            }
            else
            {
                NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                
                // Disable to prevent probe LAN Domain command is sent to NVC server too often
                btnRefresh.IsEnabled = false;
            }
        }

        /// <summary>
        /// Pressing anywhere on grBase drags InitWindow.SetupWindowSF; the pressed check keeps
        /// DragMove from being called without the left button down.
        /// </summary>
        void grBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            { 
                InitWindow.SetupWindowSF.DragMove();
            }
        }

        /// <summary>
        /// The HWND exists only once the window is loaded, so the message hook is attached here
        /// rather than in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Get window's HWND
            this.hwndSource = HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);

            // Add hook procedure
            if (null != this.hwndSource)
            {
                this.hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                this.hwndSource.AddHook(this.hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Logs the old and new value both before and after flipping m_bDebug, so the log shows the
        /// intended change and the result.
        /// </summary>
        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, (!m_Setting.m_bDebug));
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", (!m_Setting.m_bDebug), m_Setting.m_bDebug);
        }

        /// <summary>
        /// Returns zero without setting handled, so every message continues to the default
        /// handling; it is virtual so a subclass can intercept messages.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Called by the PMSystem for each discovered device, possibly from a worker thread; in
        /// that case it re-posts itself to the Dispatcher with the same record and returns, so the
        /// rest always runs on the UI thread.
        /// </summary>
        public void addDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action<BelongingsRecordManaged>(addDiscoverBelongingRecord), record);
                return;
            }
            m_bRecordFound = true;
            BelongingsRecordManaged UpdateRecord = record;
            // Discovered records (m_CommWay not 0) are dropped when CheckServerExist finds them
            // already listed or when m_SupportedFeatures is anything but exactly 0x07; records
            // with m_CommWay 0 skip both checks.
            if (record.m_CommWay != 0)
            {
                if (CheckServerExist(record))
                { return; }
                if (record.m_SupportedFeatures != 0x07)
                {
                    return;
                }
            }
            // Records with m_SupportedFeatures of 0 or less are not listed. Feature values 2 and 3
            // choose 0x02, all other positive values 0x01; traced, a discovered record has passed
            // the filter only with 0x07, so it always gets 0x01.
            if (record.m_SupportedFeatures > 0)
            {
                if ((record.m_SupportedFeatures == 2) || (record.m_SupportedFeatures == 3))
                    // Mobile device
                    record.m_WantedFeature = 0x02;
                else
                    // Desktop/Notebook
                    record.m_WantedFeature = 0x01;
                // The record is added to m_ServerRecord here, on the UI thread, while the
                // matching combo item is added later at idle priority. Between the two steps the
                // lists differ in length.
                m_ServerRecord.Add(record);
                // In automatic mode a new thread calls Dispatcher.Invoke, so SetStatus runs on the
                // UI thread while that thread waits for it to finish, including any modal dialog
                // SetStatus opens. Otherwise the combo item is added at ApplicationIdle priority.
                if (m_Setting.m_psSetting.bEnable == true)
                {
                    new Thread(() =>
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<BelongingsRecordManaged>(SetStatus), record);
                        return;
                    }
                    ).Start();
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Visibility.Visible != InitWindow.SetupWindowSF.Visibility)
                        {
                            ShowUp();
                        }
                        // A version of 1 adds " *" to the shown name; VerifySelectrecord later
                        // refuses to connect to names ending that way. For example "Dev" becomes
                        // "Dev *", where " *" starts at index 3, which is the length 5 minus 2.
                        if (1 == UpdateRecord.m_Version)
                        {
                            cbSelectServer.Items.Add(UpdateRecord.m_Name + " *");
                        }
                        else
                        {
                            cbSelectServer.Items.Add(UpdateRecord.m_Name);
                        }
                        // Every added device resets the selection to the first entry, which also
                        // runs cbSelectServer_SelectionChanged for record 0.
                        cbSelectServer.SelectedIndex = 0;

                    }), 
                        System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }

            }


        }

        /// <summary>
        /// Called by the PMSystem when a device leaves; marshals to the UI thread like
        /// addDiscoverBelongingRecord. Records with m_CommWay 0 are not looked up. The record is
        /// removed from m_ServerRecord at once, while the matching combo item is removed later at
        /// ApplicationIdle priority.
        /// </summary>
        public void delDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action<BelongingsRecordManaged>(delDiscoverBelongingRecord), record);
                return;
            }
            // if device leave , search the cbSelectServer to find it and delete.
            if (record.m_CommWay != 0)
            {
                for (int i = 0; i < m_ServerRecord.Count; i++)
                {
                    BelongingsRecordManaged br = (BelongingsRecordManaged)m_ServerRecord[i];
                    // The lambda below captures this copy rather than i, because a for-loop
                    // variable is a single variable shared by all iterations and would hold a
                    // later value when the deferred action runs.
                    int index = i;

                    // Jingle records are matched by jid; after removing the item, the first
                    // remaining entry is selected, or the Setting button is hidden when the list
                    // is empty. The feature controls are hidden and the server list re-enabled in
                    // both cases.
                    if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Jingle)
                    {
                        if (record.jid == br.jid)
                        {
                            m_ServerRecord.Remove(m_ServerRecord[i]);
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                cbSelectServer.Items.Remove(cbSelectServer.Items[index]);
                                if (cbSelectServer.Items.Count > 0)
                                {
                                    cbSelectServer.SelectedIndex = 0;
                                    lbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbSelectServer.IsEnabled = true;
                                }
                                else
                                {
                                    lbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbSelectServer.IsEnabled = true;
                                    btSetting.Visibility = Visibility.Collapsed;
                                }
                            }), 
                            System.Windows.Threading.DispatcherPriority.ApplicationIdle);


                        }
                    }
                    else if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Lan)
                    {
                        // LAN records are matched by address; here the item is removed and the
                        // selection reset to the first entry, without touching the other controls.
                        if (record.m_Address == br.m_Address)
                        {
                            m_ServerRecord.Remove(m_ServerRecord[i]);
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                cbSelectServer.Items.Remove(cbSelectServer.Items[index]);
                                cbSelectServer.SelectedIndex = 0;
                            }), 
                            System.Windows.Threading.DispatcherPriority.ApplicationIdle);


                        }
                    }

                }
            }

        }

        /// <summary>
        /// Receives scan status codes from the PMSystem. Codes 0, 2 and 4 are only logged, 3 and 5
        /// post the spin toggles to the Dispatcher because this may run off the UI thread, and any
        /// other code is ignored.
        /// </summary>
        public void OnScanEvent(int status)
        {
            switch (status)
            {
                case 0: //Domain Scan Started
                    Console.WriteLine("Domain Scan Start");
                    break;

                case 2: //Domain Scan Ended
                    Console.WriteLine("Domain Scan stopped");
                    break;

                case 3: // Domain Probe Started
                    Console.WriteLine("Domain probing Start, change UI");
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StartSpinAction));
                    break;

                case 4: // Domain Probe in progress
                    Console.WriteLine("Domain probing Inprogress");
                    break;

                case 5: // Domain Probe Completed
                    Console.WriteLine("Domain probing Stopped, change UI");
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StopSpinAction));
                    break;
            }
        }


        /// <summary>
        /// Delegate that lets OnTimedEvent invoke CheckRecordsAction through the Dispatcher.
        /// </summary>
        delegate void CheckRecords();
        /// <summary>
        /// Returns true when a listed record has the same jid (Jingle) or the same address (LAN) as
        /// the new record, or when a listed LAN record has the same name whatever the new record's
        /// way. For example, a Jingle record named "Room" arriving after a LAN record named "Room"
        /// is treated as already listed.
        /// </summary>
        private bool CheckServerExist(BelongingsRecordManaged record)
        {   
            for (int i = 0; i < m_ServerRecord.Count; i++)
            {
                BelongingsRecordManaged br = (BelongingsRecordManaged)m_ServerRecord[i];

                if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Jingle)
                {
                    if (record.jid == br.jid)
                        return true;
                }
                else if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Lan)
                {
                    if (record.m_Address == br.m_Address)
                        return true;
                }

                // This name rule is checked for every listed record in addition to the jid or
                // address match above.
                if ((record.m_Name == br.m_Name) && (br.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Lan))
                    return true;
            }
            return false;
        }

        // Show the setup window centred in the working area
        private void ShowUp()
        {
            // hide progress window
            if (InitWindow.StartupWindow != null)
            {
                // Hides the startup progress window, then shows SetupWindowSF in the taskbar,
                // restored to normal state and centred.
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;

            }

            // ui init
            InitWindow.SetupWindowSF.ShowInTaskbar = true;
            InitWindow.SetupWindowSF.WindowState = WindowState.Normal;
            Rect WorkingAreaRectangle = System.Windows.SystemParameters.WorkArea;
            // The centre is taken as half of the work area's Right and Bottom edges minus half the
            // window's rendered size; with a 1920-wide work area and a 380-wide window, Left
            // becomes 960 − 190 = 770.
            InitWindow.SetupWindowSF.Left = WorkingAreaRectangle.Right / 2 - InitWindow.SetupWindowSF.ActualWidth / 2;
            InitWindow.SetupWindowSF.Top = WorkingAreaRectangle.Bottom / 2 - InitWindow.SetupWindowSF.ActualHeight / 2;

            InitWindow.SetupWindowSF.Show();
        }

        /// <summary>
        /// Runs on the UI thread for each listed device in automatic mode. Every device is added to
        /// the combo, but only the one whose MAC matches the saved pairing MAC continues: it is
        /// selected, given the default login code and then connected, through RadioBandCheck when
        /// m_psSetting.bUse5g is set or directly through AutoPlay otherwise.
        /// </summary>
        private void SetStatus(BelongingsRecordManaged record)
        {
            // Once the main panel is showing, a session is already running and further discoveries
            // are only listed.
            if (InitWindow.MainPanel.IsVisible == true)
            {
                cbSelectServer.Items.Add(record.m_Name);
                return;
            }
            // Copies m_MACLength bytes from the unmanaged m_MAC pointer and formats them as hex
            // with the dashes removed, so bytes 0A and 1B become "0A1B"; the comparison below
            // ignores case.
            byte[] MACbyte = new byte[record.m_MACLength];
            Marshal.Copy(record.m_MAC, MACbyte, 0, record.m_MACLength);
            string sDeviceMAC = BitConverter.ToString(MACbyte).Replace("-", "");

            cbSelectServer.Items.Add(record.m_Name);

            if (String.Compare(m_Setting.m_prRecord.sPairingNtvMac, sDeviceMAC, true) == 0)
            {
                PMSystem.OutputDebugMessage_F("Get NTV: {0}", record.m_Name);
                cbSelectServer.SelectedValue = record.m_Name;
            }
            else
            {
                return;
            }
            
            // Reached only after a matching device was selected by name; if the selection still
            // failed, the window is shown with a failure message and the controls are unlocked for
            // manual use.
            if (cbSelectServer.SelectedIndex == -1)
            {
                ShowUp();
                WarningWindow waring = new WarningWindow();
                waring.tbkMsg.Text = Connect_Failed_Message;
                waring.ShowDialog();
                cbSelectServer.IsEnabled = true;
                pbLoginCode.IsEnabled = true;
                btClose.IsEnabled = true;
                btConnect.IsEnabled = true;
                Mouse.OverrideCursor = null;
            }
            else
                pbLoginCode.Password = InitWindow.sDefaultLoginPwd;
                
            // Connects only when the current selection is this record's name, so a later device
            // with a different name does not start a second connection.
            if (String.Compare(cbSelectServer.SelectedValue.ToString(), record.m_Name) == 0)
            {
                PMSystem.OutputDebugMessage_F("SelectedIndex:{0}, SelectedValue:{1}, Name: {2}",
                    cbSelectServer.SelectedIndex, cbSelectServer.SelectedValue, record.m_Name);

                // This test uses m_psSetting.bUse5g, while OnReturnGetRes decides what to do with
                // the reply using m_Setting.m_bUse5g. The watchdog starts right after the request
                // so that a silent device ends the process after about six seconds.
                if (m_Setting.m_psSetting.bUse5g)
                {
                    RadioBandCheck();
                    tmWatchDogTimer.Enabled = true;
                }
                else
                    AutoPlay();
            }
            else
            {
                btConnect.IsEnabled = true;
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Connects without user input: fills the login code, locks the controls, stops refresh and
        /// the discovery timer so CheckRecordsAction stays silent, minimises the main panel, runs
        /// the normal connect path, then starts playback on the main panel.
        /// </summary>
        private void AutoPlay()
        {
            PMSystem.OutputDebugMessage_F("In");
            Utility.CloseWarningMessageBox();

            // The two MultiSaved modes use the login code stored with the pairing record; every
            // other mode uses the default login password.
            if ( ( m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved )
                || ( m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved ) )
            {
                pbLoginCode.Password = m_Setting.m_prRecord.sLoginCode;
            }
            else
            {
                pbLoginCode.Password = InitWindow.sDefaultLoginPwd;
            }

            pbLoginCode.IsEnabled = false;
            cbSelectServer.IsEnabled = false;

            btnRefresh.IsEnabled = false;
            tmDiscoveryTimer.Enabled = false;
            InitWindow.MainPanel.WindowState = WindowState.Minimized;
            btConnect_Click(null, null);
            InitWindow.MainPanel.AutoPlay();
        }

        /// <summary>
        /// Sends SetRadioBand with m_Setting.m_RadioBand as "Index"; the reply goes to
        /// OnReturnSetRes, which does nothing, so the result is not checked.
        /// </summary>
        private void ForceTo5g()
        {
            PMSystem.OutputDebugMessage_F("In");
            Dictionary<string, object> dInData = new Dictionary<string, object>();
            dInData["Index"] = m_Setting.m_RadioBand;

            m_Server.PlaybackController.IssueCommand2Peer("SetRadioBand",
                dInData,
                new PBCReturnHandler(OnReturnSetRes),
                0);
        }

        /// <summary>
        /// Sends GetRadioBand to the peer; the answer arrives in OnReturnGetRes, and until it sets
        /// m_bReturn the watchdog keeps counting.
        /// </summary>
        private void RadioBandCheck()
        {
            PMSystem.OutputDebugMessage_F("In");
            Dictionary<string, object> dInData = new Dictionary<string, object>();
            dInData["Index"] = m_Setting.m_RadioBand;
            m_Server.PlaybackController.IssueCommand2Peer("GetRadioBand",
                dInData,
                new PBCReturnHandler(OnReturnGetRes),
                0);
        }

        /// <summary>
        /// Looks for the "RadioBand" entry in the reply; its value is unboxed as int. Band 2 with
        /// m_bUse5g set requests a change, warns and kills the process; band 5 without it warns and
        /// kills; the two matching cases continue with AutoPlay on the Dispatcher. Any other value
        /// is only logged and leaves m_bReturn unchanged, so the watchdog times out.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (var item in InData)
            {
                if (item.Key == "RadioBand")
                {
                    switch ((int)item.Value)
                    {
                        case 2:
                            PMSystem.OutputDebugMessage_F("Radio band is in 2.4 GHz");
                            m_bReturn = true;
                            if ( m_Setting.m_bUse5g )
                            {
                                ForceTo5g();
                                MessageBox.Show(MessageBox_RadioBand_2_4_GHZ_Warning, MessageBox_Warning,
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                                Process.GetCurrentProcess().Kill();
                            }
                            else
                            {
                                // The reply handler may run off the UI thread, so AutoPlay, which
                                // touches controls, is invoked through the Dispatcher.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    AutoPlay();
                                }), DispatcherPriority.ApplicationIdle);
                            }
                            break;
                        case 5:
                            PMSystem.OutputDebugMessage_F("Radio band is already in 5 GHz");
                            m_bReturn = true;
                            if ( m_Setting.m_bUse5g )
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    AutoPlay();
                                }), DispatcherPriority.ApplicationIdle);
                            }
                            else
                            {
                                MessageBox.Show(MessageBox_RadioBand_5_GHZ_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Information);
                                Process.GetCurrentProcess().Kill();
                            }
                            break;
                        default:
                            PMSystem.OutputDebugMessage_F("Radio band is not available");
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Empty reply handler for SetRadioBand, needed only because IssueCommand2Peer takes a
        /// handler.
        /// </summary>
        private void OnReturnSetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        { }
        /// <summary>
        /// Sends a start request when no probe is running and a stop request otherwise, then
        /// disables the button until the matching scan event re-enables it.
        /// </summary>
        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bDomainProbing)
            {
                NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();

                // Disable to prevent probe LAN Domain command is sent to NVC server too often 
                btnRefresh.IsEnabled = false;
            }
            else
            {
                NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();

                // Disable to prevent probe LAN Domain command is sent to NVC server too often 
                btnRefresh.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread when the discovery timer fires. Without automatic mode and with no
        /// device reported, it shows the window and the Wi-Fi warning prefixed by the product name,
        /// unless a process with the fixed diagnostics name is running; in automatic mode with
        /// nothing selected it reports a failed connection. In any other state it does nothing.
        /// </summary>
        private void CheckRecordsAction()
        {
            if ((!m_bRecordFound) && (m_Setting.m_psSetting.bEnable == false))
            {
                // GetProcessesByName takes the process name without the .exe extension; an empty
                // array means no such process is running.
                Process[] myProcesses = Process.GetProcessesByName("ScreenShare Diagnostics");
                if (myProcesses.Length == 0)
                {
                    ShowUp();
                    String warning;
                    warning = m_strProduct + " " + MessageBox_Connect_Wifi_Message_Warning;
                    MessageBox.Show(warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else if ((m_Setting.m_psSetting.bEnable == true) && (cbSelectServer.SelectedIndex == -1))
            {
                // In automatic mode an empty selection means the paired MAC never appeared; the
                // window is shown afterwards only if the main panel is not visible.
                WarningWindow waring = new WarningWindow();
                waring.tbkMsg.Text = Connect_Failed_Message;
                waring.ShowDialog();
                if (Visibility.Visible != InitWindow.MainPanel.Visibility)
                {
                    ShowUp();
                }
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Runs every second on a thread-pool thread while enabled. A reply resets the counter to 1
        /// so a later check starts fresh; otherwise the count rises until the timeout branch ends
        /// the process.
        /// </summary>
        private void OnWatchDogEvent(object sender, EventArgs e)
        {
            if (m_bReturn)
            {
                m_nWatchDogCount = 1;
                tmWatchDogTimer.Enabled = false;
                return;
            }

            else if (m_nWatchDogCount > 5)
            {
                // Killing the process skips AppSetting.SaveSetting, unlike the close buttons.
                PMSystem.OutputDebugMessage_F("Timeout for waiting response, please reboot device.", "Warning");
                tmWatchDogTimer.Enabled = false;
                MessageBox.Show(MessageBox_TimeOut_Message_Warning, MessageBox_Warning,
                    MessageBoxButton.OK, MessageBoxImage.Stop);
                Process.GetCurrentProcess().Kill();
            }
            m_nWatchDogCount++;
        }

        /// <summary>
        /// Invoke blocks the timer thread until CheckRecordsAction, including any modal box it
        /// opens, has finished on the UI thread.
        /// </summary>
        private void OnTimedEvent(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new CheckRecords(CheckRecordsAction));
        }

        //Close screen share
        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // Settings are saved first because Kill ends the process at once without the normal
            // shutdown.
            AppSetting.SaveSetting(m_Setting);
            Process.GetCurrentProcess().Kill();

        }

        private void btSetting_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Ignores its arguments, which lets AutoPlay call it with nulls.
        /// </summary>
        void btConnect_Click(object sender, RoutedEventArgs e)
        {
            imConnect_Action();
        }

        /// <summary>
        /// Maps a login error code to one modal message box; codes without a case get the generic
        /// error text.
        /// </summary>
        private void ShowPMSErrorMessage(string ErrorMsg, PMPlayerError result)
        {
            string warningmesg;

            switch (result)
            {
                case PMPlayerError.kPMSError_PeerUnreachable: //2
                    MessageBox.Show(MessageBox_kPMSError_PeerUnreachable_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case PMPlayerError.kPMSError_PeerNotAccept: //3
                    MessageBox.Show(MessageBox_kPMSError_PeerNotAccept_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case PMPlayerError.kPMSError_AuthenticationFailed: //4
                    MessageBox.Show(MessageBox_kPMSError_AuthenticationFailed_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                case PMPlayerError.kPMSError_PeerNotAccept_MaxClient: //8
                    MessageBox.Show(MessageBox_kPMSError_PeerNotAccept_MaxClient_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                // The busy text is fetched from the language service at call time and prefixed
                // with the product name, and this box is owned by this window.
                case PMPlayerError.kPMSError_Busy: //11
                    warningmesg = m_strProduct + " " + GuiService.GetDefaultGuiService().GetLanuageString("SYSTEM_IS_BUSY_PLEASE_WAIT", "DiscoveryForm", " is busy, please wait a second.");
                    System.Windows.MessageBox.Show(this, warningmesg, GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                // This case uses a fixed English text and caption instead of the translated
                // Messagebox_Check_Devices_version field.
                case PMPlayerError.kPMSError_UnknownMessage: //12
                    MessageBox.Show("New version of firmware is avalible. Please upgrade or choose another server.",
                        "Version Incompatible", MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case PMPlayerError.kPMSError_NotAllow: //15
                    MessageBox.Show(MessageBox_kPMSError_NotAllow_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                default:
                    MessageBox.Show(MessageBox_kPMSError_Other_Error_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
            }
        }

        /// <summary>
        /// Looks up the record at the same index as the selection, so it depends on the combo and
        /// m_ServerRecord being aligned. Records with bit 1 of m_Attr set get an empty, disabled
        /// login code; others get an editable one. An index of -1 occurs when the selection is
        /// cleared.
        /// </summary>
        private void cbSelectServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbSelectServer.SelectedIndex == -1)
                return;

            BelongingsRecordManaged tmpRecord = (BelongingsRecordManaged)m_ServerRecord[cbSelectServer.SelectedIndex];
            if ((tmpRecord.m_Attr & 1) != 0)
            {
                pbLoginCode.Password = "";
                pbLoginCode.IsEnabled = false;
            }
            else
                pbLoginCode.IsEnabled = true;
        }

        /// <summary>
        /// Switches to IP entry: disables the server list, enables the octet boxes, focuses the
        /// first one and stops the discovery timer so no not-found warning appears while typing.
        /// </summary>
        void cbxEnable_Checked(object sender, RoutedEventArgs e)
        {
            cbSelectServer.IsEnabled = false;
            for (int i = 0; i < TbList.Count; i++)
            {
                ((TextBox)TbList[i]).IsEnabled = true;
            }
            pbLoginCode.IsEnabled = true;
            ((TextBox)TbList[0]).Focus();
            tmDiscoveryTimer.Stop();
        }

        /// <summary>
        /// Returns to list mode; calling the selection handler with nulls reapplies the login-code
        /// state for the selected record, since checking the box had enabled it, and Start re-arms
        /// the full waiting time.
        /// </summary>
        void cbxEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            cbSelectServer.IsEnabled = true;
            for (int i = 0; i < TbList.Count; i++)
            {
                ((TextBox)TbList[i]).IsEnabled = false;
            }
            cbSelectServer_SelectionChanged(null, null);
            tmDiscoveryTimer.Start();
        }

        //shift鍵，只能夠輸入數字和小數字
        private bool _Shift_Key_Down = false;
        /// <summary>
        /// Shift state is tracked in _Shift_Key_Down across all four boxes, since KeyDown alone
        /// does not say whether Shift is still held. Numpad Decimal or Tab moves focus to the next
        /// box, or to the login code after the fourth, and is marked handled so no character or
        /// default tab move follows.
        /// </summary>
        void tbIPaddr_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                _Shift_Key_Down = true;
            }
            if (e.Key == Key.Decimal || e.Key == Key.Tab)
            {
                int index = TbList.IndexOf(((TextBox)sender));
                if (index + 1 < TbList.Count)
                {
                    ((TextBox)TbList[index + 1]).Focus();
                }
                else
                    pbLoginCode.Focus();
                e.Handled = true;
                return;

            }
            // The Key name must end in digits: "D5" and "NumPad5" match, while "A" or "Back" do
            // not and are suppressed, as is any key pressed while Shift is held.
            String _strRegex = "[0-9]+$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(e.Key.ToString(), _strRegex) || _Shift_Key_Down)
            {
                e.Handled = true;
            }
        }

        void tbIPaddr_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                _Shift_Key_Down = false;
            }
        }

        void tbIPaddrm_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Each time a box gains focus its text is cleared, so an octet is always typed from the
        /// start.
        /// </summary>
        void tbIPaddr_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).Text = "";
        }

        /// <summary>
        /// Runs on the UI thread after scan event 3: re-enables the refresh button disabled by the
        /// click handler, records that probing is running and starts the spin.
        /// </summary>
        private void StartSpinAction()
        {
            btnRefresh.IsEnabled = true;
            m_bDomainProbing = true;
            btnRefresh.StartSpin();
        }

        /// <summary>
        /// Runs after scan event 5 and undoes StartSpinAction, so the next refresh click starts a
        /// new probe.
        /// </summary>
        private void StopSpinAction()
        {
            btnRefresh.IsEnabled = true;
            m_bDomainProbing = false;
            btnRefresh.StopSpin();
        }

        /// <summary>
        /// Parameterless delegate used by OnScanEvent to post StartSpinAction or StopSpinAction to
        /// the Dispatcher.
        /// </summary>
        private delegate void ToggleSpinButton();//toggle imgReferesh Spinning

        public void ChangeFontSize()
        {
            lbSelectServer.FontSize = 12f;
            lbWantedFeature.FontSize = 12f;
            cbSelectServer.FontSize = 12f;
            cbWantedFeature.FontSize = 12f;
            btSetting.FontSize = 12f;

            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lbVersionNumber.Content = version;
        }

        // Setting language
        public void ResetLanguage()
        {
            // Each text is found in two steps: Functions.ini maps a per-control key to a language
            // key with a default, then GuiService returns the text for that key under
            // "DiscoveryForm" with an English fallback. For example, with no LABEL_SELECT_SERVER
            // entry the key is "SELECT_SERVER", and if that has no translation the label reads
            // "Select Server".
            GuiService gs = GuiService.GetDefaultGuiService();
            string FORM_NAME = "DiscoveryForm";

            // Without Functions.ini every text keeps its previous value.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;

            GetIniFile info = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Any exception is swallowed, so texts assigned before the failing line keep their new
            // values and the rest keep their defaults; the INI reader is still disposed below.
            try
            {
                lbSelectServer.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_SELECT_SERVER", "SELECT_SERVER"), FORM_NAME, "Select Server");
                lbcbxEnable.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_CBXENABLE", "FIND_DEV_BY_IP"), FORM_NAME, "Find Device by IP man");
                Title = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "WINDOW_TITLE", "TITLE"), FORM_NAME, CustomerInfo.m_NssProductionName);
                lbWantedFeature.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_FEATURE", "FEATURE"), FORM_NAME, "Feature");
                btSetting.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "BUTTTON_SETTING", "SETTING"), FORM_NAME, "Setting");
                cbRemoteDesktop.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "COMBOBOXITEM_REMOTEDESK", "REMOTEDESK"), FORM_NAME, "RemoteDesktop");
                cbWebCam.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "COMBOBOXITEM_WEBCAM", "WEBCAM"), FORM_NAME, "WebCam");

                btConnect.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "BUTTTON_CONNECT", "OK"), FORM_NAME, "OK");
                btClose.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "BUTTTON_CLOSE", "EXIT"), FORM_NAME, "Exit");

                lbLoginCode.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_LOGIN_CODE", "LOGIN_CODE"), FORM_NAME, "Login Code");

                lbVersion.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_VERSION", "VERSION"), FORM_NAME, "Version:");
                lbCntbyIP.Content = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_CNTBYIP", "CONNECT_BY_IP_ADDRESS"), FORM_NAME, "Connect by IP Address:");

                imb_connect.Text = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_CONNECT", "CONNECT"), FORM_NAME, "Connect");
                imb_close.Text = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_EXIT", "EXIT"), FORM_NAME, "Exit");

                MessageBox_kPMSError_PeerUnreachable_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_KPMSERRORMESSAGE_PEERUNREACHABLE_WARNING", "KPMSERRORMESSAGE_PEERUNREACHABLE_WARNING"), FORM_NAME, "WiFi signal is unstable, Try moving closer please.");
                MessageBox_kPMSError_PeerNotAccept_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_KPMSERRORMESSAGE_PEERNOTACCEPT_WARNING", "KPMSERRORMESSAGE_PEERNOTACCEPT_WARNING"), FORM_NAME, "Limitation of login persons.");
                MessageBox_kPMSError_AuthenticationFailed_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_KPMSERRORMESSAGE_AUTHENTICATIONFAILED_WARNING", "KPMSERRORMESSAGE_AUTHENTICATIONFAILED_WARNING"), FORM_NAME, "Login Fail! Please check login code again.");
                MessageBox_kPMSError_NotAllow_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_KPMSERRORMESSAGE_NOTALLOW_WARNING", "KPMSERRORMESSAGE_PEERNOTACCEPT_NOTALLOW_WARNING"), FORM_NAME, "The software serial number does not support this function, please contact Seldarex customer service!");
                MessageBox_kPMSError_PeerNotAccept_MaxClient_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_KPMSERRORMESSAGE_PEERNOTACCEPT_MAXCLIENT_WARNING", "KPMSERRORMESSAGE_PEERNOTACCEPT_MAXCLIENT_WARNING"), FORM_NAME, "Unable to login! Over max clients.");
                MessageBox_kPMSError_Other_Error_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_KPMSERRORMESSAGE_OTHER_ERROR_WARNING", "KPMSERRORMESSAGE_OTHER_ERROR_WARNING"), FORM_NAME, "Other error.");
                MessageBox_RadioBand_2_4_GHZ_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_RADIOBAND_2.4_GHZ", "RADIOBAND_2.4_GHZ_WARNING"), FORM_NAME, "Use 5G. Adjust setting of device, please.");
                MessageBox_RadioBand_5_GHZ_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_RADIOBAND_5_GHZ", "RADIOBAND_5_GHZ_WARNING"), FORM_NAME, "Radio Band is in 5G preferred, please turn Radio Band to 2.4G preferred!");
                MessageBox_Connect_Wifi_Message_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_CONNECT_WIFI_MESSAGE_WARNING", "CONNECT_WIFI_MESSAGE_WARNING"), FORM_NAME, "Please connect Wi-Fi to ");
                MessageBox_TimeOut_Message_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "MESSAGEBOX_TIMEOUT_MESSAGE_WARNING", "TIMEOUT_MESSAGE_WARNING"), FORM_NAME, "Timeout for waiting response, please reboot device.");
                MessageBox_Warning = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "WARNING", "WARNING"), FORM_NAME, "Warning");
                Messagebox_IP_IPFormatFail = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_IPFORMAT", "IP_FORMAT"), FORM_NAME, "Please check IP format");
                Connect_Failed_Message = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_CONNECTION_FAILED_MESSAGE", "CONNECTION_FAILED_MESSAGE"), FORM_NAME, "Connection Failed!");
                Messagebox_Check_Devices_version = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_CHECK_DEVICE_VERSION", "CHECK_DEVICE_VERSION"), FORM_NAME, "New version of firmware is avalible. Please upgrade or choose another server.");
                MessageBox_Device_not_found = gs.GetLanuageString(info.GetStrValue(FORM_NAME, "LABEL_DEVICE_NOT_FOUND", "DEVICE_NOT_FOUND"), FORM_NAME, "Device not found");
            }
            catch
            {
            }
            info.Dispose();
        }

        // Setting Image
        public void LoadImage()
        {
            // The button images are replaced only when CustomizeConnectWindowUI is non-zero;
            // otherwise imClose and imConnect keep the images from the XAML.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile info = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            if (Convert.ToBoolean(info.GetIntValue("Functions", "CustomizeConnectWindowUI", 0)))
            {
                //discoveryform
                Uri uriExit = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button.png", UriKind.Absolute);
                ImageSource imgExit = new BitmapImage(uriExit);
                imClose.Source = imgExit;

                Uri uriConnect = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Connect.png", UriKind.Absolute);
                ImageSource imgConnect = new BitmapImage(uriConnect);
                imConnect.Source = imgConnect;
            }

            info.Dispose();
        }

        /// <summary>
        /// Reads each control's size and left/top margin from its own Position.ini section, with
        /// the values in the comments as defaults and zero right and bottom margins. btClose and
        /// btConnect default to visible and can only be collapsed here, while the other optional
        /// controls default to hidden and can only be made visible; without the file the XAML
        /// layout is left as is.
        /// </summary>
        public void ChangeLocation()
        {
            //read Position.ini
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
                return;

            //read file
            GetIniFile info = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            // The window size is set first so lbMove at the end can take the configured width and
            // height.
            this.Width = info.GetIntValue("SetupWindow_Discovery", "Width", 380);
            this.Height = info.GetIntValue("SetupWindow_Discovery", "Height", 190);

            //discovery window object location
            //cbSelectServer: 130,70,,
            cbSelectServer.Width = info.GetIntValue("SetupWindow_Discovery_SelectServer", "Width", 208);
            cbSelectServer.Height = info.GetIntValue("SetupWindow_Discovery_SelectServer", "Height", 25);
            cbSelectServer.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_SelectServer", "Left", 130), info.GetIntValue("SetupWindow_Discovery_SelectServer", "Top", 70), 0, 0);

            //lbSelectServer: 35,70,,
            BrushConverter converter_lbSelectServer = new BrushConverter();
            lbSelectServer.Width = info.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Width", 80);
            lbSelectServer.Height = info.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Height", 25);
            lbSelectServer.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Left", 35), info.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Top", 70), 0, 0);
            lbSelectServer.Foreground = (Brush)converter_lbSelectServer.ConvertFrom(info.GetStrValue("SetupWindow_Discovery_lbSelectServer", "Foreground", "black"));

            //pbLoginCode:130,105,,
            pbLoginCode.Width = info.GetIntValue("SetupWindow_Discovery_LoginCode", "Width", 208);
            pbLoginCode.Height = info.GetIntValue("SetupWindow_Discovery_LoginCode", "Height", 25);
            pbLoginCode.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_LoginCode", "Left", 130), info.GetIntValue("SetupWindow_Discovery_LoginCode", "Top", 105), 0, 0);
            // 0, 1 and 2 select left, centre and right; any other value leaves the XAML alignment
            // unchanged.
            int Alignment_pbLoginCode = info.GetIntValue("SetupWindow_Discovery_LoginCode", "Alignment", 0);
            if (Alignment_pbLoginCode == 0) //Left
                pbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Left;
            else if (Alignment_pbLoginCode == 1) //Center
                pbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Center;
            else if (Alignment_pbLoginCode == 2) //Right
                pbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Right;

            //lbLoginCode:35,105,,
            BrushConverter converter_lbLoginCode = new BrushConverter();
            lbLoginCode.Width = info.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Width", 80);
            lbLoginCode.Height = info.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Height", 25);
            lbLoginCode.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Left", 35), info.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Top", 105), 0, 0);
            lbLoginCode.Foreground = (Brush)converter_lbLoginCode.ConvertFrom(info.GetStrValue("SetupWindow_Discovery_lbLoginCode", "Foreground", "black"));
            int Alignment_lbLoginCode = info.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Alignment", 0);
            if (Alignment_lbLoginCode == 0) //Left
                lbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Left;
            else if (Alignment_lbLoginCode == 1) //Center
                lbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Center;
            else if (Alignment_lbLoginCode == 2) //Right
                lbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Right;

            //btnRefresh:348,70,,
            btnRefresh.Width = info.GetIntValue("SetupWindow_Discovery_Refresh", "Width", 25);
            btnRefresh.Height = info.GetIntValue("SetupWindow_Discovery_Refresh", "Height", 25);
            btnRefresh.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_Refresh", "Left", 348), info.GetIntValue("SetupWindow_Discovery_Refresh", "Top", 70), 0, 0);

            //btClose:290,145,,
            if (!Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_btClose", "Visible", 1)))
                btClose.Visibility = Visibility.Collapsed;
            btClose.Width = info.GetIntValue("SetupWindow_Discovery_btClose", "Width", 50);
            btClose.Height = info.GetIntValue("SetupWindow_Discovery_btClose", "Height", 25);
            btClose.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_btClose", "Left", 290), info.GetIntValue("SetupWindow_Discovery_btClose", "Top", 145), 0, 0);

            //btConnect:237,145,,
            if (!Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_btConnect", "Visible", 1)))
                btConnect.Visibility = Visibility.Collapsed;
            btConnect.Width = info.GetIntValue("SetupWindow_Discovery_btConnect", "Width", 50);
            btConnect.Height = info.GetIntValue("SetupWindow_Discovery_btConnect", "Height", 25);
            btConnect.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_btConnect", "Left", 237), info.GetIntValue("SetupWindow_Discovery_btConnect", "Top", 145), 0, 0);

            //lbVersion:45,145,,
            lbVersion.Width = info.GetIntValue("SetupWindow_Discovery_Version", "Width", 45);
            lbVersion.Height = info.GetIntValue("SetupWindow_Discovery_Version", "Height", 24);
            lbVersion.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_Version", "Left", 45), info.GetIntValue("SetupWindow_Discovery_Version", "Top", 145), 0, 0);

            //lbVersionNumber:80,145,,
            lbVersionNumber.Width = info.GetIntValue("SetupWindow_Discovery_VersionNumber", "Width", 50);
            lbVersionNumber.Height = info.GetIntValue("SetupWindow_Discovery_VersionNumber", "Height", 24);
            lbVersionNumber.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_VersionNumber", "Left", 80), info.GetIntValue("SetupWindow_Discovery_VersionNumber", "Top", 145), 0, 0);

            //discovery window obj for push type

            //imClose:215,85,,
            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_imClose", "Visible", 0)))
                imClose.Visibility = Visibility.Visible;
            imClose.Width = info.GetIntValue("SetupWindow_Discovery_imClose", "Width", 70);
            imClose.Height = info.GetIntValue("SetupWindow_Discovery_imClose", "Height", 24);
            imClose.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_imClose", "Left", 215), info.GetIntValue("SetupWindow_Discovery_imClose", "Top", 85), 0, 0);

            //imConnect:215,85,,
            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_imConnect", "Visible", 0)))
                imConnect.Visibility = Visibility.Visible;
            imConnect.Width = info.GetIntValue("SetupWindow_Discovery_imConnect", "Width", 70);
            imConnect.Height = info.GetIntValue("SetupWindow_Discovery_imConnect", "Height", 24);
            imConnect.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_imConnect", "Left", 215), info.GetIntValue("SetupWindow_Discovery_imConnect", "Top", 85), 0, 0);

            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_imb_close", "Visible", 0)))
                imb_close.Visibility = Visibility.Visible;
            imb_close.Width = info.GetIntValue("SetupWindow_Discovery_imb_close", "Width", 70);
            imb_close.Height = info.GetIntValue("SetupWindow_Discovery_imb_close", "Height", 24);
            imb_close.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            imb_close.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            imb_close.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_imb_close", "Left", 215), info.GetIntValue("SetupWindow_Discovery_imb_close", "Top", 85), 0, 0);
            // This fixed text is replaced by the translated one, because ResetLanguage runs after
            // this method in the constructor.
            imb_close.Text = "Exit";
            imb_close.TextSize = 12;
            imb_close.Group = 1;
            imb_close.Type = ImageButton.ButtonType.PUSH_BUTTON;
            imb_close.TextFamily = new System.Windows.Media.FontFamily("Microsoft JhengHei");
            imb_close.TextColor = new SolidColorBrush(Colors.White);
            imb_close.TextColorHover = new SolidColorBrush(Colors.White);

            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_imb_connect", "Visible", 0)))
                imb_connect.Visibility = Visibility.Visible;
            imb_connect.Width = info.GetIntValue("SetupWindow_Discovery_imb_connect", "Width", 70);
            imb_connect.Height = info.GetIntValue("SetupWindow_Discovery_imb_connect", "Height", 24);
            imb_connect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            imb_connect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            imb_connect.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_imb_connect", "Left", 215), info.GetIntValue("SetupWindow_Discovery_imb_connect", "Top", 85), 0, 0);
            imb_connect.Text = "Connect";
            imb_connect.TextSize = 12;
            imb_connect.Group = 1;
            imb_connect.Type = ImageButton.ButtonType.PUSH_BUTTON;
            imb_connect.TextFamily = new System.Windows.Media.FontFamily("Microsoft JhengHei");
            imb_connect.TextColor = new SolidColorBrush(Colors.White);
            imb_connect.TextColorHover = new SolidColorBrush(Colors.White);
            
            // Sections are numbered from 0, so the four boxes read tbIPaddr_0 to tbIPaddr_3; the
            // boxes start disabled and empty until cbxEnable is checked.
            for (int i = 0; i < TbList.Count; i++)
            {
                TextBox tb = ((TextBox)TbList[i]);

                if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Visible", 0)))
                    tb.Visibility = Visibility.Visible;
                tb.Width = info.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Width", 110);
                tb.Height = info.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Height", 24);
                tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                tb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                tb.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Left", 24), info.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Top", 94), 0, 0);
                tb.IsEnabled = false;
                tb.Text = "";
                // Three characters is enough for any octet up to 255; makerecord still checks the
                // full address.
                tb.MaxLength = 3;
                tb.TextAlignment = TextAlignment.Center;
            }

            
            // The three dot labels read blDot_0 to blDot_2, with the same defaults as the first
            // octet box.
            for (int i = 0; i < LBList.Count; i++)
            {
                Label dot = ((Label)LBList[i]);

                if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Visible", 0)))
                    dot.Visibility = Visibility.Visible;
                dot.Width = info.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Width", 24);
                dot.Height = info.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Height", 24);
                dot.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                dot.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
                dot.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Left", 24), info.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Top", 94), 0, 0);
            }

            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Visible", 0)))
                lbCntbyIP.Visibility = Visibility.Visible;
            lbCntbyIP.Width = info.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Width", 80);
            lbCntbyIP.Height = info.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Height", 25);
            lbCntbyIP.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Left", 35), info.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Top", 70), 0, 0);
            BrushConverter converter_lbCntbyIP = new BrushConverter();
            lbCntbyIP.Foreground = (Brush)converter_lbCntbyIP.ConvertFrom(info.GetStrValue("SetupWindow_Discovery_lbCntbyIP", "Foreground", "black"));

            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_cbxEnable", "Visible", 0)))
                cbxEnable.Visibility = Visibility.Visible;
            cbxEnable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            cbxEnable.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            cbxEnable.Width = info.GetIntValue("SetupWindow_Discovery_cbxEnable", "Width", 20);
            cbxEnable.Height = info.GetIntValue("SetupWindow_Discovery_cbxEnable", "Height", 20);
            cbxEnable.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_cbxEnable", "Left", 24), info.GetIntValue("SetupWindow_Discovery_cbxEnable", "Top", 94), 0, 0);
            cbxEnable.MouseEnter += new MouseEventHandler(imConnect_MouseEnter);

            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Visible", 0)))
                lbcbxEnable.Visibility = Visibility.Visible;
            lbcbxEnable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            lbcbxEnable.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            lbcbxEnable.Width = info.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Width", 200);
            lbcbxEnable.Height = info.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Height", 25);
            lbcbxEnable.Margin = new Thickness(info.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Left", 35), info.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Top", 94), 0, 0);

            //Move Discovery Window
            if (Convert.ToBoolean(info.GetIntValue("SetupWindow_Discovery_lbMove", "Visible", 0)))
                lbMove.Visibility = Visibility.Visible;
            // lbMove covers the whole window, using the width and height set from Position.ini at
            // the start of this method.
            lbMove.Width = this.Width;
            lbMove.Height = this.Height;
            lbMove.Margin = new Thickness(0, 0, 0, 0);

        }

        //黑窗口 choose image event--------------------------------------------------------
        void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            // The hover handlers build a new BitmapImage from the file under the application base
            // directory on every event and assign it to imClose or imConnect.
            Uri uriExit = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button.png", UriKind.Absolute);
            ImageSource imgExit = new BitmapImage(uriExit);
            imClose.Source = imgExit;
        }

        void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uriExitO = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button_O.png", UriKind.Absolute);
            ImageSource imgExitO = new BitmapImage(uriExitO);
            imClose.Source = imgExitO;
        }

        /// <summary>
        /// Shows the pressed image, then saves settings and kills the process; closeWindows also
        /// calls this with a null event argument, which is never read.
        /// </summary>
        void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uriExitP = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_Button_P.png", UriKind.Absolute);
            ImageSource imgExitP = new BitmapImage(uriExitP);
            imClose.Source = imgExitP;

            //Close Screen Share
            AppSetting.SaveSetting(m_Setting);
            Process.GetCurrentProcess().Kill();
        }

        void imConnect_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriConnect = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Connect.png", UriKind.Absolute);
            ImageSource imgConnect = new BitmapImage(uriConnect);
            imConnect.Source = imgConnect;
        }

        void imConnect_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uriConnectO = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Connect_O.png", UriKind.Absolute);
            ImageSource imgConnectO = new BitmapImage(uriConnectO);
            imConnect.Source = imgConnectO;
        }

        /// <summary>
        /// Enter runs the same connect path as a click.
        /// </summary>
        void imConnect_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                imConnect_Action();
            }
        }

        void imConnect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            imConnect_Action();
        }

        //デフォルトボトンの色の制作(色の変化を解除する)
        private void imbConnect_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            (sender as ImageButton).TextColor = new SolidColorBrush(Colors.Black);
            (sender as ImageButton).TextColorHover = new SolidColorBrush(Colors.Black);
            // Connecting happens on the press, not on release; the text stays black until the Up
            // or Leave handler restores white.
            imConnect_Action();
        }

        //色の戻り
        private void imbConnect_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            (sender as ImageButton).TextColor = new SolidColorBrush(Colors.White);
            (sender as ImageButton).TextColorHover = new SolidColorBrush(Colors.White);
        }

        //色の戻り
        private void imb_connect_MouseLeave(object sender, RoutedEventArgs e)
        {
            (sender as ImageButton).TextColor = new SolidColorBrush(Colors.White);
            (sender as ImageButton).TextColorHover = new SolidColorBrush(Colors.White);
        }

        //デフォルトボトンの色の制作(色の変化を解除する)
        private void imbClose_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            (sender as ImageButton).TextColor = new SolidColorBrush(Colors.Black);
            (sender as ImageButton).TextColorHover = new SolidColorBrush(Colors.Black);

            //closeform
            AppSetting.SaveSetting(m_Setting);
            // Because the process ends on the press, the Up handler for this button does not run
            // afterwards.
            Process.GetCurrentProcess().Kill();
        }

        //色の戻り
        private void imbClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            (sender as ImageButton).TextColor = new SolidColorBrush(Colors.White);
            (sender as ImageButton).TextColorHover = new SolidColorBrush(Colors.White);
        }

        //色の戻り
        private void imb_close_MouseLeave(object sender, RoutedEventArgs e)
        {
            (sender as ImageButton).TextColor = new SolidColorBrush(Colors.White);
            (sender as ImageButton).TextColorHover = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Builds a manual record from a typed address and probes it synchronously; it returns null
        /// after showing a message when the format is wrong, the probe fails or the resolved name
        /// carries the " *" mark.
        /// </summary>
        private BelongingsRecordManaged makerecord(String ip)
        {
            String strRegex = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            bool isvalid_ip = false;

            BelongingsRecordManaged record = null;
            if (Regex.IsMatch(ip, strRegex))
            {
                isvalid_ip = true;
            }
            else
            {
                isvalid_ip = false;
            }
            if (isvalid_ip)
            {
                record = new BelongingsRecordManaged();
                record.m_Address = ip;
                record.m_bValid = true;
                record.m_Port = 6618;
                record.m_WantedFeature = 128;
                record.m_DiscoveringState = BelongingsState.BS_LISTED;
                record.m_CommWay = 0;
                record.m_Password = "";
                // A typed record carries m_CommWay 0, so the discovery callbacks do not filter or
                // look it up; it uses the domain handle of the default PMSystem.
                record.DomainHandle = NSSModel.PMSystem.GetDefaultPMSystem().m_DomainHandle;
                if (NSSServer.GetDefaultNSSServer().GetPMSystem().ProbeBelonging(record))
                {
                    String name = record.m_Name;
                    // The name checked is the one filled in by ProbeBelonging; the test compares
                    // the position of the first " *" with Length − 2, so "Dev *" gives 3 and 3 and
                    // is refused.
                    if( (name.Length-2) == name.IndexOf(" *") )
                    {
                        MessageBox.Show(Messagebox_Check_Devices_version,
                            MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                        record = null;
                    }
                }
                else
                {
                    MessageBox.Show(MessageBox_Device_not_found, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                    record = null;
                }
                    
            }
            else
            {
                // On a format error record is still null, so the caller skips the login.
                MessageBox.Show(Messagebox_IP_IPFormatFail, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return record;
        }

        /// <summary>
        /// Returns the record at the selected index, or null when the list is empty, nothing is
        /// selected or the shown name carries the " *" mark. SelectedValue can be cast to string
        /// because the combo items are the name strings added by the discovery code.
        /// </summary>
        private BelongingsRecordManaged VerifySelectrecord()
        {
            BelongingsRecordManaged record = null;
            if (cbSelectServer.Items.Count > 0)
                if (cbSelectServer.SelectedIndex >= 0)
                {
                    // Displays the currently selected item in the ComboBox.
                    String name = (String)cbSelectServer.SelectedValue;
                    if ((name.Length - 2) == name.IndexOf(" *"))
                    {
                        MessageBox.Show(Messagebox_Check_Devices_version,
                            MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                        return record;
                    }
                    record = (BelongingsRecordManaged)m_ServerRecord[cbSelectServer.SelectedIndex];
                }
            return record;
        }

        /// <summary>
        /// Gets a record from the IP boxes or the selection, then logs in with the typed login code
        /// and the configured joiner ID. A failed login shows the mapped message; a successful one
        /// stops belonging scanning and, if running, LAN probing.
        /// </summary>
        private void imConnect_Action()
        {
            BelongingsRecordManaged record = null;
            if (findIPenable)
            {
                if ((bool)cbxEnable.IsChecked)
                {
                    String ip = ((TextBox)TbList[0]).Text.ToString();
                    for (int i = 1; i < TbList.Count; i++)
                    {
                        ip = ip + "." + ((TextBox)TbList[i]).Text.ToString();
                    }
                    record = makerecord(ip.ToString());
                }
                else
                    record = VerifySelectrecord();
            }
            else
                record = VerifySelectrecord();

            if (record != null)
            {
                // A record from the list is the same object stored in m_ServerRecord, so the
                // password and owner ID also stay on that list entry.
                record.m_Password = pbLoginCode.Password;

                record.m_OwnerID = m_Setting.JoinerID;

                NSSServer nssServer = NSSServer.GetDefaultNSSServer();
                // Login returns its result directly, so this method decides success or failure
                // within the same call.
                PMPlayerError result = nssServer.Login(record);

                if (result != PMPlayerError.kPMSError_OK)
                {
                    string ErrorMsg = "LoginError";
                    ShowPMSErrorMessage(ErrorMsg, result);
                }
                else
                {
                    // m_bDomainProbing is cleared here, not by a scan event, so a later refresh
                    // click sends a start request.
                    NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings(); 
                    if (m_bDomainProbing)
                    {
                        NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                        m_bDomainProbing = false;
                    }
                }
            }

        }

        /// <summary>
        /// Alt+F4 runs the same handler as the close image, which saves settings and kills the
        /// process instead of closing the window normally.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            imClose_MouseLeftButtonDown(this, null);
        }
    }
}
