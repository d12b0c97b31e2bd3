// Stand-in for the Windows WLAN service reached through wlanapi.dll: it reports the interfaces and
// networks listed in its setting file (the file TALVIVEL_WLAN_INI names, else Wlan.ini beside the
// assembly), keeps the profiles it is given, connects by marking the interface connected to the
// profile's network when the profile's key is the network's, and raises the ACM notifications
// through the callbacks handed to it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using static TalviVel.Wlan;

namespace TalviVel
{
    public class WlanClient
    {
        // As with the service, interface state, profiles and callbacks are shared by all clients.
        private static readonly Dictionary<Guid, WlanInterface> s_dicInterfaces = new Dictionary<Guid, WlanInterface>();
        private static readonly List<WlanNotificationCallbackDelegate> s_listCallbacks = new List<WlanNotificationCallbackDelegate>();
        private static Task s_taskNotify = Task.FromResult(0);

        public WlanClient()
        {
        }

        public WlanClient(WlanNotificationCallbackDelegate callback)
        {
            lock (s_listCallbacks)
                s_listCallbacks.Add(callback);
        }

        /// <summary>The interfaces of sections [Interface1], [Interface2], … up to the first without a Guid.</summary>
        public WlanInterface[] Interfaces
        {
            get
            {
                GetIniFile ini = new GetIniFile(SettingFile);
                List<WlanInterface> listInterfaces = new List<WlanInterface>();
                lock (s_dicInterfaces)
                    for (int i = 1; ini.GetStrValue("Interface" + i, "Guid", "") != ""; i++)
                    {
                        Guid guid = new Guid(ini.GetStrValue("Interface" + i, "Guid", ""));
                        WlanInterface wlanIface;
                        if (!s_dicInterfaces.TryGetValue(guid, out wlanIface))
                            s_dicInterfaces[guid] = wlanIface = new WlanInterface(guid, ini, "Interface" + i);
                        listInterfaces.Add(wlanIface);
                    }
                return listInterfaces.ToArray();
            }
        }

        private static string SettingFile
        {
            get { return Environment.GetEnvironmentVariable("TALVIVEL_WLAN_INI") ?? Path.Combine(Path.GetDirectoryName(typeof(WlanClient).Assembly.Location), "Wlan.ini"); }
        }

        /// <summary>Hands an ACM notification to every callback, in order, on a worker thread.</summary>
        private static void Notify(WlanNotificationCodeAcm code)
        {
            lock (s_listCallbacks)
                foreach (WlanNotificationCallbackDelegate callback in s_listCallbacks)
                    s_taskNotify = s_taskNotify.ContinueWith(t =>
                    {
                        WlanNotificationData notifyData = new WlanNotificationData { notificationSource = WlanNotificationSource.ACM, notificationCode = (uint)code };
                        callback(ref notifyData, IntPtr.Zero);
                    });
        }

        private static Dot11Ssid ToDot11Ssid(string sSsid)
        {
            byte[] byteName = Encoding.UTF8.GetBytes(sSsid);
            byte[] byteSsid = new byte[32];
            int nLength = Math.Min(32, byteName.Length);
            Array.Copy(byteName, byteSsid, nLength);
            return new Dot11Ssid { SSIDLength = (uint)nLength, SSID = byteSsid };
        }

        public class WlanInterface
        {
            private readonly List<(string sName, string sSsid, string sKey)> m_listProfiles = new List<(string, string, string)>();
            private readonly string m_sNic;
            private string m_sConnectedSsid; // null while disconnected
            private bool m_bOurConnection;
            private Dot11RadioState m_drsHardware, m_drsSoftware;

            internal WlanInterface(Guid guid, GetIniFile ini, string sSection)
            {
                InterfaceGuid = guid;
                InterfaceDescription = ini.GetStrValue(sSection, "Description", "");
                MacAddress = PhysicalAddress.Parse(ini.GetStrValue(sSection, "Mac", "000000000000"));
                m_drsHardware = m_drsSoftware = (Dot11RadioState)Enum.Parse(typeof(Dot11RadioState), ini.GetStrValue(sSection, "Radio", "On"), true);
                m_sNic = ini.GetStrValue(sSection, "Nic", "");
                string sConnected = ini.GetStrValue(sSection, "Connected", "");
                m_sConnectedSsid = sConnected == "" ? null : sConnected;
            }

