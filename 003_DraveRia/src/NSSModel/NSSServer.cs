/*
 * Wraps one playback-controller connection from the shared PMSystem player in a stateful object
 * that the windows watch through events. Login connects the player, keeps the controller and its
 * handle, reads capability properties according to the receiver's version, and registers command
 * handlers. Logout, or an unexpected disconnect callback, runs execSetOutContextInGUIThread to
 * remove those handlers and drop the controller. Feature, full-screen, stream and admin requests
 * go out as commands or jobs on the controller. Callbacks that change FeatureStatus,
 * FullScreenStatus, control mode or ConnectStatus are passed through the WPF dispatcher.
 * Conference-control mode adds joiner tracking in m_Joiners, and several calls block on one shared
 * reply event.
 */
namespace NSSModel {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using IxroVo;
    using DraveRia;

    /// <summary>
    /// Login passes this object to the controller's SetGUIDelegate, so the controller's feature,
    /// full-screen and disconnect callbacks below reach this instance. The constructor also stores
    /// every new instance in g_NSSServer.
    /// </summary>
    public class NSSServer: IPMPBCGUIDelegate {
        /// <summary>
        /// Internal connection states. Only CONNECTED and OUT have public constants and
        /// ConnectionStatus members. CONNECTING and DISCONNECTING are set briefly by Login and
        /// Logout, but ConnectStatusChanged listeners still receive them.
        /// </summary>
        private const int NSS_SERVER_CONNECT_STATUS_CONNECTED     = 0;
        private const int NSS_SERVER_CONNECT_STATUS_OUT           = 1;
        private const int NSS_SERVER_CONNECT_STATUS_CONNECTING    = 2;
        private const int NSS_SERVER_CONNECT_STATUS_DISCONNECTING = 3;
        /// <summary>
        /// Feature life cycle. StartFeatureSelf sets STARTING and the started callback moves it to
        /// CONNECTED. The suspend callback gives SUSPENDED, StopFeatureSelf sets STOPPING, and the
        /// stopped callback returns it to OUT. There is no zero value, and the initial value is OUT
        /// (5).
        /// </summary>
        private const int NSS_SERVER_FEATURE_STATUS_STARTING      = 1;
        private const int NSS_SERVER_FEATURE_STATUS_CONNECTED     = 2;
        private const int NSS_SERVER_FEATURE_STATUS_SUSPENDED     = 3;
        private const int NSS_SERVER_FEATURE_STATUS_STOPPING      = 4;
        private const int NSS_SERVER_FEATURE_STATUS_OUT           = 5;
        private const int NSS_SERVER_CONTROL_MODE_NORMAL          = 0;
        private const int NSS_SERVER_CONTROL_MODE_CONF_CONTROL    = 1;
        /// <summary>
        /// RoleType values sent with PM_PBC_CMD_Set_Attributes. EnableConferenceControl asks for
        /// CONF_CONTROL, and DisableConferenceControl or the rollback after a failed joiner-list
        /// request asks for NORMAL.
        /// </summary>
        private const int NSS_SERVER_ROLE_TYPE_NORMAL             = 1;
        private const int NSS_SERVER_ROLE_TYPE_CONF_CONTROL       = 2;
        private const int NSS_SERVER_FULL_SCREEN_STATUS_OFF       = 0;
        private const int NSS_SERVER_FULL_SCREEN_STATUS_ON        = 1;
        /// <summary>
        /// The State argument of JoinersChanged: BECOME_IN is raised by OnAddJoiner and BECOME_OUT
        /// by OnRemoveJoiner.
        /// </summary>
        private const int USR_STATUS_BECOME_IN                    = 0;
        private const int USR_STATUS_BECOME_OUT                   = 1;
        /// <summary>
        /// Bit flags combined into the VALUE the constructor posts with PM_Desktop_SupportOptions.
        /// The phantom option is ORed into the default mode only under the conditions checked
        /// there.
        /// </summary>
        private const uint PMS_MIRROR_DEFAULT_MODE                = 3895u;
        private const uint PMS_MIRROR_OPTION_USING_PHANTOM        = 8192u;
        /// <summary>
        /// Written into the login record's m_WantedFeature by Login before the player connects.
        /// </summary>
        private const uint PMS_FUNC_SELF_STREAMED_PBC             = 128u;
        /// <summary>
        /// States compared against the State argument of OnFeatureStatusChanged and the "State"
        /// entry of the NSS_CMD_CheckPresentState command.
        /// </summary>
        private const int PMS_STATE_STARTED                       = 1002;
        private const int PMS_STATE_DISCONNECTED                  = 1004;
        private const int PMS_STATE_SUSPENDED                     = 1005;
        /// <summary>
        /// States passed to OnFullScreenStatusChanged. OnUpdateAdmUIFullScreen passes
        /// NSS_SERVER_FULL_SCREEN_STATUS_ON (1) and OFF (0), which have the same numbers as SHOW
        /// and HIDE, so it takes the same branches.
        /// </summary>
        private const int PMS_FULLVIEW_STATE_HIDE                 = 0;
        private const int PMS_FULLVIEW_STATE_SHOW                 = 1;
        /// <summary>
        /// Compared only in OnPBCStatusChanged. It has the same number as PMS_STATE_DISCONNECTED,
        /// but it arrives through the controller-status callback, not the feature-status one.
        /// </summary>
        private const int PMS_PBC_PARAM_STATUS_DIDDISCONNECTED    = 1004;

        // The values of ConnectStatus, FeatureStatus and CurrentControlMode that the windows read.
        public const int CONNECT_STATUS_CONNECTED    = NSS_SERVER_CONNECT_STATUS_CONNECTED;
        public const int CONNECT_STATUS_DISCONNECTED = NSS_SERVER_CONNECT_STATUS_OUT;
        public const int FEATURE_STATUS_STARTING     = NSS_SERVER_FEATURE_STATUS_STARTING;
        /// <summary>
        /// PLAYING and PAUSING map to the internal CONNECTED (2) and SUSPENDED (3). STOPPING (4)
        /// has no public constant, yet FeatureStatusChanged listeners can still receive it while a
        /// stop is in progress.
        /// </summary>
        public const int FEATURE_STATUS_PLAYING      = NSS_SERVER_FEATURE_STATUS_CONNECTED;
        public const int FEATURE_STATUS_PAUSING      = NSS_SERVER_FEATURE_STATUS_SUSPENDED;
        public const int FEATURE_STATUS_STOPPED      = NSS_SERVER_FEATURE_STATUS_OUT;
        /// <summary>
        /// Matches the 0 that the int-returning requests below give on success.
        /// </summary>
        public const int NSS_SUCCESS                 = 0;
        // The scan and probe status codes that PMSystem passes to BelongingsScanObserver.OnScanEvent.
        public const int EVENT_DOMAIN_SCAN_START          = 0;
        public const int EVENT_DOMAIN_SCAN_STOPPED        = 2;
        public const int EVENT_DOMAIN_PROBING_START       = 3;
        public const int EVENT_DOMAIN_PROBING_INPROGRESS  = 4;
        public const int EVENT_DOMAIN_PROBING_STOPPED     = 5;

        public enum ConnectionStatus {
            Connected = NSS_SERVER_CONNECT_STATUS_CONNECTED,
            Disconnected = NSS_SERVER_CONNECT_STATUS_OUT
        }

        /// <summary>
        /// Basic and Conference carry the same numbers as the ints in CurrentControlMode, so
        /// casting CurrentControlMode gives the matching member.
        /// </summary>
        public enum ControlMode {
            Basic = NSS_SERVER_CONTROL_MODE_NORMAL,
            Conference = NSS_SERVER_CONTROL_MODE_CONF_CONTROL
        }

        /// <summary>
        /// Who controls sharing: the receiver (basic mode) or the conference administrator.
        /// </summary>
        public enum ControlType : byte {
            kServerControl = NSS_SERVER_CONTROL_MODE_NORMAL,
            kClientControl = NSS_SERVER_CONTROL_MODE_CONF_CONTROL
        }

        /// <summary>
        /// ConnectStatusChanged, ControlModeChanged, FeatureStatusChanged and
        /// FullScreenStatusChanged are raised only from their property setters, only when the value
        /// really changes, and synchronously on the setter's thread.
        /// </summary>
        public delegate void ConnectStatusChangedEventHandler(object Sender, int oldValue, int newValue);
        public event ConnectStatusChangedEventHandler ConnectStatusChanged;
        public delegate void ControlModeChangedEventHandler(object Sender, int oldValue, int newValue);
        public event ControlModeChangedEventHandler ControlModeChanged;
        /// <summary>
        /// Raised on the GUI thread through a BeginInvoke from OnStartFeatureRequest, carrying the
        /// FeatureID from the NS_CMD_Replay command, or 0 when the command has none.
        /// </summary>
        public delegate void StartFeatureRequestEventHandler(object Sender, uint FeatureID);
        public event StartFeatureRequestEventHandler StartFeatureRequest;
        private delegate void StartFeatureRequestInGUIThread(uint FeatureID);
        /// <summary>
        /// Type 0 means a session started and comes with the decoded file paths. Type 1 means it
        /// stopped and comes with FileCount 0 and a null list. Both are raised on the GUI thread.
        /// </summary>
        public delegate void DocumentShareEventHandler(object Sender, int Type, string FromJoiner, uint SessionID, int FileCount, List<string> FilePathes);
        public event DocumentShareEventHandler DocumentShareEvent;
        public event FeatureStatusChangedEventHandler FeatureStatusChanged;
        public event FullScreenStatusChangedEventHandler FullScreenStatusChanged;
        /// <summary>
        /// changeList maps each affected joiner ID to its NSSJoiner object.
        /// </summary>
        public delegate void JoinersChangedEventHandler(object Sender, int State, Dictionary<string, object> changeList);
        public event JoinersChangedEventHandler JoinersChanged;
        /// <summary>
        /// FeatureIncoming lets a listener supply, through the ref argument, the NSSFeature object
        /// for a mirror that starts without one. JoinerFeatureIncoming relays the same event from
        /// joiner objects, with the joiner as sender.
        /// </summary>
        public event FeatureIncomingEventHandler FeatureIncoming;
        public event FeatureIncomingEventHandler JoinerFeatureIncoming;

