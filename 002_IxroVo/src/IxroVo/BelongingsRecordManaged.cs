using System;
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// One receiver found by discovery or typed in by the user; the field names are the keys of
    /// the scan notification and of the record handed to PMPlayerManaged.Connect.
    /// </summary>
    public sealed class BelongingsRecordManaged
    {
        /// <summary>
        /// m_Attr bit of a record made for one connection only, not kept in the receiver lists.
        /// </summary>
        public const int BELONGING_ATTR_TEMPORARY = 0x100;

        public bool m_bValid;
        public UInt32 m_SupportedFeatures;
        public UInt32 m_WantedFeature;
        public string m_Name = "";
        public string m_DisplayVersionNumber = "";
        public string m_Password = "";
        public string m_Address = "";
        public string m_Options = "";
        public string m_OwnerID = "";
        public int m_Port;
        public int m_DeviceType;
        public BelongingsState m_DiscoveringState;
        public DiscoveryWay m_CommWay;
        public int m_Attr;
        public int m_UIDLength;
        public IntPtr m_UID;
        public int m_MACLength;
        public IntPtr m_MAC;
        public string jid = "";
        public string serverType = "";
        public bool xmppSupport;
        public int xfOptions;
        public UInt32 wanIP;
        public UInt16 wanAuthPort;
        public UInt16 wanAudioPort;
        public UInt16 wanVideoPort;
        public IntPtr DomainHandle;
        /// <summary>
        /// The receiver's major version; m_DisplayVersionNumber holds the full "major.minor[.build]".
        /// </summary>
        public UInt32 m_Version;

        private uint[] VersionParts()
        {
            string[] parts = (m_DisplayVersionNumber ?? "").Split('.');
            uint major, minor;
            if (!uint.TryParse(parts[0], out major))
            {
                major = m_Version;
            }
            if (parts.Length < 2 || !uint.TryParse(parts[1], out minor))
            {
                minor = 0;
            }
            return new uint[] { major, minor };
        }

        private int CompareVersion(uint Major, uint Minor)
        {
            uint[] v = VersionParts();
            return v[0] != Major ? v[0].CompareTo(Major) : v[1].CompareTo(Minor);
        }

        public bool IsVersionLessThan(uint Major, uint Minor)
        {
            return CompareVersion(Major, Minor) < 0;
        }

        public bool IsVersionGreaterThan_EqualTo(uint Major, uint Minor)
        {
            return CompareVersion(Major, Minor) >= 0;
        }

        /// <summary>
        /// The record as the engine takes it, each field under its own name.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["m_bValid"] = m_bValid;
            d["m_SupportedFeatures"] = m_SupportedFeatures;
            d["m_WantedFeature"] = m_WantedFeature;
            d["m_Name"] = m_Name;
            d["m_DisplayVersionNumber"] = m_DisplayVersionNumber;
            d["m_Password"] = m_Password;
            d["m_Address"] = m_Address;
            d["m_Options"] = m_Options;
            d["m_OwnerID"] = m_OwnerID;
            d["m_Port"] = m_Port;
            d["m_DeviceType"] = m_DeviceType;
            d["m_DiscoveringState"] = (int)m_DiscoveringState;
            d["m_CommWay"] = (int)m_CommWay;
            d["m_Attr"] = m_Attr;
            d["DomainHandle"] = DomainHandle;
            d["m_Version"] = m_Version;
            return d;
        }
    }
}