            public Guid InterfaceGuid { get; private set; }
            public string InterfaceDescription { get; private set; }
            public PhysicalAddress MacAddress { get; private set; }

            /// <summary>
            /// The host adapter standing for the interface: one that is up and has an IPv4 address, whose
            /// Id or Name is the setting's Nic, or with no Nic the first such adapter that is not loopback.
            /// </summary>
            public NetworkInterface NetworkInterface
            {
                get
                {
                    return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(ni =>
                        ni.OperationalStatus == OperationalStatus.Up && ni.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                        && (m_sNic == "" ? ni.NetworkInterfaceType != NetworkInterfaceType.Loopback : string.Equals(ni.Id, m_sNic, StringComparison.OrdinalIgnoreCase) || ni.Name == m_sNic));
                }
            }

            public WlanInterfaceState InterfaceState
            {
                get { lock (this) return m_sConnectedSsid != null ? WlanInterfaceState.Connected : WlanInterfaceState.Disconnected; }
            }

            public WlanConnectionAttributes CurrentConnection
            {
                get
                {
                    lock (this)
                    {
                        // Windows refuses the query with ERROR_INVALID_STATE while not connected.
                        if (m_sConnectedSsid == null)
                            throw new Win32Exception(5023);
                        return new WlanConnectionAttributes { wlanAssociationAttributes = new WlanAssociationAttributes { dot11Ssid = ToDot11Ssid(m_sConnectedSsid) } };
                    }
                }
            }

            public WlanRadioState RadioState
            {
                get { lock (this) return new WlanRadioState { PhyRadioState = new[] { new WlanPhyRadioState { dot11HardwareRadioState = m_drsHardware, dot11SoftwareRadioState = m_drsSoftware } } }; }
            }

            private bool RadioOn
            {
                get { lock (this) return m_drsHardware != Dot11RadioState.Off && m_drsSoftware != Dot11RadioState.Off; }
            }

            /// <summary>The networks of sections [Network1], [Network2], … up to the first without an Ssid; none while the radio is off.</summary>
            private List<(string sSsid, byte[] byteBssid, Dot11AuthAlgorithm auth, Dot11CipherAlgorithm cipher, string sKey)> Networks()
            {
                var listNetworks = new List<(string, byte[], Dot11AuthAlgorithm, Dot11CipherAlgorithm, string)>();
                GetIniFile ini = new GetIniFile(SettingFile);
                for (int i = 1; RadioOn && ini.GetStrValue("Network" + i, "Ssid", "") != ""; i++)
                {
                    string sSection = "Network" + i;
                    listNetworks.Add((ini.GetStrValue(sSection, "Ssid", ""),
                        PhysicalAddress.Parse(ini.GetStrValue(sSection, "Bssid", "000000000000")).GetAddressBytes(),
                        (Dot11AuthAlgorithm)Enum.Parse(typeof(Dot11AuthAlgorithm), ini.GetStrValue(sSection, "Auth", "RSNA_PSK"), true),
                        (Dot11CipherAlgorithm)Enum.Parse(typeof(Dot11CipherAlgorithm), ini.GetStrValue(sSection, "Cipher", "CCMP"), true),
                        ini.GetStrValue(sSection, "Key", "")));
                }
                return listNetworks;
            }

            public WlanBssEntry[] GetNetworkBssList()
            {
                return Networks().Select(n => new WlanBssEntry { dot11Ssid = ToDot11Ssid(n.sSsid), dot11Bssid = n.byteBssid }).ToArray();
            }

