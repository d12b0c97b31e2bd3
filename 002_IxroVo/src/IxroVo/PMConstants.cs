/*
 * Holds only string constants, with no state, naming services, features, feature configuration
 * keys, player commands, executor operations, service parameters and notifications exchanged as
 * key-value entries. Each command or operation string is followed by the keys of its arguments,
 * data or return values. Key strings such as "FeatureID", "JoinerID", "Width" and "ErrorCode"
 * recur in many messages, so only the command string separates them. Executor names sit beside the
 * operation strings of their section. Const values are compiled into callers, so editing one
 * requires rebuilding each assembly that uses it.
 */
using System;

namespace IxroVo
{
    /// <summary>
    /// Shares the "ErrorCode" result key with NSSConstants.ReturnCode and the operation return
    /// codes below, so a result is read under one key whichever command produced it.
    /// </summary>
    public sealed class PMConstants
    {
        //--------------------------------------------------------------------
        //
        // Common key and value
        //
        //--------------------------------------------------------------------
        public const String ReturnCode = "ErrorCode";
        /// <summary>
        /// Checkpoint notification name and the "VALUE" key of its payload; NSSConstants points
        /// here for this name.
        /// </summary>
        public const String NOTIFICATION_CHECKPOINTS = "Notification_CheckPoints";
        public const String NOTIFICATION_Value = "VALUE";

        //--------------------------------------------------------------------
        //
        // Service Names
        //
        //--------------------------------------------------------------------

        public const String Com_CommandService = "PMCom_CommandService";
        /// <summary>
        /// Service names: two carry the "PMCom_" prefix and the conference one "PBC_".
        /// </summary>
        public const String Com_DataService = "PMCom_DataService";
        public const String PBC_ConferenceService = "PBC_ConferenceService";

        //--------------------------------------------------------------------
        //
        // Feature keys and values
        //
        //--------------------------------------------------------------------

        //feature names
        public const String FEATURE_DESKTOP = "PM_Feature_Desktop";
        /// <summary>
        /// Feature names differ in letter case: "PM_Feature_" for desktop and camera but
        /// "PM_FEATURE_" for file transport and document share. Case-sensitive comparisons must use
        /// these exact values.
        /// </summary>
        public const String FEATURE_CAM = "PM_Feature_Cam";
        public const String FEATURE_FileTransporter = "PM_FEATURE_FileTransporter";
        public const String FEATURE_DocumentShare = "PM_FEATURE_DocumentShare";

        //feature configs
        //desktop configures
        public const String FEATURE_DESKTOP_Config_Reconstruct = "PM_Desktop_Reconstruct";
        /// <summary>
        /// Desktop feature config keys; the multicast flag is named DESKTOP_CONFIG_ rather than
        /// FEATURE_DESKTOP_Config_, but its value keeps the "PM_Desktop_" pattern.
        /// </summary>
        public const String FEATURE_DESKTOP_Config_Password = "PM_Desktop_Password";
        public const String DESKTOP_CONFIG_SUPPORTMULTICAST = "PM_Desktop_SupportMultiCast";
        /// <summary>
        /// "PM_Desktop_Enable" is the desktop counterpart of FEATURE_FT_Config_Enable,
        /// "PM_FT_Enable".
        /// </summary>
        public const String FEATURE_DESKTOP_Config_Enable = "PM_Desktop_Enable";

        //The following items are used by WX only.
        public const String FEATURE_DESKTOP_Config_DisableAero = "Desktop_Win_Options_DisableAero";
        /// <summary>
        /// In this group the aero key uses a "Desktop_Win_Options_" value with no "PM_" prefix, the
        /// blending keys use "PM_Desktop_Config_", and the rest use "PM_Desktop_".
        /// </summary>
        public const String FEATURE_DESKTOP_Config_Overlay_Blending = "PM_Desktop_Config_Overlay_Blending";
        public const String FEATURE_DESKTOP_Config_Cursor_Blending = "PM_Desktop_Config_Cursor_Blending";
        public const String FEATURE_DESKTOP_Config_Extended = "PM_Desktop_Extended";
        /// <summary>
        /// Paired with the Extended key; its value adds "_DisplayName" to the same stem.
        /// </summary>
        public const String FEATURE_DESKTOP_Config_ExtendedDisplayName = "PM_Desktop_Extended_DisplayName";
        public const String FEATURE_DESKTOP_Config_MirrorMain = "PM_Desktop_MirrorMain";
        public const String FEATURE_DESKTOP_Config_AutoAdjust = "PM_Desktop_Auto_Adjust";
        public const String FEATURE_DESKTOP_Config_MirrorArea = "PM_Desktop_MirrorArea";
        /// <summary>
        /// MirrorArea and MirrorAreaChange are distinct keys. The four entries below give the area
        /// as left, top, width and height, all under the "PM_Desktop_MirrorArea_" stem.
        /// </summary>
        public const String FEATURE_DESKTOP_Config_MirrorAreaChange = "PM_Desktop_MirrorArea_Change";

