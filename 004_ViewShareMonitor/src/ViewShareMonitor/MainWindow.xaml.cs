/*
 * Runs as a hidden, single-instance WPF window that watches for USB volumes and starts a separate
 * screen-share executable when a plugged drive matches a pairing profile. On load it reads
 * numbered profiles from an INI file into m_cdConfig and hooks WndProc into the window's message
 * loop. When no earlier run has set the MonitorActivation registry flag, it also scans drives that
 * are already mounted. On each WM_DEVICECHANGE volume arrival it works out the drive letter, reads
 * the label and USB VID/PID through WMI, and picks the first profile whose enabled checks pass; in
 * ViewShare mode that profile also needs a matching Wi-Fi adapter. The chosen drive and profile
 * index are written under m_sRegPath before LaunchScreenShare restarts the target process, and
 * custom window messages let another process close the monitor or ask for a relaunch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Forms;
using System.Management;
using System.Reflection;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using TalviVel;
using static TalviVel.Wlan;
using NorleLor;

namespace ViewShareMonitor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Local Variable
        /// <summary>
        /// Registry key under HKCU shared by the activation flag, the chosen drive and profile
        /// index, and the pairing values cleared by Reset; it is opened or created on demand each
        /// time it is needed.
        /// </summary>
        public static string m_sRegPath = "Software\\Renmelio\\nScreenShare";

        /// <summary>
        /// Posted by a second instance started with /x; WndProc ends the process immediately when
        /// it receives this message.
        /// </summary>
        private const int WM_QUIT_NSS = 16;
        /// <summary>
        /// When WndProc receives this message, it polls for the screen-share window and relaunches
        /// the screen-share program if that window is gone.
        /// </summary>
        private const int WM_RECALL_NSS = 8193;
        /// <summary>
        /// Accepted by WndProc and ignored; it falls through to return IntPtr.Zero.
        /// </summary>
        private const int WM_COPYRESULT = 4648;

        private NotifyIcon m_niNotifyIcon;
        /// <summary>
        /// Has four slots: 0 is Launch and 3 is Close. Slots 1 (Reset) and 2 (AutoPlay) are only
        /// filled in PlugShare mode and stay null otherwise, which the click handler checks.
        /// </summary>
        private ToolStripMenuItem[] m_tsiNotifyIconMenuItem;
        private ToolStripSeparator m_tssSeparator;

        private WlanClient m_wlanClient;

        /// <summary>
        /// Adapter GUIDs in upper case without braces, rebuilt by each SearchWifiDongle call and
        /// holding at most one entry, because the search stops at the first match.
        /// </summary>
        private List<String> m_strDongleList = new List<String>();
        private string m_strStartupFolder = System.Windows.Forms.Application.StartupPath;
        /// <summary>
        /// Profiles in INI order; list index 0 comes from section PairingWizard1, so the stored
        /// ActivationProfileNo is one less than the section number.
        /// </summary>
        private List<Utility.ProfileData> m_cdConfig = new List<Utility.ProfileData>();

        /// <summary>
        /// Held and owned for the life of the process, so a later start finds it with OpenExisting
        /// and exits.
        /// </summary>
        private Mutex m_Mutex;

        /// <summary>
        /// Read by CreateNotifyIcon to decide whether the Reset and Auto Play menu items are added.
        /// </summary>
        private Utility.eScreenShareMode essmMode;
        #endregion

        #region Contructor/Destructor
        /// <summary>
        /// Order matters: the arguments are parsed first so /x can shut down other instances and
        /// exit before the single-instance mutex is touched.
        /// </summary>
        public MainWindow()
        {
            Utility.OutputDebugMessage("In");
            InitializeComponent();

            string[] CmdArgs = Environment.GetCommandLineArgs();
            Dictionary<string, string> Arg = new Dictionary<string, string>();
            // "/x" and "/s" are value-less flags, and every other token takes the next token as
            // its value. For example, "/s /p 3" yields {"/s":"", "/p":"3"}. A repeated key makes
            // Dictionary.Add throw.
            for (int i = 1; i < CmdArgs.Length; )
            {
                Utility.OutputDebugMessage("Parse args - arg:{0}", CmdArgs[i]);
                if (CmdArgs[i] == "/x" || CmdArgs[i] == "/s")
                {
                    Arg.Add(CmdArgs[i], "");
                    i += 1;
                }
                else
                {
                    Arg.Add(CmdArgs[i], CmdArgs[i + 1]);
                    i += 2;
                }
            }

            // Stop mode: asks every running monitor to quit and then exits without starting a
            // monitor of its own.
            if (Arg.ContainsKey("/x"))
            {
                int hwnd;
                // Re-queries after each post and repeats until no window has that title, so every
                // matching instance is sent the quit message.
                while ((hwnd = Utility.FindWindow(null, "ViewShareMonitor#")) > 0)
                {
                    Utility.PostMessage(hwnd, WM_QUIT_NSS, 0, 0);
                }
                Environment.Exit(0);
            }

            // Becomes true only when the named mutex does not exist yet, meaning no other monitor
            // is running.
            bool Res = false;
            try
            {
                // If this succeeds, another instance already owns the mutex, so control reaches
                // the else branch and the process exits.
                m_Mutex = Mutex.OpenExisting("DraveRiaMonitor_MUX");
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                Res = true;
            }
            catch
            {
                // Any other failure to open the mutex, such as an access error, also ends the
                // process instead of running a second monitor.
                Environment.Exit(0);
            }
            if (Res)
            {
                MutexSecurity mutexSecurity = new MutexSecurity();
                // Created with initial ownership so the name stays taken until this process ends.
                m_Mutex = new Mutex(true, "DraveRiaMonitor_MUX");
            }
            else
            {
                Environment.Exit(0);
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// The window is never shown; it exists so there is an HWND to receive device-change and
        /// custom messages.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Utility.OutputDebugMessage("In");
            this.Hide();
            // Must run before CheckFirstActivation, which loops over m_cdConfig. It exits the
            // process if no profile is enabled.
            GetAllProfiles();
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
            {
                // Routes every message for this window through WndProc. Without the hook, no drive
                // arrival or quit message would be seen.
                source.AddHook(new HwndSourceHook(WndProc));
            }
            CheckFirstActivation();
        }

        /// <summary>
        /// Reads the MonitorActivation flag and then sets it to 1. The drive scan below only
        /// happens when the stored flag was missing or 0, so later starts skip it and rely on
        /// arrival messages.
        /// </summary>
        private void CheckFirstActivation()
        {
            Utility.OutputDebugMessage("In");

            bool bFirst = true;
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(m_sRegPath, true);
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey(m_sRegPath);
            }

            // The default of 0 covers a freshly created key, giving false and so allowing the
            // scan.
            bFirst = Convert.ToBoolean(rk.GetValue("MonitorActivation", 0));
            rk.SetValue("MonitorActivation", 1);

            if (!bFirst)
            {
                foreach (DriveInfo drv in DriveInfo.GetDrives())
                {
                    if (drv.IsReady && drv.DriveType == DriveType.Removable)
                    {
                        for (int i = 0; i < m_cdConfig.Count; i++)
                        {
                            // Case-insensitive label match, and only for profiles with bCheckLabel
                            // set. A profile that checks only VID/PID is never matched here, and
                            // no VID/PID or Wi-Fi check is done on this path.
                            if (m_cdConfig[i].bCheckLabel && string.Compare(drv.VolumeLabel, m_cdConfig[i].sLabelName, true) == 0)
                            {
                                Utility.OutputDebugMessage("Found : {0}", drv.ToString());
                                rk.SetValue("ActivationDrive", drv.ToString());
                                // Stores the zero-based list index, the same form the arrival path
                                // writes.
                                rk.SetValue("ActivationProfileNo", i);
                                LaunchScreenShare();
                                // Stops at the first drive and profile pair that matches, so at
                                // most one launch happens per start.
                                return; //accept the first found
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a debug line for ACM interface arrival and removal codes. MSM and other
        /// notifications are ignored, and nothing else is done with either code.
        /// </summary>
        private void OnWlanNotification(ref WlanNotificationData notifyData, IntPtr context)
        {
            switch (notifyData.notificationSource)
            {
                case WlanNotificationSource.ACM:
                    switch ((WlanNotificationCodeAcm)notifyData.notificationCode)
                    {
                        case WlanNotificationCodeAcm.InterfaceArrival:
                            Utility.OutputDebugMessage("{0}", WlanNotificationCodeAcm.InterfaceArrival.ToString());
                            if (m_wlanClient.Interfaces.Length <= 0)
                                return;
                            break;
                        case WlanNotificationCodeAcm.InterfaceRemoval:
                            Utility.OutputDebugMessage("{0}", WlanNotificationCodeAcm.InterfaceArrival.ToString());
                            break;
                    }
                    break;
                case WlanNotificationSource.MSM:
                    break;
            }
        }

        /// <summary>
        /// Builds one profile from section "PairingWizard" plus nIdx. For example, nIdx 2 reads
        /// section PairingWizard2. It returns null when Enable is missing or 0, which is how
        /// GetAllProfiles knows to stop.
        /// </summary>
        private Utility.ProfileData GetProfile(int nIdx)
        {
            // The INI path is fixed relative to the executable's startup folder.
            GetIniFile _GetIni = new GetIniFile(m_strStartupFolder + "\\UI\\Default\\Functions.ini");
            string section;
            string strMacIns;
            bool bEnabled = false;
            section = "PairingWizard";
            strMacIns = string.Empty;
            section += nIdx.ToString();
            bEnabled = Convert.ToBoolean(_GetIni.GetIntValue(section, "Enable", 0));
            if (!bEnabled)
                return null;

            // Enum.Parse ignores case but throws if the text names no eScreenShareMode value.
            // Boolean keys are integers where any non-zero value counts as true.
            return new Utility.ProfileData()
            {
                essmMode = (Utility.eScreenShareMode)Enum.Parse(typeof(Utility.eScreenShareMode),
                    _GetIni.GetStrValue(section, "ScreenShareMode", Utility.eScreenShareMode.Normal.ToString()), true),
                sConfigPath = _GetIni.GetStrValue(section, "ConfigPath", string.Empty),
                bCopyFile = Convert.ToBoolean(_GetIni.GetIntValue(section, "CopyFile", 0)),
                bCheckLabel = Convert.ToBoolean(_GetIni.GetIntValue(section, "CheckUsbLabel", 0)),
                sLabelName = _GetIni.GetStrValue(section, "LableName", string.Empty),
                bUsbVidPid = Convert.ToBoolean(_GetIni.GetIntValue(section, "CheckUsbPidVid", 0)),
                sUsbVid = _GetIni.GetStrValue(section, "UsbVid", string.Empty),
                sUsbPid = _GetIni.GetStrValue(section, "UsbPid", string.Empty),
                bWifiVidPid = Convert.ToBoolean(_GetIni.GetIntValue(section, "CheckWifiPidVid", 0)),
                sWifiVid = _GetIni.GetStrValue(section, "WifiVid", string.Empty),
                sWifiPid = _GetIni.GetStrValue(section, "WifiPid", string.Empty),
                sMac = _GetIni.GetStrValue(section, "MAC", string.Empty),
                sUpdateUrl = _GetIni.GetStrValue(section, "UpdateUrl", string.Empty),
            };
        }

        /// <summary>
        /// Loads profiles from index 1 upward and stops at the first disabled or missing section.
        /// If PairingWizard2 is disabled, PairingWizard3 and later sections are never read.
        /// </summary>
        private void GetAllProfiles()
        {
            Utility.OutputDebugMessage("In");
            int nIdx = 1;
            while (true)
            {
                Utility.ProfileData prd = GetProfile(nIdx);
                if (prd == null)
                    break;
                m_cdConfig.Add(prd);
                nIdx++;
            }

            // With no usable profile the monitor has nothing to match, so it reports the error and
            // ends the process.
            if (m_cdConfig == null || m_cdConfig.Count < 1)
            {
                System.Windows.MessageBox.Show("Failed to read system config!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Utility.OutputDebugMessage("NO pairing setting");
                Environment.Exit(0);
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Uses WMI to find an adapter whose PNP device ID contains both the given VID and PID,
        /// then confirms that adapter is a WLAN interface. On success it applies Utility.RoutingSet
        /// to that interface's IPv4 index and returns true.
        /// </summary>
        public bool SearchWifiDongle(string sWifiVid, string sWifiPid)
        {
            Utility.OutputDebugMessage("In");

            m_strDongleList.Clear();

            ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_NetworkAdapter");
            // Up to five passes, each after a one-second sleep, which gives an adapter that was
            // just plugged in time to appear. Failing every pass costs about five seconds.
            for (int i = 0; i < 5; i++)
            {
                System.Threading.Thread.Sleep(1000);
                foreach (ManagementObject theCollection in objSearcher.Get())
                {
                    string strPnpDeviceId = theCollection["PNPDeviceID"] as String;
                    UInt32 nIndex = (UInt32)theCollection["Index"];
                    // Adapters with no PNP ID or no MAC address are skipped.
                    if (string.IsNullOrEmpty(strPnpDeviceId) || theCollection["MACAddress"] == null)
                        continue;
                    // Plain substring search on the whole ID, so an empty VID or PID string
                    // matches every adapter. The comparison is case-sensitive.
                    if (-1 == strPnpDeviceId.IndexOf(sWifiVid))
                        continue;
                    if (-1 == strPnpDeviceId.IndexOf(sWifiPid))
                        continue;
                    string strGuid = GetGuid(nIndex);
                    // Brings the WMI SettingID into the same upper-case, brace-free form that
                    // Guid.ToString().ToUpper() produces for the WLAN interfaces below.
                    strGuid = strGuid.ToUpper().Replace("{", "").Replace("}", "");
                    m_strDongleList.Add(strGuid);
                    // Setting i to 5 ends the outer retry loop after the inner break, so only the
                    // first matching adapter is kept.
                    i = 5;
                    break;
                }
            }

            // A new WLAN client is created on every search and replaces any earlier one in
            // m_wlanClient.
            m_wlanClient = new WlanClient();

            if (m_wlanClient.Interfaces.Length <= 0)
            {
                Utility.OutputDebugMessage("No interface!");
                return false;
            }

            foreach (WlanClient.WlanInterface wlanIface in m_wlanClient.Interfaces)
            {
                string strMac = wlanIface.MacAddress.ToString();

                // A dongle found through WMI counts only if it is also one of the WLAN API's
                // interfaces. If m_strDongleList is empty, this never matches.
                if (Array.IndexOf(m_strDongleList.ToArray(), wlanIface.InterfaceGuid.ToString().ToUpper()) >= 0)
                {
                    Utility.OutputDebugMessage("Found dongle");
                    // The IPv4 interface index is what is passed to the routing helper, not the
                    // GUID or MAC.
                    string strIndex = wlanIface.NetworkInterface.GetIPProperties().GetIPv4Properties().Index.ToString();
                    Utility.RoutingSet(strIndex);
                    return true;
                }
            }

            Utility.OutputDebugMessage("No dongle");

            return false;
        }

        /// <summary>
        /// Looks up the adapter configuration with the same WMI Index and returns its SettingID
        /// (the interface GUID in braces), or an empty string when nothing has one.
        /// </summary>
        public static string GetGuid(UInt32 nIndex)
        {
            string sql = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE Index = " + nIndex.ToString();

            ManagementObjectSearcher query = new ManagementObjectSearcher(sql);
            ManagementObjectCollection queryCollection = query.Get();

            if (queryCollection == null)
                return string.Empty;

            foreach (ManagementObject mo in queryCollection)
            {
                string sGUID = mo["SettingID"] as string;

                if (sGUID != null)
                    return sGUID;
            }
            return string.Empty;
        }

        /// <summary>
        /// Walks USB disk drives, then their partitions, then their logical disks to find the one
        /// whose name appears in sDriveName, taking the label and a device instance ID from it. It
        /// then looks for a USB hub entry with the same instance ID to read VID and PID. It returns
        /// true only when both were parsed.
        /// </summary>
        public static bool GetDriveInfo(string sDriveName, ref string sLabelName, ref string sVid, ref string sPid)
        {
            bool bGot = false;
            string instanceName = null;
            //getting drive(mass storage device) info
            ManagementObjectSearcher searcher1 = new ManagementObjectSearcher("select * from Win32_DiskDrive WHERE InterfaceType='USB'");
            foreach (ManagementObject drive in searcher1.Get())
            {
                foreach (ManagementObject partition in drive.GetRelated("Win32_DiskPartition"))
                {
                    foreach (ManagementObject disk in partition.GetRelated("Win32_LogicalDisk"))
                    {
                        // The disk's Name (for example "E:") is searched for inside sDriveName
                        // (for example "E:\"), so the test is containment, not equality.
                        if (-1 == sDriveName.IndexOf(disk["Name"].ToString()))
                            continue;
                        sLabelName = disk["VolumeName"].ToString();

                        string typeKey = drive["PNPDeviceID"].ToString();
                        // A matching disk whose PNP ID does not start with USBSTOR throws, and the
                        // exception reaches whoever ran this method.
                        if (!typeKey.StartsWith("USBSTOR"))
                            throw new System.Exception(String.Format("{0} is not a USB drive.", sDriveName));

                        // the device instance name of the drive is part of the PNPDeviceID
                        string[] chunks = typeKey.Split('\\', '&');
                        // For an ID ending in "\ABC123&0", splitting on '\' and '&' leaves
                        // "ABC123" as the second-to-last chunk, and that chunk is used as the
                        // instance name. If several disks match, the last one wins.
                        instanceName = chunks[chunks.Length - 2];
                    }
                }
            }

            if (null != instanceName)
            {
                ManagementObjectSearcher query1 = new ManagementObjectSearcher(@"root\CIMV2", "Select * from Win32_USBHub");
                foreach (ManagementObject mbo in query1.Get())
                {
                    Object o = mbo["DeviceID"];
                    if (null == o)
                        continue;
                    string sInstance = o.ToString();
                    string[] sChunks = sInstance.Split('\\');
                    // The last '\'-separated part of the hub's DeviceID must equal the instance
                    // name taken from the disk.
                    if (instanceName != sChunks[sChunks.Length - 1])
                        continue;
                    {
                        // For a DeviceID like "USB\VID_1234&PID_5678\ABC123", this gives sVid
                        // "1234" and sPid "5678". Exactly four characters are taken after each
                        // tag, and the search for PID_ starts just after the VID digits.
                        int nIdx = sInstance.IndexOf("VID_");
                        if (nIdx < 0)
                            continue;
                        nIdx += 4;
                        sVid = sInstance.Substring(nIdx, 4);
                        nIdx += 4;
                        nIdx = sInstance.IndexOf("PID_", nIdx);
                        if (nIdx < 0)
                            continue;
                        nIdx += 4;
                        sPid = sInstance.Substring(nIdx, 4);
                        bGot = true;
                        break;
                    }
                }
            }
            return bGot;
        }

        /// <summary>
        /// Handles volume arrivals from WM_DEVICECHANGE and the custom quit and recall messages. It
        /// always returns IntPtr.Zero and never sets handled.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The device type is the 32-bit field at byte 4 of the DEV_BROADCAST_HDR block that
            // lParam points to, right after the size field.
            int HEADER_DEVICETYPE_OFFSET = 4;
            switch (msg)
            {
                case Utility.WM_DEVICECHANGE:
                    switch (wParam.ToInt32())
                    {
                        case Utility.DBT_DEVICEARRIVAL:
                            if (lParam != IntPtr.Zero)
                            {
                                Utility.OutputDebugMessage("Receive command Utility.DBT_DEVICEARRIVAL");
                                int nDeviceType = Marshal.ReadInt32(lParam, HEADER_DEVICETYPE_OFFSET);
                                // Only logical volume arrivals go on to profile matching; other
                                // device types are ignored.
                                if (nDeviceType == Utility.DBT_DEVTYP_VOLUME)
                                {
                                    string sDriver = string.Empty;
                                    string sLabel = string.Empty;
                                    string sVid = string.Empty;
                                    string sPid = string.Empty;
                                    bool bResult = false;

                                    Utility.DEV_BROADCAST_VOLUME structDevBcVol = new Utility.DEV_BROADCAST_VOLUME();
                                    structDevBcVol = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME));
                                    // The unit mask is reduced to a single letter by its highest
                                    // set bit.
                                    sDriver = DriveMaskToLetter(structDevBcVol.dbcv_unitmask).ToString();
                                    if (string.IsNullOrEmpty(sDriver))
                                        return IntPtr.Zero;
                                    // Makes a root path such as "E:\" for GetDriveInfo and for the
                                    // value stored in the registry.
                                    sDriver += @":\";
                                    Utility.OutputDebugMessage("Arrial drive disk: {0}", sDriver);
                                    {
                                        Thread thread = new Thread(delegate()
                                                {
                                                    bResult = GetDriveInfo(sDriver, ref sLabel, ref sVid, ref sPid);
                                                });
                                        thread.Start();
                                        // Join blocks this message handler until the WMI lookup
                                        // ends, so the window processes no other messages
                                        // meanwhile.
                                        thread.Join();
                                        if (bResult)
                                        {
                                            //spend too much time to get wifi info. run it on the second foreach
                                            ThreadStart thdstt = null;
                                            // Profiles are tried in list order. A profile matches
                                            // when each check it enables passes, and checks it
                                            // leaves off are skipped.
                                            for (int x = 0; x < m_cdConfig.Count; x++)
                                            {
                                                bool bMatched = false;
                                                bool bMatched2 = false;
                                                // Label and VID/PID are compared case-insensitively
                                                // through ToUpper.
                                                if (m_cdConfig[x].bCheckLabel && m_cdConfig[x].sLabelName.ToUpper().CompareTo(sLabel.ToUpper()) != 0)
                                                    continue;
                                                bMatched = true;
                                                if (m_cdConfig[x].bUsbVidPid && (m_cdConfig[x].sUsbVid.ToUpper().CompareTo(sVid.ToUpper()) != 0 || m_cdConfig[x].sUsbPid.ToUpper().CompareTo(sPid.ToUpper()) != 0))
                                                    continue;
                                                bMatched2 = true;
                                                if (!bMatched || !bMatched2)
                                                    continue;


                                                Utility.OutputDebugMessage("nScreenShare mode: {0}", m_cdConfig[x].essmMode);

                                                // ViewShare profiles also need a matching Wi-Fi
                                                // dongle. If none is found, the loop moves on to the
                                                // next profile instead of launching.
                                                if (m_cdConfig[x].essmMode == Utility.eScreenShareMode.ViewShare)
                                                {
                                                    //Spend about 8 to 10 seconds to search dongle, so run in another thread
                                                    //If not found, continue to next one
                                                    if (thdstt == null)
                                                        thdstt = new ThreadStart(delegate()
                                                            {
                                                                bResult = SearchWifiDongle(m_cdConfig[x].sWifiVid, m_cdConfig[x].sWifiPid);
                                                            });

                                                    // The delegate is created once but reads x when it
                                                    // runs. Because Join waits before the loop moves on,
                                                    // each search uses the current profile's Wi-Fi VID
                                                    // and PID.
                                                    thread = new Thread(thdstt);
                                                    thread.Start();
                                                    thread.Join();

                                                    if (!bResult)
                                                        continue;
                                                }
                                                // Before the launch, the drive and zero-based
                                                // profile index are saved under m_sRegPath.
                                                RegistryKey rk = Registry.CurrentUser.OpenSubKey(m_sRegPath, true);
                                                if (rk == null)
                                                {
                                                    rk = Registry.CurrentUser.CreateSubKey(m_sRegPath);
                                                }
                                                rk.SetValue("ActivationDrive", sDriver);
                                                rk.SetValue("ActivationProfileNo", x);

                                                LaunchScreenShare();
                                                // Only the first profile that passes triggers a
                                                // launch for this arrival.
                                                break;
                                            }
                                            Utility.OutputDebugMessage("DBT_DEVICEARRIVAL finish");
                                        }
                                    }
                                }
                            }
                            break;
                        case Utility.DBT_DEVICEREMOVECOMPLETE:
                            if (lParam != IntPtr.Zero)
                            {
                                int nDeviceType = Marshal.ReadInt32(lParam, HEADER_DEVICETYPE_OFFSET);
                                if (nDeviceType == Utility.DBT_DEVTYP_VOLUME)
                                {
                                    Utility.DEV_BROADCAST_VOLUME structDevBcVol = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME));
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case WM_QUIT_NSS:
                    // Ends the whole process at once, without going through window closing.
                    Environment.Exit(0);
                    break;
                case WM_RECALL_NSS:
                    Utility.OutputDebugMessage("WM_RECALL_NSS got");
                    {
                        int nCounter = 0, nHostHwnd;
                        // Checks once a second, up to five times. Each time the screen-share
                        // window is still found, the counter rises; once it is absent, the program
                        // is relaunched and polling stops. If the window stays for all five
                        // checks, nothing is launched.
                        while (nCounter < 5)
                        {
                            System.Threading.Thread.Sleep(1000);
                            nHostHwnd = Utility.FindWindow(null, CustomerInfo.m_NssProductionName);
                            if (nHostHwnd > 0)
                            {
                                nCounter++;
                            }
                            else
                            {
                                LaunchScreenShare();
                                break;
                            }
                        }
                        break;
                    }
                case WM_COPYRESULT:
                    break;
                default:
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Ends at most one running copy of the screen-share program and then starts it again from
        /// the monitor's own folder. A failure to start is only logged.
        /// </summary>
        private void LaunchScreenShare()
        {
            Utility.OutputDebugMessage("In");
            // The lookup is by process name without extension; only the first process found is
            // killed.
            Process[] processes = Process.GetProcessesByName(CustomerInfo.m_NssProductionName);
            string strCurrentProcName = Process.GetCurrentProcess().ProcessName;
            string strPath = m_strStartupFolder + @"\" + CustomerInfo.m_NssProductionName + ".exe";

            if (processes.Length > 0)
            {
                Utility.OutputDebugMessage("Get {0} process and kill", CustomerInfo.m_NssProductionName);
                processes[0].Kill();
            }

            if (string.IsNullOrEmpty(strPath))
            {
                Utility.OutputDebugMessage("Launch path is empty...");
                return;
            }

            try
            {
                Utility.OutputDebugMessage(strPath);
                // Process.Start errors, such as a missing file, are caught and logged, so callers
                // never see them.
                Process.Start(strPath);
            }
            catch (Exception e)
            {
                Utility.OutputDebugMessage(e.Message);
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Builds the tray icon and its context menu once; later calls return early. Which menu
        /// items appear depends on essmMode.
        /// </summary>
        private void CreateNotifyIcon()
        {
            Utility.OutputDebugMessage("In");
            string sName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            if (m_niNotifyIcon != null)
                return;

            m_niNotifyIcon = new NotifyIcon();
            m_niNotifyIcon.Text = CustomerInfo.m_NssProductionName;
            // The icon is loaded from an embedded resource by its full manifest name, so renaming
            // the resource or the namespace breaks this line.
            Stream ic = this.GetType().Assembly.GetManifestResourceStream("ViewShareMonitor.Resources.NotifyIcon.ico");
            m_niNotifyIcon.Icon = new System.Drawing.Icon(ic);

            ContextMenuStrip cmNotifyIcon = new ContextMenuStrip();
            m_tsiNotifyIconMenuItem = new ToolStripMenuItem[4];

            m_tsiNotifyIconMenuItem[0] = new ToolStripMenuItem();
            m_tsiNotifyIconMenuItem[0].Name = "Launch";
            m_tsiNotifyIconMenuItem[0].Text = "Launch";
            m_tsiNotifyIconMenuItem[0].Click += new EventHandler(NotifyIconMenuItem_Click);
            m_tsiNotifyIconMenuItem[0].Enabled = true;
            m_tsiNotifyIconMenuItem[0].Font = new Font(m_tsiNotifyIconMenuItem[0].Font, m_tsiNotifyIconMenuItem[0].Font.Style | System.Drawing.FontStyle.Bold);
            cmNotifyIcon.Items.Add(m_tsiNotifyIconMenuItem[0]);

            // Reset and Auto Play exist only in PlugShare mode, so slots 1 and 2 of the array stay
            // null in any other mode.
            if (essmMode == Utility.eScreenShareMode.PlugShare)
            {
                m_tsiNotifyIconMenuItem[1] = new ToolStripMenuItem();
                m_tsiNotifyIconMenuItem[1].Name = "Reset";
                m_tsiNotifyIconMenuItem[1].Text = "Reset";
                m_tsiNotifyIconMenuItem[1].Click += new EventHandler(NotifyIconMenuItem_Click);
                m_tsiNotifyIconMenuItem[1].Enabled = true;
                cmNotifyIcon.Items.Add(m_tsiNotifyIconMenuItem[1]);

                m_tsiNotifyIconMenuItem[2] = new ToolStripMenuItem();
                m_tsiNotifyIconMenuItem[2].Name = "AutoPlay";
                m_tsiNotifyIconMenuItem[2].Text = "Auto Play";
                m_tsiNotifyIconMenuItem[2].Click += new EventHandler(NotifyIconMenuItem_Click);
                cmNotifyIcon.Items.Add(m_tsiNotifyIconMenuItem[2]);
            }

            m_tssSeparator = new ToolStripSeparator();
            cmNotifyIcon.Items.Add(m_tssSeparator);

            m_tsiNotifyIconMenuItem[3] = new ToolStripMenuItem();
            m_tsiNotifyIconMenuItem[3].Name = "Close";
            m_tsiNotifyIconMenuItem[3].Text = "Close";
            m_tsiNotifyIconMenuItem[3].Click += new EventHandler(NotifyIconMenuItem_Click);
            m_tsiNotifyIconMenuItem[3].Enabled = true;
            cmNotifyIcon.Items.Add(m_tsiNotifyIconMenuItem[3]);

            m_niNotifyIcon.ContextMenuStrip = cmNotifyIcon;
            m_niNotifyIcon.Visible = true;
        }

        /// <summary>
        /// Dispatches on the item's Name, not its Text, so the case labels must match the Name
        /// values set in CreateNotifyIcon.
        /// </summary>
        private void NotifyIconMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripItem tmTemp = ((ToolStripItem)sender);
            string strSelected = tmTemp.Name;
            int Res;
            switch (strSelected)
            {
                case "Launch":
                    LaunchScreenShare();
                    break;
                case "Reset":
                    Utility.OutputDebugMessage("Reset setting");
                    // A confirmation is shown only if no window titled "Warning" is open. If one
                    // is, the result stays Cancel and nothing is reset, which keeps dialogs from
                    // stacking.
                    Res = Utility.FindWindow(null, "Warning");
                    MessageBoxResult mbResult = MessageBoxResult.Cancel;
                    if (Res == 0)
                        mbResult = System.Windows.MessageBox.Show("Are you sure to reset pairing setting?", "Warning", MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation);
                    if (mbResult == MessageBoxResult.OK)
                    {
                        Utility.OutputDebugMessage("Reset data");
                        RegistryKey rk = Registry.CurrentUser.OpenSubKey(m_sRegPath, true);
                        if (rk == null)
                            return;
                        try
                        {
                            // Passing false makes each delete a no-op when the value is absent.
                            // The catch also swallows any other registry error.
                            rk.DeleteValue("InterfaceMac", false);
                            rk.DeleteValue("Role", false);
                            rk.DeleteValue("PairingApMac", false);
                            rk.DeleteValue("AutoPlay", false);
                        }
                        catch (Exception) { }
                        // Slot 2 is null outside PlugShare mode. After a reset in PlugShare mode,
                        // Auto Play is left unchecked and disabled.
                        if (m_tsiNotifyIconMenuItem[2] == null)
                            break;
                        m_tsiNotifyIconMenuItem[2].Enabled = false;
                        m_tsiNotifyIconMenuItem[2].Checked = false;
                    }
                    break;
                case "AutoPlay":
                    Utility.OutputDebugMessage("Auto Play");
                    Res = Utility.FindWindow(null, "Warning");
                    if (Res == 0)
                        System.Windows.MessageBox.Show("This setting will apply next time.", "Warning", MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    break;
                case "Close":
                    Utility.OutputDebugMessage("Close");
                    MessageBoxResult mbResultq = MessageBoxResult.Cancel;
                    Res = Utility.FindWindow(null, "Warning");
                    if (Res == 0)
                        mbResultq = System.Windows.MessageBox.Show("Close this application, system will NOT detect dongle again!", "Warning", MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation);
                    // Only an explicit OK closes the window. If a "Warning" window already exists,
                    // no dialog appears and the close is skipped.
                    if (mbResultq == MessageBoxResult.OK)
                        Close();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns the letter for the highest set bit of the unit mask. Mask 4 gives pom 2, which
        /// halves twice so cnt is 2, giving 'C'. Mask 1 gives cnt 0, giving 'A'. Mask 5 also gives
        /// 'C'. Zero or a mask beyond Z returns '\0'.
        /// </summary>
        private static char DriveMaskToLetter(int mask)
        {
            char letter = '\0';
            string drives = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            // 1 = A
            // 2 = B
            // 4 = C...
            int cnt = 0;
            // Starting from mask / 2 means bit 0 gives a count of 0, which is the index of 'A'.
            int pom = mask / 2;
            while (pom != 0)
            {
                // while there is any bit set in the mask
                // shift it to the righ...	
                pom /= 2;
                cnt++;
            }

            if (cnt < drives.Length)
                letter = drives[cnt];

            return letter;
        }
        #endregion

        /// <summary>
        /// No work is done here when the window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
        }
    }
}