        /// <summary>
        /// m_FeatureStatue is the backing field of FeatureStatus. Several checks read it directly
        /// to skip the setter's event.
        /// </summary>
        private int m_ConnectStatus = NSS_SERVER_CONNECT_STATUS_OUT;
        private int m_FeatureStatue = NSS_SERVER_FEATURE_STATUS_OUT;
        private int m_OldFeatureStatus = NSS_SERVER_FEATURE_STATUS_OUT;
        /// <summary>
        /// Logout blocks on this event. OnPBCStatusChanged sets it when the disconnect arrives
        /// while ConnectStatus is DISCONNECTING.
        /// </summary>
        System.Threading.AutoResetEvent m_LogoutCompleteEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// One reply event shared by every synchronous request in this class. Each caller resets
        /// it, sends its command, and waits. The reply handler stores its result in
        /// m_WorkingCallError or m_WorkingResult and then sets the event.
        /// </summary>
        System.Threading.AutoResetEvent m_CMDReturnEvent = new System.Threading.AutoResetEvent(false);
        private Dictionary<string, object> m_Joiners = new Dictionary<string, object>();
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        /// <summary>
        /// Count of RetainDocumentShare calls not yet matched by ReleaseDocumentShare. The stop
        /// command is sent when it drops to 0.
        /// </summary>
        private int m_refDocumentShare;
        private PMDocumentShareManaged m_DocumentShareFeature;
        /// <summary>
        /// ErrorCode from OnSetModeReturn or OnStartDocumentShareReturn, read after the wait on
        /// m_CMDReturnEvent.
        /// </summary>
        private int m_WorkingResult = 0;
        private PMPBCManaged m_CSPBC = null;
        /// <summary>
        /// Handle of m_CSPBC. OnPBCStatusChanged compares it with Equals so it ignores events from
        /// any other controller.
        /// </summary>
        private Object m_hCSPBC;
        /// <summary>
        /// Handle of the running mirror feature. BeforeFeatureStart sets it, StartFeatureSelf and
        /// the stopped callback clear it, and stop and suspend callbacks for any other handle are
        /// ignored.
        /// </summary>
        private Object m_hFeatureDT;
        /// <summary>
        /// Tokens returned by AddCommandHandler. Removal needs the token, so null means the handler
        /// is not registered. The AddJoiner through UpdateAdmUIFullScreen tokens exist only while
        /// this client holds the conference-admin role.
        /// </summary>
        private Object cmdHandleChangeToConfCtrl = null;
        private Object cmdHandleChangeToNormal = null;
        private Object cmdHandleAddJoiner = null;
        private Object cmdHandleRemoveJoiner = null;
        private Object cmdHandleUpdateAdmUIPlay = null;
        private Object cmdHandleUpdateAdmUIStop = null;
        private Object cmdHandleUpdateAdmUIFullScreen = null;
        private Object cmdHandleStartFeatureRequest = null;
        private Object cmdHandleNotifyDSSessionStarted = null;
        private Object cmdHandleNotifyDSSessionStopped = null;
        private Object cmdHandleCheckPresentState = null;
        /// <summary>
        /// Backing field of CurrentControlMode, holding either NSS_SERVER_CONTROL_MODE_NORMAL or
        /// NSS_SERVER_CONTROL_MODE_CONF_CONTROL.
        /// </summary>
        private int m_CurrentControlMode = NSS_SERVER_CONTROL_MODE_NORMAL;
        /// <summary>
        /// When false, Login refuses any record whose version is below 2.0 with
        /// kPM_ERR_Former_Not_Support.
        /// </summary>
        public bool AllowConnectFormerRx = true;
        private int m_FullScreenStatus = NSS_SERVER_FULL_SCREEN_STATUS_OFF;
        private int m_OldFullScreenStatus = NSS_SERVER_FULL_SCREEN_STATUS_OFF;
        /// <summary>
        /// Feature being started, running or stopping. StartFeatureSelf or BeforeFeatureStart set
        /// it, and the stopped callback or a failed start clears it.
        /// </summary>
        private NSSFeature m_CurrentFeature;
        private bool m_isAdm;
        private bool m_isConferenceControlDisable;
        /// <summary>
        /// Filled through the ref argument of IssueJobTo. Each request drops the previous job
        /// reference before issuing a new one.
        /// </summary>
        private PMJobManaged m_pWorkingJob;
        /// <summary>
        /// Result of the last PM_PBC_CMD_Set_Attributes reply: its ErrorCode, or 1 when the reply
        /// has FirstAuth set to true.
        /// </summary>
        private int m_WorkingCallError;
        /// <summary>
        /// True only when the constructor had to create the PMSystem itself.
        /// ReleaseDefaultNSSServer then releases the default PMSystem.
        /// </summary>
        private bool m_bOwnPMS = false;
        private static NSSServer g_NSSServer;
        /// <summary>
        /// Logout moves the current record into m_LastLoginRecord and clears the current one.
        /// Relogin connects again with the last one.
        /// </summary>
        private BelongingsRecordManaged m_CurrentLoginRecord;
        private BelongingsRecordManaged m_LastLoginRecord;
        /// <summary>
        /// Whether the receiver reported a conference administrator at login. Login reads it to
        /// choose the initial control mode.
        /// </summary>
        private bool m_bWorkingAdmExist;
        private bool m_isRxControlBackChannel;
        /// <summary>
        /// Entry from the joiner list whose ID equals this login's owner ID. Admin presenter
        /// updates use it to tell this client apart from other joiners.
        /// </summary>
        private NSSJoiner m_Self;
        /// <summary>
        /// A single delegate instance, so OnRemoveJoiner can unsubscribe exactly the handler that
        /// was added to each joiner.
        /// </summary>
        private FeatureIncomingEventHandler m_JoinerFeatureIncomingEventHandler;
        /// <summary>
        /// Set by CancelOperation when no joiner operation is active. StartFeatureSelf and
        /// StopFeatureSelf clear it, raise the status change, and then check it. So a
        /// FeatureStatusChanged listener that calls CancelOperation aborts the request with that
        /// error code.
        /// </summary>
        private int m_OperationError;
        /// <summary>
        /// Joiner whose feature is being started or stopped. It is non-null only during
        /// StartJoinerFeature or StopJoinerFeature, so CancelOperation is routed to that joiner.
        /// </summary>
        private NSSJoiner m_WorkingJoiner;

        /// <summary>
        /// Reuses the process-wide PMSystem when one exists. Otherwise it creates one with logPath
        /// and records ownership, so ReleaseDefaultNSSServer later releases it.
        /// </summary>
        public NSSServer(string logPath) {
            PMSystem   pms     = PMSystem.GetDefaultPMSystem();

        
            if (pms == null) {
                pms = new PMSystem(logPath);
                m_bOwnPMS = true;
            }

            // Registers this instance as the global one even when it is built directly, replacing
            // any earlier instance.
            g_NSSServer = this;
            m_JoinerFeatureIncomingEventHandler = new FeatureIncomingEventHandler(this.OnJoinersFeatureIncoming);

            NotificationManagerManaged notification = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> userInfo = new Dictionary<string, object>();

            // Starts from the default mirror mode, and the phantom option may be added below
            // before the value is posted.
            uint    opts    = PMS_MIRROR_DEFAULT_MODE;


            OperatingSystem     osStatus = System.Environment.OSVersion;
            AppSetting          setting = AppSetting.GetDefaultSetting();
            // The phantom option is added only when both AppSetting values are 0 and the reported
            // OS version is at least 6.2. For example, 6.1 takes neither branch, 6.2 matches the
            // first, and 10.0 matches the second.
            if (setting.MirrorMode == 0 && setting.MirrorDisplay == 0) {
                if (osStatus.Version.Major == 6 && osStatus.Version.Minor >= 2) {
                    opts |= PMS_MIRROR_OPTION_USING_PHANTOM;
                }
                else if (osStatus.Version.Major > 6) {
                    opts |= PMS_MIRROR_OPTION_USING_PHANTOM;
                }
            }
     
            // Posted through the default notification manager under PM_Desktop_SupportOptions,
            // with the option bits in the "VALUE" entry.
            userInfo.Add("VALUE", opts);
            notification.PostNotification("PM_Desktop_SupportOptions", userInfo);
        }


        /// <summary>
        /// Looks up the default PMSystem on every call rather than keeping a reference.
        /// </summary>
        public PMSystem GetPMSystem() {
            return PMSystem.GetDefaultPMSystem();
        }

        /// <summary>
        /// The first call builds the instance with a null log path. Later calls return the same
        /// instance until ReleaseDefaultNSSServer clears it.
        /// </summary>
        public static NSSServer GetDefaultNSSServer() {
            if (g_NSSServer != null)
                return g_NSSServer;

            g_NSSServer = new NSSServer(null);
            return g_NSSServer;
        }

        /// <summary>
        /// Only drops the global reference, and releases the default PMSystem only if this server
        /// created it. It does not log out.
        /// </summary>
        public static void ReleaseDefaultNSSServer() {
            if (g_NSSServer != null && g_NSSServer.m_bOwnPMS == true) {
                PMSystem.ReleaseDefaultPMSystem();
            }
            g_NSSServer = null;
        }

        /// <summary>
        /// Assigning the current value does nothing. Otherwise the new value is stored before
        /// ConnectStatusChanged runs, so listeners reading ConnectStatus see the new state.
        /// </summary>
        public int ConnectStatus {
            get {
                return m_ConnectStatus;
            }
            set {
                if (m_ConnectStatus == value)
                    return;

                int old = m_ConnectStatus;
                m_ConnectStatus = value;

                if (ConnectStatusChanged != null) {
                    ConnectStatusChanged(this, old, value);
                }
            }
        }

        public int OldFeatureStatus {
            get {
                return m_OldFeatureStatus;
            }
            set {
                if (m_OldFeatureStatus == value)
                    return;

                m_OldFeatureStatus = value;
            }
        }