        public const String FEATURE_DESKTOP_Config_MirrorArea_Left = "PM_Desktop_MirrorArea_Left";
        public const String FEATURE_DESKTOP_Config_MirrorArea_Top = "PM_Desktop_MirrorArea_Top";
        public const String FEATURE_DESKTOP_Config_MirrorArea_Width = "PM_Desktop_MirrorArea_Width";
        public const String FEATURE_DESKTOP_Config_MirrorArea_Height = "PM_Desktop_MirrorArea_Height";

        //file transfer configures
        public const String FEATURE_FT_Config_Enable = "PM_FT_Enable";
        /// <summary>
        /// Unlike the file-transfer keys around it, the default root path is the bare string "root"
        /// with no "PM_FT_" prefix.
        /// </summary>
        public const String FEATURE_FT_Config_DefaultRootPath = "root";
        public const String FEATURE_FT_Config_RootPaths = "PM_FT_RootPaths";

        //requirement and support options
        public const String FEATURE_Requirement = "PM_Feature_Requirement";
        /// <summary>
        /// The requirement key is feature-wide, but the support-options value carries the desktop
        /// prefix "PM_Desktop_". PBC_CMD_STARTFEATURE has its own "Requirement" argument with a
        /// different string.
        /// </summary>
        public const String FEATURE_SupportOptions = "PM_Desktop_SupportOptions";

        //For PMS_Player only, provides the Display's ID to the feature, so the feature can get the display's attribute
        public const String FEATURE_Property_DisplayID = "DisplayID";

        //Audio Receiver
        public const String VS_AudioReceiver_Active = "VS_Audio_Receiver_Active";
        /// <summary>
        /// The decoder string "Decoder_AAC" has no "VS_" prefix, unlike the activation key above
        /// it.
        /// </summary>
        public const String VS_AudioDecoder_AAC = "Decoder_AAC";

        //-----------------------------------------------
        //
        // Video Stream Feature Configs
        //
        //-----------------------------------------------

        //Video Stream Configuration
        public const String VIDEO_STREAM_Config_Default = "Default";
        /// <summary>
        /// FPS key for the video stream; VIDEO_STREAM_Config_Default is the plain word "Default".
        /// </summary>
        public const String VIDEO_STREAM_Config_FPS = "PM_Feature_Video_FPS";

        /// <summary>
        /// Encoder name and filter name use the "PM_VSP_" stem, while the option keys below use
        /// "PM_VS_VideoEncoder_Option_".
        /// </summary>
        public const String VIDEO_STREAM_Config_VideoEncoderName = "PM_VSP_VSVideoEncoder_Name";
        public const String VIDEO_STREAM_Config_VideoEncoderFilterName = "PM_VSP_VSPFilter_Name";
        public const String VIDEO_STREAM_Config_VideoEncoderOption_Profile = "PM_VS_VideoEncoder_Option_Profile";
        public const String VIDEO_STREAM_Config_VideoEncoderOption_BitRate = "PM_VS_VideoEncoder_Option_BitRate";
        public const String VIDEO_STREAM_Config_VideoEncoderOption_Flags = "PM_VS_VideoEncoder_Option_Flags";
        /// <summary>
        /// The OEM key is an option set, separate from the single option keys Profile, BitRate and
        /// Flags.
        /// </summary>
        public const String VIDEO_STREAM_Config_VideoEncoderOptionSet_OEM = "PM_VS_VideoEncoder_OptionSet_OEM";

        /// <summary>
        /// Decoder-side names use "PM_VSC_" where the encoder side uses "PM_VSP_". The two filter
        /// keys differ the same way: "PM_VSC_VSFilter_Name" against "PM_VSP_VSPFilter_Name".
        /// </summary>
        public const String VIDEO_STREAM_Config_VideoDecoderName = "PM_VSC_VSVideoDecoder_Name";
        public const String VIDEO_STREAM_Config_VideoDecoderOptionSet_QuickSync = "PM_VS_VideoDecoder_OptionSetQS";
        public const String VIDEO_STREAM_Config_VideoFilterName = "PM_VSC_VSFilter_Name";

