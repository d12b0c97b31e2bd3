/*
 * Holds one screen-share application's settings and moves them between Functions.ini, the current
 * user's registry key and the running UI. The constructor resets every field to its defaults
 * through Reset2Default. LoadSetting then applies the ini presets and overlays the stored registry
 * values, but only when a stored AutoSave value exists and is true. SaveSetting writes the same
 * values back when AutoSave is on, or deletes them when it is off. The mirror, display, stream,
 * resolution, ratio, adjust, auto-save and preview settings are properties that raise a typed
 * change event with the old and new value. A lazily created shared instance supplies the key name
 * for the attached-display helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using TalviVel;

 namespace DraveRia
{
    /// <summary>
    /// AppSetting.SupportMode (Functions.ini [Functions] SupportMode): ALL offers the multicast
    /// (dual discovery) start beside the dongle one; any value but these two starts with the dongle.
    /// </summary>
    public enum SUPPORT_MODE
    {
        /// <summary>
        /// Zero, the same value SupportMode gets when the ini has no SupportMode entry.
        /// </summary>
        ALL = 0,
        SYVOMEX_ONLY = 1
    }

    /// <summary>
    /// Mixes event-raising properties with plain public fields; only the properties notify
    /// listeners, so writing a field directly never raises an event.
    /// </summary>
    public class AppSetting
    {
        /// <summary>
        /// Static, so one value is shared by every instance; LoadSetting overwrites it from the
        /// ini, and the values 1 and 2 decide m_bPowerPointPresentationMode there.
        /// </summary>
        public static int m_EncoderMode = 2;
        /// <summary>
        /// Static like m_EncoderMode; LoadSetting reads it from the ini with 1 as the fallback and
        /// stores nothing else into it.
        /// </summary>
        public static int m_RemoteCursorMode = 1;

        /// <summary>
        /// Each of these handlers receives the sender, the value before the change and the value
        /// after it, in that order.
        /// </summary>
        public delegate void MirrorModeChangedEventHandler(object Sender, int oldValue, int newValue);
        public delegate void MirrorDisplayChangedEventHandler(object Sender, int oldValue, int newValue);
        public delegate void StreamingModeChangedEventHandler(object Sender, int oldValue, int newValue);
        public delegate void ResolutionIndexChangedEventHandler(object Sender, int oldValue, int newValue);
        public delegate void ResolutionTypeChangedEventHandler(object Sender, int oldValue, int newValue);
        public delegate void AspectRatioChangedEventHandler(object Sender, int oldValue, int newValue);
        public delegate void AutoRatioChangedEventHandler(object Sender, bool oldValue, bool newValue);
        public delegate void AutoAdjChangedEventHandler(object Sender, bool oldValue, bool newValue);
        public delegate void AutoSaveChangedEventHandler(object Sender, bool oldValue, bool newValue);
        public delegate void PreviewTimeChangedEventHandler(object Sender, int oldValue, int newValue);


        /// <summary>
        /// Backing field for AutoSave; Reset2Default writes it directly, so that reset raises no
        /// AutoSaveChanged.
        /// </summary>
        private bool m_bAutoSave;
        private int m_MirrorMode;
        private int m_MirrorDisplay;
        private int m_StreamingMode;
        private int m_ResolutionIndex;
        private int m_ResolutionType;
        /// <summary>
        /// Backing field of AspectRatio; it holds a DisplayRatio value or 0.
        /// </summary>
        private int m_AspectRation;

        private bool m_bAutoAdj = false;
        public bool m_bDisableAero = false;
        public int m_iHWEncIdx = 0;
        public bool m_bEnableHWEncoder = false;
        public int m_iEO_ProfileIdx = 0;
        public bool m_bUSBBackChannelEnable = false;
        public bool m_bRemoteCursorEnable = false;
        public bool m_bPowerPointPresentationMode = false;
        public bool m_bFileShareEnable = false;
        public bool m_bAutoScaleDown = false;

        public int m_iProfileIdx = 0;
        public int m_iPresetIdx = 0;
        public int m_iTuneIdx = 0;
        public int m_iModeIdx = 0;
        public int m_iUseSlicedThreadIdx = 0;
        public int m_AdmControlPanelScheme = 0;


        /// <summary>
        /// Reset2Default sets this to Utility.eScreenShareMode.Normal.
        /// </summary>
        public Utility.eScreenShareMode m_essmMode;

        public Utility.ProfileData m_pdProfile;

        public bool m_bPairingWizard = false;
        public bool m_bUse5g = false;

        public bool m_bDebug = false;
        public bool m_bLogFile = false;
        public bool m_bMultiInstance = false;
        public bool AllowDocShareControl;
        /// <summary>
        /// Name of the key under HKEY_CURRENT_USER that is read and written. LoadSetting overwrites
        /// it with a fixed path, whatever the constructor received.
        /// </summary>
        private string m_RegKey;
        private string m_JoinerID;


        public string m_FontFamily;

        /// <summary>
        /// Raw int from the ini, meant to be compared against SUPPORT_MODE. It is a plain field: no
        /// event, no reset in Reset2Default, and it is never saved to the registry.
        /// </summary>
        public int SupportMode = 0;

        /// <summary>
        /// All the event-raising properties below share one pattern: an equal value returns early,
        /// so the event fires only on a real change and carries the previous value.
        /// </summary>
        public int MirrorMode
        {
            get { return this.m_MirrorMode; }
            set
            {
                // The early return keeps handlers from running when a load or reset assigns the
                // value that is already held.
                if (this.m_MirrorMode == value) return;
                int temp = this.m_MirrorMode;
                this.m_MirrorMode = value;
                if (this.MirrorModeChanged != null)
                    this.MirrorModeChanged(this, temp, value);
            }
        }

        /// <summary>
        /// Raised by the MirrorMode setter only; LoadSetting sets MirrorMode from the ExtendMode
        /// registry value, so listeners can fire during a load.
        /// </summary>
        public event MirrorModeChangedEventHandler MirrorModeChanged;

        public int MirrorDisplay
        {
            get { return this.m_MirrorDisplay; }
            set
            {
                if (this.m_MirrorDisplay == value) return;
                int temp = this.m_MirrorDisplay;
                this.m_MirrorDisplay = value;
                if (this.MirrorDisplayChanged != null)
                    this.MirrorDisplayChanged(this, temp, value);
            }
        }

        public event MirrorDisplayChangedEventHandler MirrorDisplayChanged;

        public int StreamingMode
        {
            get { return this.m_StreamingMode; }
            set
            {
                if (this.m_StreamingMode == value) return;
                int temp = this.m_StreamingMode;
                this.m_StreamingMode = value;
                if (this.StreamingModeChanged != null)
                    this.StreamingModeChanged(this, temp, value);
            }
        }

        public event StreamingModeChangedEventHandler StreamingModeChanged;

        public int ResolutionIndex
        {
            get { return this.m_ResolutionIndex; }
            set
            {
                if (this.m_ResolutionIndex == value) return;
                int temp = this.m_ResolutionIndex;
                this.m_ResolutionIndex = value;
                if (this.ResolutionIndexChanged != null)
                    this.ResolutionIndexChanged(this, temp, value);
            }
        }

        public event ResolutionIndexChangedEventHandler ResolutionIndexChanged;

        /// <summary>
        /// ResolutionType is an int property, so it holds these values as plain numbers: 0 for HDMI
        /// and 1 for VGA.
        /// </summary>
        public enum kResolutionType
        {
            kAppSetting_ResolutionHDMI = 0,
            kAppSetting_ResolutionVGA 
        }

        /// <summary>
        /// StreamingMode values: the desktop sent as a presentation (display stream) or as video.
        /// </summary>
        public enum StreamMode
        {
            kPresentationMode = 0,
            kVideoMode = 1
        }

        /// <summary>
        /// AspectRatio values (0 is automatic), as Utility.eAspectRaito gives them.
        /// </summary>
        public enum DisplayRatio
        {
            _4to3_Pan = Utility.eAspectRaito.AspectRatio_04_03_PanBox,
            _4to3_Letter = Utility.eAspectRaito.AspectRatio_04_03_LetterBox,
            _16to10 = Utility.eAspectRaito.AspectRatio_16_10_LetterBox,
            _16to9 = Utility.eAspectRaito.AspectRatio_16_09_LetterBox
        }

        public int ResolutionType
        {
            get { return this.m_ResolutionType; }
            set
            {
                if (this.m_ResolutionType == value) return;
                int temp = this.m_ResolutionType;
                this.m_ResolutionType = value;
                if (this.ResolutionTypeChanged != null)
                    this.ResolutionTypeChanged(this, temp, value);
            }
        }

        public event ResolutionTypeChangedEventHandler ResolutionTypeChanged;

        public int AspectRatio
        {
            get { return this.m_AspectRation; }
            set
            {
                if (this.m_AspectRation == value) return;
                int temp = this.m_AspectRation;
                this.m_AspectRation = value;
                if (this.AspectRatioChanged != null)
                    this.AspectRatioChanged(this, temp, value);
            }
        }

        public event AspectRatioChangedEventHandler AspectRatioChanged;

        /// <summary>
        /// Starts true, and Reset2Default also sets it true. LoadSetting falls back to true when
        /// the AutoRatio registry value is absent.
        /// </summary>
        private bool m_bAutoRatio = true;
        public bool AutoRatio
        {
            get { return this.m_bAutoRatio; }
            set
            {
                if (this.m_bAutoRatio == value) return;
                bool temp = this.m_bAutoRatio;
                this.m_bAutoRatio = value;
                if (this.AutoRatioChanged != null)
                    this.AutoRatioChanged(this, temp, value);
            }
        }

        public event AutoRatioChangedEventHandler AutoRatioChanged;

        public bool AutoAdj
        {
            get { return this.m_bAutoAdj; }
            set
            {
                if (this.m_bAutoAdj == value) return;
                bool temp = this.m_bAutoAdj;
                this.m_bAutoAdj = value;
                if (this.AutoAdjChanged != null)
                    this.AutoAdjChanged(this, temp, value);
            }
        }

        public event AutoAdjChangedEventHandler AutoAdjChanged;

        public bool AutoSave
        {
            get { return this.m_bAutoSave; }
            set
            {
                if (this.m_bAutoSave == value) return;
                bool temp = this.m_bAutoSave;
                this.m_bAutoSave = value;
                if (this.AutoSaveChanged != null)
                    this.AutoSaveChanged(this, temp, value);
            }
        }

        /// <summary>
        /// Starts at 1, but LoadSetting assigns the ini's PreviewTime with a fallback of 0, so a
        /// missing ini entry ends up as 0.
        /// </summary>
        private int m_PreviewTime = 1;
        public int PreviewTime
        {
            get { return this.m_PreviewTime; }
            set
            {
                if (this.m_PreviewTime == value) return;
                int temp = this.m_PreviewTime;
                this.m_PreviewTime = value;
                if (this.PreviewTimeChanged != null)
                    this.PreviewTimeChanged(this, temp, value);
            }
        }

        /// <summary>
        /// 10485760 is 10 × 1024 × 1024; the ini entry DocShareFileSizeLimit replaces it. This
        /// property has no change event and is not kept in the registry.
        /// </summary>
        private long m_DocShareFileSizeLimit = 10485760;
        public long DocShareFileSizeLimit
        {
            get { return this.m_DocShareFileSizeLimit; }
            set
            {
                if (this.m_DocShareFileSizeLimit == value) return;
                this.m_DocShareFileSizeLimit = value;
            }
        }

        /// <summary>
        /// Replaced by the ini's DocShareCountLimit, with 5 as the fallback; no event, and no
        /// registry storage.
        /// </summary>
        private int m_DocShareCountLimit = 5;
        public int DocShareCountLimit
        {
            get { return this.m_DocShareCountLimit; }
            set
            {
                if (this.m_DocShareCountLimit == value) return;
                this.m_DocShareCountLimit = value;
            }
        }

        public event AutoSaveChangedEventHandler AutoSaveChanged;
        public event PreviewTimeChangedEventHandler PreviewTimeChanged;

        /// <summary>
        /// Plain pass-through property with no event; nothing in this class loads or saves it.
        /// </summary>
        public string JoinerID
        {
            get { return m_JoinerID; }
            set
            {
                m_JoinerID = value;
            }
        }

        /// <summary>
        /// Starts at 35, and Reset2Default also restores 35. LoadSetting's registry read falls back
        /// to 0 when FPSConstraint is absent.
        /// </summary>
        public int m_iFPSConstraint = 35;
        public int m_iEO_BitRate = -1;
        public bool m_bDisableOverlayBlending = true;

        public string m_FileSharePinCode = "";
        public string m_FileShareRootPath = "";

        public int m_iBitRate = -1;
        public int m_iQP = -1;
        public float m_fIpratio = -1.0f;
        public float m_fPbratio = -1.0f;
        public int m_iVBVMaxRate = -1;
        public int m_iVBVBufferSize = -1;
        public float m_fCRF = -1.0f;
        public int m_iIntraRefresh = -1;
        public int m_iDeblocking = -1;
        public int m_iThreadNum = -1;

        /// <summary>
        /// Reset2Default restores this same string.
        /// </summary>
        public string m_RadioBand = "2.4 GHz";

        /// <summary>
        /// Created once per instance; nothing in this class adds to it or clears it.
        /// </summary>
        public List<Utility.DrivesPool> m_listDrivesPool = new List<Utility.DrivesPool>();

        public string strAdmPwd = "";
        public string m_sLogPath = string.Empty;

        public Utility.eRole m_erRole = Utility.eRole.None;
        public Utility.PairingSetting m_psSetting = new Utility.PairingSetting();
        public Utility.PairingRecord m_prRecord = new Utility.PairingRecord();

        public string m_strUpdateUrl = string.Empty;

        /// <summary>
        /// Language code string; LoadSetting and SaveSetting keep it under the registry value
        /// Language, with the same default when that value is missing.
        /// </summary>
        public string m_bLanCode = "0409";

        public Boolean AllowConnectFormerRx = true;
        /// <summary>
        /// The ini's CustomerPreSet DiscoveryMode sets this first, and a stored registry
        /// DiscoveryMode overrides it, but only when AutoSave is on.
        /// </summary>
        public int m_DiscoveryMode = 1;


        /// <summary>
        /// The key may be null, as it is for the shared default instance. Reset2Default runs before
        /// any handler can subscribe, so its property writes notify nobody.
        /// </summary>
        public AppSetting(string RegKey)
        {
            this.m_RegKey = RegKey;
            Reset2Default(this);
        }


        /// <summary>
        /// Lazily filled by GetDefaultSetting and cleared by ReleaseDefaultSetting.
        /// </summary>
        private static AppSetting g_DefaultSetting = null;
        /// <summary>
        /// Returns the same instance on every call until ReleaseDefaultSetting. A fresh instance
        /// has a null m_RegKey until LoadSetting or the RegistryKey property assigns one.
        /// </summary>
        public static AppSetting GetDefaultSetting()
        {
            if (g_DefaultSetting != null) return g_DefaultSetting;
            g_DefaultSetting = new AppSetting(null);
            return g_DefaultSetting;
        }

        /// <summary>
        /// After this the next GetDefaultSetting builds a new instance with defaults and a null
        /// key.
        /// </summary>
        public static void ReleaseDefaultSetting()
        {
            if (g_DefaultSetting != null) g_DefaultSetting = null;
        }

        /// <summary>
        /// Decides from Environment.OSVersion. For example, 6.1 gives false, 6.2 and 6.3 give true,
        /// and 10.0 gives true through the Major &gt; 6 branch.
        /// </summary>
        public static bool IsWin8Above()
        {
            OperatingSystem os = System.Environment.OSVersion;
            bool is_win8_above = false;

            // Major 6 covers several releases, so the minor number separates them: 2 and above
            // count, while 0 and 1 do not.
            if (os.Version.Major == 6)
            {
                if (os.Version.Minor >= 2)
                {
                    is_win8_above = true;
                }
            }
            else if (os.Version.Major > 6)
            {
                is_win8_above = true;
            }
            return is_win8_above;
        }

        /// <summary>
        /// Runs in three stages. Ini presets come first, then the debug values, which are always
        /// read, and finally the stored user values, which are read only when AutoSave was saved as
        /// true. It returns true on every path that completes.
        /// </summary>
        public static bool LoadSetting(AppSetting Setting)
        {
            RegistryKey RegKey = null;


            // Reads Functions.ini from the UI folder; each GetIntValue call passes the fallback
            // used when an entry is absent.
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            m_EncoderMode = ini.GetIntValue("CustomerPreSet", "EncoderMode", 2);

            // Only 1 and 2 change PowerPoint mode. Any other EncoderMode leaves the field as it
            // was, normally the reset value false.
            if (m_EncoderMode == 1)
                Setting.m_bPowerPointPresentationMode = true;
            else if (m_EncoderMode == 2)
                Setting.m_bPowerPointPresentationMode = false;

            m_RemoteCursorMode = ini.GetIntValue("CustomerPreSet", "RemoteCursorMode", 1);
            // Convert.ToBoolean on an int maps 0 to false and any other number to true, so an ini
            // value of 2 also enables the feature.
            Setting.m_bUSBBackChannelEnable = System.Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "USBBackChannelEnable", 0));
            Setting.m_bRemoteCursorEnable = System.Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "RemoteCursorEnable", 0));
            // Assigned through the property, so AutoSaveChanged can fire here. This ini value is
            // also what gets stored on first run if the registry has no AutoSave yet.
            Setting.AutoSave = System.Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoSaveEnable", 0));
            Setting.AutoAdj = System.Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoAdjEnable", 0));
            Setting.m_bAutoScaleDown = System.Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoScaleDownEnable", 0));
            Setting.m_psSetting.bAutoPlay = System.Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoPlayEnable", 0));
            // The ini fallback here is 0, not the field's initial 1.
            Setting.PreviewTime = ini.GetIntValue("CustomerPreSet", "PreviewTime", 0);
            // GetIntValue returns an int, which widens to the long property, so the ini can hold
            // at most int.MaxValue.
            Setting.DocShareFileSizeLimit = ini.GetIntValue("CustomerPreSet", "DocShareFileSizeLimit", 10485760);
            Setting.DocShareCountLimit = ini.GetIntValue("CustomerPreSet", "DocShareCountLimit", 5);
            // Unlike the CustomerPreSet entries above, these three come from the [Functions]
            // section, and the first two default to enabled.
            Setting.AllowConnectFormerRx = System.Convert.ToBoolean(ini.GetIntValue("Functions", "AllowConnectFormerRx", 1));
            Setting.AllowDocShareControl = System.Convert.ToBoolean(ini.GetIntValue("Functions", "DocShareControl", 1));
            Setting.SupportMode = ini.GetIntValue("Functions", "SupportMode", 0);

            // Ini value only; the registry can override it further down when AutoSave is on.
            Setting.m_DiscoveryMode = ini.GetIntValue("CustomerPreSet", "DiscoveryMode", 1);

			 // Writes the loaded SupportMode and DiscoveryMode to standard output.
			 System.Console.WriteLine("20191212 - AppSetting - LoadSetting is called - 1 - SupportMode = "+Setting.SupportMode);
			 System.Console.WriteLine("20191212 - AppSetting - LoadSetting is called - 1 - DiscoveryMode = "+Setting.m_DiscoveryMode);

            // Passes null as the fallback, so m_FontFamily can be null when the ini has no
            // FontFamily entry.
            Setting.m_FontFamily = ini.GetStrValue("UIStyle", "FontFamily", null);
                        

            // Replaces whatever key name the constructor received, so every later load and save
            // uses this path.
            Setting.m_RegKey = "Software\\Renmelio\\nScreenShare";
            // Opened writable because this method may write AutoSave; the key is created when it
            // does not exist yet.
            RegKey = Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (RegKey == null) RegKey = Registry.CurrentUser.CreateSubKey(Setting.m_RegKey);

            // Debug mode turns on only when the stored value equals this exact constant; a missing
            // value reads as 0 and leaves it off. LogFile below uses the same check.
            if (Convert.ToInt32(RegKey.GetValue("DebugMode", 0)) == 0x0A6A6E)
            {
                Setting.m_bDebug = true;
            }
            if (Convert.ToInt32(RegKey.GetValue("LogFile", 0)) == 0x0A6A6E)
            {
                Setting.m_bLogFile = true;
            }

            // Missing value becomes an empty string; Reset2Default also clears this field to
            // empty.
            Setting.m_sLogPath = RegKey.GetValue("DebugLogPath", "").ToString();
            

            if (RegKey == null) RegKey = Registry.CurrentUser.CreateSubKey(Setting.m_RegKey);

            // A missing AutoSave value marks a key that has never held saved settings.
            object KeyValue = RegKey.GetValue("AutoSave");

            // First run: it stores the current AutoSave, copies Language if present, and returns
            // without reading any other user value, so everything else keeps its ini or default
            // value.
            if (KeyValue == null)
            {
                RegKey.SetValue("AutoSave", (Setting.m_bAutoSave));
                if (RegKey.GetValue("Language") != null)
                {
                    Setting.m_bLanCode = Convert.ToString(RegKey.GetValue("Language"));
                }
                return true;
            }

            // Stored as text by SaveSetting, such as "True", and Convert.ToBoolean parses it back.
            Setting.AutoSave = Convert.ToBoolean(RegKey.GetValue("AutoSave"));

            // With auto-save off only the language is taken from the registry; everything below is
            // skipped.
            if (!Setting.AutoSave)
            {
                Setting.m_bLanCode = Convert.ToString(RegKey.GetValue("Language", "0409"));
                return true;
            }

            // ExtendMode true gives MirrorMode 1 and leaves MirrorDisplay alone. Otherwise
            // MirrorMode is 0, and MirrorMain picks display 0 when true (its default) or 1 when
            // false.
            if (Convert.ToBoolean(RegKey.GetValue("ExtendMode", false)))
            {
                Setting.MirrorMode = 1;
            }
            else
            {
                Setting.MirrorMode = 0;
                if (Convert.ToBoolean(RegKey.GetValue("MirrorMain", true)))
                    Setting.MirrorDisplay = 0;
                else
                    Setting.MirrorDisplay = 1;
            }

            // AspectRatio is stored as an int, and 0 is used when it is missing.
            Setting.AspectRatio = Convert.ToInt32(RegKey.GetValue("AspectRatio", 0));
            Setting.AutoRatio = Convert.ToBoolean(RegKey.GetValue("AutoRatio", true));
            // Only a stored value overrides AutoAdj, so the ini's AutoAdjEnable survives when the
            // registry has none. Most of the reads below follow the same pattern.
            if (RegKey.GetValue("AutoAdj") != null) Setting.AutoAdj = Convert.ToBoolean(RegKey.GetValue("AutoAdj"));

            Setting.m_bLanCode = Convert.ToString(RegKey.GetValue("Language", "0409"));
            // A stored DiscoveryMode replaces the ini value read earlier.
            if (RegKey.GetValue("DiscoveryMode") != null) 
            {
                Setting.m_DiscoveryMode = Convert.ToInt32(RegKey.GetValue("DiscoveryMode"));
            }
			 System.Console.WriteLine("20191212 - AppSetting - LoadSetting is called - 2 - DiscoveryMode = "+Setting.m_DiscoveryMode);

            if (RegKey.GetValue("PreviewTime") != null) 
            {
                Setting.PreviewTime = Convert.ToInt32(RegKey.GetValue("PreviewTime"));
            }
            
            // These reads fall back to fixed defaults, not to the field's current value. For
            // example, a missing FPSConstraint yields 0 and a missing EO_BitRate yields 0.
            Setting.m_bDisableAero = Convert.ToBoolean(RegKey.GetValue("DisableAero", false));
            Setting.m_bEnableHWEncoder = Convert.ToBoolean(RegKey.GetValue("EnableHWEncoder", false));
            Setting.m_iHWEncIdx = Convert.ToInt32(RegKey.GetValue("HWEncIdx", 0));
            Setting.m_iFPSConstraint = Convert.ToInt32(RegKey.GetValue("FPSConstraint", 0));

            Setting.m_iEO_BitRate = Convert.ToInt32(RegKey.GetValue("EO_BitRate", 0));
            Setting.m_iEO_ProfileIdx = Convert.ToInt32(RegKey.GetValue("EO_Profile", 0));
            Setting.m_bDisableOverlayBlending = Convert.ToBoolean(RegKey.GetValue("DisableOverlayBlending", false));

            // On these systems overlay blending is forced off, whatever the stored value was.
            if (IsWin8Above() == true)
            {
                Setting.m_bDisableOverlayBlending = true;
            }

            // The USB back channel, remote cursor, auto scale-down, auto-play and PowerPoint
            // values replace the ini presets only when a value is actually stored.
            if (RegKey.GetValue("USBBackChannel") != null)
            {
                Setting.m_bUSBBackChannelEnable = Convert.ToBoolean(RegKey.GetValue("USBBackChannel"));
            }

            if (RegKey.GetValue("RemoteCursor") != null)
            {
                Setting.m_bRemoteCursorEnable = Convert.ToBoolean(RegKey.GetValue("RemoteCursor"));
            }

            // File-share values use fixed defaults: disabled, with an empty pin and an empty root
            // path.
            Setting.m_bFileShareEnable = Convert.ToBoolean(RegKey.GetValue("FileShareEnable", false));
            Setting.m_FileSharePinCode = Convert.ToString(RegKey.GetValue("FileSharePinCode", ""));
            Setting.m_FileShareRootPath = Convert.ToString(RegKey.GetValue("FileShareRootPath", ""));

            if (RegKey.GetValue("AutoScaleDown") != null)
            {
                Setting.m_bAutoScaleDown = Convert.ToBoolean(RegKey.GetValue("AutoScaleDown"));
            }

            if (RegKey.GetValue("AutoPlay") != null)
            {
                Setting.m_psSetting.bAutoPlay = Convert.ToBoolean(RegKey.GetValue("AutoPlay"));
            }

            if (RegKey.GetValue("PowerPointPresentationMode") != null)
            {
                Setting.m_bPowerPointPresentationMode = Convert.ToBoolean(RegKey.GetValue("PowerPointPresentationMode"));
            }

            
            
            // Every path that gets this far reports success; a registry exception would propagate
            // instead.
            return true;
        }

        /// <summary>
        /// Needs the key to exist already (LoadSetting creates it) and returns false otherwise.
        /// With auto-save on it writes every user value; with it off it deletes them, so the next
        /// load falls back to ini values. AutoSave itself is written in both cases.
        /// </summary>
        public static bool SaveSetting(AppSetting Setting)
        {
            // Uses the instance's own key name, so it must have been set by the constructor, by
            // LoadSetting or by the RegistryKey property.
            RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (RegKey == null) return false;

            // Booleans passed to SetValue are stored as text such as "True", and ints as DWORDs;
            // LoadSetting converts both back.
            if (Setting.AutoSave == true)
            {

                // Inverse of the mapping in LoadSetting: MirrorMode 1 becomes ExtendMode true, and
                // MirrorDisplay is stored as MirrorMain only when not extending.
                if (Setting.MirrorMode == 1)
                {
                    RegKey.SetValue("ExtendMode", true);
                }
                else
                {
                    RegKey.SetValue("ExtendMode", false);
                    if (Setting.MirrorDisplay == 0)
                        RegKey.SetValue("MirrorMain", true);
                    else
                        RegKey.SetValue("MirrorMain", false);
                }

                // These value names match the ones LoadSetting reads, so a saved value is restored
                // on the next load with auto-save on.
                RegKey.SetValue("AspectRatio", Setting.AspectRatio);
                RegKey.SetValue("AutoRatio", Setting.AutoRatio);
                RegKey.SetValue("AutoAdj", Setting.AutoAdj);
                RegKey.SetValue("PreviewTime", Setting.PreviewTime);

                RegKey.SetValue("DisableAero", Setting.m_bDisableAero);
                RegKey.SetValue("EnableHWEncoder", Setting.m_bEnableHWEncoder);
                RegKey.SetValue("HWEncIdx", Setting.m_iHWEncIdx);
                RegKey.SetValue("FPSConstraint", Setting.m_iFPSConstraint);

                RegKey.SetValue("EO_BitRate", Setting.m_iEO_BitRate);
                RegKey.SetValue("EO_Profile", Setting.m_iEO_ProfileIdx);
                RegKey.SetValue("DisableOverlayBlending", Setting.m_bDisableOverlayBlending);
                RegKey.SetValue("USBBackChannel", Setting.m_bUSBBackChannelEnable);
                RegKey.SetValue("RemoteCursor", Setting.m_bRemoteCursorEnable);

                RegKey.SetValue("FileShareEnable", Setting.m_bFileShareEnable);
                RegKey.SetValue("FileSharePinCode", Setting.m_FileSharePinCode);
                RegKey.SetValue("FileShareRootPath", Setting.m_FileShareRootPath);
                // Keeps DiscoveryMode, so on the next load it overrides the ini's DiscoveryMode.
                RegKey.SetValue("DiscoveryMode", Setting.m_DiscoveryMode);

                RegKey.SetValue("AutoScaleDown", Setting.m_bAutoScaleDown);
                RegKey.SetValue("PowerPointPresentationMode", Setting.m_bPowerPointPresentationMode);

                RegKey.SetValue("AutoPlay", Setting.m_psSetting.bAutoPlay);
                // Language is written only on this branch and deleted on the other; LoadSetting
                // then falls back to its default code.
                RegKey.SetValue("Language", Setting.m_bLanCode);

            }
            else
            {            
                // Each value is checked before deleting because RegistryKey.DeleteValue(name)
                // throws when the value does not exist.
                if (RegKey.GetValueNames().Contains("ExtendMode"))
                    RegKey.DeleteValue("ExtendMode");
                if (RegKey.GetValueNames().Contains("MirrorMain"))
                    RegKey.DeleteValue("MirrorMain");
                if (RegKey.GetValueNames().Contains("AutoAdj"))
                    RegKey.DeleteValue("AutoAdj");
                if (RegKey.GetValueNames().Contains("PreviewTime"))
                    RegKey.DeleteValue("PreviewTime");

                if (RegKey.GetValueNames().Contains("DisableAero")) RegKey.DeleteValue("DisableAero");
                if (RegKey.GetValueNames().Contains("EnableHWEncoder")) RegKey.DeleteValue("EnableHWEncoder");
                if (RegKey.GetValueNames().Contains("HWEncIdx")) RegKey.DeleteValue("HWEncIdx");
                if (RegKey.GetValueNames().Contains("FPSConstraint")) RegKey.DeleteValue("FPSConstraint");

                if (RegKey.GetValueNames().Contains("EO_BitRate")) RegKey.DeleteValue("EO_BitRate");
                if (RegKey.GetValueNames().Contains("EO_Profile")) RegKey.DeleteValue("EO_Profile");
                if (RegKey.GetValueNames().Contains("DisableOverlayBlending")) RegKey.DeleteValue("DisableOverlayBlending");

                if (RegKey.GetValueNames().Contains("AspectRatio"))
                    RegKey.DeleteValue("AspectRatio");
                if (RegKey.GetValueNames().Contains("AutoRatio"))
                    RegKey.DeleteValue("AutoRatio");

                if (RegKey.GetValueNames().Contains("USBBackChannel"))
                    RegKey.DeleteValue("USBBackChannel");
                if (RegKey.GetValueNames().Contains("RemoteCursor"))
                    RegKey.DeleteValue("RemoteCursor");

                if (RegKey.GetValueNames().Contains("FileShareEnable"))
                    RegKey.DeleteValue("FileShareEnable");
                if (RegKey.GetValueNames().Contains("FileSharePinCode"))
                    RegKey.DeleteValue("FileSharePinCode");
                if (RegKey.GetValueNames().Contains("FileShareRootPath"))
                    RegKey.DeleteValue("FileShareRootPath");

                if (RegKey.GetValueNames().Contains("PowerPointPresentationMode"))
                    RegKey.DeleteValue("PowerPointPresentationMode");
                if (RegKey.GetValueNames().Contains("AutoScaleDown"))
                    RegKey.DeleteValue("AutoScaleDown");

                if (RegKey.GetValueNames().Contains("AutoPlay"))
                    RegKey.DeleteValue("AutoPlay");

                if (RegKey.GetValueNames().Contains("Language"))
                    RegKey.DeleteValue("Language");

                if (RegKey.GetValueNames().Contains("DiscoveryMode"))
                    RegKey.DeleteValue("DiscoveryMode");
            }
            // Written last on both branches. A stored false makes the next LoadSetting read only
            // the language, and the presence of any value ends the first-run path.
            RegKey.SetValue("AutoSave", Setting.AutoSave);
            
            return true;
        }

        /// <summary>
        /// Restores defaults on an existing instance. It sets the first five values through their
        /// properties, so listeners fire if they differ. Fields such as SupportMode,
        /// m_DiscoveryMode, m_bLanCode, m_bLogFile and the doc-share limits are not touched.
        /// </summary>
        public static void Reset2Default(AppSetting Setting)
        {
            Setting.MirrorMode = 0;
            Setting.MirrorDisplay = 0;
            Setting.StreamingMode = 0;
            Setting.AutoRatio = true;
            Setting.AspectRatio = 0;
            // Writes the backing fields directly for auto-save and auto-adjust, so no
            // AutoSaveChanged or AutoAdjChanged is raised.
            Setting.m_bAutoSave = false;

            Setting.m_bAutoAdj = false;
            Setting.m_bDisableAero = false;
            Setting.m_iHWEncIdx = 0;
            Setting.m_bEnableHWEncoder = false;

            // Restores the same 35 the field starts with.
            Setting.m_iFPSConstraint = 35;

            Setting.m_iEO_ProfileIdx = 0;
            // The encoder tuning fields here and below return to the same -1 or 0 values their
            // declarations use.
            Setting.m_iEO_BitRate = -1;
            Setting.m_bDisableOverlayBlending = true;

            Setting.m_bUSBBackChannelEnable = false;
            Setting.m_bRemoteCursorEnable = false;

            Setting.m_bFileShareEnable = false;
            Setting.m_FileSharePinCode = "";
            Setting.m_FileShareRootPath = "";

            Setting.m_bPowerPointPresentationMode = false;

            Setting.m_bAutoScaleDown = false;

            Setting.m_iProfileIdx = 0;
            Setting.m_iPresetIdx = 0;
            Setting.m_iTuneIdx = 0;
            Setting.m_iModeIdx = 0;

            Setting.m_iBitRate = -1;
            Setting.m_iQP = -1;
            Setting.m_fIpratio = -1.0f;
            Setting.m_fPbratio = -1.0f;
            Setting.m_iVBVMaxRate = -1;
            Setting.m_iVBVBufferSize = -1;
            Setting.m_fCRF = -1.0f;
            Setting.m_iIntraRefresh = -1;
            Setting.m_iDeblocking = -1;
            Setting.m_iThreadNum = -1;
            Setting.m_iUseSlicedThreadIdx = 0;

            // Also clears the pairing flags, debug flag, log path and update address; the pairing
            // objects themselves are not replaced.
            Setting.m_RadioBand = "2.4 GHz";
            Setting.strAdmPwd = "";
            Setting.m_AdmControlPanelScheme = 0;

            Setting.m_essmMode = Utility.eScreenShareMode.Normal;

            Setting.m_bPairingWizard = false;
            Setting.m_bUse5g = false;

            Setting.m_bDebug = false;
            Setting.m_sLogPath = string.Empty;

            Setting.m_strUpdateUrl = string.Empty;
        }

        /// <summary>
        /// Reads the last attached display from the shared default instance's key. It returns false
        /// when the key is missing or no device name is stored, and in that last case DeviceName is
        /// set to "" and TargetID is left as it was.
        /// </summary>
        public static bool LoadLastAttachedDisplay(ref string DeviceName, ref UInt32 TargetID)
        {
            RegistryKey RegKey = null;
            AppSetting Setting = GetDefaultSetting();
            // Depends on the shared instance's m_RegKey, which is null after construction until
            // LoadSetting or the RegistryKey property sets it.
            RegKey = Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (RegKey == null) return false;

            // A missing value reads as "", and that is treated the same as nothing saved.
            DeviceName = RegKey.GetValue("AttachedDisplay_DeviceName", "").ToString();
            if (DeviceName == "") return false;

            // SaveAttachedDisplay stores a uint, which SetValue writes as text; Convert.ToUInt32
            // parses it back, and a missing value gives 0.
            TargetID = Convert.ToUInt32(RegKey.GetValue("AttachedDisplay_TargetID", 0));

            return true;
        }

        /// <summary>
        /// Uses the same shared-instance key as LoadLastAttachedDisplay. It returns false only when
        /// that key cannot be opened.
        /// </summary>
        public static bool SaveAttachedDisplay(string DeviceName, UInt32 TargetID)
        {
            RegistryKey RegKey = null;
            AppSetting Setting = GetDefaultSetting();
            RegKey = Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (RegKey == null) return false;

            // An empty device name clears the record: both values are removed when present, so the
            // next load returns false.
            if (DeviceName == "")
            {
                if (RegKey.GetValueNames().Contains("AttachedDisplay_DeviceName"))
                    RegKey.DeleteValue("AttachedDisplay_DeviceName");
                if (RegKey.GetValueNames().Contains("AttachedDisplay_TargetID"))
                    RegKey.DeleteValue("AttachedDisplay_TargetID");
                return true;
            }

            // Name and target are written together so the loader sees a matching pair.
            RegKey.SetValue("AttachedDisplay_DeviceName", DeviceName);
            RegKey.SetValue("AttachedDisplay_TargetID", TargetID);

            return true;
        }

        /// <summary>
        /// Exposes m_RegKey; setting it changes which key SaveSetting and the attached-display
        /// helpers use, but LoadSetting replaces it with its fixed path.
        /// </summary>
        public string RegistryKey
        {
            get { return this.m_RegKey; }
            set { this.m_RegKey = value; }
        }

    }
}
