/*
 * Runs the dongle connect sequence: checks that Wi-Fi is on the paired router, scans for servers,
 * and logs into the one whose name matches the pairing name. One shared instance serves the static
 * entry points and registers itself as the scan observer, so discovered records arrive in
 * addDiscoverBelongingRecord. A discovery timer bounds each attempt: if it fires before a match,
 * scanning stops and the flow restarts through StartConnect. Progress is published through
 * ConnectStatus and its change event.
 */
using TalviVel;
using NSSModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Forms = System.Windows.Forms;
using IxroVo;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Security.Principal;
using System.Management;
using System.Diagnostics;

namespace DraveRia
{
	internal class DongleConnectionController : NSSModel.BelongingsScanObserver
	{
		// Events
		public event ConnectStatusChangedEventHandler ConnectStatusChanged;

		// Fields
		private static AppSetting m_Setting;
		/// <summary>
		/// Records accepted during the current scan; StartScan clears it and CheckServerExist
		/// searches it to drop duplicates.
		/// </summary>
		public ArrayList m_ServerRecord = new ArrayList();
		/// <summary>
		/// Holds a DongleConnectionState value as an int; changed only through ConnectStatus.
		/// </summary>
		private int m_ConnectStatus;
		/// <summary>
		/// Shared instance used by every static method; the constructor stores itself here, so any
		/// new instance replaces it.
		/// </summary>
		private static DongleConnectionController m_DongleConnectionController;
        private System.Windows.Forms.Timer m_trDiscoveryTimer = new System.Windows.Forms.Timer();
		private NSSServer m_Server;

		// Methods
		static DongleConnectionController()
		{
		}

		/// <summary>
		/// The interval converts m_bWaitingTime seconds to milliseconds: a waiting time of 10 gives
		/// 10000. Registering as the default PM system's scan observer routes discovery callbacks
		/// to this instance.
		/// </summary>
		public DongleConnectionController()
		{
			m_Setting = AppSetting.GetDefaultSetting();
			m_Server = NSSServer.GetDefaultNSSServer();
			m_trDiscoveryTimer.Tick += new EventHandler(DiscoveryTimer_Tick);
			m_trDiscoveryTimer.Interval = InitWindow.m_bWaitingTime * 1000;
			NSSModel.PMSystem.GetDefaultPMSystem().m_BelongingsScanObserver = this;
			m_DongleConnectionController = this;
		}
        
        /// <summary>
        /// Creates the shared instance on the first call and returns the same one afterwards.
        /// </summary>
        public static DongleConnectionController GetDefaultDongleConnectionController()
        {
            if (m_DongleConnectionController == null)
            {
                m_DongleConnectionController = new DongleConnectionController();
            }
            return m_DongleConnectionController;
        }
        
        /// <summary>
        /// Clears the reference so the next Get call builds a new instance.
        /// </summary>
        public static void ReleaseDefaultDongleConnectionController()
        {
            m_DongleConnectionController = null;
        }
        
        public static void Init()
        {
        }
        
        /// <summary>
        /// Uses the static instance, so GetDefaultDongleConnectionController must have run first.
        /// When the check fails the discovery timer is started, so the connect flow restarts after
        /// m_bWaitingTime seconds.
        /// </summary>
        public static void WifiConnect()
        {
            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_WiFiConnecting;
            InitWindow.StartupWindow.Visibility = Visibility.Visible;
            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CONNECTING", "Startup", "Connecting...");
            Utility.RedrawUi();
            DongleControl.TestConnect();

            bool bConnected = true;
            // A null list counts as no match.
            List<ApInfo> apList = DongleControl.GetApInfo();
            // The paired router must appear in the access point list before the interface is checked.
            if (apList == null || apList.Find(x => x.ItemSsid.Contains(m_Setting.m_prRecord.sPairingRouterName)) == null)
            {
                bConnected = false;
            }
            else
            {
                if (m_Setting.m_psSetting.niWlanInterface != null)
                {
                    if (m_Setting.m_psSetting.niWlanInterface.InterfaceState == TalviVel.Wlan.WlanInterfaceState.Connected)
                    {
                        string currentSsid = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                        // The access point check above accepts any SSID containing the router
                        // name, but the connected SSID must equal it exactly, case included.
                        if (string.Compare(m_Setting.m_prRecord.sPairingRouterName, currentSsid, false) != 0)
                        {
                            NSSModel.PMSystem.OutputDebugMessage_F("Error! Current SSID: {0}, Item SSID: {1}", currentSsid, m_Setting.m_prRecord.sPairingRouterName);
                            bConnected = false;
                        }
                    }
                    else
                    {
                        NSSModel.PMSystem.OutputDebugMessage_F("Error! WiFi interface state: {0}", m_Setting.m_psSetting.niWlanInterface.InterfaceState);
                        bConnected = false;
                    }
                }
                else
                {
                    NSSModel.PMSystem.OutputDebugMessage_F("No WIFI interface");
                    bConnected = false;
                }
            }

            // The timer starts on both outcomes: after a failure it triggers a retry, after
            // success it limits how long server discovery may take before the flow restarts.
            if (!bConnected)
            {
                m_DongleConnectionController.m_trDiscoveryTimer.Start();
                return;
            }

            m_DongleConnectionController.m_trDiscoveryTimer.Start();
            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_WiFiConnected;
        }

