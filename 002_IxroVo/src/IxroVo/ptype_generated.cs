namespace IxroVo
{
    public enum DVMDisplayMode
    {
        /// <summary>
        /// Mode numbers do not equal view counts: kFourView is 3 and k16View is 4.
        /// </summary>
        kModeNone = -1,
        kModeAuto = 0,
        kOneView = 1,
        kDualView = 2,
        kFourView = 3,
        k16View = 4
    }
    /// <summary>
    /// Managed version for definition NSInformWallManager::NSIWWallLayoutType.
    /// </summary>
    public enum NSIWWallLayoutType
    {
        /// <summary>
        /// Negative values are relative steps from the current layout, not view counts.
        /// </summary>
        kIWWL_Previous = -1,
        kIWWL_Next = -2,
        kIWWL_None = 0,
        /// <summary>
        /// From here the value equals the number of views on the wall, e.g. kIWWL_FourView is 4.
        /// </summary>
        kIWWL_OneView = 1,
        kIWWL_DualView = 2,
        kIWWL_ThreeView = 3,
        kIWWL_FourView = 4,
        kIWWL_FiveView = 5,
        kIWWL_SixView = 6,
        kIWWL_SevenView = 7,
        kIWWL_EightView = 8,
        kIWWL_NightView = 9,
        kIWWL_TenView = 10,
        kIWWL_ElevenView = 11,
        kIWWL_TwelveView = 12
    }
    /// <summary>
    /// Managed version for definition NSInformWallManager::NSIWWallErrorCode.
    /// </summary>
    public enum NSIWWallErrorCode
    {
        kIWRC_ViewNotFound = -7,
        kIWRC_BufferFull = -6,
        kIWRC_NotReadyForRender = -5,
        kIWRC_RenderError = -4,
        kIWRC_InitRenderingEngineFailed = -3,
        kIWRC_LayoutTypeWrong = -2,
        kIWRC_LayoutTypeNotAdaptInformViews = -1,
        /// <summary>
        /// Zero is success, negatives are failures, and kIWRC_NoFrameRendered is a positive,
        /// non-failing result.
        /// </summary>
        kIWRC_NoErr = 0,
        kIWRC_NoFrameRendered = 1
    }
    /// <summary>
    /// Managed version for definition NSInformWallManager::NSIWRenderFormat.
    /// </summary>
    public enum NSIWRenderFormat
    {
        kIWRF_h264 = 2,
        kIWRF_mjpeg = 3
    }
    public enum BMServerAttribute
    {
        SA_NONE = 0,
        /// <summary>
        /// Bit flags that may be combined, e.g. both set gives 3.
        /// </summary>
        SA_EmptyPassword = (1 << 0),
        SA_SupportMultiCast = (1 << 1)
    }
    public enum BelongingsState
    {
        BS_NotExist = 0,
        BS_Discovered,
        BS_Self,
        BELONGINGS_STATE_DISCOVERED = BS_Discovered,
        BELONGINGS_STATE_LOST = BS_NotExist,
        STATE_DISAPPEAR = BS_NotExist,
        /// <summary>
        /// Listed by hand and probed by address: states of their own.
        /// </summary>
        BS_LISTED = 3,
        SynBelongingsState_ProbeFinished = 4
    }
    public enum DiscoveryWay
    {
        DC_MANUAL = 0,
        DC_Lan,
        DC_Jingle,
        DISCOVERY_WAY_IP = DC_Lan,
        DiscoveryWay_Bonjour = DC_Lan,
        DISCOVERY_WAY_CLOUD = DC_Jingle,
        DiscoveryWay_XMPP = DC_Jingle,
        /// <summary>
        /// A receiver reached over the dongle's Wi-Fi, and a record no longer valid.
        /// </summary>
        DISCOVERY_WAY_WIFI = 3,
        DiscoveryWay_INVALIDE = -1
    }
    public enum DSEvent
    {
        /// <summary>
        /// Powers of two so several events can be reported together, e.g. open complete with data
        /// available is 3.
        /// </summary>
        kNone		   = 0,
        kOpenComplete  = 1,
        kDataAvailable = 2,
        kSpaceAvailable= 4,
        kErrorOccurred = 8,
        kEndEncountered= 16
    }
    /// <summary>
    /// Managed version for definition NSInformWallManager::NSSError.
    /// </summary>
    public enum NSSError
    {
        /// <summary>
        /// Zero is success; every error is negative.
        /// </summary>
        kNSSError_NoError = 0,
        kNSSErrorCode_GenericError = -1,
        kNSSErrorCode_ArgError = -2,
        kNSSErrorCode_JoinerNotExist = -3,
        kNSSErrorCode_PresenterNotExist = -4,
        kNSSErrorCode_FeatureNotSupport = -5,
        kNSSErrorCode_FeatureExist = -6,
        kNSSErrorCode_OtherTaskInprogress = -7,
        kNSSErrorCode_PresenterExist = -8,
        kNSSErrorCode_TimeOut = -9,
        kNSSErrorCode_SendCommandFailed = -10,
        kNSSErrorCode_AcquireDisplayViewFailed = -11,
        kNSSErrorCode_ChangeDisplayModeFailed = -12
    }
    public enum LoggingSeverity
    {
        /// <summary>
        /// Ordered from least to most severe, so a numeric comparison picks a threshold.
        /// </summary>
        LS_SENSITIVE,
        LS_VERBOSE,
        LS_INFO,
        LS_WARNING,
        LS_ERROR
    }
    /// <summary>
    /// Managed version for definition PM_MANAGEMENT_Export::PMMsgDataExchangeType.
    /// </summary>
    public enum PMMsgDataExchangeType
    {
        kOne2One = 0
    }
    /// <summary>
    /// Managed version for definition PMBC_Management_Export::PMConferenceStatus.
    /// </summary>
    public enum PMConferenceStatus : uint
    {
        /// <summary>
        /// Sequential codes, not bit flags; kJoinerChangeAttribute (3) is not the two others
        /// combined.
        /// </summary>
        kJoinerNew = 0x00000001,
        kJoinerLeave = 0x00000002,
        kJoinerChangeAttribute = 0x00000003
    }
    /// <summary>
    /// Managed version for definition PMBC_Management_Export::PMConferenceRoleType.
    /// </summary>
    public enum PMConferenceRoleType : uint
    {
        /// <summary>
        /// kRoleMix is 3 as a value of its own, not used as a mask of basic and admin.
        /// </summary>
        kRoleBasic = 0x00000001,
        kRoleAdm = 0x00000002,
        kRoleMix = 0x00000003
    }
    /// <summary>
    /// Managed version for definition PMHIDData_Export::PMHIDAction.
    /// </summary>
    public enum PMHIDAction
    {
        /// <summary>
        /// Values follow the native PMHIDAction numbering and must stay in step with it.
        /// </summary>
        kAMOUSE_MOVE = 0,
        kAMOUSE_LEFT_BUTTON_DOWN = 1,
        kAMOUSE_LEFT_BUTTON_UP = 2,
        kAMOUSE_RIGHT_BUTTON_DOWN = 3,
        kAMOUSE_RIGHT_BUTTON_UP = 4,
        kAMOUSE_MIDDLE_BUTTON_DOWN = 5,
        kAMOUSE_MIDDLE_BUTTON_UP = 6,
        kAMOUSE_WHEEL = 7,
        kAKEYBOARD_KEYDOWN = 8,
        kAKEYBOARD_KEYUP = 9,
        kARC_PGUP = 10,
        kARC_PGDN = 11,
        kARC_SLIDESHOW = 12,
        kAKEYBOARD_SPECIAL_KEYDOWN = 13,
        kAKEYBOARD_SPECIAL_KEYUP = 14,
        kAMOUSE_DOUBLE_CLICK = 15,
        kATOUCH_MOVE = 16,
        kATOUCH_DOWN = 17,
        kATOUCH_UP = 18
    }
    /// <summary>
    /// Managed version for definition PMHIDData_Export::PMHIDKey.
    /// </summary>
    public enum PMHIDKey
    {
        /// <summary>
        /// The trailing comments give the native key codes each value maps to.
        /// </summary>
        kKBWINKEY = 0, //Left Windows Key:0xFFEB Right Windows Key:0xFFEC
        kKBARROW_UP = 1,    //0xFF52
        kKBARROW_DOWN = 2,  //0xFF54
        kKBARROW_LEFT = 3,  //0xFF51
        kKBARROW_RIGHT = 4,     //0xFF53
        kKBCONTROL = 5,     //Left Ctrl:0xFFE3 Right Ctrl:0xFFE4
        kKBALTGR = 6,     //Left Alt:0xFFE9 Right Alt:0xFFEA
        kKBINSERT = 7,     //0xFF63
        kKBDELETE = 8,     //0xFFFF
        kKBHOME = 9,     //0xFF50
        kKBEND = 10,     //0xFF57
        kKBPAGE_UP = 11,  //0xFF55
        kKBPAGE_DOWN = 12,  //0xFF56
        kKBPRINT_SCREEN = 13, //0xFF61
        kKBSCROLL_LOCK = 14, //0xFF14
        kKBPAUSE = 15, //0xFF13
        kKBENTER = 16 //Left Enter:10 Right Enter:21
    }
    /// <summary>
    /// Managed version for definition PMHIDData_Export::PMHIDType.
    /// </summary>
    public enum PMHIDType
    {
        kTypeNone = 0,
        kTypeMouse,
        kTypeKeyboard,
        kTypeRC,
        kTypeTouch
    }
    /// <summary>
    /// Managed version for definition sPMConfigNotification::PMCommandType.
    /// </summary>
    public enum PMCommandType
    {
        kCommand_PMS = 0,
        kCommand_Show = 1,
        /// <summary>
        /// Feature-specific commands begin at 100, leaving room below for general command types.
        /// </summary>
        kCommand_Feature_Specific = 100
    }
    /// <summary>
    /// Managed version for definition PMPlayerWin_Export::PMDeviceType.
    /// </summary>
    public enum PMDeviceType
    {
        kDevice_iPad = 0,
        kDevice_iPad2 = 1,
        kDevice_iPhone = 2,
        kDevice_iPod_touch = 3,
        kDevice_WinPC = 4,
        kDevice_MacPC = 5,
        kDevice_LinuxDevice = 6,
        kDevice_RTD1185v1 = 7,
        kDevice_RTD1185v2 = 8,
        kDevice_AndroidPhone = 9,
        kDevice_AndroidTablet = 10,
        kDevice_Chrome = 11,
        /// <summary>
        /// Sentinel for unrecognised devices, set apart from the sequential device ids.
        /// </summary>
        kDevice_Unknown = 0xFFFF
    }
    /// <summary>
    /// Managed version for definition PMPlayerWin_Export::PMEncoderConfigFlag.
    /// </summary>
    public enum PMEncoderConfigFlag
    {
        /// <summary>
        /// Bit flags telling which encoder settings are present; a config may carry several, e.g.
        /// bitrate with rate control mode is 3.
        /// </summary>
        kVEConfigNone = 0,                      /// No meaning.
        kVEConfigRateControlMode = (1 << 0),    /// EncoderRateControlMode.
        kVEConfig_bitrate = (1 << 1),           /// bitrate
        kVEConfig_qp_constant = (1 << 2),       /// qp(quality) constant for CQP,CRF rate control mode.
        kVEConfig_ip_factor = (1 << 3),         /// ip factor for CQP rate control mode.
        kVEConfig_pb_factor = (1 << 4),         /// pb factor for CQP rate control mode.
        kVEConfig_rf_constant = (1 << 5),       /// rf constant for CRF rate control mode.
        kVEConfig_vbv_buffer_size = (1 << 6),   /// VBV buffer size in KBs.
        kVEConfig_vbv_max_bitrate = (1 << 7),   /// VBV max. bitrate in KBps. here only for X264
        kVEConfig_intra_refresh = (1 << 8),     /// Use intra refresh instead of IDR frames.
        kVEConfig_deblocking = (1 << 9),        /// deblocking
        kVEConfig_bSliceThread = (1 << 10),     /// 0:bSliceThread=off, 1:bSliceThread=on, pixel multi thread
        kVEConfig_nThread = (1 << 11),          /// 0: nThread=auto, 1-? nThread = number of threads in thread pool
        kVEConfig_TuneType = (1 << 12),         /// tune type
        kVEConfig_SpeedType = (1 << 13),        /// speed type
        kVEConfig_ProfileType = (1 << 14)       /// profile type, like baseline, high ....
    }
    /// <summary>
    /// Managed version for definition PMPlayerErr::PMError.
    /// </summary>
    public enum PMError
    {
        /// <summary>
        /// Zero is success; the errors are negative, and -1 and -2 are not used.
        /// </summary>
        kError_Success = 0,
        kError_NotSupport = -3,
        kError_FeatureExist = -4,
        kError_FeatureNotRunning = -5
    }
    /// <summary>
    /// Managed version for definition PMPlayerManaged_Export::PMFeatureOptions.
    /// </summary>
    public enum PMFeatureOptions : uint
    {
        /// <summary>
        /// Bit flags listed out of numeric order; kFeatureOptionKeymapUnicode (4) sits below the
        /// value 8.
        /// </summary>
        kFeatureOptionHIDControl = 1,
        kFeatureOptionAVSync = 2,
        kFeatureOption2AFrame1Packet = 8,
        kFeatureOptionKeymapUnicode = 4,
        kFeatureOptionCommand = 16,
        kFeatureOptionData = 32,
        kFeatureOptionEncoderMultiThread = 128,
        kFeatureOptionHeadingVideo = 256,
        kFeatureOptionAudio = 512,
        kFeatureOptionHIDControl2 = 1024,
        kFeatureOptionSelfConfigAVStream = 2048,
        kFeatureOptionHIDControl3 = 8192,
        /// <summary>
        /// High bit kept well above the other options so it cannot overlap them.
        /// </summary>
        kFeatureOptionInitAudioSuspend = 0x1000000
    }
    /// <summary>
    /// Managed version for definition PMFeatureIFM_Export::PMFeatureRequirement.
    /// </summary>
    public enum PMFeatureRequirement : uint
    {
        /// <summary>
        /// Container, video codec and audio codec flags sit in separate bit ranges and may be
        /// combined, e.g. MPEG-TS with H.264 is 258.
        /// </summary>
        kFeatureRequireDefault = 0,
        kFeatureRequireVideoContainerES = 1,
        kFeatureRequireVideoContainerMPEGTS = 2,
        kFeatureRequireVideoContainerMJPEG = 4,
        kFeatureRequireVideoCodecH264 = 256,
        kFeatureRequireAudioCodecPCM = 4096,
        kFeatureRequireAudioCodecAAC = 8192
    }
    /// <summary>
    /// Managed version for definition PMFeatureIFM_Export::PMFeatureType.
    /// </summary>
    public enum PMFeatureType : uint
    {
        /// <summary>
        /// Bit flags; a set of feature types is their OR, e.g. desktop with camera is 3.
        /// </summary>
        kFeatureTypeNoneFlag = 0,
        kFeatureTypeDesktopFlag = 1,
        kFeatureTypeCamFlag = 2,
        kFeatureTypePushDesktopFlag = 4,
        kFeatureTypePushCamFlag = 8,
        kFeatureTypeDTVFlag = 16,
        kFeatureTypeGrabberFlag = 32,
        kFeatureTypeImageCastFlag = 64,
        kFeatureTypeConferenceInfoFlag = 128,
        kFeatureTypeFileTransporterFlag = 256,
        kFeatureTypeOnlyRXFlag = 512,
        kFeatureTypePhotoSessionFlag = 1024,
        kFeatureTypeDesktopCopyFlag = 2048
    }
    /// <summary>
    /// Managed version for definition PMManagement_Export::PMCheckPointType.
    /// </summary>
    public enum PMCheckPointType
    {
        kCP_PMS_Inited = 0,
        kCP_PMS_ServiceStarted = 1,
        kCP_PMS_ServiceStopped = 2,
        kCP_First_iFrame_Start = 3,
        kCP_First_iFrame_Received = 4,
        kCP_First_Feature_Stopped = 5,
        kCP_First_Feature_Wait = 6,
        kCP_PBC_Stopped = 7
    }
    /// <summary>
    /// Managed version for definition PMManagement_Export::PMDomainStatus.
    /// </summary>
    public enum PMDomainStatus
    {
        kPMSLiveDomain_Out = 0,
        kPMSLiveDomain_In = 1,
        kPMSLiveDomain_LoginProgress = 2,
        kPMSLiveDomain_LogoutProgress = 3,
        kPMSLiveDomain_Error_UnAuthorized = 4,
        PMDomainAuthorized = kPMSLiveDomain_In
    }
    /// <summary>
    /// Managed version for definition PMManagement_Export::PMHostType.
    /// </summary>
    public enum PMDS_Type
    {
        kDSType_Host = 0,
        kDSType_Client = 1
    }
    /// <summary>
    /// Managed version for definition PMManagement_Export::PMPlayerError.
    /// </summary>
    public enum PMPlayerError
    {
        /// <summary>
        /// Zero means no error and every other value is a positive error code, unlike the negative
        /// codes of PMError.
        /// </summary>
        kPMSError_NoError = 0,
        kPMSError_FeatureNotSupport = 1,
        kPMSError_PeerUnreachable = 2,
        kPMSError_PeerNotAccept = 3,
        kPMSError_AuthenticationFailed = 4,
        kPMSError_Command_HandlerNotFound = 5,
        kPMSError_Command_ParseError = 6,
        kPMSError_OtherError = 7,
        kPMSError_PeerNotAccept_MaxClient = 8,
        kPMSError_PeerNotAccept_FeatureExist = 9,
        kPMSError_Channel_Block = 10,
        kPMSError_PeerNotAccept_JoinerExist = 11,
        kPMSError_PeerNotAccept_NotCompatible = 12,
        kPMSError_SystemBusy = 13,
        kPMSError_FeatureLimitation = 14,
        kPMSError_PeerNotAccept_NotAllow = 15,
        kPM_ERR_OK = kPMSError_NoError,
        PM_ERROR_SUCCESS = kPMSError_NoError,
        Success = kPMSError_NoError,
        kPMSError_OK = kPMSError_NoError,
        PMPlayerErrorNone = kPMSError_NoError,
        kPM_ERR_Connect_failed = kPMSError_PeerUnreachable,
        PMPlayerErrorNotFound = kPMSError_PeerUnreachable,
        PMPlayerErrorForbidden = kPMSError_PeerNotAccept,
        PMPlayerErrorAuthenticationFailed = kPMSError_AuthenticationFailed,
        PMPlayerErrorOthers = kPMSError_OtherError,
        PMPlayerErrorForbidden_MaxUser = kPMSError_PeerNotAccept_MaxClient,
        kPMSError_Busy = kPMSError_PeerNotAccept_JoinerExist,
        kPMSError_UnknownMessage = kPMSError_PeerNotAccept_NotCompatible,
        kPM_ERR_Former_Not_Support = kPMSError_PeerNotAccept_NotCompatible,
        PMPlayerErrorVersionIncompatible = kPMSError_PeerNotAccept_NotCompatible,
        PMPlayerErrorUSBServerIsBusy = kPMSError_SystemBusy,
        kPMSError_NotAllow = kPMSError_PeerNotAccept_NotAllow,
        PMPlayerErrorGlobalRxBackChannelNotAllow = kPMSError_PeerNotAccept_NotAllow,
        /// <summary>
        /// Codes the client sets itself: its window was closed, or it is logged in already.
        /// </summary>
        PMPlayerErrorWindowClosed = 16,
        kPM_ERR_Already_logined = 17
    }
    /// <summary>
    /// Managed version for definition PMManagement_Export::PMState.
    /// </summary>
    public enum PMState
    {
        /// <summary>
        /// Values start at 1000, keeping them apart from the small task-state codes in PMTaskState.
        /// </summary>
        kState_Uninit = 1000,
        kState_Init = 1001,
        kState_Running = 1002,
        kState_Stopping = 1003,
        kState_Stopped = 1004,
        kState_Paused = 1005,
        kState_Exception = 1006,
        kState_Exit = 1007,
        kState_InSession = 1008,
        kState_OutSession = 1009
    }
    /// <summary>
    /// Managed version for definition PMPlayerManaged_Export::PMStream_AttributeSet.
    /// </summary>
    public enum PMStream_AttributeSet
    {
        kStreamAS_Presentation = 1,
        kStreamAS_Video = 2,
        kStreamAS_VideoDimension = 3,
        kAttrSet_StreamType_Display = kStreamAS_Presentation,
        kAttrSet_StreamType_Video = kStreamAS_Video,
        PMS_STREAM_SetDimension = kStreamAS_VideoDimension
    }
    /// <summary>
    /// Managed version for definition PMManagement_Export::PMTaskState.
    /// </summary>
    public enum PMTaskState
    {
        kStateUninit = 0,
        kStateInit = 1,
        kStateStarted = 2,
        kStateStopped = 3,
        kStateNewInfo = 4,
        kStateDone = 5,
        kStateError = 6,
        kStateSummaryInfo = 7
    }
    /// <summary>
    /// Managed version for definition PMGUIBridgeWin_Export::NSSRoleType.
    /// </summary>
    public enum NSSRoleType
    {
        kNSSRoleType_Basic = 1,
        kNSSRoleType_Adm = 2,
        kNSSRoleType_Mix = 3
    }
    /// <summary>
    /// Managed version for definition PMDataService_Export::ePM_DataEvent.
    /// </summary>
    public enum ePM_DataEvent
    {
        PM_DTS_EVT_RECVDATA = DSEvent.kDataAvailable
    }
    /// <summary>
    /// Attribute bits of a receiver record (m_Attr).
    /// </summary>
    public enum PMPlayerAttend
    {
        AT_NO_UPDATE_PWD = BMServerAttribute.SA_EmptyPassword
    }
}