        /// <summary>
        /// Every decoder option key uses the "PM_VS_VideoDecoder_Option_" stem, and the scheduling
        /// type is shortened to "_ST" in its value.
        /// </summary>
        public const String VIDEO_STREAM_Config_VideoDecoderOption_MemType = "PM_VS_VideoDecoder_Option_MemType";
        public const String VIDEO_STREAM_Config_VideoDecoderOption_GPUCopy = "PM_VS_VideoDecoder_Option_GPUCopy";
        public const String VIDEO_STREAM_Config_VideoDecoderOption_Deinterlace = "PM_VS_VideoDecoder_Option_Deinterlace";
        public const String VIDEO_STREAM_Config_VideoDecoderOption_ThreadNum = "PM_VS_VideoDecoder_Option_ThreadNum";
        public const String VIDEO_STREAM_Config_VideoDecoderOption_SchedulingType = "PM_VS_VideoDecoder_Option_ST";
        public const String VIDEO_STREAM_Config_VideoDecoderOption_Priority = "PM_VS_VideoDecoder_Option_Priority";
        public const String VIDEO_STREAM_Config_VideoDecoderOption_AsyncDepth = "PM_VS_VideoDecoder_Option_AsyncDepth";

        //Supported Video Decoders
        public const String VIDEO_STREAM_Config_VideoDecoder_QuickSync = "Video_Decoder_QuickSync";
        /// <summary>
        /// A property string in the "PM_Property_" family, like VIDEO_STREAM_RenderType, rather
        /// than a config key like its neighbours.
        /// </summary>
        public const String VIDEO_STREAM_Decoder_HasQuickSync = "PM_Property_Decoder_HasQS264";//video stream client supporting quick sync 
        /// <summary>
        /// Decoder identifiers: two use "Video_Decoder_" while the software one is
        /// "VIDEO_DECODER_Software_h264", so they must be compared exactly as written.
        /// </summary>
        public const String VIDEO_STREAM_Config_VideoDecoder_ffmpeg = "Video_Decoder_ffmpeg";
        public const String VIDEO_STREAM_Config_VideoDecoder_Software_h264 = "VIDEO_DECODER_Software_h264";

        //-----------------------------------------------
        //
        // Video Stream video Feature apis
        //
        //-----------------------------------------------

        //GetInfo
        public const String VIDEO_STREAM_RenderType = "PM_Property_RenderType";

        //Only Support On Video Stream Source Side, and typically used in WX platform for getting better performance on High DPI devices
        public const String VIDEO_STREAM_Config_ScaleDownHIDPI = "PM_VS_Scale_Down_HiDPI";//"PM_VS_Scale_Down_HiDPI"
        /// <summary>
        /// The width and height bounds go with VIDEO_STREAM_Config_ScaleDownHIDPI and share its
        /// "PM_VS_Scale_Down_HiDPI" stem.
        /// </summary>
        public const String VIDEO_STREAM_Config_ScaleDownHIDPI_Bound_Width = "PM_VS_Scale_Down_HiDPI_Width";//"PM_VS_Scale_Down_HiDPI_Width"
        public const String VIDEO_STREAM_Config_ScaleDownHIDPI_Bound_Height = "PM_VS_Scale_Down_HiDPI_Height";//"PM_VS_Scale_Down_HiDPI_Height"

        //-----------------------------------------------
        //
        // Video Stream audio Feature Configs
        //
        //-----------------------------------------------
        //audio names
        public const String VIDEO_STREAM_Config_AudioReceiverName = "PM_VSC_VSAudioReceiver_Name";
        /// <summary>
        /// Audio receiver and decoder names use the decoder-side "PM_VSC_" stem; the audio mode key
        /// takes one of the Push or Pull values declared below.
        /// </summary>
        public const String VIDEO_STREAM_Config_AudioDecoderName = "PM_VSC_VSAudioDecoder_Name";
        public const String VIDEO_STREAM_Config_AudioMode = "PM_VS_Audio_Mode"; //for both source and sink
        /// <summary>
        /// Mode values are full strings, "PM_VS_Mode_Push" and "PM_VS_Mode_Pull", not short words.
        /// </summary>
        public const String VIDEO_STREAM_Config_AudioMode_Push = "PM_VS_Mode_Push";
        public const String VIDEO_STREAM_Config_AudioMode_Pull = "PM_VS_Mode_Pull";
        //------------------------------------------------
        //enable to video stream resize or not
        public const String VIDEO_STREAM_Config_EnableVideoStreamResize = "PM_VS_EnableVideoStreamResize";
        //-----------------------------------------------
        //
        // Operations Keys and values
        //
        //-----------------------------------------------
        //cmd
        public const String CMD_SetStreamMode = "PM_PBC_CMD_Set_StreamMode";
        /// <summary>
        /// Stream-mode keys are Mode, Width, Height and FeatureID. The same "Width", "Height" and
        /// "FeatureID" strings are reused by the preview, start-feature and transfer messages.
        /// </summary>
        public const String CMD_SetStreamMode_ARG_Mode = "Mode";
        public const String CMD_SetStreamMode_ARG_Width = "Width";
        public const String CMD_SetStreamMode_ARG_Height = "Height";
        public const String CMD_SetStreamMode_ARG_FeatureID = "FeatureID";

