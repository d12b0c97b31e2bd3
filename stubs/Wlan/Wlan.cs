// Stand-in for the Windows Native Wifi API's types (wlanapi.dll): the enums, structs and callback
// the callers name, with the values Windows gives them, and the words of the WLAN profile XML.
using System;
using System.Runtime.InteropServices;

namespace TalviVel
{
    public static class Wlan
    {
        public enum WlanNotificationSource
        {
            ACM = 0x08,
            MSM = 0x10,
        }

        public enum WlanNotificationCodeAcm
        {
            ScanComplete = 7,
            ScanFail = 8,
            ConnectionStart = 9,
            ConnectionComplete = 10,
            ConnectionAttemptFail = 11,
            FilterListChange = 12,
            InterfaceArrival = 13,
            InterfaceRemoval = 14,
            Disconnecting = 20,
            Disconnected = 21,
        }

        public struct WlanNotificationData
        {
            public WlanNotificationSource notificationSource;
            /// <summary>
            /// The native WLAN_NOTIFICATION_DATA also carries the interface GUID, a data size and a
            /// data pointer; this stub has only the source and the code.
            /// </summary>
            public uint notificationCode;
        }

        public delegate void WlanNotificationCallbackDelegate(ref WlanNotificationData notificationData, IntPtr context);

        public enum WlanInterfaceState
        {
            Connected = 1,
            Disconnected = 4,
        }

        public enum Dot11RadioState
        {
            Unknown = 0,
            On = 1,
            Off = 2,
        }

        public struct WlanPhyRadioState
        {
            public Dot11RadioState dot11SoftwareRadioState;
            public Dot11RadioState dot11HardwareRadioState;
        }

        public struct WlanRadioState
        {
            public WlanPhyRadioState[] PhyRadioState;
        }

        public struct Dot11Ssid
        {
            public uint SSIDLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] SSID;
        }

        public enum Dot11BssType
        {
            Any = 3,
        }

        public enum Dot11AuthAlgorithm : uint
        {
            IEEE80211_Open = 1,
            IEEE80211_SharedKey = 2,
            WPA = 3,
            WPA_PSK = 4,
            RSNA = 6,
            RSNA_PSK = 7,
        }

        public enum Dot11CipherAlgorithm : uint
        {
            None = 0x00,
            WEP40 = 0x01,
            TKIP = 0x02,
            CCMP = 0x04,
            WEP104 = 0x05,
            WEP = 0x101,
        }

        public struct WlanAvailableNetwork
        {
            public Dot11Ssid dot11Ssid;
            public Dot11AuthAlgorithm dot11DefaultAuthAlgorithm;
            public Dot11CipherAlgorithm dot11DefaultCipherAlgorithm;
        }

        public struct WlanBssEntry
        {
            public Dot11Ssid dot11Ssid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] dot11Bssid;
        }

        public struct WlanAssociationAttributes
        {
            public Dot11Ssid dot11Ssid;
        }

        public struct WlanConnectionAttributes
        {
            public WlanAssociationAttributes wlanAssociationAttributes;
        }

        public enum WlanGetAvailableNetworkFlags
        {
            IncludeAllManualHiddenProfiles = 0x2,
        }

        public enum WlanProfileFlags
        {
            AllUser = 0,
        }

        public struct WlanProfileInfo
        {
            public string profileName;
        }

        public enum WlanConnectionMode
        {
            Profile = 0,
        }

        /// <summary>The profile XML's authentication word for the algorithm.</summary>
        public static string getAuthAlgorithm(Dot11AuthAlgorithm authAlgorithm)
        {
            switch (authAlgorithm)
            {
                case Dot11AuthAlgorithm.IEEE80211_SharedKey: return "shared";
                case Dot11AuthAlgorithm.WPA: return "WPA";
                case Dot11AuthAlgorithm.WPA_PSK: return "WPAPSK";
                case Dot11AuthAlgorithm.RSNA: return "WPA2";
                case Dot11AuthAlgorithm.RSNA_PSK: return "WPA2PSK";
                default: return "open";
            }
        }

        /// <summary>The profile XML's encryption word for the cipher.</summary>
        public static string getCipherAlgorithm(Dot11CipherAlgorithm cipherAlgorithm)
        {
            switch (cipherAlgorithm)
            {
                case Dot11CipherAlgorithm.WEP40:
                case Dot11CipherAlgorithm.WEP104:
                case Dot11CipherAlgorithm.WEP: return "WEP";
                case Dot11CipherAlgorithm.TKIP: return "TKIP";
                case Dot11CipherAlgorithm.CCMP: return "AES";
                default: return "none";
            }
        }

        /// <summary>The profile XML's keyType for the cipher: a WEP key is a networkKey, a WPA key a passPhrase.</summary>
        public static string getKeyType(Dot11CipherAlgorithm cipherAlgorithm)
        {
            return getCipherAlgorithm(cipherAlgorithm) == "WEP" ? "networkKey" : "passPhrase";
        }
    }
}
