// Stand-in for libHid, the USB HID library through which DongleControl talks to the presenter
// dongle: a simulated dongle, in process, listed in a setting file (LIBHID_INI names it, else
// libHid.ini beside the program). Its control interface takes the 9-byte feature reports
// (command, target, value, ..., checksum) that set the LEDs and ask for the role, and answers the
// next ReadFeatureData; its interrupt interface reports the key presses the setting file lists.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviVel;

namespace libHid
{
    public class HidDeviceCapabilities
    {
        public ushort Usage;
        public ushort UsagePage;
    }

    public class HidDeviceData
    {
        public byte[] Data;

        public HidDeviceData(byte[] data)
        {
            Data = data;
        }
    }

    /// <summary>One interface of the simulated dongle: control (usage page 0xFF01) or interrupt (0xFF00).</summary>
    public class HidDevice
    {
        public const byte CMD_WIFI = 0x01, CMD_LED = 0x02, CMD_ROLE = 0x85;
        public const byte LED_OFF = 0x00, LED_ON = 0x01, LED_TWINKLE_OFF = 0x02, LED_TWINKLE = 0x03;
        private readonly SimulatedDongle m_Dongle;

        public HidDeviceCapabilities Capabilities { get; private set; }

        internal HidDevice(SimulatedDongle dongle, ushort usagePage)
        {
            m_Dongle = dongle;
            Capabilities = new HidDeviceCapabilities { Usage = 0x01, UsagePage = usagePage };
        }

        /// <summary>Sends a feature report; false (and nothing done) if its checksum is wrong or the command unknown.</summary>
        public bool WriteFeatureData(byte[] data)
        {
            return m_Dongle.Command(data);
        }

        /// <summary>The dongle's answer to the last feature report.</summary>
        public bool ReadFeatureData(out byte[] data)
        {
            data = m_Dongle.LastAnswer();
            return true;
        }

        /// <summary>Waits for the next input report: 0x04, 0x00, the index (role) of the key pressed; blocks once the listed presses are read.</summary>
        public HidDeviceData Read()
        {
            return new HidDeviceData(m_Dongle.NextKey());
        }
    }

    public static class HidDevices
    {
        private static SimulatedDongle s_Dongle;

        private static string SettingFile
        {
            get { return Environment.GetEnvironmentVariable("LIBHID_INI") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libHid.ini"); }
        }

        /// <summary>The control and interrupt interfaces of the dongle, if one with this vendor and product id is plugged in.</summary>
        public static IEnumerable<HidDevice> Enumerate(string vid, string pid)
        {
            GetIniFile ini = new GetIniFile(SettingFile);
            bool bPresent = ini.GetIntValue("Dongle", "Present", 0) != 0
                && Convert.ToInt32(ini.GetStrValue("Dongle", "Vid", ""), 16) == Convert.ToInt32(vid, 16)
                && Convert.ToInt32(ini.GetStrValue("Dongle", "Pid", ""), 16) == Convert.ToInt32(pid, 16);
            byte role = (byte)ini.GetIntValue("Dongle", "Role", 0);
            string sKeys = ini.GetStrValue("Dongle", "Keys", "");
            int nKeyDelay = ini.GetIntValue("Dongle", "KeyDelay", 0);
            ini.Dispose();
            if (!bPresent)
            {
                return new HidDevice[0];
            }

            if (s_Dongle == null || s_Dongle.Role != role)
            {
                s_Dongle = new SimulatedDongle(role, sKeys.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(k => Convert.ToByte(k.Trim())), nKeyDelay);
            }
            return new[] { new HidDevice(s_Dongle, 0xFF01), new HidDevice(s_Dongle, 0xFF00) };
        }

        /// <summary>The state of the plugged-in dongle's LEDs: LED address (1-5 roles, 6 ring) to LED_OFF, LED_ON or LED_TWINKLE.</summary>
        public static IDictionary<byte, byte> Leds
        {
            get { return s_Dongle == null ? new Dictionary<byte, byte>() : (IDictionary<byte, byte>)s_Dongle.Leds; }
        }
    }

    internal class SimulatedDongle
    {
        public readonly byte Role;
        public readonly ConcurrentDictionary<byte, byte> Leds = new ConcurrentDictionary<byte, byte>();
        public readonly BlockingCollection<byte[]> Keys = new BlockingCollection<byte[]>();
        private byte[] m_Answer = new byte[9];
        private readonly int m_nKeyDelay;

        /// <summary>A dongle holding the role; the keys of the roles listed are pressed, in order, keyDelay ms apart from when it is plugged in.</summary>
        public SimulatedDongle(byte role, IEnumerable<byte> keys, int keyDelay)
        {
            Role = role;
            m_nKeyDelay = keyDelay;
            foreach (byte nIndex in keys)
                Keys.Add(new byte[] { 0x04, 0x00, nIndex, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
        }

        public bool Command(byte[] data)
        {
            if (data == null || data.Length != 9)
            {
                return false;
            }
            int nSum = 0;
            for (int i = 0; i < 8; i++) nSum += data[i];
            // TurnOnWifi sends its report without a checksum; the others carry one.
            if (data[1] != HidDevice.CMD_WIFI && (nSum ^ 0xAA) != data[8])
            {
                return false;
            }

            byte[] answer = new byte[9];
            answer[1] = data[1];
            switch (data[1])
            {
                case HidDevice.CMD_WIFI:
                    answer[2] = 0x01;
                    break;
                case HidDevice.CMD_ROLE:
                    answer[2] = Role;
                    break;
                case HidDevice.CMD_LED:
                    // Address 7 is every role LED (1-5); 6 is the ring.
                    byte[] leds = data[2] == 0x07 ? new byte[] { 1, 2, 3, 4, 5 } : new byte[] { data[2] };
                    foreach (byte led in leds)
                    {
                        byte state;
                        Leds.TryGetValue(led, out state);
                        if (data[3] == HidDevice.LED_TWINKLE_OFF)
                            Leds[led] = state == HidDevice.LED_TWINKLE ? HidDevice.LED_OFF : state;
                        else if (data[3] <= HidDevice.LED_TWINKLE)
                            Leds[led] = data[3];
                        else
                            return false;
                    }
                    answer[2] = data[2];
                    answer[3] = Leds.TryGetValue(data[2], out byte now) ? now : data[3];
                    break;
                default:
                    return false;
            }
            answer[8] = (byte)((answer.Take(8).Sum(b => b)) ^ 0xAA);
            m_Answer = answer;
            return true;
        }

        public byte[] LastAnswer()
        {
            return (byte[])m_Answer.Clone();
        }

        public byte[] NextKey()
        {
            byte[] key = Keys.Take();
            System.Threading.Thread.Sleep(m_nKeyDelay);
            return key;
        }
    }
}
