/*
 * Shared enums and delegate types for the NSS server model: connection, control mode, feature
 * lifecycle and full-screen state, plus joiner and feature values. Several enums take their
 * numbers straight from NSSServer constants, so the integers NSSServer reports map onto them only
 * through those constants. The status-change delegates carry old and new integer values, and the
 * GUI-thread delegates pass a feature name and handle.
 */
using System;
using System.Timers;
using System.Windows;
using System.Runtime.CompilerServices;

namespace NSSModel
{
    public enum ConnectionState
    {
        kNSSServer_In = 0,
        kNSSServer_Out,
        kNSSServer_LoginProgress,
        kNSSServer_LogoutProgress
    }

    public enum ControlMode
    {
        kNSSServer_Mode_Basic = 0,
        kNSSServer_Mode_ConferenceControl
    }

    public enum FeatureState
    {
        kNSSServer_FeatureState_Init = 0,
        kNSSServer_FeatureState_Preparing,
        kNSSServer_FeatureState_Running,
        kNSSServer_FeatureState_Suspend,
        kNSSServer_FeatureState_Stopping,
        kNSSServer_FeatureState_None
    }

    public enum FullScreenState
    {
        kNSSServer_FullScreenStatus_Nomal = 0,
        kNSSServer_FullScreenStatus_Full
    }

    /// <summary>
    /// The State that NSSServer.JoinersChanged passes: joiners came in (0) or went out (1).
    /// </summary>
    public enum NSSJoiners
    {
        NSS_JOINER_ACTION_ADD = 0,
        NSS_JOINER_ACTION_REMOVE = 1
    }

    /// <summary>
    /// NSSJoiner's FullScreenStatus values.
    /// </summary>
    public enum NSSJoiner_FullScreenState
    {
        NSSJoiner_FS_Idle = 0,
        NSSJoiner_FS_Playing = 1
    }

    /// <summary>
    /// The NSSServer.FeatureStatus values that the self test waits for.
    /// </summary>
    public enum NSSFeatureState
    {
        kfsPlaying = NSSServer.FEATURE_STATUS_PLAYING,
        kfsStopped = NSSServer.FEATURE_STATUS_STOPPED
    }

    /// <summary>
    /// A receiver's sharing state as NSSServer.FeatureStatus gives it: listening (logged in,
    /// nothing shared), mirroring or mirroring suspended.
    /// </summary>
    public enum _NssFeature
    {
        /// <summary>
        /// IDLE_MODE is fixed at 0, while the other three copy NSSServer's status constants, so
        /// their numbers change whenever those constants do.
        /// </summary>
        IDLE_MODE = 0,
        MIRROR_MODE = NSSServer.FEATURE_STATUS_PLAYING,
        MIRROR_SUSPEND = NSSServer.FEATURE_STATUS_PAUSING,
        LISTEN_MODE = NSSServer.FEATURE_STATUS_STOPPED
    }

    /// <summary>
    /// bindingFeature is passed by ref, so a handler can assign a feature object that the raiser
    /// then sees in its own variable.
    /// </summary>
    public delegate void FeatureIncomingEventHandler(Object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature);

    /// <summary>
    /// Both status-change handlers receive the raw integers from before and after the change.
    /// </summary>
    public delegate void FeatureStatusChangedEventHandler(Object theServer, int oldValue, int newValue);

    public delegate void FullScreenStatusChangedEventHandler(Object theServer, int oldValue, int newValue);

    public delegate void SetFeatureStoppedContextInGUIThread(string FeatureName, Object hFeature);

    public delegate void SetFeatureSuspendContextInGUIThread(string FeatureName, Object hFeature);

    public delegate void SetFeatureRunningContextInGUIThread(string FeatureName, Object hFeature);

    public delegate void SetFullScreenContextInGUIThread();

    public delegate void SetFullScreenStoppingContextInGUIThread();
}