        //-----------------------------------------------
        //
        // Con -- network operations, exchange
        // Keys and values
        //
        //-----------------------------------------------
        //cmd
        public const String CMD_OpenMsgDataExchange = "PM_PBC_CMD_OpenMsgDataExchange";
        /// <summary>
        /// JoinerCount pairs with the base "JoinerID_", which ends in an underscore, unlike the
        /// "Joiner" base in the NSS share notices.
        /// </summary>
        public const String CMD_OpenMsgDataExchange_ARG_ExchangeType = "ExchangeType";
        public const String CMD_OpenMsgDataExchange_ARG_JoinerCount = "JoinerCount";
        public const String CMD_OpenMsgDataExchange_ARG_JoinerID_Base = "JoinerID_";

        //return (Player side)
        public const String CMD_OpenMsgDataExchange_Return_MsgExchangeID = "MsgExchangeID";
        /// <summary>
        /// The reply carries two IDs, one for messages and one for data, under separate keys; the
        /// preview commands use yet another key, "ExchangeID".
        /// </summary>
        public const String CMD_OpenMsgDataExchange_Return_DataExchangeID = "DataExchangeID";

        //-----------------------------------------------
        //
        // Get Key Frame( Static IDR) preview image
        //
        //-----------------------------------------------



        //common command
        //Save the key frame data to datamanager.
        public const String DTS_CMD_GetPreview = "PM_DTS_CMD_GetPreview";
        //Width
        public const String DTS_CMD_GetPreview_ARG_Width = "Width";
        //Height
        public const String DTS_CMD_GetPreview_ARG_Height = "Height";
        //Quanity
        public const String DTS_CMD_GetPreview_ARG_Quality = "Quality";
        //Receive thicket
        public const String DTS_CMD_GetPreview_ARG_RxTicket = "RxTicket";
        //Exchange ID
        public const String DTS_CMD_GetPreview_ARG_ExchangeID = "ExchangeID";

        //digest 2 command
        // Return as image data rather than key frame data.
        public const String DTS_CMD_GetPreview2 = "PM_DTS_CMD_GetPreview2";
        //Width
        public const String DTS_CMD_GetPreview2_ARG_Width = "Width";
        //Height
        public const String DTS_CMD_GetPreview2_ARG_Height = "Height";
        //Quanity
        public const String DTS_CMD_GetPreview2_ARG_Quality = "Quality";
        //Receive thicket
        public const String DTS_CMD_GetPreview2_ARG_RxTicket = "RxTicket";
        //Exchange ID
        public const String DTS_CMD_GetPreview2_ARG_ExchangeID = "ExchangeID";


        //-----------------------------------------------
        //
        // Desktop Transfer HID Streams
        //
        //-----------------------------------------------

        //Executor Name
        public const String DT_OPExecutor_HID = "GUIHIDExecutor";

        //Player -> NSS, Control Remote Desktop's Mouse 
        public const String DT_OP_SendHIDEvent = "PMDT_OP_SendHIDEvent";
        /// <summary>
        /// HID event data: HIDType and HIDAction describe the event, Symbol, MouseParam1 and
        /// MouseParam2 carry keyboard and mouse values, and Count, ID, TouchParam1 and TouchParam2
        /// carry touch entries.
        /// </summary>
        public const String DT_OP_SendHIDEvent_Data_HIDType = "HIDType";//in which stream the action data was wrapped
        public const String DT_OP_SendHIDEvent_Data_HIDAction = "HIDAction";
        public const String DT_OP_SendHIDEvent_Data_Symbol = "Symbol"; //For keyboard
        public const String DT_OP_SendHIDEvent_Data_MouseParam1 = "MouseParam1";
        public const String DT_OP_SendHIDEvent_Data_MouseParam2 = "MouseParam2";
        public const String DT_OP_SendHIDEvent_Data_Count = "Count"; //multi-touch
        public const String DT_OP_SendHIDEvent_Data_ID = "ID"; //multi-touch
        public const String DT_OP_SendHIDEvent_Data_TouchParam1 = "TouchParam1"; //multi-touch
        public const String DT_OP_SendHIDEvent_Data_TouchParam2 = "TouchParam2"; //multi-touch

