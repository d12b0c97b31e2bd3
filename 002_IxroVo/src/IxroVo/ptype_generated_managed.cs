/*
 * Declares the callback delegates and the interfaces that managed code implements for the wrapper
 * classes. Nearly every delegate and many interface members carry their data as Dictionary<string,
 * object>, a string-keyed map whose values are untyped. Each bool return or parameter that carries
 * MarshalAs(UnmanagedType.U1) is marshalled as a single byte, not as the four-byte default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public delegate void DataHandler(Dictionary<string, object> InData);
    public delegate void NotificationHandler(Dictionary<string, object> theData);
    /// <summary>
    /// Takes separate input and output dictionaries, unlike DataHandler and NotificationHandler,
    /// which take only one.
    /// </summary>
    public delegate void CommandHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);
    public delegate void NSIWReturnHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);
    public delegate void JobEventHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);
    /// <summary>
    /// The operation name comes first, so a single handler can serve several operations.
    /// </summary>
    public delegate void OnExecuteHandler(string OperatinoName, Dictionary<string, object> InData, Dictionary<string, object> OutData);
    public delegate void TaskStateHandler(Dictionary<string, object> theData);
    public delegate void OnReturnHandler(string OperatinoName, Dictionary<string, object> InData);
    public delegate void ConferenceHostReturnHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);
    public delegate void PBCReturnHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);
    public delegate void GUIEventHandler(string EventName, Dictionary<string, object> InData);
    public delegate void PropertyEventHandler(object oldValue, object newValue);
    /// <summary>
    /// bWait is marshalled as one byte, the same as ExecOperation's bWait parameter.
    /// </summary>
    public delegate void ExecRequestHandler(OperationManaged Operation, [MarshalAs(UnmanagedType.U1)] bool bWait);
    /// <summary>
    /// Implemented by the wall owner: it supplies a window handle and a rectangle, and it is told
    /// about layout and view changes.
    /// </summary>
    public interface IInformWall
    {
        IntPtr GetWallWindowHandle();
        /// <summary>
        /// The layout arrives as a plain int, not as an enum type.
        /// </summary>
        void LayoutDidChanged(int type);
        void ViewAcquired(NSInformViewInformManaged viewInform);
        void ViewRelease(NSInformViewInformManaged viewInform);
        void ViewAppearanceChanged(NSInformViewInformManaged viewInform);
        NSRectManaged GetWallRect();
        void SetCallback(NSInformWallCallbackManaged callback);
    }
    public interface IPMConferenceObserver
    {
        void OnStatusChange(uint Status, Dictionary<string, object> DetailInfo);
    }
    public interface IPMGUIDisplayViewController
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool ChangeDisplayMode(int NewModeID);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ChangeAppearance(int ViewID, Dictionary<string, object> Info);
        /// <summary>
        /// The handle comes back through the ref parameter, alongside the bool result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool AcquireDisplayView(int ViewID, ref object ViewHandle);
        void ReleaseDisplayView(int ViewID);
        int GetDisplayMode();
    }
    public interface IPMJobDelegate
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool OnNewJob(string JobName, PMJobManaged Job);
    }
    public interface IPMJobImpl
    {
        void DoJob(Dictionary<string, object> JobParameters);
        void OnControl(Dictionary<string, object> InData, Dictionary<string, object> OutData);
        /// <summary>
        /// The elapsed time is passed as an unsigned count.
        /// </summary>
        void OnTimeOut(uint cms);
    }
    public interface IPMOperationExecutor
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool ExecOperation(OperationManaged Operation, [MarshalAs(UnmanagedType.U1)] bool bWait);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ExecSelfOperation(string OperationName, Dictionary<string, object> InData, Dictionary<string, object> OutData);
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetOperation(OperationManaged Operation, uint BindindID);
        [return: MarshalAs(UnmanagedType.U1)]
        bool RemoveOperation(uint BindindID);
    }
    public interface IPMPBCGUIDelegate
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool CanFeatureStart(string FeatureName);
        /// <summary>
        /// Receives an untyped handle object, which is passed on again to OnFeatureStatusChanged.
        /// </summary>
        void BeforeFeatureStart(string FeatureName, object FeatureHandle);
        void OnFeatureStatusChanged(string FeatureName, object FeatureHandle, int State, Dictionary<string, object> Info);
        /// <summary>
        /// State is a plain int, and details arrive in the dictionary.
        /// </summary>
        void OnPBCStatusChanged(object PBCHandle, int State, Dictionary<string, object> Info);
    }
}