        /// <summary>
        /// Only sets the status to WiFiSearching, which raises ConnectStatusChanged if the status
        /// differs.
        /// </summary>
        public static void StartConnect()
        {
            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_WiFiSearching;
        }
        
        public int ConnectStatus
        {
            get
            {
                return m_ConnectStatus;
            }
            set
            {
                // Setting the current value again raises no event; callers reset to Init first so
                // that a repeated state still notifies.
                if (m_ConnectStatus == value)
                    return;
                int oldValue = m_ConnectStatus;
                m_ConnectStatus = value;
                if (ConnectStatusChanged != null)
                {
                    ConnectStatusChanged(this, oldValue, value);
                }
            }
        }
        
        /// <summary>
        /// Called when a server is found. Non-manual records are dropped if already listed or if
        /// their features are not exactly 7; manual records skip both checks. Records with features
        /// 0 are never kept. Example: a manual record with features 3 is kept with wanted feature
        /// 2, while any scanned record (features 7) gets wanted feature 1.
        /// </summary>
        public void addDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            if (record.m_CommWay != DiscoveryWay.DC_MANUAL)
            {
                if (CheckServerExist(record))
                    return;
                if (record.m_SupportedFeatures != 7u)
                    return;
            }

            if (record.m_SupportedFeatures > 0u)
            {
                if (record.m_SupportedFeatures == 2u || record.m_SupportedFeatures == 3u)
                {
                    record.m_WantedFeature = 2u;
                }
                else
                {
                    record.m_WantedFeature = 1u;
                }
                m_ServerRecord.Add(record);

                // SetStatus is marshalled onto the application dispatcher from a new thread, so
                // this callback returns without waiting for the UI thread.
                new Thread(() =>
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<BelongingsRecordManaged>(SetStatus), record);
                }).Start();
            }
        }
        
        public void delDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
        }
        
        /// <summary>
        /// Only logs scan and probing events; other status values are ignored.
        /// </summary>
        public void OnScanEvent(int status)
        {
            switch (status)
            {
                case NSSServer.EVENT_DOMAIN_SCAN_START:
                    NSSModel.PMSystem.OutputDebugMessage("Domain Scan Start");
                    break;
                case NSSServer.EVENT_DOMAIN_SCAN_STOPPED:
                    NSSModel.PMSystem.OutputDebugMessage("Domain Scan stopped");
                    break;
                case NSSServer.EVENT_DOMAIN_PROBING_START:
                    NSSModel.PMSystem.OutputDebugMessage("Domain probing Start, change UI");
                    break;
                case NSSServer.EVENT_DOMAIN_PROBING_INPROGRESS:
                    NSSModel.PMSystem.OutputDebugMessage("Domain probing Inprogress");
                    break;
                case NSSServer.EVENT_DOMAIN_PROBING_STOPPED:
                    NSSModel.PMSystem.OutputDebugMessage("Domain probing Stopped, change UI");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A record counts as known when a Jingle record's jid or a LAN record's address matches a
        /// listed one, or when its name matches a listed LAN record whatever its own way. Example:
        /// a Jingle record named like an earlier LAN server is treated as existing.
        /// </summary>
        private bool CheckServerExist(BelongingsRecordManaged record)
        {
            BelongingsRecordManaged existing = null;
            for (int i = 0; i < m_ServerRecord.Count; i++)
            {
                existing = (BelongingsRecordManaged)m_ServerRecord[i];
                if (record.m_CommWay == DiscoveryWay.DC_Jingle)
                {
                    if (record.jid == existing.jid)
                        return true;
                }
                else if (record.m_CommWay == DiscoveryWay.DC_Lan && record.m_Address == existing.m_Address)
                {
                    return true;
                }

                if (record.m_Name == existing.m_Name && existing.m_CommWay == DiscoveryWay.DC_Lan)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Logs in only to the server whose name equals the pairing name, ignoring case; the timer
        /// is stopped first so it cannot restart the flow during login.
        /// </summary>
        private void SetStatus(BelongingsRecordManaged record)
        {
            if (string.Compare(m_Setting.m_prRecord.sPairingName, record.m_Name, true) == 0)
            {
                m_trDiscoveryTimer.Stop();
                record.m_Password = InitWindow.sDefaultLoginPwd;
                Login(record);
            }
        }

        /// <summary>
        /// On success the status goes ServerConnecting, ServerConnected and back to Init; on
        /// failure it goes to Init and then WiFiSearching so the connect flow starts over. Returns
        /// whether login succeeded.
        /// </summary>
        private bool Login(BelongingsRecordManaged record)
        {
            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_ServerConnecting;

            int processId;
            // With multiple instances the owner ID is host name plus process ID, e.g. host PC1 and
            // process 4321 give PC14321, so each instance differs; otherwise the shared joiner ID
            // is used.
            if (m_Setting.m_bMultiInstance)
            {
                processId = Process.GetCurrentProcess().Id;
                record.m_OwnerID = InitWindow.HostName + Convert.ToString(processId);
            }
            else
            {
                record.m_OwnerID = m_Setting.JoinerID;
            }

            NSSServer server = NSSServer.GetDefaultNSSServer();
            Console.WriteLine("Record - m_Version = " + record.m_Version);

            // Admin panel mode is reset to 0 and becomes 1 only for servers of version 2.0 or
            // later with device type 4 or 10; mode 1 hides the resolution menus in the scene
            // controller.
            InitWindow.ChangeAdminPanelMode(0);
            if (record.IsVersionGreaterThan_EqualTo(2u, 0u))
            {
                if (record.m_DeviceType == 4 || record.m_DeviceType == 10)
                {
                    InitWindow.ChangeAdminPanelMode(1);
                }
            }

            // Servers older than 2.0 turn doc share control off in the shared settings, which
            // SetupStateNone later reads.
            if (record.IsVersionLessThan(2u, 0u))
            {
                m_Setting.AllowDocShareControl = false;
            }

            PMPlayerError error = server.Login(record);
            if (error != PMPlayerError.kPM_ERR_OK)
            {
                StopScan();
                m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_Init;
                StartConnect();
                return false;
            }

            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_ServerConnected;
            StopScan();

            // In Basic control mode a host opens the panel and goes straight into conference
            // control with scheme 1, a non-host starts playback; in other modes the panel is only
            // shown.
            if (m_Server.CurrentControlMode == (int)NSSServer.ControlMode.Basic)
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

            // Reset to Init so the next ServerConnecting and ServerConnected steps raise change
            // events again.
            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_Init;
            return true;
        }
        
        /// <summary>
        /// Runs CheckRecordsAction through the application dispatcher.
        /// </summary>
        private void DiscoveryTimer_Tick(object sender, EventArgs e)
        {
            NSSModel.PMSystem.OutputDebugMessage_F("In");
            Application.Current.Dispatcher.Invoke(new CheckRecords(CheckRecordsAction));
        }

        /// <summary>
        /// Timeout path: stops the timer and both scans, then restarts from WiFiSearching; the Init
        /// step makes sure that change is raised.
        /// </summary>
        private void CheckRecordsAction()
        {
            m_trDiscoveryTimer.Stop();
            NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
            NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_Init;
            StartConnect();
        }
        
        /// <summary>
        /// Clearing the list first lets servers from an earlier attempt be accepted again.
        /// </summary>
        public static void StartScan()
        {
            m_DongleConnectionController.m_ServerRecord.Clear();
            m_DongleConnectionController.ConnectStatus = (int)DongleConnectionState.kDongle_ConnectionState_ServerDiscovering;
            NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
            NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
        }
        
        public static void StopScan()
        {
            NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
            NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
        }
        
        /// <summary>
        /// Signature of ConnectStatusChanged: sender, previous status and new status as ints.
        /// </summary>
        public delegate void ConnectStatusChangedEventHandler(object Sender, int oldValue, int newValue);
        
        private delegate void CheckRecords();
	}
}
