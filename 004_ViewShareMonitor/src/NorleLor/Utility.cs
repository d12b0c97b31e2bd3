using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Management;
using System.Timers;
using System.IO;
using TalviVel;

namespace NorleLor
{
    #region class Utility
    public class Utility
    {
        #region P/Invoking Native Methods             
        /// <summary>用于获得窗体的类名</summary>
        [DllImport("User32.Dll")]
        public static extern int GetClassName(int hwnd, StringBuilder lpClassName, int nMaxCount);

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
        /// <summary>用于传递Windows消息,非阻塞</summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostMessage(
          int hWnd,      // handle to destination window 
          uint Msg,       // message 
          int wParam,  // first message parameter 
          int lParam   // second message parameter 
        );
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLongNative(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// The unchecked cast keeps only the low 32 bits, so 0x80000000 is passed as -2147483648
        /// with the same bit pattern, and 0x100000001 is passed as 1.
        /// </summary>
        public static int SetWindowLong(IntPtr hWnd, int nIndex, long dwNewLong)
        {
            return SetWindowLongNative(hWnd, nIndex, unchecked((int)dwNewLong));
        }

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>卸销窗口勾子</summary>
        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Auto)]
        public static extern bool UnhookWindowsHookEx(int idHook);
        
        /// <summary>
        /// The delegate passed as lpfn must stay referenced by the caller until UnhookWindowsHookEx
        /// runs, or the garbage collector may free it while Windows still calls it.
        /// </summary>
        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Auto)]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("KERNEL32.DLL", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern void OutputDebugString(char[] Text);
        #endregion        

        #region 自定义MACROS值

        /// <summary>
        /// These are the standard Windows device-change values: with DBT_DEVICEARRIVAL and a device
        /// type of DBT_DEVTYP_VOLUME, lParam points to a DEV_BROADCAST_VOLUME.
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219; 
        public const int DBT_DEVICEARRIVAL = 0x8000; 
        public const int DBT_DEVICEQUERYREMOVE = 0x8001; // preparing to remove
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004; // removed 
        public const int DBT_DEVTYP_VOLUME = 0x00000002; // logical volume

        /// <summary>发送消息/停止远程桌面</summary>
        public const int WM_CLOSE = 0x0010;

        /// <summary>开始PMP搜寻网络端口</summary>
        public const int WM_RECALL_NSS = 0x2001; //nScreenShare V1.0.060.77

        /// <summary>配对设定完成时讯号</summary>
        public const int WM_REFRESH_PAIRING_SETTING = 0x1228;

        public const int WM_FIRE = 0x802;
        public const int WM_LED_ON = 0x803;
        public const int WM_LED_OFF = 0x804;
        #endregion

        #region public enum
        public enum eDongleButton
        {
            Button1 = 1,
            Button2 = 2,
            /// <summary>
            /// ButtonPlay takes 3, so Button3 and Button4 are numbered 4 and 5.
            /// </summary>
            ButtonPlay = 3,
            Button3 = 4,
            Button4 = 5,
        }
        #endregion

        #region public function

        #region public 副程式
        /// <summary>取得目前程式运作路径下之配置文档內容</summary>
        /// <param name="sProfileName">配置文档檔名</param>
        /// <param name="sBlock">配置文档中参数之分段</param>
        /// <param name="sKey">参数值</param>
        public string GetText(string sProfileName, string sBlock, string sKey)
        {
            string sValue = GetProfileValue(sProfileName, sBlock, sKey);
            // A key that exists but holds an empty value also falls back to English.
            if (sValue == string.Empty) // 当不存在时，使用预设值为英文
            {                
                // For "C:\App\Language\French.lng" the cut gives "C:\App\Language", so the retry
                // reads "C:\App\Language\English.lng". A name with no backslash gives -1 here, and
                // Substring then throws.
                int i = sProfileName.LastIndexOf("\\");
                string sPath = sProfileName.Substring(0, i);
                sProfileName = sPath + "\\" + "English.lng";
                sValue = GetProfileValue(sProfileName, sBlock, sKey);
            }

            return sValue;
        }

        /// <summary>取得目前程式运作路径下之配置文档內容</summary>
        /// <param name="sProfileName">配置文档檔名</param>
        /// <param name="sBlock">配置文档中参数之分段</param>
        /// <param name="sKey">参数值</param>
        /// <param name="sDefValue">预设值</param>
        public string GetProfileValue(string sProfileName, string sBlock, string sKey, string sDefValue)
        {
            string sValue = GetProfileValue(sProfileName, sBlock, sKey);
            // An empty stored value cannot be told apart from a missing key, so both return
            // sDefValue.
            if (sValue == string.Empty)
            {
                sValue = sDefValue;
            }

            return sValue;
        }

        /// <summary>取得目前程式运作路径下之配置文档內容</summary>
        /// <param name="sProfileName">配置文档檔名</param>
        /// <param name="sBlock">配置文档中参数之分段</param>
        /// <param name="sKey">参数值</param>
        public string GetProfileValue(string sProfileName, string sBlock, string sKey)
        {
            string sValue = string.Empty;
            // A missing file returns string.Empty without opening anything, and callers treat that
            // the same as a missing key.
            if (File.Exists(sProfileName) == true)
            {
                GetIniFile objIni = new GetIniFile(sProfileName);
                sValue = objIni.GetStrValue(sBlock, sKey, string.Empty);
                objIni.Dispose();
            }

            return sValue;
        }

        /// <summary>
        /// The same string is both written to sValue and returned.
        /// </summary>
        public string GetProfileValue(string sProfileName, string sBlock, string sKey, out string sValue)
        {
            sValue = GetProfileValue(sProfileName, sBlock, sKey);
            return sValue;
        }
        /// <summary>输出除错讯息</summary>
        /// <param name="sFotmat">合并格式字符串</param>
        /// <param name="objects">用于格式化数组中的一个或多个对象</param>
        public static void OutputDebugMessage(string sFotmat, params object[] objects)
        {
            // Frame 1 is the caller of this method, so the logged names are the caller's and not
            // OutputDebugMessage's own.
            StackFrame sf = new StackFrame(1, true);
            //目前正在执行的方法名
            string sMethodName = sf.GetMethod().Name;
            //宣告该方法的类別名称
            string sClassName = sf.GetMethod().DeclaringType.Name.ToString().Replace("Win", "");
            
            //接收输出讯息
            string sMessage = string.Format(sFotmat, objects);
            // Constructors report names such as ".ctor", so the class name, with "Win" removed, is
            // shown instead. For example, a constructor of WinMain logs as Main:Main.
            if (sMethodName.StartsWith("."))
            {
                sMethodName = sClassName; // 当为建立子类别时，MethodName显示为"."，即显示 sClassName
            }

            // The "hh" format is a 12-hour clock with no AM/PM marker, so 14:05 prints as 02:05.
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
                
                 // The file is opened in append mode with UTF-8. WriteLine plus the "\n" leaves an
                 // extra line break after each entry.
                 StreamWriter sw = new StreamWriter(sFile, true, Encoding.UTF8);
                 sw.WriteLine(sDebugMsg + "\n");  sw.Close();
            }
            catch (Exception ex)
            {
                // If the write fails, for example because the folder does not exist, only the
                // error text reaches the debugger. The log line itself is lost and nothing is
                // thrown.
                OutputDebugString(ex.Message.ToCharArray());
            }

        }

        public string GetLanuageName(string sLanguageCode, string sDefaultString)
        {
            // Lang.ini maps a language code to a display name, with "English" used when the code
            // is absent.
            GetIniFile objIniFile = new GetIniFile(Application.StartupPath + "\\Language\\Lang.ini");
            string sName = objIniFile.GetStrValue("Language", sLanguageCode, "English");
            // The name is returned only when a matching .lng file exists beside Lang.ini.
            // Otherwise the caller's default is returned.
            if (File.Exists(Application.StartupPath + "\\Language\\" + sName + ".lng") == true)
            {
                return sName;
            }

            return sDefaultString;
        }

        public static bool RoutingSet(string sIndex)
        {
            // A null index gets past this comparison, since null does not equal string.Empty, and
            // is rejected by the next check.
            if (sIndex == string.Empty)
            {
                return false;
            }

            // 介面索引只允许数字
            if (sIndex == null || !sIndex.All(char.IsDigit))
            {
                return false;
            }

            OutputDebugMessage("In");
            try
            {                
                string sFile = Environment.SystemDirectory + @"\route.exe";

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = sFile;

                // ** DEMO: route change 0.0.0.0 mask 0.0.0.0 192.168.59.254 metric 10 if 12

                startInfo.Arguments = "change 0.0.0.0 mask 0.0.0.0 192.168.59.254" + " metric 999 if " + sIndex;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                // The process is started but not awaited, so true means only that route.exe
                // launched, not that the change succeeded.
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
        #endregion
        #endregion

  
        #region public struct

        public struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            /// <summary>
            /// Bit n stands for drive letter 'A' + n, so a mask of 0x10 means drive E.
            /// </summary>
            public int dbcv_unitmask;
        }
        #endregion

        /// <summary>设定windows消息勾子</summary>
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        public class SocketPacket
        {
        	public System.Net.Sockets.Socket m_currentSocket;
            /// <summary>
            /// With a one-byte buffer, each receive into dataBuffer takes at most one byte.
            /// </summary>
            public byte[] dataBuffer = new byte[1];
    	}

        public struct DongleInfo
        {
            public int nRole;
            public int nAction;
            /// <summary>
            /// With the default Ansi marshalling this field is 64 bytes, so at most 63 characters
            /// plus a terminator are kept, and the whole struct marshals to 72 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string sMemo;

            public byte[] ToByteArray()
            {
                byte[] bytes = null;
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    // Marshal.SizeOf gives the unmanaged size, 72 bytes here, and that size is
                    // also the length of the returned array.
                    short len = (short)Marshal.SizeOf(this);
                    bytes = new byte[len];
                    ptr = Marshal.AllocHGlobal(len);
                    Marshal.StructureToPtr(this, ptr, true);
                    Marshal.Copy(ptr, bytes, 0, len);
                }
                catch (Exception ex)
                {
                    // A failure is logged and the array is returned as it stands, which can be
                    // null if it was never created.
                    Utility.OutputDebugMessage(ex.Message);
                }
                finally
                {
                    // FreeHGlobal on IntPtr.Zero does nothing, so this is also fine when
                    // allocation never happened.
                    Marshal.FreeHGlobal(ptr);
                }

                return bytes;
            }
        }    

	    public class PairingRecord
	    {
		    public bool bEnable;
		    public bool bAutoPlay;

		    /// <summary>
		    /// Every record starts with an empty MAC and role None until the caller fills them in.
		    /// </summary>
		    public string sPairingApMac = string.Empty;

		    // 目前只用在 UI
		    public Utility.eRole erRole = Utility.eRole.None;				

		    public TalviVel.WlanClient.WlanInterface niWlanInterface;

		    // 目前只用在 UI
		    public int nIndex = -1;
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

        #region ToDongleInfo
        /// <summary>
        /// This reverses DongleInfo.ToByteArray. Only the first Marshal.SizeOf bytes (72) are read,
        /// and a shorter array makes Marshal.Copy throw.
        /// </summary>
        public static DongleInfo ToDongleInfo(byte[] arr)
        {        
            DongleInfo s = new DongleInfo();
            int size = Marshal.SizeOf(s);
            IntPtr i = Marshal.AllocHGlobal(size);
            Marshal.Copy(arr, 0, i, size);
            s = (DongleInfo)Marshal.PtrToStructure(i, s.GetType());
            Marshal.FreeHGlobal(i);

            return s;
        }
        #endregion

	    #region Role, Dongle 功能
	    /// <summary>
	    /// The numbers do not follow the letters: ClientA is 1, ClientD is 2, ClientC is 3, ClientB
	    /// is 4 and Host is 5, matching the connection order in the summaries.
	    /// </summary>
	    public enum eRole
	    {
		    /// <summary> 未设定角色 </summary>
		    None = -1,

		    /// <summary> First Connection </summary>
		    ClientA = 0x01,

		    /// <summary> Forth Connection </summary>
		    ClientB = 0x04,

		    /// <summary> Third Connection </summary>
		    ClientC = 0x03,

		    /// <summary> Second Connection </summary>
		    ClientD = 0x02,

		    /// <summary> Host </summary>
		    Host = 0x05
	    }
	    #endregion            

        public enum eScreenShareMode
        {
            /// <summary>
            /// Each mode has an explicit number, so a stored integer such as 4 casts back to
            /// Normal_MultiSaved.
            /// </summary>
            Normal = 0,
            PlugShare = 1,
            GoShare = 2,
            ViewShare = 3,
            Normal_MultiSaved = 4,
            GoShare_MultiSaved = 5,
        }
    }
	#endregion
}
