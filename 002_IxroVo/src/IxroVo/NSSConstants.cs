/*
 * Holds only string constants, with no state or behaviour, naming the commands, argument keys,
 * properties and notifications exchanged as key-value messages on the NSS side. Each command
 * string is followed by the keys of the values sent or returned with it. Key strings such as
 * "JoinerID", "FeatureID", "Password" and "Index" recur across commands, so only the command
 * string tells two messages apart. Some CMDHandler_ names reference a CMD_ constant and always
 * share its value, while others repeat the literal and match only while both are edited together.
 * Const values are compiled into callers, so changing one means rebuilding every assembly that
 * reads it.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    //NSS stands for "Network Stream Service"
    public sealed class NSSConstants
    {
        //---------------------------
        //
        // Error code
        //
        //---------------------------
        public const String ReturnCode = "ErrorCode";

        //---------------------------
        //
        // Common key-value constants
        //
        //---------------------------
        public const String EventName = "EventName";

        //Notification argument name. Specify what the notification is.
        //All notification names are defined in PMConstans.cs.
        public const String CMD_ARG_JobName = "JobName";

        //---------------------------
        //
        // set user or admin password and role type
        //
        //---------------------------
        public const String CMD_SetRoleAttribute = "PM_PBC_CMD_Set_Attributes";
        /// <summary>
        /// Keys sent with CMD_SetRoleAttribute, whose value uses the "PM_PBC_CMD_" prefix of the
        /// player commands in PMConstants rather than an NSS-style name. The value "Password" is
        /// also CMD_SetAdminPasswd_Arg_Password, so the two commands' password entries can be told
        /// apart only by the command string, not by the key.
        /// </summary>
        public const String CMD_SetRoleAttribute_ARG_ROLETYPE = "RoleType";
        public const String CMD_SetRoleAttribute_ARG_USERNAME = "UserName";
        public const String CMD_SetRoleAttribute_ARG_PASSWORD = "Password";

        //---------------------------
        //
        // set device password
        //
        //---------------------------
        public const String CMD_SetAdminPasswd = "SetAdminPassword";
        /// <summary>
        /// OldPassword and NewPassword are separate keys from Password, so one CMD_SetAdminPasswd
        /// message can carry the old and new values side by side.
        /// </summary>
        public const String CMD_SetAdminPasswd_Arg_OldPassword = "OldPassword";
        public const String CMD_SetAdminPasswd_Arg_NewPassword = "NewPassword";
        public const String CMD_SetAdminPasswd_Arg_Password = "Password";

        //---------------------------
        //
        // Reset Admin password
        //
        //---------------------------
        public const String CMD_ResetAdminPasswd = "ResetAdminPassword";

        //---------------------------
        //
        // Get Joiner List
        //
        //---------------------------        
        public const String CMD_GetJoinerList = "GetJoinerList";

        //---------------------------
        //
        // Transfer
        //
        //---------------------------        
        public const String CMD_Transfer = "NS_CMD_Transfer";
        /// <summary>
        /// Keys of CMD_Transfer. That command uses the "NS_CMD_" prefix while stop, suspend, resume
        /// and present-state use "NSS_CMD_", so grouping commands by prefix would split them.
        /// </summary>
        public const String CMD_Transfer_ARG_NextName = "NextName";
        public const String CMD_Transfer_ARG_FeatureID = "FeatureID";
        /// <summary>
        /// Force, EnableUSBBackChannel and EnableRemoteCursor are key names inside the transfer
        /// message; the standalone back-channel and cursor commands use different strings,
        /// "USBBackChannelEnable" and "RemoteCursorEnable", each with its own "Enable" key.
        /// </summary>
        public const String CMD_Transfer_ARG_Force = "Force";
        public const String CMD_Transfer_ARG_EnableUSBBackChannel = "EnableUSBBackChannel";
        public const String CMD_Transfer_ARG_EnableRemoteCursor = "EnableRemoteCursor";
        public const String CMD_Transfer_ARG_DisplayMode = "DisplayMode";
        /// <summary>
        /// The value "DisplayID" is the same string as PMConstants.FEATURE_Property_DisplayID and
        /// PBC_CMD_STARTFEATURE_ARG_DISPLAYID, so one key name reads a display ID in a transfer and
        /// in a feature start.
        /// </summary>
        public const String CMD_Transfer_ARG_DisplayID = "DisplayID"; //Now we are using display ID instead.
        /// <summary>
        /// Same value as EventName at the top of the class, so both constants address one entry;
        /// EventDone is a distinct key.
        /// </summary>
        public const String CMD_Transfer_Event_Name = "EventName";
        public const String CMD_Transfer_Event_Done = "EventDone";

        //---------------------------
        //
        // Stop Feature
        //
        //---------------------------        
        public const String CMD_StopFeature = "NSS_CMD_StopFeature";
        /// <summary>
        /// The constant is named TargetJoiner but its value is "JoinerID", the same key AddJoiner
        /// and RemoveJoiner use, so the receiving side must look for "JoinerID".
        /// </summary>
        public const String CMD_StopFeature_ARG_TargetJoiner = "JoinerID";
        public const String CMD_StopFeature_ARG_Requester = "Requester";
        public const String CMD_StopFeature_ARG_FeatureID = "FeatureID";

        //---------------------------
        //
        // Suspend Feature
        //
        //---------------------------        
        public const String CMD_SuspendFeature = "NSS_CMD_SuspendFeature";
        /// <summary>
        /// Suspend carries exactly the same three key values as stop; only the command string
        /// "NSS_CMD_SuspendFeature" differs, so a handler for both must branch on the command.
        /// </summary>
        public const String CMD_SuspendFeature_ARG_TargetJoiner = "JoinerID";
        public const String CMD_SuspendFeature_ARG_Requester = "Requester";
        public const String CMD_SuspendFeature_ARG_FeatureID = "FeatureID";

        //---------------------------
        //
        // Resume Feature
        //
        //---------------------------        
        public const String CMD_ResumeFeature = "NSS_CMD_ResumeFeature";
        /// <summary>
        /// Resume repeats the stop and suspend keys once more, with "NSS_CMD_ResumeFeature" as the
        /// only distinguishing string.
        /// </summary>
        public const String CMD_ResumeFeature_ARG_TargetJoiner = "JoinerID";
        public const String CMD_ResumeFeature_ARG_Requester = "Requester";
        public const String CMD_ResumeFeature_ARG_FeatureID = "FeatureID";

        //------------------------------
        //
        // request start a feature
        //
        //----------------------------
        public const String CMD_StartFeatureRequest = "NS_CMD_Replay";
        /// <summary>
        /// CMD_StartFeatureRequest is sent as "NS_CMD_Replay", so traffic and logs show that string
        /// rather than the constant name; its one key is "FeatureID".
        /// </summary>
        public const String CMD_StartFeatureRequest_ARG__FeatureID = "FeatureID";

        //---------------------------
        //
        // Check if admin exist
        //
        //---------------------------        
        public const String CMD_CheckAdminExist = "CheckAdminExist";
        /// <summary>
        /// Reply key for CMD_CheckAdminExist, a different string from PROPERTY_IsAdminExist
        /// ("IsAdminExist") declared under the property heading.
        /// </summary>
        public const String CMD_CheckAdminExist_ARG_AdminExist = "AdminExist";

        //----------------------------------
        //
        // Check present state, which means 
        // fullscreen playing status and etc
        //
        //----------------------------------        
        public const String CMD_CheckPresentState = "NSS_CMD_CheckPresentState";
        /// <summary>
        /// Single key read back for CMD_CheckPresentState.
        /// </summary>
        public const String CMD_CheckPresentState_ARG_State = "State";

        //Keep the same command in Player to compelete this command.
        // NSS => Admin
        public const String CMD_Change2ConfCtrl = "ChangeToConfCtrl";
        /// <summary>
        /// Declared by reference to CMD_Change2ConfCtrl, so sender and handler names cannot drift
        /// apart when that literal changes.
        /// </summary>
        public const String CMDHandler_ControlMode_Change2ConfCtrl = CMD_Change2ConfCtrl;

        //Keep the same command in Player to complete this command.
        // NSS => Admin
        public const String CMD_Change2ConfNormal = "ChangeToNormal";
        /// <summary>
        /// Two handler names share the one "ChangeToNormal" string, and both follow
        /// CMD_Change2ConfNormal because they reference it instead of repeating the literal.
        /// </summary>
        public const String CMDHandler_Change2ConfNormal = CMD_Change2ConfNormal;
        public const String CMDHandler_ControlMode_Change2ConfNormal = CMD_Change2ConfNormal;

        //----------------------------------
        //
        // Add Joiner
        //
        //----------------------------------
        public const String CMD_AddJoiner = "AddJoiner";
        /// <summary>
        /// The key value "JoinerID" matches the stop, suspend and resume TargetJoiner keys and the
        /// observer joiner keys.
        /// </summary>
        public const String CMD_AddJoiner_ARG_JoinerID = "JoinerID";
        /// <summary>
        /// Alias of CMD_AddJoiner; CMD_ObserverAddJoiner holds the same "AddJoiner" value, so a
        /// lookup keyed by this string cannot tell the two apart.
        /// </summary>
        public const String CMDHandler_Adm_AddJoiner = CMD_AddJoiner;

        //----------------------------------
        //
        // Remove Joiner
        //
        //----------------------------------
        public const String CMD_RemoveJoiner = "RemoveJoiner";
        public const String CMD_RemoveJoiner_ARG_JoinerID = "JoinerID";
        /// <summary>
        /// Same arrangement for removal: this alias, CMD_RemoveJoiner and CMD_ObserverRemoveJoiner
        /// all hold "RemoveJoiner".
        /// </summary>
        public const String CMDHandler_Adm_RemoveJoiner = CMD_RemoveJoiner;

        //----------------------------------
        //
        // Update Admin UI, Start to play
        //
        //----------------------------------        
        public const String CMD_UpdateAdmUIPlay = "UpdateAdmUIPlay";
        /// <summary>
        /// Presenter and FeatureName keys for the play update; the stop update reuses both values,
        /// while the full-screen update keeps Presenter and replaces FeatureName with Status.
        /// </summary>
        public const String CMD_UpdateAdmUIPlay_ARG_Presenter = "Presenter";
        public const String CMD_UpdateAdmUIPlay_ARG_FeatureName = "FeatureName";

        /// <summary>
        /// The CMDHandler_Adm_ copies repeat the literals instead of referencing the CMD_
        /// constants, so they match the sender only while both sets of literals are edited
        /// together.
        /// </summary>
        public const String CMDHandler_Adm_UpdateAdmUIPlay = "UpdateAdmUIPlay";
        public const String CMDHandler_Adm_UpdateAdmUIPlay_ARG_Presenter = "Presenter";
        public const String CMDHandler_Adm_UpdateAdmUIPlay_ARG_FeatureName = "FeatureName";

        //----------------------------------
        //
        // Update Admin UI, Stop Playing
        //
        //----------------------------------        
        public const String CMD_UpdateAdmUIStop = "UpdateAdmUIStop";
        public const String CMD_UpdateAdmUIStop_ARG_Presenter = "Presenter";
        public const String CMD_UpdateAdmUIStop_ARG_FeatureName = "FeatureName";

        /// <summary>
        /// Handler-side copies of the stop-update strings, again written as separate literals.
        /// </summary>
        public const String CMDHandler_Adm_UpdateAdmUIStop = "UpdateAdmUIStop";
        public const String CMDHandler_Adm_UpdateAdmUIStop_ARG_Presenter = "Presenter";
        public const String CMDHandler_Adm_UpdateAdmUIStop_ARG_FeatureName = "FeatureName";

        //----------------------------------
        //
        // Update Admin UI, Start Full Screen
        //
        //----------------------------------        
        public const String CMD_UpdateAdmUIFullScreen = "UpdateAdmUIFullScreen";
        public const String CMD_UpdateAdmUIFullScreen_ARG_Presenter = "Presenter";
        public const String CMD_UpdateAdmUIFullScreen_ARG_Status = "Status";

        /// <summary>
        /// Handler-side copies for the full-screen update; Status is the key that sets its payload
        /// apart from play and stop.
        /// </summary>
        public const String CMDHandler_Adm_UpdateAdmUIFullScreen = "UpdateAdmUIFullScreen";
        public const String CMDHandler_Adm_UpdateAdmUIFullScreen_ARG_Presenter = "Presenter";
        public const String CMDHandler_Adm_UpdateAdmUIFullScreen_ARG_Status = "Status";

        //----------------------------------
        //
        // Add Joiner Status Observer 
        //
        //----------------------------------        
        public const String CMD_AddJoinerStatusObserver = "AddJoinerStatusObserver";
        /// <summary>
        /// Key naming the observer; the handler constant below repeats the command literal rather
        /// than referencing it.
        /// </summary>
        public const String CMD_AddJoinerStatusObserverARG_ObserverID = "ObserverID";
        public const String CMDHandler_AddJoinerStatusObserver = "AddJoinerStatusObserver";

        //----------------------------------
        //
        // Remove Joiner Status Observer 
        //
        //----------------------------------        
        public const String CMD_RemoveJoinerStatusObserver = "RemoveJoinerStatusObserver";
        /// <summary>
        /// Removal uses the same "ObserverID" key as addition, so add and remove carry the ID under
        /// one key.
        /// </summary>
        public const String CMD_RemoveJoinerStatusObserverARG_ObserverID = "ObserverID";
        public const String CMDHandler_RemoveJoinerStatusObserver = "RemoveJoinerStatusObserver";


        //----------------------------------
        //
        // Observer Add New Joiner
        //
        //----------------------------------        
        public const String CMD_ObserverAddJoiner = "AddJoiner";
        /// <summary>
        /// The observer notice for a new joiner uses exactly the CMD_AddJoiner strings, "AddJoiner"
        /// and "JoinerID", so as a message it looks the same as an add-joiner command.
        /// </summary>
        public const String CMD_ObserverAddJoiner_ARG_JoinerID = "JoinerID";

        //----------------------------------
        //
        // Observer Remove New Joiner
        //
        //----------------------------------        
        public const String CMD_ObserverRemoveJoiner = "RemoveJoiner";
        /// <summary>
        /// Likewise identical to CMD_RemoveJoiner and its "JoinerID" key.
        /// </summary>
        public const String CMD_ObserverRemoveJoiner_ARG_JoinerID = "JoinerID";

        //---------------------------
        //
        // Set audio mute
        //
        //---------------------------        
        public const String CMD_SetAudioMute = "SetAudioMute";
        public const String CMD_SetAudioMute_ARG_Index = "Index";//It was Integer type, but not used.

        //---------------------------
        //
        // Get audio mute
        //
        //---------------------------        
        public const String CMD_GetAudioMute = "GetAudioMute";
        /// <summary>
        /// Reply key "Mute", the same string GetPlayerAttributes uses for its mute entry.
        /// </summary>
        public const String CMD_GetAudioMute_ARG_Mute = "Mute";

        //---------------------------
        //
        // Set audio volume level
        //
        //---------------------------        
        public const String CMD_SetAudioVolume = "SetAudioVolume";
        /// <summary>
        /// The set commands for mute, volume, radio band and resolution all carry their value under
        /// the same "Index" key.
        /// </summary>
        public const String CMD_SetAudioVolume_ARG_Index = "Index";

        //---------------------------
        //
        // Get audio volume level
        //
        //---------------------------        
        public const String CMD_GetAudioVolume = "GetAudioVolume";
        /// <summary>
        /// Reply key "Volume", shared with GetPlayerAttributes.
        /// </summary>
        public const String CMD_GetAudioVolume_ARG_Volume = "Volume";

        //---------------------------
        //
        // Ask pass code for verification
        // 
        //---------------------------        
        public const String CMD_RequestPairingPassCode = "RequestPairingPassCode";

        /// <summary>
        /// Pass-code check request: RequestCode and PassCode are separate keys, and Name,
        /// MacAddress and IP repeat the key values of CMD_CheckPairingData.
        /// </summary>
        public const String CMD_CheckPairingPassCode = "CheckPairingPassCode";
        public const String CMD_CheckPairingPassCode_ARG_RequestCode = "RequestCode";
        public const String CMD_CheckPairingPassCode_ARG_PassCode = "PassCode";
        public const String CMD_CheckPairingPassCode_ARG_Name = "Name";

        public const String CMD_CheckPairingPassCode_ARG_MacAddress = "MacAddress";
        public const String CMD_CheckPairingPassCode_ARG_IP = "IP";
        /// <summary>
        /// A further flag key; the constant name ends in ReChecked but the value sent is "ReCheck".
        /// </summary>
        public const String CMD_CheckPairingPassCode_ARG_ReChecked = "ReCheck";
        /// <summary>
        /// Result key "ErrorCode", identical to ReturnCode at the top of the class and to
        /// PMConstants.ReturnCode.
        /// </summary>
        public const String CMD_CheckPairingPassCode_Return_Code = "ErrorCode";

        //---------------------------
        //
        // Make it popup window closing
        // 
        //---------------------------        
        public const String CMD_RequestClosingPassCodeWindow = "RequestClosingPassCodeWindow";

        //---------------------------
        //
        // Ask pass code for verification
        // 
        //---------------------------        
        public const String CMD_CheckPairingData = "CheckPairingData";
        /// <summary>
        /// Same three identity keys as the pass-code check, without the request code or pass code.
        /// </summary>
        public const String CMD_CheckPairingData_ARG_Name = "Name";
        public const String CMD_CheckPairingData_ARG_MacAddress = "MacAddress";
        public const String CMD_CheckPairingData_ARG_IP = "IP";

        //---------------------------
        //
        // Check if that receiver has been activated.
        // 
        //---------------------------        
        public const String CMD_CheckReceiverActivate = "CheckReceiverActivate";

        //---------------------------
        //
        // Let receiver who is sleeping restart.
        // 
        //---------------------------
        public const String CMD_ReceiverPermitMirroring = "ReceiverPermitMirroring";

        //---------------------------
        //
        // Check current AirView url(tcp://0.0.0.0:port/) or none = "";
        // 
        //---------------------------        
        public const String CMD_GetAirViewAddress = "GetAirViewAddress";

        //---------------------------
        //
        // Query validating receiver's attributes like volume
        // 
        //---------------------------        
        public const String CMD_GetPlayerAttributes = "GetPlayerAttributes";
        /// <summary>
        /// The attribute reply bundles values that also have their own commands; Mute and Volume
        /// match the single get replies, while the band key here is "RadioBand" rather than the
        /// "Index" of GetRadioBand.
        /// </summary>
        public const String CMD_GetPlayerAttributes_ARG_Mute = "Mute";
        public const String CMD_GetPlayerAttributes_ARG_Volume = "Volume";
        public const String CMD_GetPlayerAttributes_ARG_RadioBand = "RadioBand";
        /// <summary>
        /// The resolution entry is keyed by the short string "Res", not "Resolution".
        /// </summary>
        public const String CMD_GetPlayerAttributes_ARG_Resolution = "Res";
        public const String CMD_GetPlayerAttributes_ARG_AirViewAddress = "AirViewAddress";

        //---------------------------
        //
        // Enable USB back-channel for Remote keyboard and mouse, not for KVM. Enable/Disable feature
        // 
        //---------------------------        
        public const String CMD_EnableUSBBackChannel = "USBBackChannelEnable";
        /// <summary>
        /// The back-channel and remote-cursor commands both use the key "Enable"; their command
        /// strings put Enable last, unlike the CMD_Transfer key names.
        /// </summary>
        public const String CMD_EnableUSBBackChannel_ARG_Enable = "Enable";
        public const String CMD_EnableRemoteCursor = "RemoteCursorEnable";
        public const String CMD_EnableRemoteCursor_ARG_Enable = "Enable";

        //---------------------------
        //
        // Set band(2.4G or 5G)
        // 
        //---------------------------        
        public const String CMD_SetRadioBand = "SetRadioBand";
        public const String CMD_SetRadioBand_ARG_Index = "Index";
        /// <summary>
        /// Get also carries its value under "Index", the same key as set.
        /// </summary>
        public const String CMD_GetRadioBand = "GetRadioBand";
        public const String CMD_GetRadioBand_ARG_Index = "Index";

        //---------------------------
        //
        // Property
        // 
        //---------------------------        
        public const String PROPERTY_IsAdminExist = "IsAdminExist";
        /// <summary>
        /// Property names declared beside IsAdminExist; no command in this class takes them as
        /// argument keys.
        /// </summary>
        public const String PROPERTY_IsConferenceControlDisable = "IsConferenceControlDisable";
        public const String PROPERTY_IsRxControlBackChannel = "IsRxControlBackChannel";

        //---------------------------
        //
        // Set/GetResolution
        // 
        //---------------------------        
        public const String CMD_GetResolution = "GetResolution";
        /// <summary>
        /// GetResolution declares no key of its own; SetResolution passes its choice as "Index".
        /// </summary>
        public const String CMD_SetResolution = "SetResolution";
        public const String CMD_SetResolution_ARG_Index = "Index";

        //---------------------------
        //
        // Notify
        // 
        //---------------------------        
        //Notify sharing session started
        public const String Notify_DS_ShareSessionStarted = "NotifyDS_ShareSessionStarted";
        /// <summary>
        /// Keys of the share-started notice. JoinerCount and FileCount pair with the bases "Joiner"
        /// and "File", which differ from the "JoinerID_" base in PMConstants, so the two key sets
        /// are not interchangeable.
        /// </summary>
        public const String Notify_DS_ShareSessionStarted_ARG_FromJoinerID = "FromJoinerID";
        public const String Notify_DS_ShareSessionStarted_ARG_SessionID = "SessionID";
        public const String Notify_DS_ShareSessionStarted_ARG_JoinerCount = "JoinerCount";
        public const String Notify_DS_ShareSessionStarted_ARG_JoinerID_Base = "Joiner";
        public const String Notify_DS_ShareSessionStarted_ARG_FileCount = "FileCount";
        public const String Notify_DS_ShareSessionStarted_ARG_FileID_Base = "File";
        //Notify sharing session stopped
        public const String Notify_DS_ShareSessionStopped = "NotifyDS_ShareSessionStopped";
        /// <summary>
        /// Share-stopped repeats the joiner keys but has no file count or file base.
        /// </summary>
        public const String Notify_DS_ShareSessionStopped_ARG_FromJoinerID = "FromJoinerID";
        public const String Notify_DS_ShareSessionStopped_ARG_SessionID = "SessionID";
        public const String Notify_DS_ShareSessionStopped_ARG_JoinerCount = "JoinerCount";
        public const String Notify_DS_ShareSessionStopped_ARG_JoinerID_Base = "Joiner";

        //---------------------------
        //
        // Enter/Leave FullViewMode, NSS wants to know View Setting from UI
        // 
        //---------------------------    
        public const String CMD_EnterFullViewMode = "EnterFullViewMode";
        /// <summary>
        /// Entering and leaving full-view mode declare no argument keys.
        /// </summary>
        public const String CMD_LeaveFullViewMode = "LeaveFullViewMode";


        //---------------------------
        //
        // Inform GUIVideoRender control name of video render weall.
        // 
        //---------------------------        
        public const String Notify_InformWall_VideoRender_Name = "InformWall_VideoRender_Name";

        //Notification_CheckPoints  is defined at PMConstants.cs of player side.
    }
}