        //Attribute of DT_OP_SendHIDEvent
        public const String DT_OP_SendHIDEvent_Attribute = "PMDT_OP_SendHIDEvent_Attribute";
        /// <summary>
        /// Attribute entries of the HID operation; the control keys are numbered 2 and 3, with no
        /// key for a first control in this class.
        /// </summary>
        public const String DT_OP_SendHIDEvent_Attribute_HIDControl2 = "HIDControl2";
        public const String DT_OP_SendHIDEvent_Attribute_HIDControl3 = "HIDControl3";
        //-----------------------------------------------
        //
        // PlayMedia
        //
        //-----------------------------------------------
        public const String OPExecutor_PlayMedia = "GUIPlayMediaExecutor";
        /// <summary>
        /// PlayMedia operation with FeatureID and ControllerName arguments; its result comes back
        /// under "ErrorCode".
        /// </summary>
        public const String OP_PlayMedia = "PM_OP_PlayMedia";
        public const String OP_PlayMedia_Arg_FeatureID = "FeatureID"; //string, length<64
        public const String OP_PlayMedia_Arg_ControllerName = "ControllerName"; //string, length<256
        /// <summary>
        /// Same "ErrorCode" string as ReturnCode, so the PlayMedia result reads the same as other
        /// results.
        /// </summary>
        public const String OP_PlayMedia_Ret_Code = "ErrorCode";

        //-----------------------------------------------
        //
        // RTSP Reciever
        //
        //-----------------------------------------------
        public const String OPExecutor_PlayRtsp = "GUIPlayRtspExecutor";
        /// <summary>
        /// Open, Start and Stop are three separate RTSP operation strings, declared under one
        /// executor name and sharing the argument keys below.
        /// </summary>
        public const String OP_PlayRtsp_Open = "PM_OP_PlayRtsp_Open";
        public const String OP_PlayRtsp_Start = "PM_OP_PlayRtsp_Start";
        public const String OP_PlayRtsp_Stop = "PM_OP_PlayRtsp_Stop";
        public const String OP_PlayRtsp_Arg_FeatureID = "FeatureID"; //int
        public const String OP_PlayRtsp_Arg_ControllerName = "ControllerName"; //string, length<256
        /// <summary>
        /// DeviceID here is the same key string used by HS_CMD_Set_Network_Adapter.
        /// </summary>
        public const String OP_PlayRtsp_Arg_DeviceID = "DeviceID"; //int
        public const String OP_PlayRtsp_Ret_Code = "ErrorCode";

        //-----------------------------------------------
        //
        // Air View
        //
        //-----------------------------------------------
        public const String OPExecutor_AirView = "GUIAirViewExecutor";
        /// <summary>
        /// The AirView switch uses the key "Enabled", not "Enable"; only the network adapter key in
        /// this class shares that form.
        /// </summary>
        public const String OP_AirView_Control = "PM_OP_AirView_Control";
        public const String OP_AirView_Arg_Enable = "Enabled";//NSS->player  1: enable, 0 : disable

        //-----------------------------------------------
        //
        // Status Info
        //
        //-----------------------------------------------
        public const String OPExecutor_StatusInfo = "GUIStatusInfoExecutor";
        /// <summary>
        /// Status update keys: DisplayViewID names the view, FPS and BPS come with their _MAX
        /// counterparts, signal strength is given both in dB and as a percent, and RTT completes
        /// the set.
        /// </summary>
        public const String OP_StatusInfo_Update = "PM_OP_StatusInfo_Update";
        public const String OP_StatusInfo_Arg_DisplayViewID = "DisplayViewID";
        public const String OP_StatusInfo_Arg_FPS = "FPS";
        public const String OP_StatusInfo_Arg_BPS = "BPS";
        public const String OP_StatusInfo_Arg_FPS_MAX = "FPS_MAX";
        public const String OP_StatusInfo_Arg_BPS_MAX = "BPS_MAX";
        public const String OP_StatusInfo_Arg_RSSI_dB = "RSSI_dB";
        public const String OP_StatusInfo_Arg_RSSI_Percent = "RSSI_Percent";
        public const String OP_StatusInfo_Arg_RTT = "RTT";

        /// <summary>
        /// ShowStatusInfo carries a single "Enable" key.
        /// </summary>
        public const String PBC_CMD_ShowStatusInfo = "PM_PBC_CMD_ShowStatusInfo";
        public const String PBC_CMD_ShowStatusInfo_ARG_Enable = "Enable";