        /// <summary>
        /// OldFeatureStatus takes the previous value before listeners run. For example, going from
        /// CONNECTED (2) to SUSPENDED (3) makes OldFeatureStatus 2 and raises FeatureStatusChanged
        /// with (2, 3).
        /// </summary>
        public int FeatureStatus {
            get {
                return m_FeatureStatue;
            }
            set {
                if (m_FeatureStatue == value)
                    return;

                int old = m_FeatureStatue;
                m_FeatureStatue = value;

                m_OldFeatureStatus = old;

                if (FeatureStatusChanged != null)
                    FeatureStatusChanged(this, old, value);
            }
        }

        public int OldFullScreenStatus {
            get {
                return m_OldFullScreenStatus;
            }
            set {
                if (m_OldFullScreenStatus == value)
                    return;

                m_OldFullScreenStatus = value;
            }
        }

        /// <summary>
        /// Same pattern as FeatureStatus: OldFullScreenStatus takes the previous value, then
        /// FullScreenStatusChanged receives (old, new).
        /// </summary>
        public int FullScreenStatus {
            get {
                return m_FullScreenStatus;
            }
            set {
                if (m_FullScreenStatus == value)
                    return;

                int old = m_FullScreenStatus;
                m_OldFullScreenStatus = old;
                m_FullScreenStatus = value;

                if (FullScreenStatusChanged != null)
                    FullScreenStatusChanged(this, old, value);
            }
        }

        /// <summary>
        /// Raises ControlModeChanged only on a real change. Callers that also set isAdm do so
        /// before or after this setter, and that order decides what listeners observe.
        /// </summary>
        public int CurrentControlMode {
            get {
                return m_CurrentControlMode;
            }
            set {
                if (m_CurrentControlMode == value)
                    return;

                int old = m_CurrentControlMode;
                m_CurrentControlMode = value;

                if (ControlModeChanged != null)
                    ControlModeChanged(this, old, value);
            }
        }

        /// <summary>
        /// Plain flag with no change event. It is true only after EnableConferenceControl has
        /// registered the admin command handlers.
        /// </summary>
        public bool isAdm {
            get {
                return m_isAdm;
            }
            set {
                m_isAdm = value;
            }
        }

        public bool isConferenceControlDisable {
            get {
                return m_isConferenceControlDisable;
            }
        }

        /// <summary>
        /// Reports the admin-existence flag found at login, or written later by
        /// OnCheckAdminExistReturn.
        /// </summary>
        public bool isAdminExist {
            get {
                return m_bWorkingAdmExist;
            }
            set {
            }
        }

        public bool isRxControlBackChannel {
            get {
                return m_isRxControlBackChannel;
            }
        }

