/*
 * Works out which screen-sharing mode the program runs in, then loads the pairing records for that
 * mode and connects the Wi-Fi interface to the paired access point. The mode comes from pairing
 * profiles in an ini file, from removable drives matched by label and USB VID/PID, and from
 * registry values. Init must run first: it fills m_Setting, the profile list and the drive pool,
 * and picks the mode and dongle drive. For ViewShare it also finds the HID devices and the
 * matching Wi-Fi adapter. GetDongleData then reads pairing records and sets the enable flag and
 * update URL, and TestConnect scans, builds the sorted AP list and connects, with
 * OnWlanNotification continuing any rescans. The connect waits share a locked notification queue
 * gated by queueEvents, and RefreshAp(n, true) blocks on an event that the notification handler
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Management;
using System.Windows;
using System.Threading;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;
using DraveRia.Properties;
using TalviVel;
using static TalviVel.Wlan;
using static DraveRia.Utility;
using NSSModel;

namespace DraveRia
{
    class DongleControl
    {
        // fields
        public static WlanClient m_wlanClient;
        /// <summary>
        /// BSS entries from the last scan; RefreshApList takes each network's BSSID from the first
        /// entry here whose SSID string matches.
        /// </summary>
        private static WlanBssEntry[] m_wlanBssEntry;
        /// <summary>
        /// Available networks from the last scan. ApInfo.ItemIndex and the values returned by
        /// IsSsidInAvailableNetworkList and IsMacInAvailableNetworkList are positions in this
        /// array.
        /// </summary>
        private static WlanAvailableNetwork[] m_wlanAvailableEntry;
        /// <summary>
        /// Upper-case adapter GUIDs without braces, collected by SearchViewShareWifiDongle for
        /// adapters whose PNP id contains the profile's Wifi VID and PID. The list is only appended
        /// to here, and repeats do not change the IndexOf lookup that reads it.
        /// </summary>
        private static List<string> m_strDongleList = new List<string>();
        private static List<string> m_strNetworkInterfacesHardwareId = new List<string>();
        /// <summary>
        /// AP list rebuilt by RefreshApList: SSIDs containing CustomerInfo.m_PriorityName come
        /// first, the rest follow, and each group is sorted by SSID. GetApInfo hands out this same
        /// instance.
        /// </summary>
        private static List<TalviVel.ApInfo> m_aiApInfo = new List<TalviVel.ApInfo>();
        /// <summary>
        /// Number of Scan calls issued in the current refresh round; the ScanComplete handler
        /// compares it with m_nScanCount to decide whether to scan again.
        /// </summary>
        public static int m_nRefresh = 0;
        /// <summary>
        /// Scan budget of the current refresh round. Zero means no round is active, so ScanComplete
        /// notifications are ignored; RefreshAp sets it and the handler sets it back to zero when
        /// the round ends.
        /// </summary>
        public static int m_nScanCount = 0;
        /// <summary>
        /// Root of the dongle drive as DriveInfo.Name gives it, with a trailing backslash. The
        /// profile's config path and config.cfg are appended to it to locate the pairing file.
        /// </summary>
        public static string m_strDongleDrive = String.Empty;

        // constants
        public static AppSetting m_Setting = null;
        /// <summary>
        /// Keeps its leading backslash because it is concatenated directly after the drive and
        /// config path.
        /// </summary>
        public static string m_strGoShareFile = @"\config.cfg";
        /// <summary>
        /// Profiles from the PairingWizard1, PairingWizard2, ... sections in order. A record's
        /// position here is the number stored in the ActivationProfileNo registry value.
        /// </summary>
        public static List<ProfileData> m_cdConfig = new List<ProfileData>();

        // HID device fields
        private static libHid.HidDevice[] m_hidDevices = null;
        /// <summary>
        /// Feature-report endpoint chosen by GetHidDevice; LED commands and role queries go here,
        /// and every LED helper returns early while it is null.
        /// </summary>
        private static libHid.HidDevice m_hidControlDevice = null;
        /// <summary>
        /// Input endpoint chosen by GetHidDevice and read on each timer tick.
        /// </summary>
        private static libHid.HidDevice m_hidInterruptDevice = null;
        /// <summary>
        /// Polling timer, created only when both HID endpoints were found.
        /// </summary>
        private static System.Timers.Timer m_hidTimer;
        /// <summary>
        /// VID and PID strings passed unchanged to libHid.HidDevices.Enumerate.
        /// </summary>
        private static string m_strHidVid = "0xFFFF";
        private static string m_strHidPid = "0x0001";
        /// <summary>
        /// Set true when SearchDrive finds no drive with the label, or on an InterfaceRemoval
        /// notification; set false on a found label or InterfaceArrival.
        /// </summary>
        public static bool dongleRemove = false;

        /// <summary>
        /// Manual-reset, so it stays set until RefreshAp(n, true) resets it before its next scan;
        /// the ScanComplete and ScanFail handlers set it when a round ends.
        /// </summary>
        private static ManualResetEvent g_APRefreshFinishedEvent = new ManualResetEvent(false);

        #region WiFi Event
        /// <summary>
        /// Copy of one native notification and its context, queued while a connect loop is waiting
        /// for ConnectionComplete.
        /// </summary>
        private struct WlanNotificationEventData
        {
            #region Public Fields
            public WlanNotificationData notifyData;
            public IntPtr context;

            #endregion
        }

        /// <summary>
        /// True only while Connect2Ap or Connect2ApByProfile waits for a connection; the
        /// notification callback queues events only then, and the wait loops clear it on
        /// ConnectionComplete.
        /// </summary>
        private static bool queueEvents = false;
        /// <summary>
        /// Signalled after each enqueue; within this class it is only set.
        /// </summary>
        private static readonly AutoResetEvent eventQueueFilled = new AutoResetEvent(false);
        /// <summary>
        /// Filled by the notification callback and drained by the connect loops. Both sides take a
        /// Monitor lock on the queue object itself.
        /// </summary>
        private static readonly Queue<object> eventQueue = new Queue<object>();

        #endregion

        #region Public Methods
        /// <summary>
        /// Startup sequence: settings, registry key, profiles and drive pool are loaded in that
        /// order, because mode detection reads the pool and the pool matching reads the profiles.
        /// </summary>
        public static void Init()
        {
            PMSystem.OutputDebugMessage_F("In");

            // Initialize required fields
            m_Setting = AppSetting.GetDefaultSetting();

            // Create subkey
            RegistryKey regKey = null;
            // The key is opened writable so the one-shot activation values can be deleted below;
            // CreateSubKey covers first runs.
            regKey = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);
            if (regKey == null)
                regKey = Registry.CurrentUser.CreateSubKey(m_Setting.RegistryKey);

            // Search profiles in profile.xml
            GetAllProfiles();

            // Search drives, including local HDD, dongle, removable device
            SearchDrives();

            // A stored profile number and drive override detection; the default -1 means nothing
            // is stored. The number indexes m_cdConfig directly, so a value outside the loaded
            // profiles throws.
            int nProfileIndex = Convert.ToInt16(regKey.GetValue("ActivationProfileNo", -1));
            if (nProfileIndex > -1)
            {
                m_Setting.m_pdProfile = m_cdConfig[nProfileIndex];
                m_Setting.m_essmMode = m_Setting.m_pdProfile.essmMode;
                m_strDongleDrive = Convert.ToString(regKey.GetValue("ActivationDrive", string.Empty));
                // Clean environment
                regKey.DeleteValue("ActivationDrive");
                regKey.DeleteValue("ActivationProfileNo");
            }
            else
            {
                // Detect which profile will be used
                m_Setting.m_essmMode = SearchCurrentMode();
                // Only these modes are tied to a drive. For the others the dongle drive stays
                // empty and the current profile is left unset here.
                if (m_Setting.m_essmMode == eScreenShareMode.GoShare || m_Setting.m_essmMode == eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    // SearchCurrentMode returned this mode from some pooled drive, so GetDriveName
                    // finds a drive and Find returns the entry for it. The first pooled drive with
                    // the mode wins.
                    m_strDongleDrive = GetDriveName(m_Setting.m_essmMode);
                    m_Setting.m_pdProfile = m_Setting.m_listDrivesPool.Find(
                                    delegate (DrivesPool data)
                                    {
                                        return data.sDriveName.CompareTo(m_strDongleDrive) == 0;
                                    }
                                    ).pdData;
                }
            }

            // Activate found drive
            SetDriveActivation(m_strDongleDrive, true);

            // HID device
            switch (m_Setting.m_essmMode)
            {
                case eScreenShareMode.Normal:
                case eScreenShareMode.Normal_MultiSaved:
                case eScreenShareMode.PlugShare:
                    break;
                case eScreenShareMode.GoShare:
                case eScreenShareMode.GoShare_MultiSaved:
                    // GoShare modes need only an enabled Wi-Fi interface; without one Init stops
                    // here, leaving the mode unchanged.
                    if (!GetWifiInterface())
                    {
                        PMSystem.OutputDebugMessage_F("No WIFI interface");
                        return;
                    }
                    break;
                case eScreenShareMode.ViewShare:
                    // ViewShare sets up the HID endpoints and LEDs first, then looks for the
                    // dedicated Wi-Fi adapter, because SearchViewShareWifiDongle selects the
                    // interface that later connects.
                    GetHidDevice();
                    // Reset all LED status
                    ResetLedStatus();

                // Search dongle, try 5 times in maximum
                int counter = 0;
                bool bFoundDongle = false;

                // Sleeps before every attempt, including the first, so five failed tries take at
                // least five seconds.
                do
                {
                    Thread.Sleep(1000);
                    PMSystem.OutputDebugMessage_F("Try to search wifi dongle, {0}...", counter + 1);
                    bFoundDongle = SearchViewShareWifiDongle();

                    // have found wifi dongle corresponding with pre-defined vid/pid
                    if (bFoundDongle)
                    {
                        break;
                    }

                    counter++;
                } while (counter < 5);

                if (!bFoundDongle)
                {
                    System.Windows.MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IDS_NO_DONGLE", "WarningWindow", "No dongle!"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    PMSystem.OutputDebugMessage_F("No specific WiFi dongle");
                    // Without the adapter the program continues in Normal_MultiSaved, which reads
                    // and saves pairing records in the registry instead of on the drive.
                    m_Setting.m_essmMode = eScreenShareMode.Normal_MultiSaved;
                }
                break;
            }
        }

        /// <summary>
        /// Order matters: the ring is switched off, then every LED, then the host LED is lit. Each
        /// call is a no-op when no control device was found.
        /// </summary>
        public static void ResetLedStatus()
        {
            SetDongleLed(eRole.None, eLedAction.LED_RING_OFF);
            SetDongleLed(eRole.None, eLedAction.LED_OFF);
            SetDongleLed(eRole.Host, eLedAction.LED_ON);
        }

        /// <summary>
        /// Sends a fixed nine-byte feature report without passing it through GetCheckSum; only
        /// socket exceptions are caught.
        /// </summary>
        private static void TurnOnWifi()
        {
            try
            {
                PMSystem.OutputDebugMessage_F("In");

                if (null == m_hidControlDevice)
                {
                    return;
                }

                byte[] cmd = null;
                cmd = new byte[9] { 0x00, 0x01, 0xff, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                m_hidControlDevice.WriteFeatureData(cmd);
            }
            catch (SocketException se)
            {
                PMSystem.OutputDebugMessage_F(se.Message);
            }
        }

        /// <summary>
        /// Reads section PairingWizard plus nIdx from Functions.ini in the UI folder. A missing or
        /// zero Enable returns null, which ends GetAllProfiles. ScreenShareMode is parsed
        /// case-insensitively, and an unknown name throws ArgumentException.
        /// </summary>
        private static ProfileData GetProfile(int nIdx)
        {
            GetIniFile Config = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string section = string.Empty;
            bool enable = false;
            section = "PairingWizard" + nIdx;
            enable = System.Convert.ToBoolean(Config.GetIntValue(section, "Enable", 0));

            if (!enable)
            {
                return null;
            }

            return new ProfileData {
                essmMode = (eScreenShareMode)Enum.Parse(typeof(eScreenShareMode), Config.GetStrValue(section, "ScreenShareMode", eScreenShareMode.Normal.ToString()), true),
                sConfigPath = Config.GetStrValue(section, "ConfigPath", string.Empty),
                bCopyFile = System.Convert.ToBoolean(Config.GetIntValue(section, "CopyFile", 0)),
                bCheckLabel = System.Convert.ToBoolean(Config.GetIntValue(section, "CheckUsbLabel", 0)),
                sLabelName = Config.GetStrValue(section, "LableName", string.Empty),
                bUsbVidPid = System.Convert.ToBoolean(Config.GetIntValue(section, "CheckUsbPidVid", 0)),
                sUsbVid = Config.GetStrValue(section, "UsbVid", string.Empty),
                sUsbPid = Config.GetStrValue(section, "UsbPid", string.Empty),
                bWifiVidPid = System.Convert.ToBoolean(Config.GetIntValue(section, "CheckWifiPidVid", 0)),
                sWifiVid = Config.GetStrValue(section, "WifiVid", string.Empty),
                sWifiPid = Config.GetStrValue(section, "WifiPid", string.Empty),
                sMac = Config.GetStrValue(section, "MAC", string.Empty),
                sUpdateUrl = Config.GetStrValue(section, "UpdateUrl", string.Empty),
            };
        }

        /// <summary>
        /// Numbering starts at 1 and stops at the first disabled or missing section. With
        /// PairingWizard1 and PairingWizard3 enabled but PairingWizard2 disabled, only the first is
        /// loaded. With none loaded the process shows an error and kills itself.
        /// </summary>
        private static void GetAllProfiles()
        {
            PMSystem.OutputDebugMessage_F("In");
            // pre-defined profiles
            int counter = 1;
            ProfileData profile;        
            while (true)
            {
                profile = GetProfile(counter);

                if (null == profile)
                {
                    break;
                }

                m_cdConfig.Add(profile);
                counter++;
            }

            if (m_cdConfig == null || m_cdConfig.Count < 1)
            {
                System.Windows.MessageBox.Show("Failed to read system config!", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                PMSystem.OutputDebugMessage_F("NO pairing profile");
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Walks WMI from USB disk drives to partitions to logical disks to find sDriveName, then
        /// looks up the matching USB hub entry for the VID and PID. Returns true only when both
        /// were read. The label may be set even when the VID/PID lookup fails, and outputs not
        /// found keep their incoming values.
        /// </summary>
        public static bool GetDriveInfo(string sDriveName, ref string sLabelName, ref string sVid, ref string sPid)
        {
            bool bDriveInfoFound = false;           
            string devDeviceID = null;
            
            // Get Device ID
            ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_DiskDrive WHERE InterfaceType='USB'");
            foreach (ManagementObject moDrive in mos.Get())
            {
                foreach (ManagementObject mo in moDrive.GetRelated("Win32_DiskPartition"))
                {
                    foreach (ManagementObject moPart in mo.GetRelated("Win32_LogicalDisk"))
                    {
                        // A logical disk name such as "E:" is searched inside the drive name, so
                        // "E:\" matches it.
                        if (sDriveName.IndexOf(moPart["Name"].ToString()) >= 0)
                        {
                            sLabelName = moPart["VolumeName"].ToString();
                            string devUSB = moDrive["PNPDeviceID"].ToString();
                            // A drive that is not backed by a USB mass-storage PNP id raises an
                            // exception here.
                            if (!devUSB.StartsWith("USBSTOR"))
                            {
                                throw new Exception(sDriveName + " is not a USB drive.");
                            }

                            string[] a = devUSB.Split('\\', '&');
                            // The serial is the second-last piece after splitting on backslash and
                            // ampersand. For "USBSTOR\DISK&VEN_A&PROD_B\SERIAL1&0" the pieces end
                            // with "SERIAL1" and "0", giving "SERIAL1".
                            devDeviceID = a[a.Length - 2];
                            PMSystem.OutputDebugMessage_F("Get device, {0}, {1}", sLabelName, devDeviceID);
                        }
                    }
                }
            }

            // Get device number by device ID
            if (null != devDeviceID)
            {
                ManagementObjectSearcher objMOS = new ManagementObjectSearcher(@"root\CIMV2", "Select * from Win32_USBHub");
                foreach (ManagementObject device in objMOS.Get())
                {
                    object description = device["DeviceID"];
                    if (null != description)
                    {
                        string s = description.ToString();
                        string[] s_id = s.Split('\\');
                        // A hub entry belongs to the disk when its last path segment equals that
                        // serial. For "USB\VID_1111&PID_2222\SERIAL1" the last segment is
                        // "SERIAL1".
                        if (devDeviceID == s_id[s_id.Length - 1])
                        {
                            int iStart = s.IndexOf("VID_");
                            if (0 <= iStart)
                            {
                                iStart += 4;
                                // The four characters after "VID_" are the vendor id, "1111" in
                                // that example. The PID search starts after them, and its four
                                // characters give "2222".
                                sVid = s.Substring(iStart, 4);

                                iStart += 4;
                                iStart = s.IndexOf("PID_", iStart);
                                if (0 <= iStart)
                                {
                                    iStart += 4;
                                    sPid = s.Substring(iStart, 4);
                                    bDriveInfoFound = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return bDriveInfoFound;
        }

        /// <summary>
        /// Returns the name of the first pooled drive whose profile has the mode, or an empty
        /// string when none does.
        /// </summary>
        private static string GetDriveName(eScreenShareMode mode)
        {
            string strDriveFound = string.Empty;
            for (int i = 0; i < m_Setting.m_listDrivesPool.Count; i++)
            {
                if (m_Setting.m_listDrivesPool[i].pdData.essmMode == mode)
                {
                    strDriveFound = m_Setting.m_listDrivesPool[i].sDriveName;
                    break;
                }
            }
            return strDriveFound;
        }

        /// <summary>
        /// Returns the position of the first loaded profile with the mode, or -1.
        /// </summary>
        private static int SearchModeInProfiles(eScreenShareMode mode)
        {
            int nProfileIndex = -1;
            for (int i=0; i<m_cdConfig.Count; i++)
            {
                if (m_cdConfig[i].essmMode == mode)
                {
                    nProfileIndex = i;
                    break;
                }
            }
            return nProfileIndex;
        }

        /// <summary>
        /// Starts from Normal_MultiSaved and lowers it to Normal only when a Normal profile exists
        /// and no drive matched. Any pooled drive whose mode has a larger enum value then replaces
        /// it. The result is therefore the highest-valued mode among the matched drives, but never
        /// below Normal_MultiSaved when any drive matched.
        /// </summary>
        private static eScreenShareMode SearchCurrentMode()
        {
            eScreenShareMode essmMode = eScreenShareMode.Normal_MultiSaved;
            // check if the normal default config is configured
            int m_nProfileIndex = SearchModeInProfiles(eScreenShareMode.Normal);
            if (m_nProfileIndex > -1 && m_Setting.m_listDrivesPool.Count == 0)
            {
                essmMode = eScreenShareMode.Normal;
            }
            // detect and active all corresponding drives
            for (int i = 0; i < m_Setting.m_listDrivesPool.Count; i++)
            {
                if ((int)m_Setting.m_listDrivesPool[i].pdData.essmMode > (int)essmMode)
                {
                    essmMode = m_Setting.m_listDrivesPool[i].pdData.essmMode;
                }
            }

            return essmMode;
        }

        /// <summary>
        /// Looks at every drive, not only removable ones, reading each label on a worker thread
        /// that is joined at once, so the caller blocks for each drive in turn. The label
        /// comparison ignores case. The result is also stored in dongleRemove as its inverse.
        /// </summary>
        public static bool SearchDrive(string name)
        {
            bool bDriveFound = false;
            string sLabel = string.Empty;
            string sVid = string.Empty;
            string sPid = string.Empty;
            bool bResult = false;
            Thread threadProc;

            // Search all removable drive
            DriveInfo[] drives = DriveInfo.GetDrives();

            for (int i=0; i<drives.Length; i++)
            {
                threadProc = null;
                DriveInfo drive = drives[i];
                if (null == threadProc)
                {
                    threadProc = new Thread(
                        ()=>
                        {
                            bResult = GetDriveInfo(drive.Name, ref sLabel, ref sVid, ref sPid);
                        }
                    );
                }

                threadProc.Start();
                threadProc.Join();

                if (sLabel.ToUpper().CompareTo(name.ToUpper()) == 0)
                {
                    bDriveFound = true;
                    break;
                }
            }

            if (!bDriveFound)
            {
                dongleRemove = true;
            }
            else
            {
                dongleRemove = false;
            }

            return bDriveFound;

        }

        /// <summary>
        /// Ranking drive by detail
        /// </summary>
        private static void SearchDrives()
        {
            PMSystem.OutputDebugMessage_F("In");
            m_Setting.m_listDrivesPool.Clear();
            string sLabel = string.Empty;
            string sVid = string.Empty;
            string sPid = string.Empty;
            bool bResult = false;
            Thread threadProc;

            // Search all removable drive
            DriveInfo[] drives = DriveInfo.GetDrives();

            for (int i=0; i<drives.Length; i++)
            {
                threadProc = null;
                DriveInfo drive = drives[i];
                if (drive.DriveType == System.IO.DriveType.Removable)
                {
                    // IsReady is checked before any WMI query, so removable drives without media
                    // are skipped.
                    if (drive.DriveType!=System.IO.DriveType.Removable || drive.IsReady) // In order to solve sony A7 will popup "please insert diskette" issue.
                    {
                        if (null == threadProc)
                        {
                            threadProc = new Thread(
                                ()=>
                                {
                                    bResult = GetDriveInfo(drive.Name, ref sLabel, ref sVid, ref sPid);
                                }
                            );
                        }

                        // Start followed by Join runs the WMI lookup on its own thread while this
                        // method waits, so drives are processed one at a time.
                        threadProc.Start();
                        threadProc.Join();

                        // Get drive type
                        for (int j=0; j<m_cdConfig.Count; j++)
                        {
                            if (m_cdConfig[j].essmMode == eScreenShareMode.Normal ||
                                m_cdConfig[j].essmMode == eScreenShareMode.Normal_MultiSaved)
                            {
                                continue;
                            }

                            bool bFoundLabel = false;
                            bool bFoundPidVid = false;
                            // Label and VID/PID checks apply only when enabled in the profile, and
                            // both comparisons ignore case. Both checks must pass, so an enabled
                            // label check with a wrong label rejects the drive even when its VID
                            // and PID match.
                            if (m_cdConfig[j].bCheckLabel == false || (m_cdConfig[j].bCheckLabel == true && m_cdConfig[j].sLabelName.ToUpper().CompareTo(sLabel.ToUpper()) == 0))
                            {
                                bFoundLabel = true;
                                if (m_cdConfig[j].bUsbVidPid == false || (m_cdConfig[j].bUsbVidPid == true && m_cdConfig[j].sUsbVid.ToUpper().CompareTo(sVid.ToUpper()) == 0 && m_cdConfig[j].sUsbPid.ToUpper().CompareTo(sPid.ToUpper()) == 0))
                                {
                                    bFoundPidVid = true;

                                    if (bFoundLabel)
                                    {
                                        if (bFoundPidVid)
                                        {
                                            m_Setting.m_listDrivesPool.Add(new DrivesPool(m_cdConfig[j], drive.Name, false));

                                        }
                                    }
                                }
                            }
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Sets every pooled drive back to inactive.
        /// </summary>
        private static void ClearDriveActivation()
        {
            for (int i = 0; i < m_Setting.m_listDrivesPool.Count; i++)
            {
                m_Setting.m_listDrivesPool[i].bActivation = false;
            }
        }

        /// <summary>
        /// Activates or deactivates the first pooled entry whose name equals drive after
        /// lower-casing and removing backslashes, so "E:\" matches "e:". Nothing changes when no
        /// entry matches.
        /// </summary>
        private static void SetDriveActivation(string drive, bool activation)
        {
            PMSystem.OutputDebugMessage_F("In");
            int index = m_Setting.m_listDrivesPool.FindIndex(
                delegate(DrivesPool data)
                {
                    return data.sDriveName.ToLower().Replace("\\", "").CompareTo(drive.ToLower().Replace("\\", "")) == 0;
                }
            );

            if (-1 != index)
            {
                m_Setting.m_listDrivesPool[index].bActivation = activation;
            }
        }

        /// <summary>
        /// Unlike the name overload, this updates every pooled entry with the mode, not just the
        /// first.
        /// </summary>
        private static void SetDriveActivation(eScreenShareMode mode, bool activation)
        {
            for (int i = 0; i < m_Setting.m_listDrivesPool.Count; i++)
            {
                if (m_Setting.m_listDrivesPool[i].pdData.essmMode == mode)
                {
                    m_Setting.m_listDrivesPool[i].bActivation = activation;
                }
            }
        }

        /// <summary>
        /// Builds m_aiApInfo from the last scan. A network is skipped when its SSID is hidden
        /// (first byte zero) or empty, when its SSID was already taken, or when no BSS entry has
        /// the same SSID. Each entry keeps its position in m_wlanAvailableEntry.
        /// </summary>
        private static void RefreshApList()
        {
            if (null != m_wlanAvailableEntry && m_wlanAvailableEntry.Length < 0) return;
            PMSystem.OutputDebugMessage_F("In");
            DumpWlanAvailableEntry();
            m_aiApInfo.Clear();

            if (null != m_wlanAvailableEntry)
            {
                List<ApInfo> prioritylist = new List<ApInfo>();
                List<ApInfo> ordinarylist = new List<ApInfo>();

                int a = 0;
                for (int i = 0; i < m_wlanAvailableEntry.Length; i++)
                {
                    // Hidden networks report an SSID whose first byte is zero; they are left out
                    // before any string conversion.
                    if (m_wlanAvailableEntry[i].dot11Ssid.SSID[0] == 0) continue;

                    string sSsid = Utility.Dot11Ssid2String(m_wlanAvailableEntry[i].dot11Ssid);
                    if (string.IsNullOrEmpty(sSsid)) continue;
                    // The same SSID can appear several times in the available list, for instance
                    // once with a saved profile and once without; only the first occurrence is
                    // kept.
                    if (prioritylist.Exists(x => x.ItemSsid.Equals(sSsid))) continue;
                    if (ordinarylist.Exists(x => x.ItemSsid.Equals(sSsid))) continue;                    

                    // The BSSID is taken from the first BSS entry with an equal SSID string. A
                    // network without a BSS entry is dropped because ApInfo needs a MAC.
                    a = Array.FindIndex(m_wlanBssEntry, row => Utility.Dot11Ssid2String(row.dot11Ssid) == Utility.Dot11Ssid2String(m_wlanAvailableEntry[i].dot11Ssid));
                    if (a <= -1) continue;
                    
                    // For example, if m_PriorityName were "Prio", the available list "Beta",
                    // "PrioX", "Alpha" would become PrioX (index 1), Alpha (2), Beta (0).
                    if (sSsid.IndexOf(CustomerInfo.m_PriorityName) >= 0)
                    {
                        prioritylist.Add(new ApInfo(i, sSsid, m_wlanAvailableEntry[i], m_wlanBssEntry[a].dot11Bssid));
                    }
                    else
                    {
                        ordinarylist.Add(new ApInfo(i, sSsid, m_wlanAvailableEntry[i], m_wlanBssEntry[a].dot11Bssid));
                    }
                }

                // Both lists are sorted by SSID with the default string comparer before being
                // joined, priority networks first.
                prioritylist = prioritylist.OrderBy(i => i.ItemSsid).ToList();
                ordinarylist = ordinarylist.OrderBy(i => i.ItemSsid).ToList();

                m_aiApInfo.AddRange(prioritylist);
                m_aiApInfo.AddRange(ordinarylist);
            }

            PMSystem.OutputDebugMessage_F("All ApInfo count: {0}", m_aiApInfo.Count); 
        }

        /// <summary>
        /// Logs every available-network SSID with its array position, to match against the indexes
        /// used elsewhere.
        /// </summary>
        private static void DumpWlanAvailableEntry()
        {
            for (int i = 0; i < m_wlanAvailableEntry.Length; i++)
            {
                string sSsid = Utility.Dot11Ssid2String(m_wlanAvailableEntry[i].dot11Ssid);
                PMSystem.OutputDebugMessage_F("DumpWlanAvailableEntry, #{0} - {1}", i, sSsid);
            }
        }

        /// <summary>
        /// Logs every BSS entry SSID with its array position.
        /// </summary>
        private static void DumpWlanBssEntry()
        {
            for (int i = 0; i < m_wlanBssEntry.Length; i++)
            {
                string sSsid = Utility.Dot11Ssid2String(m_wlanBssEntry[i].dot11Ssid);
                PMSystem.OutputDebugMessage_F("DumpWlanBssEntry, #{0} - {1}", i, sSsid);
            }
        }

        /// <summary>
        /// Reads pairing records, then sets per mode whether pairing is enabled, which record is
        /// current and which update URL applies. Normal modes read the URL from the Functions
        /// section of Functions.ini, drive modes take it from the profile, and PlugShare leaves it
        /// unchanged.
        /// </summary>
        public static void GetDongleData()
        {
            PMSystem.OutputDebugMessage_F("In");

            // pairing data
            if (!GetPairingData())
            {
                PMSystem.OutputDebugMessage_F("No pairing data");
            }

            GetIniFile Config = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);

            switch (m_Setting.m_essmMode)
            {
                case eScreenShareMode.Normal:
                    m_Setting.m_psSetting.bEnable = false;
                    m_Setting.m_strUpdateUrl = Config.GetStrValue("Functions", "UpdateUrl", string.Empty);
                    break;
                case eScreenShareMode.Normal_MultiSaved:
                    m_Setting.m_psSetting.bEnable = true;
                    m_Setting.m_strUpdateUrl = Config.GetStrValue("Functions", "UpdateUrl", string.Empty);
                    break;
                case eScreenShareMode.GoShare:
                    m_Setting.m_psSetting.bEnable = true;
                    // GoShare without any stored record drops back to Normal with pairing
                    // disabled, but the profile URL below is still applied.
                    if (m_Setting.m_psSetting.listPairingRecords.Count == 0)
                    {
                        m_Setting.m_essmMode = eScreenShareMode.Normal;
                        m_Setting.m_psSetting.bEnable = false;
                    }
                    else
                    {
                        m_Setting.m_prRecord = m_Setting.m_psSetting.listPairingRecords[0];
                    }
                    // A non-null profile URL replaces the current one even when it is an empty
                    // string.
                    if (null != m_Setting.m_pdProfile && null != m_Setting.m_pdProfile.sUpdateUrl)
                    {
                        m_Setting.m_strUpdateUrl = m_Setting.m_pdProfile.sUpdateUrl;
                    }
                    break;
                case eScreenShareMode.GoShare_MultiSaved:
                    m_Setting.m_psSetting.bEnable = true;
                    // In multi-record mode a record is preselected only when exactly one exists;
                    // with several, the current record is left as it was.
                    if (m_Setting.m_psSetting.listPairingRecords.Count == 1)
                    {
                        m_Setting.m_prRecord = m_Setting.m_psSetting.listPairingRecords[0];
                    }
                    if (null != m_Setting.m_pdProfile && null != m_Setting.m_pdProfile.sUpdateUrl)
                    {
                        m_Setting.m_strUpdateUrl = m_Setting.m_pdProfile.sUpdateUrl;
                    }
                    break;
                case eScreenShareMode.ViewShare:
                    m_Setting.m_psSetting.bEnable = true;
                    if (null != m_Setting.m_pdProfile && null != m_Setting.m_pdProfile.sUpdateUrl)
                    {
                        m_Setting.m_strUpdateUrl = m_Setting.m_pdProfile.sUpdateUrl;
                    }
                    break;
                case eScreenShareMode.PlugShare:
                    m_Setting.m_psSetting.bEnable = true;
                    break;
                default:
                    m_Setting.m_psSetting.bEnable = false;
                    m_Setting.m_strUpdateUrl = Config.GetStrValue("Functions", "UpdateUrl", string.Empty);
                    break;
            }
        }

        /// <summary>
        /// Entry point for connecting. It creates the WLAN client if needed, scans, and refreshes
        /// the AP list. It then tries the paired router's saved profile, then a generated profile
        /// for the matching scanned network. If both fail it starts a ten-scan refresh round that
        /// continues asynchronously in OnWlanNotification. Nothing happens while pairing is
        /// disabled.
        /// </summary>
        public static void TestConnect()
        {

            PMSystem.OutputDebugMessage_F("In");

            if (null == m_wlanClient)
            {
                m_wlanClient = new TalviVel.WlanClient(OnWlanNotification);
                if (!GetWifiInterface())
                {
                    PMSystem.OutputDebugMessage_F("No WIFI interface");
                    return;
                }
            }

            if (null == m_Setting.m_psSetting.niWlanInterface)
            {
                PMSystem.OutputDebugMessage_F("No WIFI interface");
                return;
            }

            // search AP station and create AP profile
            if (m_Setting.m_psSetting.bEnable)
            {
                try
                {
                    // List all networks detected by the adapter:
                    m_wlanBssEntry = m_Setting.m_psSetting.niWlanInterface.GetNetworkBssList();
                    // The hidden-profile flag keeps networks with manual or hidden profiles in the
                    // result.
                    m_wlanAvailableEntry = m_Setting.m_psSetting.niWlanInterface.GetAvailableNetworkList(WlanGetAvailableNetworkFlags.IncludeAllManualHiddenProfiles);
                    PMSystem.OutputDebugMessage_F("{0}. BSS count: {1}, AvailableEntry: {2}", m_nRefresh, m_wlanBssEntry.Length, m_wlanAvailableEntry.Length);
                    RefreshApList();

                    // Without a paired router name, only the AP list is refreshed, and GetApInfo
                    // returns it.
                    if (string.IsNullOrEmpty(m_Setting.m_prRecord.sPairingRouterName)) return;
                    
                    // An existing Windows profile for the router is tried first; success ends the
                    // method.
                    if (Connect2ApByProfile(m_Setting.m_prRecord.sPairingRouterName, m_Setting.m_prRecord.sPairingRouterWord, false)) return;

                    // The returned value is a position in m_wlanAvailableEntry, not in the AP
                    // list, which is why it indexes that array. The match is a substring match on
                    // the SSID.
                    int nIndex = IsSsidInAvailableNetworkList(m_Setting.m_prRecord.sPairingRouterName);
                    if (nIndex != -1)
                    {
                        if (Connect2Ap(m_wlanAvailableEntry[nIndex], m_Setting.m_prRecord.sPairingRouterWord, false))
                        {
                            m_nScanCount = 0;
                        }
                        else
                        {
                            m_nScanCount = 0;
                            // RefreshAp issues one scan and returns. Each ScanComplete then
                            // retries the paired SSID and rescans until ten scans were made or a
                            // connection succeeds.
                            RefreshAp(10);
                        }
                    }
                    else
                    {
                        m_nScanCount = 0;
                        RefreshAp(10);
                    }
                }
                catch (System.Exception ex)
                {
                    // An error code is logged only when the caught exception is itself a
                    // Win32Exception. Any failure ends in the same warning box.
                    Win32Exception wlanException = ex as Win32Exception;
                    if (null == wlanException)
                    {
                        wlanException = ex.InnerException as Win32Exception;
                    }
                    else
                    {
                        int nErrorCode = wlanException.ErrorCode;
                        PMSystem.OutputDebugMessage_F("GetNetworkBssList error code: {0}", nErrorCode);
                    }

                    System.Windows.MessageBox.Show("No Wi-Fi networks found!", "Warning",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Returns the live list, which RefreshApList clears and refills in place on each scan.
        /// </summary>
        public static List<ApInfo> GetApInfo()
        {
            return m_aiApInfo;
        }

        /// <summary>
        /// Selects the first interface whose first PHY has neither its hardware nor its software
        /// radio Off. An Unknown state therefore counts as usable. With no interfaces at all,
        /// PlugShare and ViewShare show a warning and kill the process; other modes just get false.
        /// </summary>
        public static bool GetWifiInterface()
        {
            if (null == m_wlanClient)
            {
                m_wlanClient = new TalviVel.WlanClient(OnWlanNotification);
            }

            // A null interface array is treated like no Wi-Fi support.
            if (null == m_wlanClient.Interfaces)
            {
                return false;
            }

            if (m_wlanClient.Interfaces.Length == 0)
            {
                PMSystem.OutputDebugMessage_F("No more WIFI interface");
                if (m_Setting.m_essmMode == eScreenShareMode.PlugShare || m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    System.Windows.MessageBox.Show("No more network interface!", "Warning",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    Process.GetCurrentProcess().Kill();
                }
                return false;
            }

            PMSystem.OutputDebugMessage_F("Found {0} WiFi interface", m_wlanClient.Interfaces.Length);

            foreach (var wlanIface in m_wlanClient.Interfaces)
            {
                var radioState = wlanIface.RadioState;

                if (radioState.PhyRadioState[0].dot11HardwareRadioState != Dot11RadioState.Off && wlanIface.RadioState.PhyRadioState[0].dot11SoftwareRadioState != Dot11RadioState.Off)
                {
                    PMSystem.OutputDebugMessage_F("Use WiFi interface: {0}", wlanIface.InterfaceDescription);
                    m_Setting.m_psSetting.niWlanInterface = wlanIface;
                    break;
                }
            }

            // This check reads whatever interface is stored, which may have been set by an earlier
            // call, so a previous choice still counts.
            if (null == m_Setting.m_psSetting.niWlanInterface)
            {
                PMSystem.OutputDebugMessage_F("No available WiFi interface");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get GUID by index under CIM_NetworkAdaptor's class
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public static string GetGuid(uint nIndex)
        {
            string sCmd = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE Index = " + nIndex;
            ManagementObjectSearcher moSearchResults = new ManagementObjectSearcher(sCmd);
            ManagementObjectCollection moRecords = moSearchResults.Get();

            if (null == moRecords)
            {
                return string.Empty;
            }

            foreach (var entry in moRecords)
            {
                var obj = entry["SettingID"] as string;
                if (null != obj)
                {
                    return obj;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Appends pairing records to the current list; it does not clear it, so a second call adds
        /// the same records again. Drive modes read the [Config] section of config.cfg on the
        /// dongle, other modes read the registry key with the "_Saved" suffix. Records whose router
        /// word cannot be decrypted are dropped and the storage is rewritten without them. The
        /// method returns true on every path.
        /// </summary>
        public static bool GetPairingData()
        {
            PMSystem.OutputDebugMessage_F("In");
            bool bNeedRemove = false;

            // read pairing data
            if (m_Setting.m_essmMode == eScreenShareMode.GoShare || m_Setting.m_essmMode == eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == eScreenShareMode.ViewShare)
            {
                PMSystem.OutputDebugMessage_F("config.cfg in {0}", m_strDongleDrive + m_Setting.m_pdProfile.sConfigPath);

                GetIniFile configFile = new GetIniFile(m_strDongleDrive + m_Setting.m_pdProfile.sConfigPath + m_strGoShareFile);

                int nPairingCounts = 0;
                while (true)
                {
                    // Keys are numbered from 1 and reading stops at the first empty name. With
                    // PairingName1 and PairingName2 set and PairingName3 missing, two records are
                    // read.
                    nPairingCounts++;
                    PairingRecord pr = new PairingRecord();
                    pr.sPairingName = configFile.GetStrValue("Config", "PairingName" + nPairingCounts, "");
                    pr.sPairingRouterName = configFile.GetStrValue("Config", "PairingRouterName" + nPairingCounts, "");
                    pr.sPairingRouterMac = configFile.GetStrValue("Config", "PairingRouterMac" + nPairingCounts, "");
                    pr.sPairingRouterWord = configFile.GetStrValue("Config", "PairingRouterWord" + nPairingCounts, "");
                    pr.sPairingNtvMac = configFile.GetStrValue("Config", "PairingNtvMac" + nPairingCounts, "");

                    if (string.IsNullOrEmpty(pr.sPairingName))
                    {
                        break;
                    }

                    try
                    {
                        // Decryption serves only as a check, and the result is discarded. A
                        // failure drops this record, but the loop still goes on to the next
                        // number.
                        string sPassword = Utility.Decrypt(pr.sPairingRouterWord);
                    }
                    catch (Exception ex)
                    {
                        PMSystem.OutputDebugMessage_F("Utility.Decrypt exception: {0}", ex.Message);
                        bNeedRemove = true;
                        continue;
                    }

                    m_Setting.m_psSetting.listPairingRecords.Add(pr);
                }
            }
            else
            {
                // Without the registry key no records are read, which is not treated as an error.
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey + "_Saved", true);
                if (null != regKey)
                {
                    int nPairingCounts = 0;
                    while (true)
                    {
                        nPairingCounts++;
                        PairingRecord pr = new PairingRecord();
                        pr.sPairingName = regKey.GetValue("Pairing" + nPairingCounts + "Name", string.Empty).ToString();
                        pr.sPairingRouterName = regKey.GetValue("Pairing" + nPairingCounts + "RouterName", string.Empty).ToString();
                        pr.sPairingRouterMac = regKey.GetValue("Pairing" + nPairingCounts + "RouterMac", string.Empty).ToString();
                        pr.sPairingRouterWord = regKey.GetValue("Pairing" + nPairingCounts + "RouterWord", string.Empty).ToString();
                        pr.sPairingNtvMac = regKey.GetValue("Pairing" + nPairingCounts + "NtvMac", string.Empty).ToString();

                        if (string.IsNullOrEmpty(pr.sPairingName))
                        {
                            break;
                        }

                        // check password is encrypted
                        try
                        {
                            string sPassword = Utility.Decrypt(pr.sPairingRouterWord);
                        }
                        catch (Exception ex)
                        {
                            PMSystem.OutputDebugMessage_F("Utility.Decrypt exception: {0}", ex.Message);
                            bNeedRemove = true;
                            continue;
                        }

                        m_Setting.m_psSetting.listPairingRecords.Add(pr);
                    }

                    regKey.Close();
                }
            }

            // Saving after a decrypt failure rewrites the storage from the records that survived,
            // so the bad entries disappear.
            if (bNeedRemove)
            {
                System.Windows.MessageBox.Show(InitWindow.StartupWindow, GuiService.GetDefaultGuiService().GetLanuageString("IDS_SAVED_DATA_ERROR", "WarningWindow", "Unable to identify pairing data, please pair  with the receiver again."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Hand);
                SavePairingData();
            }

            return true;
        }

        /// <summary>
        /// Writes pairing records back. ViewShare and GoShare_MultiSaved overwrite config.cfg on
        /// the dongle with only the first record, numbered 1, or with just the section header when
        /// there is none. Normal_MultiSaved replaces the registry set with all records. Other modes
        /// write nothing. Always returns true.
        /// </summary>
        public static bool SavePairingData()
        {
            PMSystem.OutputDebugMessage_F("In");

            // save pairing data
            if (m_Setting.m_essmMode == eScreenShareMode.ViewShare || m_Setting.m_essmMode == eScreenShareMode.GoShare_MultiSaved)
            {
                // The config folder under the drive is created first, because StreamWriter needs
                // the directory to exist.
                if (!Directory.Exists(m_strDongleDrive + m_Setting.m_pdProfile.sConfigPath))
                {
                    Directory.CreateDirectory(m_strDongleDrive + m_Setting.m_pdProfile.sConfigPath);
                }
                // StreamWriter replaces any existing file, so records beyond the first that were
                // in the file are lost.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(m_strDongleDrive + m_Setting.m_pdProfile.sConfigPath + m_strGoShareFile))
                {
                    if (m_Setting.m_psSetting.listPairingRecords.Count == 0)
                    {
                        sw.WriteLine("[Config]");
                    }
                    else
                    {
                        int i = 1;
                        PairingRecord pr = m_Setting.m_psSetting.listPairingRecords[0];
                        sw.WriteLine("[Config]");
                        sw.WriteLine("PairingName{0}={1}", i, pr.sPairingName);
                        sw.WriteLine("PairingRouterName{0}={1}", i, pr.sPairingRouterName);
                        sw.WriteLine("PairingRouterMac{0}={1}", i, pr.sPairingRouterMac);
                        sw.WriteLine("PairingRouterWord{0}={1}", i, pr.sPairingRouterWord);
                        sw.WriteLine("PairingNtvMac{0}={1}", i, pr.sPairingNtvMac);
                        i++;
                    }
                }
            }
            else
            {
                if (m_Setting.m_essmMode == eScreenShareMode.Normal_MultiSaved)
                {
                    int nPairingCounts = 0;
                    int i = 0;
                    RegistryKey regKey = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey + "_Saved", true);
                    if (null == regKey)
                    {
                        regKey = Registry.CurrentUser.CreateSubKey(m_Setting.RegistryKey + "_Saved");
                    }
                    else
                    {
                        // Old values are deleted from number 1 up to the first missing name.
                        // DeleteValue throws when one of a record's five values is missing.
                        while (true)
                        {
                            i++;
                            string sPairingName = regKey.GetValue("Pairing" + i + "Name", string.Empty).ToString();
                            if (string.IsNullOrEmpty(sPairingName))
                            {
                                break;
                            }

                            regKey.DeleteValue("Pairing" + i + "Name");
                            regKey.DeleteValue("Pairing" + i + "RouterName");
                            regKey.DeleteValue("Pairing" + i + "RouterMac");
                            regKey.DeleteValue("Pairing" + i + "RouterWord");
                            regKey.DeleteValue("Pairing" + i + "NtvMac");
                        }
                    }                    

                    // Records are renumbered from 1 in list order, so the order in the registry
                    // matches the in-memory list.
                    foreach (PairingRecord pr in m_Setting.m_psSetting.listPairingRecords)
                    {
                        nPairingCounts++;
                        regKey.SetValue("Pairing" + nPairingCounts + "Name", pr.sPairingName);
                        regKey.SetValue("Pairing" + nPairingCounts + "RouterName", pr.sPairingRouterName);
                        regKey.SetValue("Pairing" + nPairingCounts + "RouterMac", pr.sPairingRouterMac);
                        regKey.SetValue("Pairing" + nPairingCounts + "RouterWord", pr.sPairingRouterWord);
                        regKey.SetValue("Pairing" + nPairingCounts + "NtvMac", pr.sPairingNtvMac);
                    }
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Finds the dedicated Wi-Fi adapter for ViewShare. Adapters whose PNP id contains the
        /// profile's Wifi VID and PID become GUIDs, and the first WLAN interface with one of those
        /// GUIDs is selected if its radio is usable. Without any interface the process is killed.
        /// When the profile does not ask for the VID/PID check the method returns false, which Init
        /// treats as no dongle found.
        /// </summary>
        public static bool SearchViewShareWifiDongle()
        {
            PMSystem.OutputDebugMessage_F("In");

            if (null == m_wlanClient)
            {
                m_wlanClient = new TalviVel.WlanClient(OnWlanNotification);
            }

            // NoMoreNode!
            if (m_wlanClient.Interfaces.Length == 0)
            {
                PMSystem.OutputDebugMessage_F("No more network interface");
                System.Windows.MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IDS_NO_WIFI_INTERFACE", "WarningWindow", "No Wi-Fi interface in this device."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Hand);

                Process.GetCurrentProcess().Kill();
                return false;
            }

            // For GO mode, no need to check WiFi usb device
            if (!m_Setting.m_pdProfile.bWifiVidPid)
            {
                PMSystem.OutputDebugMessage_F("It's not necessary to check Wifi VID/PID");
                return false;
            }

            ManagementObjectSearcher regQuery = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_NetworkAdapter");
            foreach (ManagementObject adaptor in regQuery.Get())
            {
                string pName = (string)adaptor["PNPDeviceID"];
                uint pIndex = (uint)adaptor["Index"];

                // VID and PID are matched as substrings of the PNP id, and adapters without a MAC
                // address are ignored.
                if (!string.IsNullOrEmpty(pName) && adaptor["MACAddress"] != null && pName.IndexOf(m_Setting.m_pdProfile.sWifiVid) >= 0 && pName.IndexOf(m_Setting.m_pdProfile.sWifiPid) >= 0)
                {
                    string sGUID = GetGuid(pIndex);
                    // Guid.ToString gives no braces, so the WMI GUID is upper-cased and stripped
                    // of them to compare equal.
                    sGUID = sGUID.ToUpper().Replace("{", "").Replace("}", "");
                    m_strDongleList.Add(sGUID);
                }
            }

            // Pairing stays disabled unless a matching interface is selected below.
            m_Setting.m_psSetting.bEnable = false;
            foreach (var wlanIface in m_wlanClient.Interfaces)
            {
                string sInterfaceMacAddr = wlanIface.MacAddress.ToString();
                if (Array.IndexOf(m_strDongleList.ToArray(), wlanIface.InterfaceGuid.ToString().ToUpper()) >= 0)
                {
                    if (wlanIface.RadioState.PhyRadioState[0].dot11HardwareRadioState == Dot11RadioState.On &&
                        wlanIface.RadioState.PhyRadioState[0].dot11SoftwareRadioState == Dot11RadioState.On)
                    {
                        m_Setting.m_psSetting.bEnable = true;
                        m_Setting.m_psSetting.niWlanInterface = wlanIface;
                        PMSystem.OutputDebugMessage_F("Found WiFi dongle!");
                        return true;
                    }
                    else if (wlanIface.RadioState.PhyRadioState[0].dot11HardwareRadioState == Dot11RadioState.Unknown &&
                         wlanIface.RadioState.PhyRadioState[0].dot11SoftwareRadioState == Dot11RadioState.Unknown)
                    {
                        wlanIface.TurnOnRadio();
                        m_Setting.m_psSetting.bEnable = true;
                        m_Setting.m_psSetting.niWlanInterface = wlanIface;
                        PMSystem.OutputDebugMessage_F("Found WiFi dongle!");
                        return true;
                    }
                    else
                    {
                        PMSystem.OutputDebugMessage_F("WiFi dongle hardware state:{0}, software state:{1}", wlanIface.RadioState.PhyRadioState[0].dot11HardwareRadioState, wlanIface.RadioState.PhyRadioState[0].dot11SoftwareRadioState);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Starts a refresh round: the counter is reset, the budget set, and one scan issued,
        /// leaving m_nRefresh at 1. The rest happens in the ScanComplete handler. The return value
        /// is false on every path.
        /// </summary>
        public static bool RefreshAp(int nCount)
        {
            m_nRefresh = 0;
            m_nScanCount = nCount;
            try
            {
                PMSystem.OutputDebugMessage_F("Scan");
                m_Setting.m_psSetting.niWlanInterface.Scan();
                m_nRefresh++;
            }
            catch (System.Exception ex)
            {
                Win32Exception wlanException = ex as Win32Exception;
                if (null == wlanException)
                {
                    wlanException = ex.InnerException as Win32Exception;
                }
                else
                {
                    int nErrorCode = wlanException.ErrorCode;
                    PMSystem.OutputDebugMessage_F("GetNetworkBssList error code: {0}", nErrorCode);
                }
                System.Windows.MessageBox.Show("No Wi-Fi networks found!", "Warning",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return false;
        }

        /// <summary>
        /// Like RefreshAp(int), but with bWait it blocks until the handler ends the round. For
        /// nCount 3: the scan here makes m_nRefresh 1. Two unsuccessful ScanCompletes rescan,
        /// making it 2 then 3. The third sees 3 &gt;= 3 and sets the event. Returns false only when
        /// starting the scan throws.
        /// </summary>
        public static bool RefreshAp(int nCount, bool bWait)
        {
            m_nRefresh = 0;
            m_nScanCount = nCount;
            try
            {
                PMSystem.OutputDebugMessage_F("Scan");
                if (bWait)
                {
                    // The event is reset before scanning, so a Set from an earlier round cannot
                    // release this wait at once.
                    g_APRefreshFinishedEvent.Reset();
                }
                m_Setting.m_psSetting.niWlanInterface.Scan();
                m_nRefresh++;
                if (bWait)
                {
                    NSSModelUtils.Wait(g_APRefreshFinishedEvent, NSSModelUtils.InfiniteTimeout);
                }
            }
            catch (System.Exception ex)
            {
                Win32Exception wlanException = ex as Win32Exception;
                if (null == wlanException)
                {                
                    wlanException = ex.InnerException as Win32Exception;
                }
                else
                {
                    int nErrorCode = wlanException.ErrorCode;
                    PMSystem.OutputDebugMessage_F("GetNetworkBssList error code: {0}", nErrorCode);
                }
                System.Windows.MessageBox.Show("No Wi-Fi networks found!", "Warning",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares profile names exactly, including case.
        /// </summary>
        public static bool IsProfileExist(string Ssid)
        {
            WlanProfileInfo[] wlanProfileInfo = m_Setting.m_psSetting.niWlanInterface.GetProfiles();

            foreach (WlanProfileInfo profile in wlanProfileInfo)
            {
                if (profile.profileName == Ssid)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Connects with an existing Windows profile named sSsid; sPassword is not used here. If
        /// the interface is already on that SSID it only waits for an IP. Otherwise it makes up to
        /// three connect attempts, each waiting up to ten seconds for ConnectionComplete and then
        /// checking the link. True means connected to sSsid with a usable IPv4 address; the gateway
        /// check only decides whether ViewShare routing is set.
        /// </summary>
        public static bool Connect2ApByProfile(string sSsid, string sPassword, bool bForceReconnect)
        {
            PMSystem.OutputDebugMessage_F("In");

            if (InitWindow.StartupWindow != null)
            {
                bool needChangeAPStr = true;
                // During a ViewShare reconnection with stored records, the status text is left as
                // it is.
                if ((m_Setting.m_essmMode == eScreenShareMode.ViewShare) && InitWindow.ReConnectionType && m_Setting.m_psSetting.listPairingRecords.Count > 0)
                {
                    needChangeAPStr = false;
                }

                if (needChangeAPStr)
                {
                    InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_AP", "Startup", "AP Changing...");
                    Utility.RedrawUi();
                }
            }

            m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties().GetIPv4Properties().Index.ToString();
            bool bResult = false;
            bool bValid4Ip = false;
            string sCurrentAp = string.Empty;

            if (bForceReconnect)
            {
                // A forced reconnect disconnects first, so the already-connected shortcut below
                // cannot apply.
                m_Setting.m_psSetting.niWlanInterface.Disconnect();
            }

            if (m_Setting.m_psSetting.niWlanInterface.InterfaceState == WlanInterfaceState.Connected)
            {
                sCurrentAp = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                // Already on the requested network: no reconnect is made, but an IP and, in
                // ViewShare, the routing setup are still required.
                if (sCurrentAp.CompareTo(sSsid) == 0)
                {
                    PMSystem.OutputDebugMessage_F("Success to connect to {0}", sSsid);
                    bValid4Ip = WaitforValidIP();
                    if (!bValid4Ip)
                    {
                        PMSystem.OutputDebugMessage_F("Can not get valid ip");
                        return false;
                    }

                    bResult = CheckSoftApMode();
                    if (bResult && m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                    {
                        Utility.SetRoutingTablebyHS(m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties().GetIPv4Properties().Index);
                    }
                    return true;
                }
            }

            // Notifications are queued from here on, so a ConnectionComplete that arrives right
            // after Connect is not lost.
            queueEvents = true;
            try
            {
                int nConnectTries = 0;
                // nConnectTries is compared before it is incremented, so the attempts run with
                // values 0, 1 and 2: three at most.
                while (queueEvents && nConnectTries++ < 3)
                {
                    m_Setting.m_psSetting.niWlanInterface.Connect(WlanConnectionMode.Profile, Dot11BssType.Any, sSsid);
                    int nCounts = 0;
                    // Up to ten polls per attempt with a one-second sleep between them, so about
                    // ten seconds per attempt and thirty in total.
                    while (queueEvents && nCounts++ < 10)
                    {
                        bool lockTaken = false;
                        try
                        {
                            // The callback enqueues from another thread, so the queue is drained
                            // under the same lock EnqueueEvent takes.
                            Monitor.Enter(eventQueue, ref lockTaken);
                            while (eventQueue.Count != 0)
                            {
                                object queuedEvent = eventQueue.Dequeue();
                                if (queuedEvent is WlanNotificationEventData)
                                {
                                    WlanNotificationEventData wlanNotifyEventData = (WlanNotificationEventData)queuedEvent;
                                    if (wlanNotifyEventData.notifyData.notificationSource == WlanNotificationSource.ACM && wlanNotifyEventData.notifyData.notificationCode == (uint)WlanNotificationCodeAcm.ConnectionComplete)
                                    {
                                        queueEvents = false;
                                        // Events left after ConnectionComplete stay in the queue
                                        // until the finally block clears it.
                                        break;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (lockTaken)
                                Monitor.Exit(eventQueue);
                        }

                        if (queueEvents)
                        {
                            Thread.Sleep(1000);
                            PMSystem.OutputDebugMessage_F("Waiting {0} sec.", nCounts);
                            Utility.RedrawUi();
                            // The sleep blocks the calling thread, so pending window messages are
                            // pumped here to keep the UI drawn.
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }

                    // do not receive "ConnectionComplete" notification from OS, so check if AP link is established or not.
                    if (!queueEvents)
                    {
                        if (m_Setting.m_psSetting.niWlanInterface.InterfaceState != WlanInterfaceState.Connected)
                        {
                            queueEvents = true;
                        }
                        else
                        {
                            sCurrentAp = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                            if (sCurrentAp.CompareTo(sSsid) != 0)
                            {
                                queueEvents = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                PMSystem.OutputDebugMessage_F("Exception: {0}", ex.Message);
            }
            finally
            {
                // Clearing the flag stops the callback from queueing, and clearing the queue keeps
                // stale events out of the next wait.
                queueEvents = false;
                eventQueue.Clear();
            }

            // The final state is checked again, because the loop can also end after three attempts
            // without success.
            if (m_Setting.m_psSetting.niWlanInterface.InterfaceState != WlanInterfaceState.Connected)
            {
                PMSystem.OutputDebugMessage_F("Failed to connected AP station");
                return false;
            }

            sCurrentAp = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
            if (sCurrentAp.CompareTo(sSsid) != 0)
            {
                PMSystem.OutputDebugMessage_F("Connected to wrong AP station");
                return false;
            }

            PMSystem.OutputDebugMessage_F("Success to connect to {0}", sSsid);
            bValid4Ip = WaitforValidIP();
            if (!bValid4Ip)
            {
                PMSystem.OutputDebugMessage_F("Can not get valid ip");
                return false;
            }

            bResult = CheckSoftApMode();
            if (bResult && m_Setting.m_essmMode == eScreenShareMode.ViewShare)
            {
                Utility.SetRoutingTablebyHS(m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties().GetIPv4Properties().Index);
            }            

            return true;
        }

        /// <summary>
        /// Connects by writing a fresh profile built from the Wifi_Profile resource, then uses the
        /// same wait loop as Connect2ApByProfile but with twenty-second waits. The profile is
        /// replaced unless the interface is already on this SSID and no reconnect is forced.
        /// Exceptions inside the connect loop propagate to the caller. It is also called from the
        /// ScanComplete handler.
        /// </summary>
        public static bool Connect2Ap(WlanAvailableNetwork networkInfo, string sPassword, bool bForceReconnect)
        {
            PMSystem.OutputDebugMessage_F("In");

            if (InitWindow.StartupWindow != null)
            {
                bool needChangeAPStr = true;
                if ((m_Setting.m_essmMode == eScreenShareMode.ViewShare) && InitWindow.ReConnectionType && m_Setting.m_psSetting.listPairingRecords.Count > 0)
                {
                    needChangeAPStr = false;
                }

                if (needChangeAPStr)
                {
                    // The status text is set through the window's Dispatcher because this method
                    // can run from the notification handler rather than the UI thread.
                    InitWindow.StartupWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_AP", "Startup", "AP Changing...");
                        Utility.RedrawUi();
                    }));
                }
            }
            
            string sCurrentAp = string.Empty;
            string sSsid = Utility.Dot11Ssid2String(networkInfo.dot11Ssid);
            string sDecryptedPassword;

            // An empty stored password stays empty; otherwise it must decrypt, and a decrypt
            // exception propagates to the caller.
            if (string.IsNullOrEmpty(sPassword))
            {
                sDecryptedPassword = "";
            }
            else
            {
                sDecryptedPassword = Utility.Decrypt(sPassword);
            }

            string profileXmlTemplate = Resources.Wifi_Profile;
            // The SSID is also written in hexadecimal, upper-cased, for the template's hex
            // placeholder.
            string sSsidHex = Utility.ConvertToHex(sSsid).ToUpper();
            string sAuthentication;
            string sEncryption;
            string sKeyType;
            // Authentication, cipher and key type come from the scanned network's defaults, so the
            // profile follows what the AP advertises.
            sAuthentication = getAuthAlgorithm(networkInfo.dot11DefaultAuthAlgorithm);
            sEncryption = getCipherAlgorithm(networkInfo.dot11DefaultCipherAlgorithm);
            sKeyType = getKeyType(networkInfo.dot11DefaultCipherAlgorithm);
            

            // SSID and key are XML-escaped, so a character such as & becomes &amp; and cannot
            // break the profile XML.
            profileXmlTemplate = profileXmlTemplate.Replace("{SSID}", System.Security.SecurityElement.Escape(sSsid));
            profileXmlTemplate = profileXmlTemplate.Replace("{SSIDHEX}", sSsidHex);
            profileXmlTemplate = profileXmlTemplate.Replace("{KEY}", System.Security.SecurityElement.Escape(sDecryptedPassword));
            profileXmlTemplate = profileXmlTemplate.Replace("{AUTH}", sAuthentication);
            profileXmlTemplate = profileXmlTemplate.Replace("{CIPHER}", sEncryption);
            profileXmlTemplate = profileXmlTemplate.Replace("{KEYTYPE}", sKeyType);

            m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties().GetIPv4Properties().Index.ToString();
            bool bResult = false;
            bool bValid4Ip = false;

            if (m_Setting.m_psSetting.niWlanInterface.InterfaceState != WlanInterfaceState.Connected)
            {
                PMSystem.OutputDebugMessage_F("Disconnection, connect to {0}", sSsid);

                // it is possible to have a profile, but connection is down, so remove it then add new one
                try
                {
                    // An old profile with this name is deleted first; a failure, for example when
                    // none exists, is only logged.
                    m_Setting.m_psSetting.niWlanInterface.DeleteProfile(sSsid);
                }
                catch (System.Exception ex)
                {
                    PMSystem.OutputDebugMessage_F("DeleteProfile exception: {0}", ex.Message);
                }
                
                // set new profile
                try
                {
                    // Without a stored profile the connect below cannot work, so a failed
                    // SetProfile returns false at once.
                    m_Setting.m_psSetting.niWlanInterface.SetProfile(WlanProfileFlags.AllUser, profileXmlTemplate, true);
                }
                catch (System.Exception ex)
                {
                    PMSystem.OutputDebugMessage_F("Exception: {0}", ex.Message);
                    return false;
                }
            }
            else
            {
                // check current ap name, if the same, ignore
                sCurrentAp = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                
                PMSystem.OutputDebugMessage_F("Connection, currentConnectedSsid:{0}, connect to {1}", sCurrentAp, sSsid);
                if (!bForceReconnect)
                {
                    // The comparison is case-sensitive, so an SSID differing only in case counts
                    // as a different network and gets a new profile.
                    if (String.Compare(sSsid, sCurrentAp, false) == 0)
                    {
                        PMSystem.OutputDebugMessage_F("Success to connect to {0}", sSsid);
                        bValid4Ip = WaitforValidIP();
                        if (!bValid4Ip)
                        {
                            PMSystem.OutputDebugMessage_F("Can not get valid ip");
                            return false;
                        }

                        bResult = CheckSoftApMode();
                        if (bResult && m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                        {
                            Utility.SetRoutingTablebyHS(m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties().GetIPv4Properties().Index);
                        }
                        return true;
                    }
                }

                try
                {
                    PMSystem.OutputDebugMessage_F("DeleteProfile: {0}", sSsid);
                    m_Setting.m_psSetting.niWlanInterface.DeleteProfile(sSsid);
                }
                catch (System.Exception ex)
                {
                    PMSystem.OutputDebugMessage_F("DeleteProfile exception: {0}", ex.Message);
                }
                
                // set new profile
                try
                {
                    m_Setting.m_psSetting.niWlanInterface.SetProfile(WlanProfileFlags.AllUser, profileXmlTemplate, true);
                }
                catch (System.Exception ex)
                {
                    PMSystem.OutputDebugMessage_F("Exception: {0}", ex.Message);
                    return false;
                }
            }

            queueEvents = true;
            try
            {
                int nConnectTries = 0;
                while (queueEvents && nConnectTries++ < 3)
                {
                    m_Setting.m_psSetting.niWlanInterface.Connect(WlanConnectionMode.Profile, Dot11BssType.Any, sSsid);
                    int nCounts = 0;
                    // Twenty one-second polls per attempt and three attempts allow about sixty
                    // seconds in total.
                    while (queueEvents && nCounts++ < 20)
                    {
                        bool lockTaken = false;
                        try
                        {
                            Monitor.Enter(eventQueue, ref lockTaken);
                            while (eventQueue.Count != 0)
                            {
                                object queuedEvent = eventQueue.Dequeue();
                                if (queuedEvent is WlanNotificationEventData)
                                {
                                    WlanNotificationEventData wlanNotifyEventData = (WlanNotificationEventData)queuedEvent;
                                    if (wlanNotifyEventData.notifyData.notificationSource == WlanNotificationSource.ACM && wlanNotifyEventData.notifyData.notificationCode == (uint)WlanNotificationCodeAcm.ConnectionComplete)
                                    {
                                        queueEvents = false;
                                        break;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (lockTaken)
                                Monitor.Exit(eventQueue);
                        }

                        if (queueEvents)
                        {
                            Thread.Sleep(1000);
                            PMSystem.OutputDebugMessage_F("Waiting {0} sec.", nCounts);
                            Utility.RedrawUi();
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }

                    // do not receive "ConnectionComplete" notification from OS, so check if AP link is established or not.
                    if (!queueEvents)
                    {
                        if (m_Setting.m_psSetting.niWlanInterface.InterfaceState != WlanInterfaceState.Connected)
                        {
                            queueEvents = true;
                        }
                        else
                        {
                            sCurrentAp = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                            if (sCurrentAp.CompareTo(sSsid) != 0)
                            {
                                queueEvents = true;
                            }
                        }
                    }
                }
            }
            finally
            {
                queueEvents = false;
                eventQueue.Clear();
            }

            if (m_Setting.m_psSetting.niWlanInterface.InterfaceState != WlanInterfaceState.Connected)
            {
                PMSystem.OutputDebugMessage_F("Failed to connected AP station");
                return false;
            }

            sCurrentAp = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
            if (sCurrentAp.CompareTo(sSsid) != 0)
            {
                PMSystem.OutputDebugMessage_F("Connected to wrong AP station");
                return false;
            }

            PMSystem.OutputDebugMessage_F("Success to connect to {0}", sSsid);
            bValid4Ip = WaitforValidIP();
            if (!bValid4Ip)
            {
                PMSystem.OutputDebugMessage_F("Can not get valid ip");
                return false;
            }

            bResult = CheckSoftApMode();
            if (bResult && m_Setting.m_essmMode == eScreenShareMode.ViewShare)
            {   
                Utility.SetRoutingTablebyHS(m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties().GetIPv4Properties().Index);
            }

            return true;
        }

        /// <summary>
        /// True when the interface has an IPv4, non-loopback gateway equal to one fixed address.
        /// Callers use it only to decide whether ViewShare routing is set through
        /// SetRoutingTablebyHS.
        /// </summary>
        private static bool CheckSoftApMode()
        {
            IPInterfaceProperties t_nic = m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties();

            foreach(GatewayIPAddressInformation strGateway in t_nic.GatewayAddresses )
            {
                // An AddressFamily of "InterNetwork" means IPv4.
                if( strGateway.Address.AddressFamily.ToString( ) == "InterNetwork" 
                    && !IPAddress.IsLoopback(strGateway.Address) )
                {
                    if(strGateway.Address.ToString( ) == "192.168.59.254")
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Polls the interface up to 300 times with a 10 ms sleep, about three seconds of sleeping
        /// plus query time. It looks for a unicast IPv4 address that is neither loopback nor a
        /// link-local autoconfiguration address, which would mean DHCP had not answered yet.
        /// </summary>
        private static bool WaitforValidIP()
        {
            bool bValid4Ip = false;
            int nCounts = 0;
            while (!bValid4Ip && nCounts++ < 300)
            {
                PMSystem.OutputDebugMessage_F("Try to get valid ip, count:{0}", nCounts);
                // ip check
                IPInterfaceProperties nicCcap = m_Setting.m_psSetting.niWlanInterface.NetworkInterface.GetIPProperties();
                foreach (UnicastIPAddressInformation t_ipAddr in nicCcap.UnicastAddresses)
                {
                    if (t_ipAddr.Address.AddressFamily.ToString() == "InterNetwork" && !IPAddress.IsLoopback(t_ipAddr.Address) && !t_ipAddr.Address.ToString().StartsWith("169.254."))
                    {
                        bValid4Ip = true;
                        break;
                    }
                }

                if (bValid4Ip) break;

                // wait x ms
                Thread.Sleep(10);
            }

            return bValid4Ip;
        }

        /// <summary>
        /// Deletes every WLAN profile stored for the selected interface; a failing delete throws
        /// out of the loop.
        /// </summary>
        private static void CleanProfiles()
        {
            WlanProfileInfo[] wlanProfileInfo = m_Setting.m_psSetting.niWlanInterface.GetProfiles();

            foreach (WlanProfileInfo profile in wlanProfileInfo)
            {
                m_Setting.m_psSetting.niWlanInterface.DeleteProfile(profile.profileName);
            }
        }

        /// <summary>
        /// BSSID bytes are formatted as upper-case hex without dashes: bytes 00 11 22 33 44 55 give
        /// "001122334455". sMac is tested as a substring, so "2233" also matches, and it must be
        /// upper-case hex without separators. Returns the entry's ItemIndex, a position in
        /// m_wlanAvailableEntry, or -1.
        /// </summary>
        public static int IsMacInAvailableNetworkList(string sMac)
        {
            PMSystem.OutputDebugMessage_F("In");
            int nFoundIdx = -1;
            if (string.IsNullOrEmpty(sMac)) return nFoundIdx;

            nFoundIdx = m_aiApInfo.FindIndex(x => 
                        {
                            return (BitConverter.ToString(x.ItemMac).Replace("-", "").ToString()).Contains(sMac);
                        }
                        );

            if (nFoundIdx == -1)
            {
                PMSystem.OutputDebugMessage_F("No found available network entry");
                return -1;
            }

            PMSystem.OutputDebugMessage_F("Found available network entry: {0}", Utility.Dot11Ssid2String(m_aiApInfo[nFoundIdx].ItemValue.dot11Ssid));

            return m_aiApInfo[nFoundIdx].ItemIndex;
        }

        /// <summary>
        /// Returns the ItemIndex of the first AP-list entry whose SSID contains sSsid, or -1 for an
        /// empty or unmatched name. The list is priority-first and sorted, so searching "Home" with
        /// "Home5G" listed before "Home" returns Home5G.
        /// </summary>
        public static int IsSsidInAvailableNetworkList(string sSsid)
        {
            PMSystem.OutputDebugMessage_F("In");
            int nFoundIdx = -1;
            if (string.IsNullOrEmpty(sSsid)) return nFoundIdx;

            nFoundIdx = m_aiApInfo.FindIndex(x => x.ItemSsid.Contains(sSsid));

            if (nFoundIdx == -1)
            {
                PMSystem.OutputDebugMessage_F("No found available network entry");
                return -1;
            }

            PMSystem.OutputDebugMessage_F("Found available network entry: {0}", Utility.Dot11Ssid2String(m_aiApInfo[nFoundIdx].ItemValue.dot11Ssid));

            return m_aiApInfo[nFoundIdx].ItemIndex;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Native WLAN callback. While a connect loop waits, every notification is queued first. A
        /// ScanComplete during an active refresh round rereads the scan results, rebuilds the AP
        /// list, tries the paired router, and either ends the round or starts another scan.
        /// Interface arrival and removal update dongleRemove.
        /// </summary>
        private static void OnWlanNotification(ref WlanNotificationData notifyData, IntPtr context)
        {
            if (queueEvents)
            {
                EnqueueEvent(
                    new WlanNotificationEventData
                    {
                        notifyData = notifyData,
                        context = context
                    }
                );
            }

            switch (notifyData.notificationSource)
            {
                case WlanNotificationSource.ACM:
                    switch ((WlanNotificationCodeAcm)notifyData.notificationCode)
                    {
                        case WlanNotificationCodeAcm.ScanComplete:
                            // Zero budget means no refresh round is active, so scans started
                            // elsewhere, such as by TestConnect's initial listing or Windows
                            // itself, do nothing here.
                            if (m_nScanCount == 0) return;
                            Utility.RedrawUi();

                            try
                            {
                                // List all networks detected by the adapter:
                                m_wlanBssEntry = m_Setting.m_psSetting.niWlanInterface.GetNetworkBssList();
                                m_wlanAvailableEntry = m_Setting.m_psSetting.niWlanInterface.GetAvailableNetworkList(WlanGetAvailableNetworkFlags.IncludeAllManualHiddenProfiles);

                                PMSystem.OutputDebugMessage_F("{0}. BSS count: {1}, Available count: {2}", m_nRefresh, m_wlanBssEntry.Length, m_wlanAvailableEntry.Length);
                                RefreshApList();

                                // Connect AP by pre-defined SSID
                                int nIndex = IsSsidInAvailableNetworkList(m_Setting.m_prRecord.sPairingRouterName);

                                // Connect2Ap runs only when the paired SSID is in the new list; it
                                // blocks this handler for the whole connection wait.
                                if (nIndex != -1 && Connect2Ap(m_wlanAvailableEntry[nIndex], m_Setting.m_prRecord.sPairingRouterWord, false))
                                {
                                    m_nScanCount = 0;
                                    // Waiters in RefreshAp(nCount, true) are released on success
                                    // and when the scan budget is used up. On an exception in this
                                    // handler or a failed scan the event is set as well.
                                    g_APRefreshFinishedEvent.Set();
                                    return;
                                }


                                // The round ends when the issued scans reach the budget. With
                                // budget 10 the tenth ScanComplete finds m_nRefresh 10 and stops
                                // without scanning again.
                                if (m_nRefresh >= m_nScanCount)
                                {
                                    m_nScanCount = 0;
                                    g_APRefreshFinishedEvent.Set();
                                    return;
                                }

                                PMSystem.OutputDebugMessage_F("Scan");
                                // Each rescan counts toward the budget before its ScanComplete
                                // arrives back here.
                                m_Setting.m_psSetting.niWlanInterface.Scan();
                                m_nRefresh++;

                            }
                            catch (System.Exception ex)
                            {
                                Win32Exception wlanException = ex as Win32Exception;
                                if (null == wlanException)
                                {
                                    wlanException = ex.InnerException as Win32Exception;
                                }
                                else
                                {
                                    int nErrorCode = wlanException.ErrorCode;
                                    PMSystem.OutputDebugMessage_F("GetNetworkBssList error code: {0}", nErrorCode);
                                }

                                m_nScanCount = 0;
                                g_APRefreshFinishedEvent.Set();
                                System.Windows.MessageBox.Show("No Wi-Fi networks found!", "Warning",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                            }

                            break;
                        case WlanNotificationCodeAcm.InterfaceArrival:
                            dongleRemove = false;
                            break;
                        case WlanNotificationCodeAcm.InterfaceRemoval:
                            dongleRemove = true;
                            break;
                        case WlanNotificationCodeAcm.ScanFail:
                            // A failed scan ends an active round, so a waiting RefreshAp(n, true)
                            // is released instead of waiting for a ScanComplete.
                            if (m_nScanCount != 0)
                            {
                                m_nScanCount = 0;
                                g_APRefreshFinishedEvent.Set();
                            }
                            PMSystem.OutputDebugMessage_F("{0}", (WlanNotificationCodeAcm)notifyData.notificationCode);
                            break;
                        case WlanNotificationCodeAcm.ConnectionAttemptFail:
                        case WlanNotificationCodeAcm.Disconnecting:
                        case WlanNotificationCodeAcm.Disconnected:
                            PMSystem.OutputDebugMessage_F("{0}", (WlanNotificationCodeAcm)notifyData.notificationCode);
                            break;

                        case WlanNotificationCodeAcm.ConnectionStart:
                        case WlanNotificationCodeAcm.ConnectionComplete:
                        case WlanNotificationCodeAcm.FilterListChange:
                            break;
                    }
                    break;
                case WlanNotificationSource.MSM:
                    break;
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public static bool CheckUsbDevice()
        {
            return false;
        }

        /// <summary>
        /// Builds a nine-byte feature report for the action, runs it through GetCheckSum and writes
        /// it. LED_ON and LED_RING_ON first send LED_TWINKLE_OFF for the same role, and
        /// LED_TWINKLE_ON first sends LED_OFF, so one call can write two reports. The nesting goes
        /// one level only, since those helper actions call nothing further. Nothing is sent without
        /// a control device.
        /// </summary>
        public static void SetDongleLed(eRole nRole, eLedAction nAction)
        {
            try
            {
                PMSystem.OutputDebugMessage_F("In: {0}, {1}", nRole.ToString(), nAction.ToString());
                if (null == m_hidControlDevice)
                {
                    return;
                }

                byte[] cmd = null;
                switch (nAction)
                {
                    case eLedAction.LED_ON:
                        SetDongleLed(nRole, eLedAction.LED_TWINKLE_OFF);
                        cmd = new byte[9] { 0x00, 0x02, Convert.ToByte(nRole), 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        break;

                    case eLedAction.LED_OFF:
                        byte all = 0x00;
                        // For LED_OFF and LED_TWINKLE_OFF, eRole.None is replaced by a fixed byte;
                        // the other actions put the role's numeric value or a fixed byte into the
                        // third position.
                        if (nRole == eRole.None)
                        {
                            all = 0x07;
                        }
                        else
                        {
                            all = Convert.ToByte(nRole);
                        }
                        cmd = new byte[9] { 0x00, 0x02, all, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        break;

                    case eLedAction.LED_RING_ON:
                        SetDongleLed(nRole, eLedAction.LED_TWINKLE_OFF);
                        cmd = new byte[9] { 0x00, 0x02, 0x06, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        break;

                    case eLedAction.LED_RING_OFF:
                        cmd = new byte[9] { 0x00, 0x02, 0x06, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        break;

                    case eLedAction.LED_TWINKLE_ON:
                        SetDongleLed(nRole, eLedAction.LED_OFF);
                        cmd = new byte[9] { 0x00, 0x02, 0x00, 0x03, 0x08, 0x00, 0x00, 0x00, 0x00 };
                        cmd[2] = Convert.ToByte(nRole);
                        break;

                    case eLedAction.LED_TWINKLE_OFF:
                        byte allOn = 0x00;
                        if (nRole == eRole.None)
                        {
                            allOn = 0x07;
                        }
                        else
                        {
                            allOn = Convert.ToByte(nRole);
                        }

                        cmd = new byte[9] { 0x00, 0x02, allOn, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        break;
                    default:
                        break;
                }

                if (cmd != null && cmd.Length > 0)
                {
                    cmd = GetCheckSum(cmd);
                    m_hidControlDevice.WriteFeatureData(cmd);
                }
            }
            catch (SocketException se)
            {
                PMSystem.OutputDebugMessage_F(se.Message);
            }
        }

        /// <summary>
        /// Adds every byte except the last into an int, XORs the sum with 0xAA and stores the
        /// result in the last byte of the same array, which is also returned. The ring-on report
        /// sums to 9, and 9 XOR 0xAA gives 0xA3. Convert.ToByte checks its range, so a sum whose
        /// XOR exceeds 255 throws OverflowException instead of wrapping.
        /// </summary>
        public static byte[] GetCheckSum(byte[] cmd)
        {
            int nChecksum = 0;
            for (int i = 0; i < (cmd.Length - 1); i++)
            {
                nChecksum += cmd[i];
            }

            cmd[cmd.Length - 1] = Convert.ToByte(nChecksum ^ 0xAA);

            return cmd;
        }

        /// <summary>
        /// Passes the index read from the HID report to the main panel.
        /// </summary>
        private static void FireClient(int nIndex)
        {
            InitWindow.MainPanel.FireClient(nIndex);
        }

        /// <summary>
        /// Runs on each timer tick. The timer is disabled during the blocking Read so ticks cannot
        /// overlap, and it is re-enabled afterwards. A report with first byte 0x04 and a nonzero
        /// third byte forwards that third byte to FireClient.
        /// </summary>
        private static void OnHidQueryTimer(Object sender, EventArgs e)
        {
            if (null == m_hidInterruptDevice)
            {
                return;
            }

            m_hidTimer.Enabled = false;
            libHid.HidDeviceData data = m_hidInterruptDevice.Read();

            if (data.Data.Length > 0 && data.Data[0] == 0x04 && data.Data[2] != 0x00)
            {
                PMSystem.OutputDebugMessage_F("Send WM_FIRE {0} to nScreenShare", data.Data[2]);
                int nIndex = data.Data[2];
                FireClient(nIndex);
            }

            m_hidTimer.Enabled = true;
        }

        /// <summary>
        /// Enumerates HID devices with the fixed VID and PID and assigns the endpoints by usage
        /// page: 0xFF01 is the control device and 0xFF00 the interrupt device, both with usage 1.
        /// If several match, the last one wins. Polling starts, every 300 ms, only when both were
        /// found, and only then is true returned.
        /// </summary>
        public static bool GetHidDevice()
        {
            m_hidDevices = libHid.HidDevices.Enumerate(m_strHidVid, m_strHidPid).ToArray();
            PMSystem.OutputDebugMessage_F("hdDevices number: {0}", m_hidDevices.Length);
            if (m_hidDevices.Length <= 0)
            {
                return false;
            }

            foreach (var hdDevice in m_hidDevices)
            {
                if (hdDevice.Capabilities.Usage == 0x01 && hdDevice.Capabilities.UsagePage == 0xFF01)
                {
                    m_hidControlDevice = hdDevice;
                    PMSystem.OutputDebugMessage_F("Get HID Control Device");
                }
                else if (hdDevice.Capabilities.Usage == 0x01 && hdDevice.Capabilities.UsagePage == 0xFF00)
                {
                    m_hidInterruptDevice = hdDevice;
                    PMSystem.OutputDebugMessage_F("Get HID Interrupt Device");
                }
            }

            if (null != m_hidControlDevice && null != m_hidInterruptDevice)
            {
                m_hidTimer = new System.Timers.Timer(300);
                m_hidTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnHidQueryTimer);
                m_hidTimer.Enabled = true;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a role query report with checksum, then reads a feature report back. A positive
        /// third byte is turned into its decimal string and parsed, so a byte of 2 gives (eRole)2.
        /// Enum.Parse accepts numeric strings even for values the enum does not name. A zero byte
        /// or a missing control device gives eRole.None.
        /// </summary>
        public static eRole GetRole()
        {
            if (null == m_hidControlDevice)
            {
                return eRole.None;
            }

            eRole role = eRole.None;
            byte[] cmd;
            byte[] readData;
            cmd = new byte[9] { 0x00, 0x85, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            readData = new byte[9] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            cmd = GetCheckSum(cmd);
            m_hidControlDevice.WriteFeatureData(cmd);
            m_hidControlDevice.ReadFeatureData(out readData);
            if (Convert.ToInt16(readData[2]) > 0)
            {
                string aStrRole = Convert.ToString(readData[2]);
                role = (eRole)Enum.Parse(typeof(eRole), aStrRole, true);
            }

            return role;
        }
        #endregion

        #region Event Methods

        /// <summary>
        /// Enqueues a WLAN event so it may be processed in order received.
        /// </summary>
        private static void EnqueueEvent(object queuedEvent)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(eventQueue, ref lockTaken);
                eventQueue.Enqueue(queuedEvent);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(eventQueue);
            }

            eventQueueFilled.Set();
        }
        #endregion
    }
}