        //CMD For UFHD Calculate Network statistics information
        public const String CMD_Cal_Statistics = "PMS_Command_Cal_Statistics";
        /// <summary>
        /// The statistics switch keys its flag as "Cal_Statistics", not "Enable", and its command
        /// uses a "PMS_Command_" prefix unlike the "PM_" strings around it.
        /// </summary>
        public const String CMD_Cal_Statistics_ARG_Enable = "Cal_Statistics";


        //-----------------------------------------------
        //
        // LAN Domain
        //
        //-----------------------------------------------
        //Use Advanced Setting(Preload Route)
        public const String LANDOMAIN_AdvProtocol = "PM_LanDomain_Config_AdvProtocol";
        /// <summary>
        /// Routing metric command keys are GatewayIP, IFIndex and Metric; the advanced-protocol
        /// config key above has no arguments of its own.
        /// </summary>
        public const String HS_CMD_Routing_SetMetricByGateway = "PM_HS_CMD_Routing_SetMetricByGateway";
        public const String HS_CMD_Routing_SetMetricByGateway_ARG_GatewayIP = "GatewayIP";
        public const String HS_CMD_Routing_SetMetricByGateway_ARG_IFIndex = "IFIndex";
        public const String HS_CMD_Routing_SetMetricByGateway_ARG_Metric = "Metric";

        //-----------------------------------------------
        //
        // SoftAP and PM_HS_CMD_SET_NETWORK_ADAPTER
        //
        //-----------------------------------------------
        //For Disable Wireless Adapter, DeviceID is "WiFi"
        public const String HS_CMD_Set_Network_Adapter = "PM_HS_CMD_Set_Network_Adapter";
        /// <summary>
        /// Adapter keys are DeviceID, Count and Enabled. The count key is just "Count", the same
        /// string as the HID multi-touch count and the view-change count.
        /// </summary>
        public const String HS_CMD_Set_Network_Adapter_ARG_DeviceID = "DeviceID";
        public const String HS_CMD_Set_Network_Adapter_ARG_DeviceCount = "Count";
        public const String HS_CMD_Set_Network_Adapter_ARG_Enable = "Enabled";


        //device attributes for SoftAP
        public const String HS_CMD_Set_SoftAP_SSID = "PM_HS_CMD_Set_SoftAP_SSID";
        /// <summary>
        /// SoftAP SSID and password are set by separate commands, and enabling and disabling are
        /// two commands rather than one with a flag.
        /// </summary>
        public const String HS_CMD_Set_SoftAP_PWD = "PM_HS_CMD_Set_SoftAP_PWD";
        public const String HS_CMD_Enable_SoftAP = "PM_HS_CMD_Enable_SoftAP";
        public const String HS_CMD_Disable_SoftAP = "PM_HS_CMD_Disable_SoftAP";


        //-----------------------------------------------
        //
        // PMS_COMMAND_COPY_AIRVIEW
        //
        //-----------------------------------------------
        public const String HS_CMD_Copy_AirView = "PM_HS_CMD_Copy_AirView";//For Open AirView when PlayMedia
        /// <summary>
        /// Unlike most argument keys, the path, code switch and login code keys are full
        /// "PM_HS_CMD_Copy_AirView_" strings rather than short names.
        /// </summary>
        public const String HS_CMD_Copy_AirView_Path = "PM_HS_CMD_Copy_AirView_Path";//For Open AirView when PlayMedia
        public const String HS_CMD_Copy_AirView_CodeSwitch = "PM_HS_CMD_Copy_AirView_CodeSwitch";//For Open AirView when PlayMedia
        public const String HS_CMD_Copy_AirView_LoginCode = "PM_HS_CMD_Copy_AirView_LoginCode";//For Open AirView when PlayMedia