        public NSSFeature CurrentFeature {
            get {
                return m_CurrentFeature;
            }
            set {
                m_CurrentFeature = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see joiners added, removed or
        /// cleared afterwards.
        /// </summary>
        public Dictionary<string, object> Joiners {
            get {
                return m_Joiners;
            }
        }

        public PMPBCManaged PlaybackController {
            get {
                return m_CSPBC;
            }
        }


        /// <summary>
        /// Allowed only from the OUT state. CONNECTED, CONNECTING and DISCONNECTING all return
        /// kPM_ERR_Already_logined.
        /// </summary>
        public PMPlayerError Login(BelongingsRecordManaged record) {
            if (m_ConnectStatus != NSS_SERVER_CONNECT_STATUS_OUT) {
                return PMPlayerError.kPM_ERR_Already_logined;
            }

            if (!AllowConnectFormerRx && record.IsVersionLessThan(2, 0)) {
                return PMPlayerError.kPM_ERR_Former_Not_Support;
            }

            PMPlayerManaged player = PMSystem.GetDefaultPMSystem().m_PMPlayer;

            // Mutates the caller's record: it is marked valid and given a fixed port and the
            // wanted feature before connecting.
            record.m_bValid = true;
            record.m_Port = 6618;
            record.m_WantedFeature = PMS_FUNC_SELF_STREAMED_PBC;

            // Listeners see CONNECTING before the connect call. A failed connect puts the state
            // back to OUT and returns the player's error before any handler is registered.
            ConnectStatus = NSS_SERVER_CONNECT_STATUS_CONNECTING;


            // Resets the mode and admin flag before connecting, so nothing from an earlier session
            // carries over.
            CurrentControlMode = NSS_SERVER_CONTROL_MODE_NORMAL;
            isAdm = false;

            PMPBCManaged    pbc = null;
            PMPlayerError   retVal = player.Connect(record, "PBC_ConferenceService", ref pbc);
            if (retVal != PMPlayerError.kPM_ERR_OK) {
                ConnectStatus = NSS_SERVER_CONNECT_STATUS_OUT;
                return retVal;
            }

            // Keeps the controller, makes this object its callback delegate, and caches its handle
            // for OnPBCStatusChanged's filter.
            m_CSPBC = pbc;
            m_CSPBC.SetGUIDelegate(this);
            m_hCSPBC = m_CSPBC.GetHandle();

            // Both records point to this record, so Relogin also works after an unexpected
            // disconnect that never passes through Logout.
            m_CurrentLoginRecord = record;

            m_LastLoginRecord = record;

            Dictionary<string, object> cmd = new Dictionary<string, object>();
            // Capability flags are reset and then set only if the receiver reports them true.
            m_bWorkingAdmExist = false;
            m_isRxControlBackChannel = false;
            m_isConferenceControlDisable = false;

            CommandManagerManaged cmdManagerManaged = player.GetCommandManager();
            // Version 2.0 or later also reports whether the receiver controls the back channel.
            // VALUE starts as a boxed false, so the bool cast has a value even if GetProperty
            // leaves it unchanged.
            if (record.IsVersionGreaterThan_EqualTo(2, 0)) {
                Object VALUE = false;

                m_CSPBC.GetProperty("IsRxControlBackChannel", ref VALUE);
                if ((bool)VALUE == true) {
                    m_isRxControlBackChannel = true;
                }
            }
            // Admin probing depends on the version. Version 1.2 or later reads
            // IsConferenceControlDisable and IsAdminExist. From 1.0 up to 1.2 (for example 1.1)
            // reads only IsAdminExist. Older receivers get a CheckAdminExist command whose reply
            // handler writes m_bWorkingAdmExist.
            if (record.IsVersionGreaterThan_EqualTo(1, 2)) {
                Object  VALUE = false;

                m_CSPBC.GetProperty("IsConferenceControlDisable", ref VALUE);
                if ((bool)VALUE == true) {
                    m_isConferenceControlDisable = true;
                }
                
                VALUE = false;
                m_CSPBC.GetProperty("IsAdminExist", ref VALUE);
                if ((bool)VALUE == true) {
                    m_bWorkingAdmExist = true;
                }       
            }
            else if (record.IsVersionGreaterThan_EqualTo(1, 0)) {
                Object  VALUE = false;

                m_CSPBC.GetProperty("IsAdminExist", ref VALUE);
                if ((bool)VALUE == true) {
                    m_bWorkingAdmExist = true;
                }
            }
            else {
                // The mode choice below uses whatever m_bWorkingAdmExist holds when it runs. A
                // failed issue is only logged and leaves the flag false.
                int issueRet = m_CommandAssistant.IssueTo(m_CSPBC, "CheckAdminExist", cmd, new PBCReturnHandler(OnCheckAdminExistReturn), 0, true, false);
                if (issueRet != 0) {
                    System.Console.WriteLine("issue command check admin exist failed!!!");
                }
            }

            // When an administrator already exists, this client starts in conference-control mode
            // as a non-admin. Otherwise it starts in basic mode.
            if (m_bWorkingAdmExist) {
                CurrentControlMode = NSS_SERVER_CONTROL_MODE_CONF_CONTROL;
                isAdm = false;
            }
            else {
                CurrentControlMode = NSS_SERVER_CONTROL_MODE_NORMAL;
                isAdm = false;
            }


            // Handlers are registered on the player's command manager only after a successful
            // connect. Their tokens are kept so execSetOutContextInGUIThread can remove each one.
            cmdHandleChangeToConfCtrl = cmdManagerManaged.AddCommandHandler("ChangeToConfCtrl", new CommandHandler(OnChangeToConfCtrl));
            cmdHandleChangeToNormal = cmdManagerManaged.AddCommandHandler("ChangeToNormal", new CommandHandler(OnChangeToNormal));
            cmdHandleStartFeatureRequest = cmdManagerManaged.AddCommandHandler("NS_CMD_Replay", new CommandHandler(OnStartFeatureRequest));
            cmdHandleNotifyDSSessionStarted = cmdManagerManaged.AddCommandHandler("NotifyDS_ShareSessionStarted", new CommandHandler(OnNotifyDSSessionStarted));  
            cmdHandleNotifyDSSessionStopped = cmdManagerManaged.AddCommandHandler("NotifyDS_ShareSessionStopped", new CommandHandler(OnNotifyDSSessionStopped));
            cmdHandleCheckPresentState = cmdManagerManaged.AddCommandHandler("NSS_CMD_CheckPresentState", new CommandHandler(OnCheckPresentState));

            // Feature status is forced to OUT before CONNECTED is announced, so
            // ConnectStatusChanged listeners see an idle feature.
            FeatureStatus = NSS_SERVER_FEATURE_STATUS_OUT;


            ConnectStatus = NSS_SERVER_CONNECT_STATUS_CONNECTED;
            return PMPlayerError.kPM_ERR_OK;
        }

        /// <summary>
        /// Returns kPM_ERR_Connect_failed when no login has ever succeeded. Otherwise it replays
        /// the last record through the full Login path.
        /// </summary>
        public PMPlayerError Relogin() {
            if (m_LastLoginRecord == null) {
                return PMPlayerError.kPM_ERR_Connect_failed;
            }
            return Login(m_LastLoginRecord);
        }

        /// <summary>
        /// Does nothing unless this client is connected and no feature is active. A running,
        /// starting, suspended or stopping feature blocks Logout without any error.
        /// </summary>
        public void Logout() {
            if (m_ConnectStatus != NSS_SERVER_CONNECT_STATUS_CONNECTED) {
                return;
            }

            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_OUT) {
                return;
            }
            // DISCONNECTING makes OnPBCStatusChanged set m_LogoutCompleteEvent instead of
            // dispatching cleanup. That branch skips the dispatcher, so this wait does not need
            // the GUI thread to be free.
            ConnectStatus = NSS_SERVER_CONNECT_STATUS_DISCONNECTING;
            PMPlayerManaged player = PMSystem.GetDefaultPMSystem().m_PMPlayer;
            player.Disconnect(m_CSPBC);
            // Blocks with no timeout until the controller reports the disconnect.
            m_LogoutCompleteEvent.WaitOne();

            // Cleanup runs directly on the calling thread here. The unexpected-disconnect path
            // runs it through the dispatcher instead.
            execSetOutContextInGUIThread();


            m_LastLoginRecord = m_CurrentLoginRecord;

            m_CurrentLoginRecord = null;
        }

        public BelongingsRecordManaged GetCurrentLoginRecord() {
            return m_CurrentLoginRecord;
        }


        /// <summary>
        /// Returns -1 when the receiver disabled conference control. Already in conference mode, it
        /// returns 0 if this client is the admin and -1 otherwise. The full request runs only from
        /// basic mode.
        /// </summary>
        public int EnableConferenceControl(string UserName, string Pwd) {

            if (m_isConferenceControlDisable)
                return -1;

            if (m_CurrentControlMode != NSS_SERVER_CONTROL_MODE_NORMAL) {
                if (isAdm)
                    return 0;

                return -1;
            }

            Dictionary<string, object> cmd = new Dictionary<string, object>();
            cmd["RoleType"] = NSS_SERVER_ROLE_TYPE_CONF_CONTROL;
            cmd["UserName"] = UserName;
            cmd["Password"] = Pwd;

            // The shared reply event is reset before sending, so a signal left by an earlier reply
            // cannot end this wait early. OnSetAttrReturn then replaces the -1 with the reply's
            // code.
            m_WorkingCallError = -1;
            m_CMDReturnEvent.Reset();

            if (!m_CSPBC.Command("PM_PBC_CMD_Set_Attributes", cmd, new PBCReturnHandler(OnSetAttrReturn)))
                return -1;

            NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

            // A negative ErrorCode is returned unchanged. Both 0 and 1 (first authentication) go
            // on to take the admin role.
            if (m_WorkingCallError < 0)
                return m_WorkingCallError;

            // Admin-only command handlers are registered before the joiner list is requested.
            CommandManagerManaged   playerManager = PMSystem.GetDefaultPMSystem().m_PMPlayer.GetCommandManager();
            cmdHandleAddJoiner          = playerManager.AddCommandHandler("AddJoiner", new CommandHandler(OnAddJoiner));
            cmdHandleRemoveJoiner       = playerManager.AddCommandHandler("RemoveJoiner", new CommandHandler(OnRemoveJoiner));
            cmdHandleUpdateAdmUIPlay    = playerManager.AddCommandHandler("UpdateAdmUIPlay", new CommandHandler(OnUpdateAdmUIPlay));
            cmdHandleUpdateAdmUIStop    = playerManager.AddCommandHandler("UpdateAdmUIStop", new CommandHandler(OnUpdateAdmUIStop));
            cmdHandleUpdateAdmUIFullScreen = playerManager.AddCommandHandler("UpdateAdmUIFullScreen", new CommandHandler(OnUpdateAdmUIFullScreen));

            isAdm = true;

            // The joiner table is rebuilt from the GetJoinerList reply in OnReturnGetJoinerList.
            m_Joiners.Clear();
            m_Self = null;

            Dictionary<string, object> cmd2 = new Dictionary<string, object>();
            int issueRet = m_CommandAssistant.IssueTo(m_CSPBC, "GetJoinerList", cmd2, new PBCReturnHandler(OnReturnGetJoinerList), 0, true, false);
            
            // Rollback when the list request cannot be issued. It gives up the admin role on the
            // receiver, removes the admin handlers, and clears joiner state. It returns -1, or the
            // negative error from the rollback reply.
            if (issueRet != 0) {
                System.Console.WriteLine("issue command failed!!!");

                cmd = new Dictionary<string, object>();
                cmd["RoleType"] = NSS_SERVER_ROLE_TYPE_NORMAL;
                m_CMDReturnEvent.Reset();
                if (m_CSPBC.Command("PM_PBC_CMD_Set_Attributes", cmd, new PBCReturnHandler(OnSetAttrReturn)))
                    NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

                if (m_WorkingCallError < 0)
                    return m_WorkingCallError;

                playerManager = PMSystem.GetDefaultPMSystem().m_PMPlayer.GetCommandManager();
                if (cmdHandleAddJoiner != null) {
                    playerManager.RemoveCommandHandler("AddJoiner", cmdHandleAddJoiner);
                    cmdHandleAddJoiner = null;
                }
                if (cmdHandleRemoveJoiner != null) {
                    playerManager.RemoveCommandHandler("RemoveJoiner", cmdHandleRemoveJoiner);
                    cmdHandleRemoveJoiner = null;
                }

                if (cmdHandleUpdateAdmUIPlay != null) {
                    playerManager.RemoveCommandHandler("UpdateAdmUIPlay", cmdHandleUpdateAdmUIPlay);
                    cmdHandleUpdateAdmUIPlay = null;
                }
                if (cmdHandleUpdateAdmUIStop != null) {
                    playerManager.RemoveCommandHandler("UpdateAdmUIStop", cmdHandleUpdateAdmUIStop);
                    cmdHandleUpdateAdmUIStop = null;
                }
                if (cmdHandleUpdateAdmUIFullScreen != null) {
                    playerManager.RemoveCommandHandler("UpdateAdmUIFullScreen", cmdHandleUpdateAdmUIFullScreen);
                    cmdHandleUpdateAdmUIFullScreen = null;
                }

                m_Joiners.Clear();
                m_Self = null;
                isAdm = false;

                return -1;
            }

            // On success, listeners see CONF_CONTROL with isAdm already true. The result is 0, or
            // 1 when the reply marked a first authentication.
            CurrentControlMode = NSS_SERVER_CONTROL_MODE_CONF_CONTROL;
            return m_WorkingCallError;
        }

        /// <summary>
        /// Works only in conference-control mode. A negative reply is returned with the admin
        /// handlers and joiner state left as they were.
        /// </summary>
        public int DisableConferenceControl() {

            if (m_CurrentControlMode != NSS_SERVER_CONTROL_MODE_CONF_CONTROL) {
                return -1;
            }

            Dictionary<string, object> cmd = new Dictionary<string, object>();
            cmd["RoleType"] = NSS_SERVER_ROLE_TYPE_NORMAL;
            m_CMDReturnEvent.Reset();
            if (!m_CSPBC.Command("PM_PBC_CMD_Set_Attributes", cmd, new PBCReturnHandler(OnSetAttrReturn)))
                return -1;

            NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

            if (m_WorkingCallError < 0)
                return m_WorkingCallError;

            // After the receiver accepts the NORMAL role, all admin handlers are removed and
            // joiner state is cleared before basic mode is announced.
            CommandManagerManaged playerManager = PMSystem.GetDefaultPMSystem().m_PMPlayer.GetCommandManager();
            if (cmdHandleAddJoiner != null)
            {
                playerManager.RemoveCommandHandler("AddJoiner", cmdHandleAddJoiner);
                cmdHandleAddJoiner = null;
            }
            if (cmdHandleRemoveJoiner != null)
            {
                playerManager.RemoveCommandHandler("RemoveJoiner", cmdHandleRemoveJoiner);
                cmdHandleRemoveJoiner = null;
            }

            if (cmdHandleUpdateAdmUIPlay != null)
            {
                playerManager.RemoveCommandHandler("UpdateAdmUIPlay", cmdHandleUpdateAdmUIPlay);
                cmdHandleUpdateAdmUIPlay = null;
            }
            if (cmdHandleUpdateAdmUIStop != null)
            {
                playerManager.RemoveCommandHandler("UpdateAdmUIStop", cmdHandleUpdateAdmUIStop);
                cmdHandleUpdateAdmUIStop = null;
            }
            if (cmdHandleUpdateAdmUIFullScreen != null)
            {
                playerManager.RemoveCommandHandler("UpdateAdmUIFullScreen", cmdHandleUpdateAdmUIFullScreen);
                cmdHandleUpdateAdmUIFullScreen = null;
            }
            m_Joiners.Clear();
            m_Self = null;
            isAdm = false;
            CurrentControlMode = NSS_SERVER_CONTROL_MODE_NORMAL;
            return m_WorkingCallError;
        }

        public int ChangeAdminPassword(string oldPassword, string newPassword) {
            Dictionary<string, object> cmd = new Dictionary<string, object>();

            cmd["Password"] = newPassword;

            // A nonzero issue result is returned as -1 and a zero result as 0. oldPassword is not
            // sent to the receiver.
            int issueRet = m_CommandAssistant.IssueTo(m_CSPBC, "SetAdminPassword", cmd, 0, false, false);
            if (issueRet != 0)

            {
                return -1;
            }

            return 0;

        }

        public int ResetAdminPassword() {
            Dictionary<string, object> cmd = new Dictionary<string, object>();

            // Uses the same mapping as ChangeAdminPassword: nonzero issue result gives -1,
            // zero gives 0.
            int issueRet = m_CommandAssistant.IssueTo(m_CSPBC, "ResetAdminPassword", cmd, 0, false, false);
            if (issueRet != 0) {
                return -1;
            }

            return 0;
        }

        public int StartFeature(NSSFeature Feature) {
            return StartFeature(Feature, null);
        }

        public int StartFeature(NSSFeature Feature, Dictionary<string, object> Options) {
            // Returns -1 when no controller is connected. Otherwise StartFeatureSelf does the work
            // and applies its own status check.
            if (m_CSPBC == null) {
                return -1;
            }

            if (m_CurrentControlMode == NSS_SERVER_CONTROL_MODE_NORMAL) {
                return StartFeatureSelf(Feature, Options);
            }

            if (isAdm) {
                return StartFeatureSelf(Feature, Options);
            }

            return StartFeatureSelf(Feature, Options);
        }

        public int StopFeature(NSSFeature Feature) {

            // Returns 0 without doing anything when there is no controller, or when the feature is
            // not CONNECTED or SUSPENDED. So a feature that is still starting or already stopping
            // cannot be stopped here.
            if (m_CSPBC == null) {
                return 0;
            }


            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_CONNECTED &&
                m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_SUSPENDED) {
                return 0;
            }

            if (m_CurrentControlMode == NSS_SERVER_CONTROL_MODE_NORMAL) {
                return StopFeatureSelf(Feature);
            }

            if (isAdm) {
                return StopFeatureSelf(Feature);
            }

            return StopFeatureSelf(Feature);
        }

