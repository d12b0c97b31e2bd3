using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using TalviVel;

namespace DraveRia
{
    #region class Utility
    public class Utility
    {
        #region P/Invoking Native Methods
        /// <summary>用于查找窗口</summary>
        [DllImport("User32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>用于传递Windows消息</summary>
        [DllImport("User32.dll")]
        public static extern int SendMessage
               (
               int hWnd, // handle to destination window
               int Msg, // message
               int wParam, // first message parameter
               int lParam // second message parameter
               );

        [DllImport("KERNEL32.DLL", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern void OutputDebugString(char[] Text);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        // WinSparkle.dll ships beside the program; SetDllDirectory(StartupPath) lets it load.
        [DllImport("WinSparkle.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_init();

        [DllImport("WinSparkle.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_cleanup();

        [DllImport("WinSparkle.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void win_sparkle_set_appcast_url(string url);

        [DllImport("WinSparkle.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void win_sparkle_check_update_with_ui();
        #endregion

        #region 自定义MACROS值

        public const int WM_DEVICECHANGE = 0x0219;
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEQUERYREMOVE = 0x8001; // preparing to remove
        public const int DBT_DEVICEREMOVEPENDING = 0x8003; // about to be removed
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004; // removed
        public const int DBT_DEVTYP_VOLUME = 0x00000002; // logical volume
        public const int DEVCLASS_VOLUME = DBT_DEVTYP_VOLUME;

        /// <summary>发送消息/停止远程桌面</summary>
        public const int WM_CLOSE = 0x0010;

        /// <summary>The stream attribute sets of NSSServer.ChangeStreamMode (PMStream_AttributeSet's kStreamAS_Presentation and kStreamAS_Video) as ints.</summary>
        public const int NSS_ATTRIBUTE_SET_PRESENTATION = 1;
        public const int NSS_ATTRIBUTE_SET_STREAMING = 2;

        // Notification names and keys posted to the engine (the literals PanelForm posts for the same jobs).
        public const string PM_VS_ENCODER_OPTION_RATE_CONTROL_Name = "PM_VS_VideoEncoder_Option_RateControl";
        public const string PM_VSP_WRITE_CONFIG_VSVIDEOFRAMEFILTER_Name = "PM_VS_VideoEncoder_OptionSet_PMPlayer";
        public const string NOTIFICATION_DEBUG_DESKTOP_DISABLE_AERO_Name = "Desktop_Win_Options_DisableAero";
        #endregion

        #region public function
        /// <summary>输出除错讯息</summary>
        /// <param name="sFotmat">合并格式字符串</param>
        /// <param name="objects">用于格式化数组中的一个或多个对象</param>
        public static void OutputDebugMessage(string sFotmat, params object[] objects)
        {
            // Frame 1 is the caller, so the log names the method that asked to log, not this one.
            StackFrame sf = new StackFrame(1, true);
            //目前正在执行的方法名
            string sMethodName = sf.GetMethod().Name;
            //宣告该方法的类別名称
            string sClassName = sf.GetMethod().DeclaringType.Name.ToString().Replace("Win", "");

            //接收输出讯息
            string sMessage = string.Format(sFotmat, objects);
            // Constructor names (".ctor", ".cctor") start with a dot, so the class name is shown
            // instead.
            if (sMethodName.StartsWith("."))
            {
                sMethodName = sClassName; // 当为建立子类别时，MethodName显示为"."，即显示 sClassName
            }

            sMessage = "[VSM] [" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "]" + " " +
                sClassName + ":" + sMethodName + ", " + sMessage;
            OutputDebugString(sMessage.ToCharArray());
            Console.WriteLine(sMessage.ToCharArray());

            OutputDebugMessageFile(sMessage);
        }

        /// <summary>將除错讯息储存至本机能读取路径</summary>
        public static void OutputDebugMessageFile(string sDebugMsg)
        {
            string sFile = Environment.GetFolderPath(
                            Environment.SpecialFolder.ApplicationData).ToString()
                            + @"\Renmelio\nScreenShare\PMPlayer_UI.log";
            try
            {
                 // Append mode: the log grows across runs. A missing folder or locked file ends up
                 // in the catch below.
                 StreamWriter sw = new StreamWriter(sFile, true, Encoding.UTF8);
                 // WriteLine already ends the line, so the extra "\n" puts a blank line after each
                 // entry.
                 sw.WriteLine(sDebugMsg + "\n");  sw.Close();
            }
            catch (Exception ex)
            {
                // Errors are only sent to the debugger and not rethrown, so logging never stops
                // the caller.
                OutputDebugString(ex.Message.ToCharArray());
            }
        }

        public static bool RoutingSet(string sIndex)
        {
            if (sIndex == string.Empty)
            {
                return false;
            }

            // 介面索引只允许数字
            if (sIndex == null || !sIndex.All(char.IsDigit))
            {
                return false;
            }

            // Reaching here means sIndex is non-empty and all digits, so it cannot add extra
            // arguments to the route.exe command line below.
            OutputDebugMessage("In");
            try
            {
                string sFile = Environment.SystemDirectory + @"\route.exe";

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = sFile;

                // ** DEMO: route change 0.0.0.0 mask 0.0.0.0 192.168.59.254 metric 10 if 12

                startInfo.Arguments = "change 0.0.0.0 mask 0.0.0.0 192.168.59.254" + " metric 999 if " + sIndex;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                // Not waited on: true means route.exe was launched, not that the route change
                // succeeded.
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                string sMsg = ex.Message;
                OutputDebugMessage("Index {0}, Error: {1}", sIndex, sMsg);
                return false;
            }
            return true;
        }

        /// <summary>Demotes the default route through the receiver's hotspot (192.168.59.254) on the Wi-Fi interface nIndex.</summary>
        public static bool SetRoutingTablebyHS(int nIndex)
        {
            return RoutingSet(nIndex.ToString());
        }

        /// <summary>Lets the dispatcher of the calling (UI) thread render pending work while that thread is busy.</summary>
        public static void RedrawUi()
        {
            Dispatcher dispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
            if (dispatcher != null)
            {
                dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
            }
        }

        /// <summary>Closes an open warning message box (captioned as the language's "Warning").</summary>
        public static void CloseWarningMessageBox()
        {
            string sCaption = GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning");
            int hWnd = FindWindow(null, sCaption);
            if (hWnd != 0)
            {
                SendMessage(hWnd, WM_CLOSE, 0, 0);
            }
        }

        /// <summary>"left, top, right, bottom" (as in Position.ini) to a Thickness, scaled by fFactor.</summary>
        public static Thickness String2Thickness(string sValue, double fFactor = 1)
        {
            double[] v = sValue.Split(',').Select(s => Convert.ToDouble(s.Trim(), System.Globalization.CultureInfo.InvariantCulture) * fFactor).ToArray();
            return new Thickness(v[0], v[1], v[2], v[3]);
        }

        /// <summary>The drive letter of the lowest bit set in a volume unit mask (bit 0 is A).</summary>
        public static char DriveMaskToLetter(int mask)
        {
            int i = 0;
            while (i < 26 && (mask & (1 << i)) == 0)
            {
                i++;
            }
            return (char)('A' + i);
        }

        public static string Dot11Ssid2String(Wlan.Dot11Ssid ssid)
        {
            return Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
        }

        /// <summary>The bytes of the text as hex digits, as the WLAN profile's SSID hex wants.</summary>
        public static string ConvertToHex(string sText)
        {
            return BitConverter.ToString(Encoding.UTF8.GetBytes(sText)).Replace("-", "");
        }

        /// <summary>AES encryption of a Wi-Fi password for the pairing records, as KW_CryptoIni_AES does it.</summary>
        public static string Encrypt(string sPlain)
        {
            return new KW_CryptoIni_AES().Encrypt(sPlain);
        }

        /// <summary>Reverses Encrypt; throws on text that does not decrypt.</summary>
        public static string Decrypt(string sCipher)
        {
            return new KW_CryptoIni_AES().Decrypt(sCipher);
        }
        #endregion

        #region public struct

        /// <summary>
        /// The field order must match the native DEV_BROADCAST_VOLUME that WM_DEVICECHANGE's lParam
        /// points to. Bit 0 of dbcv_unitmask is drive A.
        /// </summary>
        public struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
        }

        /// <summary>Font colours of a window's skin buttons.</summary>
        public struct SystemInfo
        {
            public System.Windows.Media.Color clFontColor;
            public System.Windows.Media.Color clFontColorHover;
        }
        #endregion

        public class PairingSetting
        {
            public bool bEnable;
            public bool bAutoPlay;
            public bool bUse5g;

            public TalviVel.WlanClient.WlanInterface niWlanInterface;

            public List<PairingRecord> listPairingRecords = new List<PairingRecord>();
        }

        /// <summary>One paired receiver: its name, the router it sits behind and that router's (encrypted) password.</summary>
        public class PairingRecord
        {
            public string sPairingName = string.Empty;
            public string sPairingRouterName = string.Empty;
            public string sPairingRouterMac = string.Empty;
            public string sPairingRouterWord = string.Empty;
            public string sPairingNtvMac = string.Empty;
            public string sLoginCode = string.Empty;
        }

        public class ProfileData
        {
            public string sConfigPath;
            public Utility.eScreenShareMode essmMode;
            public bool bCopyFile;
            public bool bCheckLabel;
            public string sLabelName;
            public bool bUsbVidPid;
            public string sUsbVid;
            public string sUsbPid;
            public bool bWifiVidPid;
            public string sWifiVid;
            public string sWifiPid;
            public string sMac;
            public string sUpdateUrl;
        }

        /// <summary>A removable drive matching a pairing profile; bActivation marks the one in use.</summary>
        public class DrivesPool
        {
            public ProfileData pdData;
            public string sDriveName;
            public bool bActivation;

            public DrivesPool(ProfileData pdData, string sDriveName, bool bActivation)
            {
                this.pdData = pdData;
                this.sDriveName = sDriveName;
                this.bActivation = bActivation;
            }
        }

	    #region Role, Dongle 功能
	    /// <summary>
	    /// The numeric value gives the connection order, not the letter: ClientD (2) is second and
	    /// ClientB (4) is fourth. The value goes out to the dongle as a byte.
	    /// </summary>
	    public enum eRole
	    {
		    /// <summary> 未设定角色 </summary>
		    None = -1,

		    /// <summary> A viewer without a key </summary>
		    Viewer = 0x00,

		    /// <summary> First Connection </summary>
		    ClientA = 0x01,

		    /// <summary> Forth Connection </summary>
		    ClientB = 0x04,

		    /// <summary> Third Connection </summary>
		    ClientC = 0x03,

		    /// <summary> Second Connection </summary>
		    ClientD = 0x02,

		    /// <summary> Host </summary>
		    Host = 0x05,

		    /// <summary> The host's key on the dongle </summary>
		    Keypad = Host,

		    /// <summary> The dongle's ring LED </summary>
		    Ring = 0x06
	    }

	    /// <summary>What SetDongleLed does with a role's LED.</summary>
	    public enum eLedAction
	    {
		    LED_ON,
		    LED_OFF,
		    LED_RING_ON,
		    LED_RING_OFF,
		    LED_TWINKLE_ON,
		    LED_TWINKLE_OFF
	    }
	    #endregion

        public enum eScreenShareMode
        {
            Normal = 0,
            PlugShare = 1,
            GoShare = 2,
            ViewShare = 3,
            Normal_MultiSaved = 4,
            GoShare_MultiSaved = 5,
            MultiCast = 6,
            KWScreenShare = 7,
            Exam = 8,
        }

        /// <summary>The kinds of items in the pairing window's lists.</summary>
        public enum eDataType
        {
            Title,
            Saved,
            BelongingRecord,
            ApStation,
            WaterMark
        }

        /// <summary>AppSetting.AspectRatio values.</summary>
        public enum eAspectRaito
        {
            AspectRatio_04_03_PanBox = 1,
            AspectRatio_04_03_LetterBox = 2,
            AspectRatio_16_10_LetterBox = 3,
            AspectRatio_16_09_LetterBox = 4
        }

        /// <summary>NSSServer.CurrentControlMode values.</summary>
        public enum eFeatureStatus
        {
            BasicMode = 0,
            ConferenceMode = 1
        }

        /// <summary>NSSServer.CurrentControlMode values, compared with the int directly.</summary>
        public static class eControlMode
        {
            public const int Basic = 0;
            public const int Conference = 1;
            public const int AdmCtrlMode = Conference;
        }

        /// <summary>AppSetting.MirrorDisplay values.</summary>
        public enum eDisplaySelect
        {
            MainDisplay = 0,
            ExtendDisplay = 1
        }

        /// <summary>AppSetting.MirrorMode values.</summary>
        public enum eMirrorMode
        {
            Mirror = 0,
            ExtendMode = 1
        }

        /// <summary>AppSetting.StreamingMode values.</summary>
        public enum eStreamingMode
        {
            KWStreaming = 1
        }

        /// <summary>Encoder rate control modes (PM_VS_VideoEncoder_Option_RateControl).</summary>
        public enum ePMVRCMode
        {
            CBR = 1,
            Probe = 2
        }

        /// <summary>Encoder profiles (PM_VS_VideoEncoder_Option_Profile).</summary>
        public enum ePMVEOProfile
        {
            Streaming = 2,
            Interactive = 3
        }

        /// <summary>Receiver firmware (BelongingsRecordManaged.m_DeviceType).</summary>
        public enum eFWVersion
        {
            ireadyS8 = 3
        }

        /// <summary>Receiver models (BelongingsRecordManaged.m_DeviceType).</summary>
        public enum eDeviceModel
        {
            MD2PLUS = 1,
            ULTRALITE = 2,
            PEND4 = 3
        }

        /// <summary>External video output device ids.</summary>
        public enum eExtVidDevID
        {
            AVOGLV = 1
        }

        /// <summary>AppSetting.m_DiscoveryMode values beyond 1-3 (view/wired, IP subnet, UWB IP subnet).</summary>
        public enum eDiscoveryMode
        {
            Dual = 4
        }
    }
	#endregion
}
