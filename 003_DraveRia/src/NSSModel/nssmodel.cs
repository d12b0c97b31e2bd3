/*
 * Wraps a player object as a process-wide singleton that logs into the LAN domain, scans for and
 * probes belongings, and forwards scan events to an optional observer. The PMSystem constructor
 * wires things up in a fixed order: the optional log-file notification, player Init, fetching the
 * belongings and command managers, the domain-status and scan-status handlers, the GUI-thread
 * executor, and finally publishing the instance. Notification handlers write shared state such as
 * m_DomainHandle, which the probe methods read later. PBCCommandAssistant issues commands and jobs
 * to a peer and can block on one ManualResetEvent until a return callback records the result.
 * PMSystemDefines holds the notification and domain name strings that both posting and handling
 * code use.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using IxroVo;
namespace NSSModel
{
    public class PMSystem
    {
        public PMPlayerManaged m_PMPlayer;

        /// <summary>
        /// Optional receiver of scan events and discovered or lost records; every use in
        /// OnBelongingsScanReport checks it for null, so leaving it unset only drops the events.
        /// </summary>
        public BelongingsScanObserver m_BelongingsScanObserver;

        public BelongingsManagerManaged m_BelongingsManager;

        public CommandManagerManaged m_CommandManager;

        /// <summary>
        /// Stays zero until OnLanDomainStatusChange sees an authorized state, so probing before
        /// that passes a zero handle to the belongings manager.
        /// </summary>
        public IntPtr m_DomainHandle = (IntPtr)0U;

        /// <summary>
        /// Operation name compared in OnExecOperation; operations that report an executor
        /// definition and carry this name return without running.
        /// </summary>
        private string PM_EXECUTOR_GUITHREAD_OP_PROCESSHIDEVENT = "ProcessHIDEvent";

        /// <summary>
        /// Set as the last step of the constructor, so GetDefaultPMSystem returns null until a
        /// constructor finishes, and again after ReleaseDefaultPMSystem; each new PMSystem replaces
        /// the previous one.
        /// </summary>
        private static PMSystem g_PMSystem;

        public static PMSystem GetDefaultPMSystem()
        {
            return g_PMSystem;
        }

        public static void ReleaseDefaultPMSystem()
        {
            g_PMSystem = null;
        }

        public PMSystem(string LogPath)
        {


            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, Object> theData;
            // The log path is posted before the player is created and initialised, so the setting
            // is already published when Init runs; a null path skips the notification entirely.
            if (null != LogPath)
            {
                theData = new Dictionary<string, Object>();
                theData.Add("VALUE", LogPath);
                notificationManager.PostNotification(PMSystemDefines.PM_PLAYER_CONFIG_LOGFILE, theData);
            }

            m_PMPlayer = new PMPlayerManaged();
            m_PMPlayer.Init();

            // Both managers come from the initialised player, so they are fetched only after Init.
            m_BelongingsManager = m_PMPlayer.GetBelongingsManager();

            m_CommandManager = m_PMPlayer.GetCommandManager();


            // The status handler is registered before LoginDomain, so it is already in place for
            // any status notification the login posts, including the one that carries the domain
            // handle.
            notificationManager.AddNotification(PMSystemDefines.PM_NOTIFICATION_DOMAIN_STATUS_CHANGE, new NotificationHandler(this.OnLanDomainStatusChange));
            m_PMPlayer.LoginDomain(PMSystemDefines.PM_LIVEDOMAIN_LAN, NSSDefaultSetting.LanDomainUserName, NSSDefaultSetting.LanDomainUserPassword, PMSystemDefines.PM_NOTIFICATION_DOMAIN_STATUS_CHANGE);

            notificationManager.AddNotification(PMSystemDefines.PM_NOTIFICATION_BELONGINGS_SCAN_STATUS, new NotificationHandler(this.OnBelongingsScanReport));

            const string opExecutorName = "GUIThreadExecutor";

            var op_manager = OperationManagerManaged.defaultOperationManager();

            // Operations sent to this executor name are routed to OnExecOperation, which runs them
            // on the WPF dispatcher.
            op_manager.RegisterExecutor(opExecutorName, new ExecRequestHandler(this.OnExecOperation));


            g_PMSystem = this;
        }

        public void SetHostName(string HostName)
        {
            m_PMPlayer.SetHostName(HostName);
        }

        /// <summary>
        /// Returns true whatever the manager does; callers get no failure signal from this method.
        /// </summary>
        public bool StartScanBelongings()
        {
            m_BelongingsManager.StartScanBelongings();
            return true;
        }

        public void StopScanBelongings()
        {
            m_BelongingsManager.StopScanBelongings();
        }

        public bool StartProbeLanDomain()
        {
            return m_BelongingsManager.StartProbeDomain(m_DomainHandle);
        }

        public void StopProbeLanDomain()
        {
            m_BelongingsManager.StopProbeDomain(m_DomainHandle);
        }

        public bool ProbeBelonging(BelongingsRecordManaged rc)
        {
            return m_BelongingsManager.ProbeBelonging(rc);
        }

        private void OnLanDomainStatusChange(Dictionary<string, Object> theData)
        {
            // Only the authorized state stores a handle; any other state leaves the previous
            // m_DomainHandle in place, so a later probe still uses the last authorized handle.
            PMDomainStatus status = (PMDomainStatus)theData["STATE"];
            switch (status)
            {
                case PMDomainStatus.PMDomainAuthorized:
                    {
                        m_DomainHandle = (IntPtr)(System.IntPtr)theData["DOMAINHANDLE"];
                        break;
                    }
                default:
                    break;
            }
        }

        private void OnBelongingsScanReport(Dictionary<string, Object> theData)
        {
            // Unboxing casts such as this one throw InvalidCastException if the boxed value is of
            // another type, so the poster must supply an int under "Status".
            int iStatus = (int)theData["Status"];
            bool bSendToObserver = true;

            switch (iStatus)
            {
                // Statuses 0 to 5 reach the observer's OnScanEvent; any other value returns at
                // once, so the observer sees nothing and no record is built.
                case 0: // STATUS_START
                    OutputDebugMessage_F("Domain Scan Start");
                    break;
                case 1: // STATUS_INPROCESS
                    bSendToObserver = false;
                    break;
                case 2: // STATUS_STOP
                    OutputDebugMessage_F("Domain Scan stopped");
                    break;
                case 3: // STATUS_PROBE_START
                    OutputDebugMessage_F("Domain probing Start, change UI");
                    break;
                case 4: // STATUS_PROBE_INPROCESS
                    OutputDebugMessage_F("Domain probing Inprogress");
                    bSendToObserver = false;
                    break;
                case 5: // STATUS_PROBE_STOP
                    OutputDebugMessage_F("Domain probing Stopped, change UI");
                    break;
                default:
                    return;
            }

            if (null != m_BelongingsScanObserver)
            {
                m_BelongingsScanObserver.OnScanEvent(iStatus);
            }

            // Only the in-process statuses 1 and 4 clear the flag, so a record is built from the
            // payload just for those two; for example status 2 notifies OnScanEvent and returns
            // here.
            if (bSendToObserver) return;

            // Every listed key must be present with the matching boxed type, otherwise the indexer
            // or cast throws and the observer gets no record.
            var newRecord = new BelongingsRecordManaged();
            newRecord.m_bValid = true;
            newRecord.m_SupportedFeatures = (UInt32)theData["m_SupportedFeatures"];
            newRecord.m_WantedFeature = (UInt32)theData["m_WantedFeature"];
            newRecord.m_Name = (string)theData["m_Name"];
            newRecord.m_DisplayVersionNumber = (string)theData["m_DisplayVersionNumber"];
            newRecord.m_Password = (String)theData["m_Password"];
            newRecord.m_Address = (string)theData["m_Address"];
            newRecord.m_Options = (string)theData["m_Options"];
            newRecord.m_Port = (int)theData["m_Port"];
            newRecord.m_DeviceType = (int)theData["m_DeviceType"];
            newRecord.m_DiscoveringState = (BelongingsState)theData["m_DiscoveringState"];
            newRecord.m_CommWay = (DiscoveryWay)theData["m_CommWay"];
            newRecord.m_Attr = (int)theData["m_Attr"];
            newRecord.m_UIDLength = (int)theData["m_UIDLength"];
            newRecord.m_UID = (IntPtr)(System.IntPtr)theData["m_UID"];
            newRecord.m_MACLength = (int)theData["m_MACLength"];
            newRecord.m_MAC = (IntPtr)(System.IntPtr)theData["m_MAC"];
            newRecord.jid = (string)theData["jid"];
            newRecord.serverType = (string)theData["serverType"];
            newRecord.xmppSupport = (bool)theData["xmppSupport"];
            newRecord.xfOptions = (int)theData["xfOptions"];
            newRecord.wanIP = (UInt32)theData["wanIP"];
            // Convert.ToUInt16 accepts any numeric boxed type, unlike the direct casts above, but
            // throws OverflowException outside 0 to 65535; a boxed int 8080 becomes 8080.
            newRecord.wanAuthPort = Convert.ToUInt16(theData["wanAuthPort"]);
            newRecord.wanAudioPort = Convert.ToUInt16(theData["wanAudioPort"]);
            newRecord.wanVideoPort = Convert.ToUInt16(theData["wanVideoPort"]);
            newRecord.DomainHandle = (IntPtr)(System.IntPtr)theData["DomainHandle"];
            newRecord.m_Version = (UInt32)theData["m_Version"];

            // Discovered records are added and lost records removed through the observer; records
            // in any other state are built and then dropped.
            if (newRecord.m_DiscoveringState == BelongingsState.BELONGINGS_STATE_DISCOVERED)
            {
                if (null != m_BelongingsScanObserver)
                {
                    m_BelongingsScanObserver.addDiscoverBelongingRecord(newRecord);
                }
            }
            else if (newRecord.m_DiscoveringState == BelongingsState.BELONGINGS_STATE_LOST)
            {
                if (null != m_BelongingsScanObserver)
                {
                    m_BelongingsScanObserver.delDiscoverBelongingRecord(newRecord);
                }
            }

        }

        private void OnExecOperation(OperationManaged Operation, bool bWait)
        {

            // Operations that report an executor definition are not run by this method.
            if (Operation.DoesExecutorDef())
            {
                if (Operation.GetOperationName() == PM_EXECUTOR_GUITHREAD_OP_PROCESSHIDEVENT)
                {
                    return;
                }
            }
            else
            {
                // Without a WPF Application there is no dispatcher, so the operation is dropped
                // instead of run.
                if (System.Windows.Application.Current == null)
                    return;
                // With bWait the calling thread blocks in Dispatcher.Invoke until the operation
                // finishes on the UI thread; otherwise BeginInvoke queues it and returns at once.
                if (bWait)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        Operation.ExecOperation();
                    }));
                }
                else
                {

                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {

                        Operation.ExecOperation();
                    }));
                }

            }
        }

        public static void OutputDebugMessage(string sFotmat, params Object[] objects)
        {

            string outPutString = String.Format(sFotmat, objects);
            // Formats with String.Format, so braces in the format string must match the supplied
            // arguments or a FormatException is thrown.
            IxroVo.WrapperUtil.OutputLog(2, outPutString);
        }

        public static void OutputDebugMessage_F(string sFotmat, params Object[] objects)
        {

            // Frame 1 is the method that called this one, which gives the class and method name
            // placed in the log prefix.
            System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);
            string sCallerName = stackFrame.GetMethod().Name;
            string sCallerClassName = stackFrame.GetMethod().DeclaringType.Name;

            string realString = String.Format(sFotmat, objects);
            // Constructor names such as ".ctor" start with a dot and are replaced by the class
            // name; a call from the PMSystem constructor logs "PMSystem:PMSystem".
            if (sCallerName.StartsWith("."))
            {
                sCallerName = sCallerClassName;
            }

            realString = "[NSS] [" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "] " + sCallerClassName + ":" + sCallerName + ", " + realString;
            IxroVo.WrapperUtil.OutputLog(2, realString);

        }
    }

    /// <summary>
    /// Calls on one instance share m_WorkingResult and m_CMDReturnEvent, so each instance should
    /// wait on one command or job at a time.
    /// </summary>
    public class PBCCommandAssistant
    {

        private int m_WorkingResult;

        /// <summary>
        /// Returns -10 for a null target or a failed send; without bWait no callback is given and
        /// success returns 0 at once, while with bWait the result is whatever OnCmdReturn recorded.
        /// </summary>
        public int IssueTo(PMPBCManaged Target, String Command, Dictionary<String, Object> Argument,
                           UInt32 ExchangeID = 0, bool bWait = false, bool bLockThread = false)
        {

            if (null == Target)
                return -10;

            m_WorkingResult = 0;
            PBCReturnHandler CallbackFn = null;

            if (bWait)
            {
                CallbackFn = new PBCReturnHandler(this.OnCmdReturn);
                // The event is reset before sending, so a Set left over from an earlier call
                // cannot release this wait early.
                m_CMDReturnEvent.Reset();
            }

            bool bSucc = Target.IssueCommand2Peer(Command, Argument, CallbackFn, ExchangeID);
            if (false == bSucc)
                m_WorkingResult = -10;
            else
            {
                if (bWait)
                {
                    PMSystem.OutputDebugMessage_F("Issue cmd, {0} and wait for result", Command);
                    // bLockThread blocks with a bare WaitOne; otherwise NSSModelUtils.Wait is used
                    // with its infinite timeout, and both wait until OnCmdReturn or CancelWait
                    // sets the event.
                    if (bLockThread)
                        m_CMDReturnEvent.WaitOne();
                    else
                        NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                }
            }

            return m_WorkingResult;
        }

        /// <summary>
        /// The caller's Callback is handed to IssueCommand2Peer alongside an internal handler; the
        /// internal handler is chosen by bWait, and in both cases it forwards the returned data to
        /// the caller's callback.
        /// </summary>
        public int IssueTo(PMPBCManaged Target, String Command, Dictionary<String, Object> Argument, PBCReturnHandler Callback,
                            UInt32 ExchangeID = 0, bool bWait = false, bool bLockThread = false)
        {

            if (null == Target)
                return -10;

            m_WorkingResult = 0;
            PBCReturnHandler CallbackFn = null;

            if (bWait)
            {
                CallbackFn = new PBCReturnHandler(this.OnCmdReturn_NotifyTarget_Signal);
                m_CMDReturnEvent.Reset();
            }
            else
            {
                CallbackFn = new PBCReturnHandler(this.OnCmdReturn_NotifyTarget);
            }

            bool bSucc = Target.IssueCommand2Peer(Command, Argument, CallbackFn, ExchangeID, Callback);
            if (false == bSucc)
                m_WorkingResult = -10;
            else
            {
                if (bWait)
                {
                    PMSystem.OutputDebugMessage_F("Issue cmd, {0} and wait for result", Command);
                    if (bLockThread)
                        m_CMDReturnEvent.WaitOne();
                    else
                        NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                }
            }

            return m_WorkingResult;
        }

        /// <summary>
        /// outJob is assigned only when the final result is 0, so on -10 or a non-zero error code
        /// the caller's reference keeps its previous value.
        /// </summary>
        public int IssueJobTo(PMPBCManaged Target, String JobName, Dictionary<String, Object> Argument, ref PMJobManaged outJob, bool bWait, bool bLockThread)
        {
            if (null == Target)
                return -10;

            PMJobManaged TmpJob = null;


            m_WorkingResult = 0;
            JobEventHandler CallbackFn = null;

            if (bWait)
            {
                CallbackFn = new JobEventHandler(this.OnJobEvent);
                m_CMDReturnEvent.Reset();
            }

            // A null job means the issue failed and no wait is attempted.
            TmpJob = Target.IssueJob2Peer(JobName, Argument, CallbackFn);
            if (null == TmpJob)
                m_WorkingResult = -10;
            else
            {
                if (bWait)
                {
                    PMSystem.OutputDebugMessage_F("Issue job, {0} and wait for result", JobName);
                    if (bLockThread)
                        m_CMDReturnEvent.WaitOne();
                    else
                        NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                }

                if (m_WorkingResult == 0)
                {
                    outJob = TmpJob;
                }
            }

            return m_WorkingResult;
        }

        public int IssueJobTo(PMPBCManaged Target, String JobName, Dictionary<String, Object> Argument,
                            ref PMJobManaged outJob, bool bWait, bool bLockThread, int TimeOutSec)
        {
            if (null == Target)
                return -10;

            PMJobManaged TmpJob = null;


            m_WorkingResult = 0;
            JobEventHandler CallbackFn = null;
            // The timeout applies only to the non-locking wait; with bLockThread the thread waits
            // on WaitOne with no limit.
            TimeSpan timeout = TimeSpan.FromSeconds(TimeOutSec);

            if (bWait)
            {
                CallbackFn = new JobEventHandler(this.OnJobEvent);
                m_CMDReturnEvent.Reset();
            }

            TmpJob = Target.IssueJob2Peer(JobName, Argument, CallbackFn);
            if (null == TmpJob)
                m_WorkingResult = -10;
            else
            {
                if (bWait)
                {
                    PMSystem.OutputDebugMessage_F("Issue job, {0} and wait for result", JobName);
                    if (bLockThread)
                        m_CMDReturnEvent.WaitOne();
                    else
                        if (NSSModelUtils.Wait(m_CMDReturnEvent, timeout) == false)
                        m_WorkingResult = -10;
                }

                if (m_WorkingResult == 0)
                {
                    outJob = TmpJob;
                }
            }

            return m_WorkingResult;
        }

        /// <summary>
        /// Releases a blocked IssueTo or IssueJobTo on this instance with result -10, which also
        /// keeps IssueJobTo from assigning outJob.
        /// </summary>
        public void CancelWait()
        {
            m_WorkingResult = -10;
            m_CMDReturnEvent.Set();
        }

        private void OnCmdReturn(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            PMSystem.OutputDebugMessage_F("cmd return");

            // A missing "ErrorCode" counts as success; a present one is unboxed as int, so {
            // ErrorCode: 10 } ends as -10 below and { ErrorCode: 3 } stays 3.
            if (InData.ContainsKey("ErrorCode"))
            {
                m_WorkingResult = (int)InData["ErrorCode"];
            }
            else
            {
                m_WorkingResult = 0;
            }

            if (10 == m_WorkingResult)
            {
                m_WorkingResult = -10;
            }

            // Setting the event after the result is stored means the waiting thread reads the
            // final value.
            m_CMDReturnEvent.Set();
        }

        private void OnJobEvent(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {

            if (InData.ContainsKey("ErrorCode"))
            {
                m_WorkingResult = (int)InData["ErrorCode"];
            }
            else
            {
                m_WorkingResult = 0;
            }

            if (10 == m_WorkingResult)
            {
                m_WorkingResult = -10;
            }

            PMSystem.OutputDebugMessage_F("OnJobEvent - m_WorkingResult = {0}", m_WorkingResult);
            m_CMDReturnEvent.Set();

        }

        private void OnCmdReturn_NotifyTarget_Signal(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {

            if (InData.ContainsKey("ErrorCode"))
            {
                m_WorkingResult = (int)InData["ErrorCode"];
            }
            else
            {
                m_WorkingResult = 0;
            }

            if (10 == m_WorkingResult)
            {
                m_WorkingResult = -10;
            }

            // The caller's callback is expected under "UserData"; the key is removed before the
            // call, so the callback receives the return data without it.
            if (InData.ContainsKey("UserData"))
            {
                PBCReturnHandler cbFn = (PBCReturnHandler)InData["UserData"];
                InData.Remove("UserData");
                cbFn(InData, OutData);
            }

            // The event is set only after the caller's callback returns, so a waiting IssueTo
            // resumes after that callback has run.
            m_CMDReturnEvent.Set();
        }

        /// <summary>
        /// Non-waiting variant: it forwards to the caller's callback but neither records a result
        /// nor sets the event, so IssueTo has already returned 0.
        /// </summary>
        private void OnCmdReturn_NotifyTarget(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {

            if (InData.ContainsKey("UserData"))
            {
                PBCReturnHandler cbFn = (PBCReturnHandler)InData["UserData"];
                InData.Remove("UserData");
                cbFn(InData, OutData);
            }

        }


        /// <summary>
        /// Manual-reset and initially unsignaled; each waiting call resets it before sending and a
        /// return handler or CancelWait sets it.
        /// </summary>
        private ManualResetEvent m_CMDReturnEvent = new ManualResetEvent(false);
    }

    /// <summary>
    /// Shared string keys: the same values name the notifications posted by the player and those
    /// registered for in the PMSystem constructor.
    /// </summary>
    class PMSystemDefines
    {

        public static string PM_NOTIFICATION_DOMAIN_STATUS_CHANGE = "PM_Notification_Domain_Status_Changed";
        public static string PM_LIVEDOMAIN_LAN = "LiveDomain_Lan";

        public static string PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE = "PM_Notification_JingleDomain_Status_Changed";
        public static string PM_LIVEDOMAIN_JINGLE = "LiveDomain_Jingle";

        public static string PM_NOTIFICATION_BELONGINGS_SCAN_STATUS = "PM_Notification_Belongings_Scan_Status";
        public static string PM_PLAYER_CONFIG_LOGFILE = "PM_Player_Config_LogFile";
    }
};