        public int SuspendFeature(NSSFeature Feature) {

            if (m_CSPBC == null) {
                return 0;
            }

            // Requires the feature being started or running. A second suspend while SUSPENDED is a
            // no-op returning 0.
            if (CurrentFeature != Feature) {
                return -1;
            }

            if (m_FeatureStatue == NSS_SERVER_FEATURE_STATUS_SUSPENDED) {
                return 0;
            }

            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_CONNECTED) {
                return -1; // wrong controlling feature status
            }

            // Only the job is issued. FeatureStatus becomes SUSPENDED later, when the suspend
            // callback reaches execSetScreenSuspendContextInGUIThread.
            if (m_CurrentControlMode == NSS_SERVER_CONTROL_MODE_NORMAL) {
                return SuspendFeatureSelf(Feature);
            }

            if (isAdm) {
                return SuspendFeatureSelf(Feature);
            }
            return SuspendFeatureSelf(Feature);
        }

        public int ResumeFeature(NSSFeature Feature) {

            if (m_CSPBC == null) {
                return 0;
            }

            // Resume on a feature that is already CONNECTED returns 0. Any state other than
            // SUSPENDED returns -1.
            if (CurrentFeature != Feature) {
                return -1;
            }

            if (m_FeatureStatue == NSS_SERVER_FEATURE_STATUS_CONNECTED) {
                return 0;
            }

            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_SUSPENDED) {
                return -1; // wrong controlling feature status
            }

            // Like suspend, this method does not set FeatureStatus itself. The status changes only
            // through the controller's callbacks.
            if (m_CurrentControlMode == NSS_SERVER_CONTROL_MODE_NORMAL) {
                return ResumeFeatureSelf(Feature);
            }

            if (isAdm) {
                return ResumeFeatureSelf(Feature);
            }