        //New command sets for Player features control Command
        //-----------------------------------------------
        //
        //PMS_COMMAND_STARTFEATURE
        //
        //-----------------------------------------------
        public const String PBC_CMD_STARTFEATURE = "PM_PBC_CMD_StartFeature";
        /// <summary>
        /// Start-feature keys JoinerID, FeatureID and FeatureName identify the feature; stop,
        /// suspend, resume and the audio commands use the same three.
        /// </summary>
        public const String PBC_CMD_STARTFEATURE_ARG_JOINERID = "JoinerID";
        public const String PBC_CMD_STARTFEATURE_ARG_FEATUREID = "FeatureID";
        public const String PBC_CMD_STARTFEATURE_ARG_FEATURENAME = "FeatureName";
        /// <summary>
        /// DisplayMode and DisplayID both exist as keys; "DisplayID" equals
        /// FEATURE_Property_DisplayID and the NSS transfer key.
        /// </summary>
        public const String PBC_CMD_STARTFEATURE_ARG_DISPLAYMODE = "DisplayMode";
        public const String PBC_CMD_STARTFEATURE_ARG_DISPLAYID = "DisplayID"; //Now we are using display ID instead.
        /// <summary>
        /// UseHostResolution and the Left, Top, Width and Height rectangle are separate keys in the
        /// same message.
        /// </summary>
        public const String PBC_CMD_STARTFEATURE_ARG_USEHOSTRESOLUTION = "UseHostResolution";
        public const String PBC_CMD_STARTFEATURE_ARG_LEFT = "Left";
        public const String PBC_CMD_STARTFEATURE_ARG_TOP = "Top";
        public const String PBC_CMD_STARTFEATURE_ARG_WIDTH = "Width";
        public const String PBC_CMD_STARTFEATURE_ARG_HEIGHT = "Height";
        /// <summary>
        /// "Requirement" is the argument key here, distinct from the FEATURE_Requirement config key
        /// "PM_Feature_Requirement".
        /// </summary>
        public const String PBC_CMD_STARTFEATURE_ARG_REQUIREMENT = "Requirement";
        /// <summary>
        /// The value is "RTD1185_ResIndex" with capital letters, though the constant name is
        /// written in lower case.
        /// </summary>
        public const String PBC_CMD_STARTFEATURE_ARG_rtd1185_ResIndex = "RTD1185_ResIndex";//For Realtek 1185, select which video output resolution will be used when start feature
        public const String PBC_CMD_STARTFEATURE_ARG_InitAudioSuspend = "InitAudioSuspend";

        //-----------------------------------------------
        //
        //PMS_COMMAND_STOPFEATURE
        //
        //-----------------------------------------------
        public const String PBC_CMD_STOPFEATURE = "PM_PBC_CMD_StopFeature";
        /// <summary>
        /// Stop takes exactly the first three start keys and nothing else.
        /// </summary>
        public const String PBC_CMD_STOPFEATURE_ARG_JOINERID = "JoinerID";
        public const String PBC_CMD_STOPFEATURE_ARG_FEATUREID = "FeatureID";
        public const String PBC_CMD_STOPFEATURE_ARG_FEATURENAME = "FeatureName";

        //-----------------------------------------------
        //
        //PMS_COMMAND_SUSPENDFEATURE
        //
        //-----------------------------------------------
        public const String PBC_CMD_SUSPENDFEATURE = "PM_PBC_CMD_SuspendFeature";
        /// <summary>
        /// Suspend repeats the stop keys; only the command string differs.
        /// </summary>
        public const String PBC_CMD_SUSPENDFEATURE_ARG_JOINERID = "JoinerID";
        public const String PBC_CMD_SUSPENDFEATURE_ARG_FEATUREID = "FeatureID";
        public const String PBC_CMD_SUSPENDFEATURE_ARG_FEATURENAME = "FeatureName";

        //-----------------------------------------------
        //
        //PMS_COMMAND_RESUMEFEATURE
        //
        //-----------------------------------------------
        public const String PBC_CMD_RESUMEFEATURE = "PM_PBC_CMD_ResumeFeature";
        /// <summary>
        /// Resume repeats them again under "PM_PBC_CMD_ResumeFeature".
        /// </summary>
        public const String PBC_CMD_RESUMEFEATURE_ARG_JOINERID = "JoinerID";
        public const String PBC_CMD_RESUMEFEATURE_ARG_FEATUREID = "FeatureID";
        public const String PBC_CMD_RESUMEFEATURE_ARG_FEATURENAME = "FeatureName";

        //-----------------------------------------------
        //
        //PMS_COMMAND_SARTDOCUMENTSHARE
        //
        //-----------------------------------------------
        public const String PBC_CMD_SartDocumentShare = "PM_PBC_CMD_StartDocumentShare";
        /// <summary>
        /// Document share start and stop each take one "Type" key.
        /// </summary>
        public const String PBC_CMD_SartDocumentShare_ARG_Type = "Type";

        //-----------------------------------------------
        //
        //PMS_COMMAND_STOPDOCUMENTSHARE
        //
        //-----------------------------------------------
        public const String PBC_CMD_StopDocumentShare = "PM_PBC_CMD_StopDocumentShare";
        public const String PBC_CMD_StopDocumentShare_ARG_Type = "Type";

