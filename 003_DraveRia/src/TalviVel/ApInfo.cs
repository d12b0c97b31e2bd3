/*
 * Holds one wireless access point entry: its list index, SSID, the Wlan available-network value it
 * came from, and a MAC byte array.
 */
using System;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.IO.Ports;
using System.Windows.Forms;

namespace TalviVel
{
    public class ApInfo
    {
        public int ItemIndex
        {
            get;
            set;
        }
        public string ItemSsid
        {
            get;
            set;
        }
        public Wlan.WlanAvailableNetwork ItemValue
        {
            get;
            set;
        }

        public Byte[] ItemMac
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the arguments as given; the MAC array reference is kept rather than copied, so
        /// later changes to that array show here.
        /// </summary>
        public ApInfo(int nIndex, string sSsid, Wlan.WlanAvailableNetwork anObject, Byte[] byteMac)
        {
            this.ItemIndex = nIndex;
            this.ItemSsid = sSsid;
            this.ItemValue = anObject;
            this.ItemMac = byteMac;
        }
    }
}