            return ResumeFeatureSelf(Feature);
        }

        public int StartFullScreen() {

            // Full-screen requests are accepted only while mirroring is connected or suspended.
            // The request names this client by its own login ID.
            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_CONNECTED && 
                m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_SUSPENDED) {
                return -1;
            }

            int issueRet = 0;
            Dictionary<string, object> cmd = new Dictionary<string, object>();
            // Names this client by the current login's owner ID.
            cmd["EnterFullViewMode"] = m_CurrentLoginRecord.m_OwnerID;

            // Drops the previous job reference so IssueJobTo can fill m_pWorkingJob with the new
            // one.
            if (m_pWorkingJob != null) {
                m_pWorkingJob = null;
            }

            issueRet = m_CommandAssistant.IssueJobTo(m_CSPBC, "EnterFullViewMode", cmd, ref m_pWorkingJob, true, false);

            // On failure the status is forced to OFF. Success does not set ON here, because that
            // waits for the SHOW callback in OnFullScreenStatusChanged.
            if (issueRet != 0)
                FullScreenStatus = NSS_SERVER_FULL_SCREEN_STATUS_OFF;

            return issueRet;
        }

        public int StopFullScreen() {

            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_CONNECTED && 
                m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_SUSPENDED)
            {
                return -1;
            }

            int issueRet = 0;
            Dictionary<string, object> cmd = new Dictionary<string, object>();
            cmd["LeaveFullViewMode"] = m_CurrentLoginRecord.m_OwnerID;
            if (m_pWorkingJob != null) {
                m_pWorkingJob = null;
            }
            issueRet = m_CommandAssistant.IssueJobTo(m_CSPBC, "LeaveFullViewMode", cmd, ref m_pWorkingJob, true, false);

            // A failed leave request puts the status back to ON. OFF arrives later through the
            // HIDE callback.
            if (issueRet != 0)
                FullScreenStatus = NSS_SERVER_FULL_SCREEN_STATUS_ON;

            return issueRet;
        }

        /// <summary>
        /// Checks that m_Joiners holds a non-null entry under the joiner's ID, then calls the
        /// passed joiner object itself.
        /// </summary>
        public int StartJoinerFullScreen(NSSJoiner Joiner) {
            if (m_Joiners[Joiner.JoinerID] == null) {
                return -1;
            }

            return Joiner.StartFullScreen();
        }

        public int StopJoinerFullScreen(NSSJoiner Joiner) {
            if (m_Joiners[Joiner.JoinerID] == null) {
                return -1;
            }

            return Joiner.StopFullScreen();
        }

        public int ChangeStreamMode(NSSFeature Feature, PMStream_AttributeSet mode) {

            // Returns 0 with no controller. It returns -1 unless the given feature is the current
            // one and fully CONNECTED, so a suspended stream is rejected.
            if (m_CSPBC == null) {
                return 0;
            }

            if (CurrentFeature != Feature) {
                return -1;
            }

            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_CONNECTED) {
                return -1; // wrong controlling feature status
            }

            Dictionary<string, object> cmd = new Dictionary<string, object>();
            cmd["Mode"] = (int)mode;
            cmd["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            // The result only reports whether the command was sent. The reply still stores
            // m_WorkingResult and sets m_CMDReturnEvent. Later waiters reset that event before
            // issuing, so this leftover signal is discarded.
            bool issueRet = m_CSPBC.Command("PM_PBC_CMD_Set_StreamMode", cmd, new PBCReturnHandler(OnSetModeReturn));

            if (issueRet) {
                return 0;
            }

            return -1;
        }

        public int ChangeVideoDimension(NSSFeature Feature, int Width, int Height) {
            if (m_CSPBC == null) {
                return 0;
            }

            if (CurrentFeature != Feature) {
                return -1;
            }

            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_CONNECTED) {
                return -1; // wrong controlling feature status
            }

            // Same mode command with the dimension mode and the requested size, for example Width
            // 1280 and Height 720. Unlike ChangeStreamMode, it waits for the reply.
            Dictionary<string, object> cmd = new Dictionary<string, object>();
            cmd["Mode"] = (int)PMStream_AttributeSet.PMS_STREAM_SetDimension;
            cmd["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
            cmd["Width"] = Width;
            cmd["Height"] = Height;

            m_CMDReturnEvent.Reset();
            bool issueRet = m_CSPBC.Command("PM_PBC_CMD_Set_StreamMode", cmd, new PBCReturnHandler(OnSetModeReturn));

            if (!issueRet)
                return -1;

            NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

            // A negative ErrorCode from OnSetModeReturn turns a sent command into a -1 result.
            if (m_WorkingResult < 0)
                issueRet = false;

            if (issueRet) {
                return 0;
            }

            return -1;
        }

        public int StartJoinerFeature(NSSJoiner Joiner, NSSFeature Feature) {
            return StartJoinerFeature(Joiner, Feature, null);
        }

        /// <summary>
        /// Only the conference admin may start a joiner's feature. Every other case returns -1
        /// before any joiner is touched.
        /// </summary>
        public int StartJoinerFeature(NSSJoiner Joiner, NSSFeature Feature, Dictionary<string, object> Options) {
            if (m_CSPBC == null) {
                return -1;
            }

            if (m_CurrentControlMode != NSS_SERVER_CONTROL_MODE_CONF_CONTROL) {
                return -1;
            }

            if (m_isAdm == false) {
                return -1;
            }

            // m_WorkingJoiner is set only for the length of the joiner's StartFeature, so
            // CancelOperation reaches that joiner meanwhile.
            m_WorkingJoiner = (NSSJoiner)m_Joiners[Joiner.JoinerID];

            if (m_WorkingJoiner == null) {
                return -1;
            }

            int retVal = m_WorkingJoiner.StartFeature(Feature, Options);

            m_WorkingJoiner = null;

            return retVal;
        }

        public int StopJoinerFeature(NSSJoiner Joiner, NSSFeature Feature) {
            if (m_CSPBC == null) {
                return -1;
            }

            if (m_CurrentControlMode != NSS_SERVER_CONTROL_MODE_CONF_CONTROL) {
                return -1;
            }

            if (m_isAdm == false) {
                return -1;
            }

            m_WorkingJoiner = (NSSJoiner)m_Joiners[Joiner.JoinerID];

            if (m_WorkingJoiner == null) {
                return -1;
            }

            // m_WorkingJoiner is set only for the duration of the stop, as in StartJoinerFeature.
            int retVal = m_WorkingJoiner.StopFeature(Feature);

            m_WorkingJoiner = null;

            return retVal;
        }

        /// <summary>
        /// With a joiner operation in progress, the cancel goes to that joiner. Otherwise the code
        /// is kept for StartFeatureSelf or StopFeatureSelf to read after their status change. For
        /// example, CancelOperation(-5) from a STARTING listener makes StartFeatureSelf return -5.
        /// </summary>
        public void CancelOperation(int errorCode) {

            if (m_WorkingJoiner != null) {
                m_WorkingJoiner.CancelOperation(errorCode);
            }
            else {
                m_OperationError = errorCode;
            }
        }

        /// <summary>
        /// Every feature name is accepted here. BeforeFeatureStart is where non-mirror features are
        /// ignored.
        /// </summary>
        public bool CanFeatureStart(string FeatureName) {
            return true;
        }
        /// <summary>
        /// Only the screen-mirror feature is handled. When StartFeatureSelf already set
        /// m_CurrentFeature, that object is reused. For a mirror that arrives without one,
        /// FeatureIncoming listeners may supply one, and otherwise a default NSSFeature is created.
        /// </summary>
        public void BeforeFeatureStart(string FeatureName, Object FeatureHandle) {
            if (NSSFeature.TranslateFeatureName(FeatureName) != NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror) {
                return;
            }

            if (m_CurrentFeature == null) {
                NSSFeature f = null;
                if (FeatureIncoming != null) {
                    FeatureIncoming(this, NSSFeature.TranslateFeatureName(FeatureName), ref f);
                }

                if (f == null) {
                    m_CurrentFeature = new NSSFeature(NSSFeature.TranslateFeatureName(FeatureName));
                    m_CurrentFeature.m_nSSServer = this;
                }
                else {
                    m_CurrentFeature = f;
                    m_CurrentFeature.m_nSSServer = this;
                }
            }
            // Remembers the controller's feature handle. Later stop and suspend callbacks must
            // match it, and the started callback is checked against it.
            m_hFeatureDT = FeatureHandle;

            if (m_CurrentFeature != null) {
                m_CurrentFeature.OnFeatureStart();
            }
        }

        /// <summary>
        /// Only screen-mirror states are handled. STARTED is dispatched whatever its handle,
        /// because execSetScreenMirroringContextInGUIThread checks the handle. DISCONNECTED and
        /// SUSPENDED must match m_hFeatureDT. Other states are ignored.
        /// </summary>
        public void OnFeatureStatusChanged(string FeatureName, Object FeatureHandle, int State, Dictionary<string, object> Info) {
            if (NSSFeature.TranslateFeatureName(FeatureName) != NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror) {
                return;
            }

            if (State == PMS_STATE_STARTED) {
                if (System.Windows.Application.Current == null) return;
                // Dispatcher.Invoke is synchronous, so the callback thread waits until the GUI
                // thread has updated FeatureStatus. Without a WPF Application object the state
                // change is dropped.
                System.Windows.Application.Current.Dispatcher.Invoke(new SetFeatureRunningContextInGUIThread(this.execSetScreenMirroringContextInGUIThread), FeatureName, FeatureHandle);
            }
            else {
                if (m_hFeatureDT == null) {
                    return;
                }

                if (!m_hFeatureDT.Equals(FeatureHandle)) {
                    return;
                }

                if (State == PMS_STATE_DISCONNECTED) {
                    if (System.Windows.Application.Current == null) return;
                    System.Windows.Application.Current.Dispatcher.Invoke(new SetFeatureStoppedContextInGUIThread(this.execSetScreenMirrorStoppedContextInGUIThread), FeatureName, FeatureHandle);
                }
                else if (State == PMS_STATE_SUSPENDED) {
                    if (System.Windows.Application.Current == null) return;
                    System.Windows.Application.Current.Dispatcher.Invoke(new SetFeatureSuspendContextInGUIThread(this.execSetScreenSuspendContextInGUIThread), FeatureName, FeatureHandle);                    
                }
            }
        }

        /// <summary>
        /// Maps SHOW to FullScreenStatus ON and HIDE to OFF, updated synchronously on the GUI
        /// thread. Any other state is ignored.
        /// </summary>
        public void OnFullScreenStatusChanged(int State) {
            if (State == PMS_FULLVIEW_STATE_SHOW) {
                if (System.Windows.Application.Current == null) return;
                System.Windows.Application.Current.Dispatcher.Invoke(new SetFullScreenContextInGUIThread(this.execSetFullScreenContextInGUIThread));
            }
            else if (State == PMS_FULLVIEW_STATE_HIDE) {
                if (System.Windows.Application.Current == null) return;
                System.Windows.Application.Current.Dispatcher.Invoke(new SetFullScreenStoppingContextInGUIThread(this.execFullScreenStoppingContextInGUIThread));
            }
        }

        private void execSetFullScreenContextInGUIThread() {
            FullScreenStatus = NSS_SERVER_FULL_SCREEN_STATUS_ON;
        }

        private void execFullScreenStoppingContextInGUIThread() {
            FullScreenStatus = NSS_SERVER_FULL_SCREEN_STATUS_OFF;
        }

        /// <summary>
        /// Only the current controller's DIDDISCONNECTED state is handled. During Logout it just
        /// wakes the waiting thread. Any other disconnect runs the full cleanup on the GUI thread.
        /// </summary>
        public void OnPBCStatusChanged(Object PBCHandle, int State, Dictionary<string, object> Info) {
            if (m_hCSPBC == null) {
                return;
            }

            if (!m_hCSPBC.Equals(PBCHandle)) {
                return;
            }
            switch (State) {
                case PMS_PBC_PARAM_STATUS_DIDDISCONNECTED:
                    if (m_ConnectStatus == NSS_SERVER_CONNECT_STATUS_DISCONNECTING) {
                        m_LogoutCompleteEvent.Set();
                        return;
                    }

                    if (System.Windows.Application.Current == null) return;
                    System.Windows.Application.Current.Dispatcher.Invoke(new SetOutContextInGUIThread(this.execSetOutContextInGUIThread));
                   
                    break;
            }
        }
        private int StartFeatureSelf(NSSFeature Feature, Dictionary<string, object> Options) {
            System.Console.WriteLine("StartFeatureSelf enter!!!");
            int issueRet;

            // Returns -1 unless the feature slot is idle (OUT).
            if (m_FeatureStatue != NSS_SERVER_FEATURE_STATUS_OUT) {
                return -1; // already used
            }
          
            Dictionary<string, object> cmd = new Dictionary<string, object>();

            // Transfer job naming this client as the next presenter. Options are merged afterwards
            // and must not contain JobName, NextName or FeatureID, because Dictionary.Add throws
            // ArgumentException on an existing key.
            cmd["JobName"] = "NS_CMD_Transfer";
            cmd["NextName"] = m_CurrentLoginRecord.m_OwnerID;
            cmd["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
            if (Options != null) {
                foreach (KeyValuePair<string, object> kvp in Options) {
                    cmd.Add(kvp.Key, kvp.Value);
                }
            }
            m_OperationError = 0;

            // Raises FeatureStatusChanged with STARTING. A listener can veto the start by calling
            // CancelOperation, which is checked right after.
            FeatureStatus = NSS_SERVER_FEATURE_STATUS_STARTING;


            if (m_OperationError != 0) {
                issueRet = m_OperationError;
            }
            else {
                // CurrentFeature is set before the job, so BeforeFeatureStart reuses it instead of
                // raising FeatureIncoming. m_hFeatureDT is cleared so the new handle is accepted.
                CurrentFeature = Feature;
                m_hFeatureDT = null;

                m_OperationError = 0;
                CurrentFeature.m_nSSServer = this;

                if (m_OperationError != 0) {
                    issueRet = m_OperationError;
                }
                else {
                    if (m_pWorkingJob != null) {
                        m_pWorkingJob = null;
                    }

                    issueRet = m_CommandAssistant.IssueJobTo(m_CSPBC, "NS_CMD_Transfer",
                        cmd, ref m_pWorkingJob, true, false, 20);
                }
            }

            // Any failure detaches the feature and returns the status to OUT. On success the
            // status stays STARTING until the started callback sets CONNECTED.
            if (issueRet != 0) {
                if (CurrentFeature != null) {
                    CurrentFeature.m_nSSServer = null;
                }
                CurrentFeature = null;

                FeatureStatus = NSS_SERVER_FEATURE_STATUS_OUT;

            }

            return issueRet;
        }

        private int StopFeatureSelf(NSSFeature Feature) {
            int issueRet = 0;
            // Keeps the prior state, CONNECTED or SUSPENDED, so a failed stop can restore it.
            int org_status = m_FeatureStatue;
            Dictionary<string, object> cmd = new Dictionary<string, object>();

            cmd["JobName"] = "NSS_CMD_StopFeature";
            cmd["JoinerID"] = m_CurrentLoginRecord.m_OwnerID;
            cmd["Requester"] = m_CurrentLoginRecord.m_OwnerID;
            cmd["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
            m_OperationError = 0;

            // STOPPING is raised and the feature's OnFeatureStop runs before the cancel check, so
            // both happen even when a listener cancels.
            FeatureStatus = NSS_SERVER_FEATURE_STATUS_STOPPING;

            m_CurrentFeature.OnFeatureStop();

            if (m_OperationError != 0) {
                issueRet = m_OperationError;
            }
            else {
                if (m_pWorkingJob != null) {
                    m_pWorkingJob = null;
                }

                // The stop job goes to the receiver, and PM_PBC_CMD_StopFeature is also sent to
                // the local controller. The second command's result is not checked, and only the
                // job's result decides the return value.
                issueRet = m_CommandAssistant.IssueJobTo(m_CSPBC, "NSS_CMD_StopFeature", cmd,
                    ref m_pWorkingJob, true, false, 20);

                Dictionary<string, object> cmd2 = new Dictionary<string, object>();

                cmd2["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
                m_CSPBC.Command("PM_PBC_CMD_StopFeature", cmd2, null);
            }


            // On failure the saved state is restored, which raises FeatureStatusChanged again. On
            // success the state stays STOPPING until the stopped callback sets OUT.
            if (issueRet != 0) {
                FeatureStatus = org_status;
            }
            return issueRet;
        }

        /// <summary>
        /// Issues only the suspend job and returns its result. Status is left for the suspend
        /// callback.
        /// </summary>
        private int SuspendFeatureSelf(NSSFeature Feature) {
            Dictionary<string, object> cmd = new Dictionary<string, object>();

            cmd["JobName"] = "NSS_CMD_SuspendFeature";
            cmd["JoinerID"] = m_CurrentLoginRecord.m_OwnerID;
            cmd["Requester"] = m_CurrentLoginRecord.m_OwnerID;
            cmd["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            if (m_pWorkingJob != null) {
                m_pWorkingJob = null;
            }

            int issueRet = m_CommandAssistant.IssueJobTo(m_CSPBC, "NSS_CMD_SuspendFeature", cmd,
                ref m_pWorkingJob, true, false);


            return issueRet;
        }

        private int ResumeFeatureSelf(NSSFeature Feature) {
            Dictionary<string, object> cmd = new Dictionary<string, object>();

            cmd["JobName"] = "NSS_CMD_ResumeFeature";
            cmd["JoinerID"] = m_CurrentLoginRecord.m_OwnerID;
            cmd["Requester"] = m_CurrentLoginRecord.m_OwnerID;
            cmd["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            if (m_pWorkingJob != null) {
                m_pWorkingJob = null;
            }

            int issueRet = m_CommandAssistant.IssueJobTo(m_CSPBC, "NSS_CMD_ResumeFeature", cmd,
                ref m_pWorkingJob, true, false);

            return issueRet;
        }

        /// <summary>
        /// Stores the receiver's AdminExist answer for the CheckAdminExist command that Login sends
        /// to old receivers.
        /// </summary>
        private void OnCheckAdminExistReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            System.Console.WriteLine("Check Admin Exist return");
            m_bWorkingAdmExist = (bool)InData["AdminExist"];
        }

        /// <summary>
        /// The receiver switched to conference control. The mode is applied on the GUI thread with
        /// isAdm false, because this client did not take the role itself.
        /// </summary>
        private void OnChangeToConfCtrl(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            if (System.Windows.Application.Current == null) return;
            System.Windows.Application.Current.Dispatcher.Invoke(new SetModeContextInGUIThread(this.execSetModeContextInGUIThread), NSS_SERVER_CONTROL_MODE_CONF_CONTROL, false);
        }

        /// <summary>
        /// The receiver returned to basic mode. The change is applied synchronously on the GUI
        /// thread, and the admin flag is cleared.
        /// </summary>
        private void OnChangeToNormal(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            if (System.Windows.Application.Current == null) return;
            System.Windows.Application.Current.Dispatcher.Invoke(new SetModeContextInGUIThread(this.execSetModeContextInGUIThread), NSS_SERVER_CONTROL_MODE_NORMAL, false);
        }
        private void execStartFeatureRequestInGUIThread(uint FeatureID) {
            StartFeatureRequest(this, FeatureID);
        }
        /// <summary>
        /// The FeatureID defaults to 0 when the command lacks one. BeginInvoke queues the event, so
        /// the command handler returns without waiting for the GUI thread.
        /// </summary>
        private void OnStartFeatureRequest(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            if (System.Windows.Application.Current == null) return;
            uint FeatureID = 0;
            if (InData.ContainsKey("FeatureID")) {
                FeatureID = Convert.ToUInt32(InData["FeatureID"]);
            }
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new StartFeatureRequestInGUIThread(this.execStartFeatureRequestInGUIThread), FeatureID);
        }

        /// <summary>
        /// Ignores commands without a "State" entry. On DISCONNECTED with an active feature, it
        /// sends a stop for the current feature directly to the controller and leaves FeatureStatus
        /// for the controller's callbacks to update.
        /// </summary>
        private void OnCheckPresentState(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            if (System.Windows.Application.Current == null) return;
            int State;
            if (InData.ContainsKey("State")) {
                State = Convert.ToInt32(InData["State"]);
            }
            else {
                return;
            }

            if (State == PMS_STATE_DISCONNECTED)
            {
                if (this.FeatureStatus != NSS_SERVER_FEATURE_STATUS_OUT) {
                        Dictionary<string, object> cmd = new Dictionary<string, object>();

                        cmd["FeatureID"] = NSSFeature.TranslateFeatureID(CurrentFeature.m_FeatureID);
                        m_CSPBC.Command("PM_PBC_CMD_StopFeature", cmd, null);
                }
            }
        }

        /// <summary>
        /// Sets the mode first, so ControlModeChanged listeners still see the previous isAdm value.
        /// </summary>
        private void execSetModeContextInGUIThread(int controlMode, bool bAdm) {
            CurrentControlMode = controlMode;
            isAdm = bAdm;
        }
        private delegate void SetModeContextInGUIThread(int controlMode, bool bAdm);
        private delegate void SetOutContextInGUIThread();
        /// <summary>
        /// Clears all connection state. Pending command-assistant waits are cancelled first, then
        /// OUT is announced while the handlers are still registered. Control mode, isAdm and the
        /// current feature are left as they are, and Login resets the mode and admin flag on the
        /// next connect.
        /// </summary>
        private void execSetOutContextInGUIThread() {
            m_CommandAssistant.CancelWait();

            ConnectStatus = NSS_SERVER_CONNECT_STATUS_OUT;

            CommandManagerManaged playerManager = PMSystem.GetDefaultPMSystem().m_PMPlayer.GetCommandManager();
            if (cmdHandleChangeToConfCtrl != null) {
                playerManager.RemoveCommandHandler("ChangeToConfCtrl", cmdHandleChangeToConfCtrl);
                cmdHandleChangeToConfCtrl = null;
            }
            if (cmdHandleChangeToNormal != null) {
                playerManager.RemoveCommandHandler("ChangeToNormal", cmdHandleChangeToNormal);
                cmdHandleChangeToNormal = null;
            }
            if (cmdHandleAddJoiner != null) {
                playerManager.RemoveCommandHandler("AddJoiner", cmdHandleAddJoiner);
                cmdHandleAddJoiner = null;
            }
            if (cmdHandleRemoveJoiner != null) {
                playerManager.RemoveCommandHandler("RemoveJoiner", cmdHandleRemoveJoiner);
                cmdHandleRemoveJoiner = null;
            }

            if (cmdHandleUpdateAdmUIPlay != null) {
                playerManager.RemoveCommandHandler("UpdateAdmUIPlay", cmdHandleUpdateAdmUIPlay);
                cmdHandleUpdateAdmUIPlay = null;
            }
            if (cmdHandleUpdateAdmUIStop != null) {
                playerManager.RemoveCommandHandler("UpdateAdmUIStop", cmdHandleUpdateAdmUIStop);
                cmdHandleUpdateAdmUIStop = null;
            }
            if (cmdHandleStartFeatureRequest != null)
            {
                playerManager.RemoveCommandHandler("NS_CMD_Replay", cmdHandleStartFeatureRequest);
                cmdHandleStartFeatureRequest = null;
            }

            if (cmdHandleNotifyDSSessionStarted != null)
            {
                playerManager.RemoveCommandHandler("NotifyDS_ShareSessionStarted", cmdHandleNotifyDSSessionStarted);
                cmdHandleNotifyDSSessionStarted = null;
            }

            if (cmdHandleNotifyDSSessionStopped != null)
            {
                playerManager.RemoveCommandHandler("NotifyDS_ShareSessionStopped", cmdHandleNotifyDSSessionStopped);
                cmdHandleNotifyDSSessionStopped = null;
            }

            if (cmdHandleUpdateAdmUIFullScreen != null) {
                playerManager.RemoveCommandHandler("UpdateAdmUIFullScreen", cmdHandleUpdateAdmUIFullScreen);
                cmdHandleUpdateAdmUIFullScreen = null;
            }

            if (cmdHandleCheckPresentState != null) {
                playerManager.RemoveCommandHandler("NSS_CMD_CheckPresentState", cmdHandleCheckPresentState);
                cmdHandleCheckPresentState = null;
            }

            // Drops the controller and its handle together, so OnPBCStatusChanged ignores any
            // later events.
            if (m_CSPBC != null) {
                m_CSPBC = null;
                m_hCSPBC = null;
            }

            m_Joiners.Clear();
        }

        /// <summary>
        /// Accepts the started callback when no handle is recorded yet or the handle matches. A
        /// different handle is logged and ignored without changing the status.
        /// </summary>
        private void execSetScreenMirroringContextInGUIThread(string FeatureName, Object hFeature) {
            if (m_hFeatureDT != null && !m_hFeatureDT.Equals(hFeature)) {
                PMSystem.OutputDebugMessage("Logic error, new running feautre is not the same as the current feature. running feature:{0}, new feature:{1}", m_hFeatureDT, hFeature);
                return;
            }

            m_CurrentFeature.OnFeatureDidStart();

            FeatureStatus = NSS_SERVER_FEATURE_STATUS_CONNECTED;
        }

        /// <summary>
        /// A stop that arrives when the status is already OUT is ignored, so repeated notifications
        /// do nothing.
        /// </summary>
        private void execSetScreenMirrorStoppedContextInGUIThread(string FeatureName, Object hFeature) {

            if (FeatureStatus == NSS_SERVER_FEATURE_STATUS_OUT) {
                return;
            }

            PMSystem.OutputDebugMessage("Mirroring stop, feature handle:0x{0}", m_hFeatureDT);
            if (m_CurrentFeature != null) {
                m_CurrentFeature.OnFeatureDidStop();
            }

            // The handle is cleared and OUT is raised while CurrentFeature is still set, so
            // FeatureStatusChanged listeners can still read it. The feature is detached right
            // after.
            m_hFeatureDT = null;
            FeatureStatus = NSS_SERVER_FEATURE_STATUS_OUT;
            if (CurrentFeature != null) {
                CurrentFeature.m_nSSServer = null;
                CurrentFeature = null;
            }
        }
        /// <summary>
        /// Arrives only for a handle that OnFeatureStatusChanged matched against m_hFeatureDT.
        /// </summary>
        private void execSetScreenSuspendContextInGUIThread(string FeatureName, Object hFeature) {
            FeatureStatus = NSS_SERVER_FEATURE_STATUS_SUSPENDED;
        }


        private void OnSetAttrReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            System.Console.WriteLine("Set Attribute return");

            // FirstAuth overrides the code. For example, ErrorCode 0 with FirstAuth true stores 1,
            // and so does ErrorCode -3 with FirstAuth true. The wait is released only after the
            // value is stored.
            m_WorkingCallError = (int)InData["ErrorCode"];

            if (InData.ContainsKey("FirstAuth") && (bool)InData["FirstAuth"])
            {
                m_WorkingCallError = 1;
            }

            m_CMDReturnEvent.Set();
        }

        /// <summary>
        /// An empty reply leaves the table empty. Each value in the reply, not its key, is a joiner
        /// ID. An ID seen twice is stored once, and the entry matching this login's owner ID
        /// becomes m_Self.
        /// </summary>
        private void OnReturnGetJoinerList(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            if (InData.Count == 0) {
                return;
            }

            foreach (KeyValuePair<string, object> kvp in InData) {
                System.Console.WriteLine("Key = {0}, Value = {1}", kvp.Key, kvp.Value);
                string s = kvp.Value.ToString();
                NSSJoiner j = new NSSJoiner(s, m_CSPBC, this);
                if (!m_Joiners.ContainsKey(s)) {
                    m_Joiners.Add(s, j);
                }

                if (s == m_CurrentLoginRecord.m_OwnerID) {
                    m_Self = j;
                }

                j.FeatureIncoming += m_JoinerFeatureIncomingEventHandler;
            }

        }

        /// <summary>
        /// Only the "JoinerID" entry is used. Dictionary keys are unique, so one call adds at most
        /// one joiner. Listeners run on the command's thread, not through the dispatcher, and
        /// m_Joiners.Add throws ArgumentException for an ID already present.
        /// </summary>
        private void OnAddJoiner(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            Dictionary<string, object> RetJoiners = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kvp in InData) {
                if (kvp.Key != "JoinerID") {
                    continue;
                }
                string s = kvp.Value.ToString();
                NSSJoiner j = new NSSJoiner(s, m_CSPBC, this);
                m_Joiners.Add(s, j);
                j.FeatureIncoming += m_JoinerFeatureIncomingEventHandler;
                RetJoiners.Add(s, j);
            }

            if (RetJoiners.Count > 0) {
                JoinersChanged(this, USR_STATUS_BECOME_IN, RetJoiners);
            }
        }

        /// <summary>
        /// Mirror of OnAddJoiner. It unsubscribes the same handler instance before dropping the
        /// entry and raises JoinersChanged with BECOME_OUT.
        /// </summary>
        private void OnRemoveJoiner(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            Dictionary<string, object> RetJoiners = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kvp in InData) {
                if (kvp.Key != "JoinerID") {
                    continue;
                }
                string s = kvp.Value.ToString();
                NSSJoiner j = (NSSJoiner)m_Joiners[s];
                RetJoiners.Add(s, j);
                j.FeatureIncoming -= m_JoinerFeatureIncomingEventHandler;
                m_Joiners.Remove(s);
            }

            if (RetJoiners.Count > 0) {
                JoinersChanged(this, USR_STATUS_BECOME_OUT, RetJoiners);
            }
        }

        /// <summary>
        /// Admin-side presenter update. Unknown presenters, null entries and this client itself are
        /// skipped, because this client's own status comes from the controller callbacks. A missing
        /// feature name becomes an empty string.
        /// </summary>
        private void OnUpdateAdmUIPlay(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            Object objPresenter = InData["Presenter"];
            if (objPresenter == null) {
                return;
            }
            string Presenter = objPresenter.ToString();

            if (!m_Joiners.ContainsKey(Presenter)) {
                return;
            }

            NSSJoiner j = (NSSJoiner)m_Joiners[Presenter];

            if (j == null) {
                return;
            }

            if (j == m_Self) {
                return;
            }

            Object objFeatureName = InData["FeatureName"];
            string FeatureName = "";
            if (objFeatureName != null) {
                FeatureName = objFeatureName.ToString();
            }

            j.OnFeatureStatusChanged(FeatureName, NSS_SERVER_FEATURE_STATUS_CONNECTED);
        }

        /// <summary>
        /// Same filtering as OnUpdateAdmUIPlay, and it reports the presenter's feature as OUT.
        /// </summary>
        private void OnUpdateAdmUIStop(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            Object objPresenter = InData["Presenter"];
            if (objPresenter == null) {
                return;
            }
            string Presenter = objPresenter.ToString();

            if (!m_Joiners.ContainsKey(Presenter)) {
                return;
            }

            NSSJoiner j = (NSSJoiner)m_Joiners[Presenter];

            if (j == m_Self) {
                return;
            }

            Object objFeatureName = InData["FeatureName"];
            string FeatureName = "";
            if (objFeatureName != null) {
                FeatureName = objFeatureName.ToString();
            }

            j.OnFeatureStatusChanged(FeatureName, NSS_SERVER_FEATURE_STATUS_OUT);
        }

        /// <summary>
        /// For ON, the presenter ID is compared with this client's ID, ignoring case. A match
        /// switches this client's own full-screen state, and otherwise the named joiner is told.
        /// </summary>
        private void OnUpdateAdmUIFullScreen(Dictionary<string, object> InData, Dictionary<string, object> OutData) {
            Object objPresenter = InData["Presenter"];
            string Presenter = objPresenter.ToString();
            Object status = InData["Status"];
            int iStatus = Convert.ToInt32(status.ToString());

            if (iStatus == NSS_SERVER_FULL_SCREEN_STATUS_ON) {
                if (string.Compare(Presenter, m_Self.JoinerID, true) == 0) {
                    OnFullScreenStatusChanged(NSS_SERVER_FULL_SCREEN_STATUS_ON);
                    return;
                }
                NSSJoiner p = (NSSJoiner)m_Joiners[Presenter];
                p.OnFullScreenStatusChanged(NSS_SERVER_FULL_SCREEN_STATUS_ON);
            }
            else if (iStatus == NSS_SERVER_FULL_SCREEN_STATUS_OFF) {
                foreach (KeyValuePair<string, object> kvp in m_Joiners) {
                    if (string.Compare(kvp.Key, m_Self.JoinerID, true) == 0) {
                        if (FullScreenStatus != NSS_SERVER_FULL_SCREEN_STATUS_ON) {
                            continue;
                        }
                        OnFullScreenStatusChanged(NSS_SERVER_FULL_SCREEN_STATUS_OFF);
                        return;
                    }

                    NSSJoiner p = (NSSJoiner)m_Joiners[kvp.Key];
                    if (p.FullScreenStatus == NSS_SERVER_FULL_SCREEN_STATUS_ON) {
                        p.OnFullScreenStatusChanged(NSS_SERVER_FULL_SCREEN_STATUS_OFF);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the ErrorCode for ChangeVideoDimension and then releases the shared wait.
        /// </summary>
        private void OnSetModeReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData) {

            m_WorkingResult = (int)InData["ErrorCode"];

            m_CMDReturnEvent.Set();
        }


        /// <summary>
        /// Forwards a joiner's incoming-feature request, with the joiner as sender, so a listener
        /// can supply the feature object.
        /// </summary>
        private void OnJoinersFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature) {
            if (this.JoinerFeatureIncoming != null) {
                this.JoinerFeatureIncoming(Sender, id, ref bindingFeature);
            }
        }

        /// <summary>
        /// The first caller starts document sharing on the controller and waits for the reply. A
        /// negative code returns null and leaves the count unchanged. Later callers share the same
        /// bound object. For example, two retains give a count of 2.
        /// </summary>
        public PMDocumentShareManaged RetainDocumentShare() {


            if (m_DocumentShareFeature == null) {
                Dictionary<string, object> Info = new Dictionary<string, object>();
                Info["Type"] = 0;
                m_WorkingResult = 0;
                m_CMDReturnEvent.Reset();
                this.PlaybackController.Command("PM_PBC_CMD_StartDocumentShare",
                    Info,
                    new PBCReturnHandler(OnStartDocumentShareReturn));

                NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

                if (m_WorkingResult < 0) {
                    return null;
                }
                m_DocumentShareFeature = new PMDocumentShareManaged();
               PlaybackController.BindFeature("PM_FEATURE_DocumentShare",
                    (PMGUIBridgeManaged)m_DocumentShareFeature);
             }
           
            m_refDocumentShare++;

            return m_DocumentShareFeature;
        }

        /// <summary>
        /// Only the release that brings the count to 0 sends the stop command and drops the shared
        /// object. That command does not wait, and its reply still sets m_CMDReturnEvent. For
        /// example, from a count of 2, the first release only decrements.
        /// </summary>
        public void ReleaseDocumentShare() {
            m_refDocumentShare--;


            if (m_refDocumentShare == 0) {
                Dictionary<string, object> Info = new Dictionary<string, object>();
                Info["Type"] = 0;
                m_WorkingResult = 0;
                this.PlaybackController.Command("PM_PBC_CMD_StopDocumentShare",
                    Info,
                    new PBCReturnHandler(OnStartDocumentShareReturn));

                m_DocumentShareFeature = null;
            }
        }

        /// <summary>
        /// Serves both the start and the stop document-share replies. It writes m_WorkingResult and
        /// then releases the shared wait.
        /// </summary>
        private void OnStartDocumentShareReturn(Dictionary<string, object> InData,
               Dictionary<string, object> OutData) {
            m_WorkingResult = (int)InData["ErrorCode"];

            m_CMDReturnEvent.Set();
        }
        /// <summary>
        /// The command carries FileCount and entries File0 to File{n-1}, each a Base64 string of a
        /// UTF-8 path. For example, FileCount 2 reads File0 and File1. Paths are decoded on the
        /// command's thread, and the event is queued for the GUI thread with Type 0.
        /// </summary>
        private void OnNotifyDSSessionStarted(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            if (System.Windows.Application.Current == null) return;
            uint SessionID = Convert.ToUInt32(InData["SessionID"]);
            string FromJoiner = (string)InData["FromJoinerID"];

            List<string> FilePathes = new List<string>();
            int FileCount = Convert.ToInt32(InData["FileCount"]);

            for (int i = 0; i < FileCount; i++) {
                string Key = "File" + Convert.ToString(i);
                byte[] bs = Convert.FromBase64String((string)InData[Key]);
                string s = Encoding.UTF8.GetString(bs);
                FilePathes.Add(@s);
            }
           
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                { 
                    this.DocumentShareEvent(this, 0, FromJoiner, SessionID, FileCount, FilePathes);
                }));
        }

        /// <summary>
        /// Queues a Type 1 event for the GUI thread with no files, carrying only the session ID and
        /// the sending joiner.
        /// </summary>
        private void OnNotifyDSSessionStopped(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            if (System.Windows.Application.Current == null) return;
            uint SessionID = Convert.ToUInt32(InData["SessionID"]);
            string FromJoiner = (string)InData["FromJoinerID"];

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.DocumentShareEvent(this, 1, FromJoiner, SessionID, 0, null);
                }));
        }
    }
}