        //-----------------------------------------------
        //
        // SuspendFeatureAudio
        //
        //-----------------------------------------------
        public const String PBC_CMD_SuspendFeatureAudio = "PM_PBC_CMD_SuspendFeatureAudio";
        /// <summary>
        /// Audio suspend and resume carry the same JoinerID, FeatureID and FeatureName keys as the
        /// feature commands, so handlers tell them apart only by command.
        /// </summary>
        public const String PBC_CMD_SuspendFeatureAudio_ARG_JoinerID = "JoinerID";
        public const String PBC_CMD_SuspendFeatureAudio_ARG_FeatureID = "FeatureID";
        public const String PBC_CMD_SuspendFeatureAudio_ARG_FeatureName = "FeatureName";

        //-----------------------------------------------
        //
        // ResumeFeatureAudio
        //
        //-----------------------------------------------
        public const String PBC_CMD_ResumeFeatureAudio = "PM_PBC_CMD_ResumeFeatureAudio";
        public const String PBC_CMD_ResumeFeatureAudio_ARG_JoinerID = "JoinerID";
        public const String PBC_CMD_ResumeFeatureAudio_ARG_FeatureID = "FeatureID";
        public const String PBC_CMD_ResumeFeatureAudio_ARG_FeatureName = "FeatureName";


        //-----------------------------------------------
        //
        //PMS_COMMAND_Paramters
        //
        //-----------------------------------------------

        /***********************************
        //
        // AirView
        //
        ***********************************/
        public const String PMS_AIRVIEW_Config_Enable = "AirView_Enable";
        /// <summary>
        /// AirView parameter keys use the "AirView_" stem without a "PM" prefix and cover enable,
        /// size and quality.
        /// </summary>
        public const String PMS_AIRVIEW_Config_Width = "AirView_Width";
        public const String PMS_AIRVIEW_Config_Height = "AirView_Height";
        public const String PMS_AIRVIEW_Config_Quality = "AirView_Quality";

        /***********************************
        //
        // Airplay Service
        //
        ***********************************/
        public const String PMS_AirplayService_Enable = "AirplayService_Enable";//bool value
        //attributes of airplay service
        public const String PMS_AirplayService_Attributes = "AirplayService_Attributes";
        /// <summary>
        /// Service attribute keys; "MacAddress" matches the NSS pairing key, but the IP key here is
        /// "IPAddress" where NSS uses "IP".
        /// </summary>
        public const String PMS_AirplayService_Attributes_DeviceName = "DeviceName";
        public const String PMS_AirplayService_Attributes_MacAddress = "MacAddress";
        public const String PMS_AirplayService_Attributes_IPAddress = "IPAddress";
        public const String PMS_AirplayService_Attributes_ScreenWidth = "ScreenWidth";
        public const String PMS_AirplayService_Attributes_ScreenHeight = "ScreenHeight";
        public const String PMS_AirplayService_Attributes_EnablePassCode = "EnablePassCode";
        public const String PMS_AirplayService_Attributes_EnableYoutube = "EnableYoutube";

        /***********************************
        //
        // Rtsp Service
        //
        ***********************************/
        public const String PMS_RTSPService_Enable = "RTSPService_Enable";//bool value
        //attributes of RTSP service
        public const String PMS_RTSPService_Attributes = "RTSPService_Attributes";
        /// <summary>
        /// RTSP service attribute keys; "DeviceName" is the same string as the other service's
        /// device-name attribute.
        /// </summary>
        public const String PMS_RTSPService_Attributes_DeviceName = "DeviceName";
        public const String PMS_RTSPService_Attributes_Verson = "Verson";
        public const String PMS_RTSPService_Attributes_Company = "Company";
        public const String PMS_RTSPService_Attributes_Product = "Product";

        /***********************************
        //
        // Notification
        //
        ***********************************/
        //-----------------------------------------------
        //
        // Notify_View_Change
        //
        //-----------------------------------------------
        public const String Notify_View_Change = "PM_Notify_View_Change";
        /// <summary>
        /// View-change keys: the constant says Presenters_Count but the value is plain "Count",
        /// followed by the full-view mode and its view ID.
        /// </summary>
        public const String Notify_View_Change_Presenters_Count = "Count";
        public const String Notify_View_Change_Full_View_Mode = "Full_View_Mode";
        public const String Notify_View_Change_Full_View_ID = "Full_View_ID";

        //UFHD status notification
        public const String Notify_UFHD_Status = "PM_Notify_UFHD_Status";
        /// <summary>
        /// The UFHD status notice carries a single "Enable" key.
        /// </summary>
        public const String Notify_UFHD_Status_Enable = "Enable";
    }
}