            public WlanAvailableNetwork[] GetAvailableNetworkList(WlanGetAvailableNetworkFlags flags)
            {
                return Networks().Select(n => new WlanAvailableNetwork { dot11Ssid = ToDot11Ssid(n.sSsid), dot11DefaultAuthAlgorithm = n.auth, dot11DefaultCipherAlgorithm = n.cipher }).ToArray();
            }

            public WlanProfileInfo[] GetProfiles()
            {
                lock (this)
                    return m_listProfiles.Select(p => new WlanProfileInfo { profileName = p.sName }).ToArray();
            }

            /// <summary>
            /// Keeps the profile XML's name with the SSID and key (keyMaterial, none for an open network) it
            /// names; a profile of that name is replaced only when overwrite is set, else ERROR_ALREADY_EXISTS.
            /// </summary>
            public void SetProfile(WlanProfileFlags flags, string profileXml, bool overwrite)
            {
                XElement xProfile = XElement.Parse(profileXml);
                Func<XElement, string, XElement> child = (x, sName) => x.Elements().First(e => e.Name.LocalName == sName);
                string sProfile = child(xProfile, "name").Value;
                string sSsid = child(child(child(xProfile, "SSIDConfig"), "SSID"), "name").Value;
                string sKey = xProfile.Descendants().FirstOrDefault(e => e.Name.LocalName == "keyMaterial")?.Value ?? "";
                lock (this)
                {
                    int nIdx = m_listProfiles.FindIndex(p => p.sName == sProfile);
                    if (nIdx >= 0 && !overwrite)
                        throw new Win32Exception(183);
                    if (nIdx >= 0)
                        m_listProfiles.RemoveAt(nIdx);
                    m_listProfiles.Add((sProfile, sSsid, sKey));
                }
            }

            /// <summary>Removes the profile, or ERROR_NOT_FOUND when there is none of that name.</summary>
            public void DeleteProfile(string profileName)
            {
                lock (this)
                    if (m_listProfiles.RemoveAll(p => p.sName == profileName) == 0)
                        throw new Win32Exception(1168);
            }

            /// <summary>
            /// Connects with the named profile (ERROR_NOT_FOUND when there is none): a connection already
            /// up is dropped, then the interface is marked connected to the profile's network if that
            /// network is in range and the profile's key is its key. ConnectionComplete follows, after
            /// ConnectionAttemptFail on failure.
            /// </summary>
            public void Connect(WlanConnectionMode connectionMode, Dot11BssType bssType, string profile)
            {
                string sSsid, sKey;
                lock (this)
                    (_, sSsid, sKey) = m_listProfiles.FirstOrDefault(p => p.sName == profile);
                if (sSsid == null)
                    throw new Win32Exception(1168);
                Disconnect();
                if (Networks().Any(n => n.sSsid == sSsid && n.sKey == sKey))
                    lock (this)
                    {
                        m_sConnectedSsid = sSsid;
                        m_bOurConnection = true;
                    }
                else
                    Notify(WlanNotificationCodeAcm.ConnectionAttemptFail);
                Notify(WlanNotificationCodeAcm.ConnectionComplete);
            }

            public void Disconnect()
            {
                lock (this)
                {
                    if (m_sConnectedSsid == null)
                        return;
                    m_sConnectedSsid = null;
                    m_bOurConnection = false;
                }
                Notify(WlanNotificationCodeAcm.Disconnected);
            }

            /// <summary>Disconnects only a connection made by Connect, not one the setting file started with.</summary>
            public void DisconnectOurConnection()
            {
                if (m_bOurConnection)
                    Disconnect();
            }

            /// <summary>Asks for a scan: ScanComplete follows, or ScanFail while the radio is off.</summary>
            public void Scan()
            {
                Notify(RadioOn ? WlanNotificationCodeAcm.ScanComplete : WlanNotificationCodeAcm.ScanFail);
            }

            /// <summary>Switches the software radio on; a hardware switch stays as it is.</summary>
            public void TurnOnRadio()
            {
                lock (this)
                    m_drsSoftware = Dot11RadioState.On;
            }
        }
    }
}
