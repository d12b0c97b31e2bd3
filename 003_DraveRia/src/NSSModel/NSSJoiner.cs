/*
 * Tracks one joiner's feature session and full-screen state, and drives both by issuing PBC jobs
 * through a PBCCommandAssistant. StartFeature and StopFeature move FeatureStatus between 5 (idle),
 * 1 (join requesting), 2 (running) and 4 (leave requesting). Each change raises
 * FeatureStatusChanged, whose handlers can abort the operation through CancelOperation. Status
 * notifications that arrive through OnFeatureStatusChanged and OnFullScreenStatusChanged are sent
 * to the WPF dispatcher thread. There the exec methods set the final status and create or clear
 * the current feature. A failed command is rolled back, unless its status notification has already
 * arrived.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

using IxroVo;

namespace NSSModel
{
    public class NSSJoiner
    {
        /// <summary>
        /// Backing delegates for the three custom events; the property setters and the GUI-thread
        /// handlers invoke them directly.
        /// </summary>
        FeatureStatusChangedEventHandler ei;
        FeatureIncomingEventHandler ej;

        FullScreenStatusChangedEventHandler ek;

        /// <summary>
        /// StartFullScreen and StopFullScreen also accept status 3.
        /// </summary>
        int m_FeatureStatue = 5;//Status of Feature. (1:JoinRequesting, 2:Running, 4:LeaveRequesting, 5:Idle)
        int m_OldFeatureStatus = 5;
        AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        /// <summary>
        /// Defaults to 0, so a new joiner starts with full screen idle.
        /// </summary>
        int m_FullScreenStatus;//Status of FullScreen. (0:kNSS2_FullScreen_Idle, 1:kNSS2_FullScreen_Playing) 
        int m_OldFullScreenStatus;

        string m_JoinerID;
        PMPBCManaged m_CSPBC;
        PMJobManaged m_pWorkingJob; //current job
        NSSFeature m_CurrentFeature; //目前申請的功能物件
        /// <summary>
        /// StartFeature and StopFeature reset this to 0 just before changing FeatureStatus, then
        /// read it straight afterwards. A nonzero value set by a status-change handler therefore
        /// aborts the request before any job is issued.
        /// </summary>
        int m_OperationError; // The error code record the current Operation error status. Using in Idle , JoinRequest State
        NSSServer m_Server;
        //==============================================================================//
        //                          Constructor / Destructor                            //
        //==============================================================================//
        public NSSJoiner(string ID, PMPBCManaged pbc, NSSServer theServer)
        {
            m_CSPBC = pbc;
            m_JoinerID = ID;
            m_Server = theServer;
        }

        //==============================================================================//
        //                               Public Profile                                 //
        //==============================================================================//
        public string JoinerID
        {
            get { return m_JoinerID; }
        }

        public NSSFeature CurrentFeature
        {
            get { return m_CurrentFeature; }
            set { m_CurrentFeature = value; }
        }

        /// <summary>
        /// Only stores the value; unlike FeatureStatus it raises no event.
        /// </summary>
        public int OldFeatureStatus
        {
            get
            {
                return m_OldFeatureStatus;
            }
            set
            {
                if (m_OldFeatureStatus == value)
                    return;

                m_OldFeatureStatus = value;
            }
        }
        public int FeatureStatus
        {
            get
            {
                return m_FeatureStatue;
            }
            set
            {
                // Setting the same value is a no-op, so handlers fire only on a real transition.
                if (m_FeatureStatue == value)
                    return;

                int oldValue = m_FeatureStatue;
                // The previous value is recorded before the new one is stored, so a handler that
                // reads OldFeatureStatus sees the status being left.
                m_OldFeatureStatus = oldValue;

                m_FeatureStatue = value;

                // Handlers run synchronously on the caller's thread, before the setter returns.
                if (ei != null)
                    ei(this, oldValue, value);
            }
        }

        //Event
        public event FeatureStatusChangedEventHandler FeatureStatusChanged
        {
            add
            {
                // Lock-free subscribe: the combined delegate is swapped in only if the field still
                // holds the snapshot. If another add or remove raced in between, the loop retries
                // with the fresher value. Combining with a null field yields just the new handler.
                FeatureStatusChangedEventHandler h = ei;
                FeatureStatusChangedEventHandler ei2;
                do
                {
                    ei2 = h;
                    FeatureStatusChangedEventHandler ei3 = (FeatureStatusChangedEventHandler)Delegate.Combine(ei2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref ei, ei3, ei2);
                }
                while (h != ei2);
            }
            remove
            {
                // Same compare-and-swap retry as add. Removing a handler that was never added
                // leaves the list unchanged.
                FeatureStatusChangedEventHandler h = ei;
                FeatureStatusChangedEventHandler ei2;
                do
                {
                    ei2 = h;
                    FeatureStatusChangedEventHandler ei3 = (FeatureStatusChangedEventHandler)Delegate.Remove(ei2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref ei, ei3, ei2);
                }
                while (h != ei2);
            }
        }
        public event FeatureIncomingEventHandler FeatureIncoming
        {
            add
            {
                FeatureIncomingEventHandler h = ej;
                FeatureIncomingEventHandler ej2;
                do
                {
                    ej2 = h;
                    FeatureIncomingEventHandler ej3 = (FeatureIncomingEventHandler)Delegate.Combine(ej2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref ej, ej3, ej2);
                }
                while (h != ej2);
            }
            remove
            {
                FeatureIncomingEventHandler h = ej;
                FeatureIncomingEventHandler ej2;
                do
                {
                    ej2 = h;
                    FeatureIncomingEventHandler ej3 = (FeatureIncomingEventHandler)Delegate.Remove(ej2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref ej, ej3, ej2);
                }
                while (h != ej2);
            }
        }


        /// <summary>
        /// Only stores the value; FullScreenStatus is the setter that raises
        /// FullScreenStatusChanged.
        /// </summary>
        public int OldFullScreenStatus
        {
            get
            {
                return m_OldFullScreenStatus;
            }
            set
            {
                if (m_OldFullScreenStatus == value)
                    return;

                m_OldFullScreenStatus = value;
            }
        }
        public int FullScreenStatus
        {
            get
            {
                return m_FullScreenStatus;
            }
            set
            {
                // An unchanged value raises no FullScreenStatusChanged.
                if (m_FullScreenStatus == value)
                    return;

                int oldValue = m_FullScreenStatus;
                m_OldFullScreenStatus = oldValue;
                m_FullScreenStatus = value;

                if (ek != null)
                    ek(this, oldValue, value);
            }
        }
        public event FullScreenStatusChangedEventHandler FullScreenStatusChanged
        {
            add
            {
                FullScreenStatusChangedEventHandler h = ek;
                FullScreenStatusChangedEventHandler ek2;
                do
                {
                    ek2 = h;
                    FullScreenStatusChangedEventHandler ek3 = (FullScreenStatusChangedEventHandler)Delegate.Combine(ek2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref ek, ek3, ek2);
                }
                while (h != ek2);
            }
            remove
            {
                FullScreenStatusChangedEventHandler h = ek;
                FullScreenStatusChangedEventHandler ek2;
                do
                {
                    ek2 = h;
                    FullScreenStatusChangedEventHandler ek3 = (FullScreenStatusChangedEventHandler)Delegate.Remove(ek2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref ek, ek3, ek2);
                }
                while (h != ek2);
            }
        }
        //==============================================================================//
        // Public Method 1
        //==============================================================================//
        public int StartFullScreen()
        {
            // Full screen can be requested only while the feature is at status 2 or 3; otherwise
            // -1 is returned without issuing a job.
            if (m_FeatureStatue != 2 && m_FeatureStatue != 3)
                return -1;

            int ret = 0;

            Dictionary<string, object> options = new Dictionary<string, object>();
            // The option key is the command name itself, and the joiner ID is its value.
            options["EnterFullViewMode"] = m_JoinerID;

            //pWorkingJob always starts up null
            if(m_pWorkingJob != null)
                m_pWorkingJob = null;

            ret = m_CommandAssistant.IssueJobTo(m_CSPBC, "EnterFullViewMode", options, ref m_pWorkingJob, true, false);
            // On failure the status is forced back to 0 (idle), raising the event if it differed.
            // On success nothing changes here; the playing state arrives later through
            // OnFullScreenStatusChanged.
            if (ret != 0)
                FullScreenStatus = 0;

            return ret;
        }
        /// <summary>
        /// Mirrors StartFullScreen. A failed leave forces the status back to 1 (playing), because
        /// the joiner is assumed to still be full screen.
        /// </summary>
        public int StopFullScreen()
        {
            if (m_FeatureStatue != 2 && m_FeatureStatue != 3)
                return -1;

            int ret = 0;

            Dictionary<string, object> options = new Dictionary<string, object>();
            options["LeaveFullViewMode"] = m_JoinerID;

            //pWorkingJob always starts up null
            if (m_pWorkingJob != null)
                m_pWorkingJob = null;

            ret = m_CommandAssistant.IssueJobTo(m_CSPBC, "LeaveFullViewMode", options, ref m_pWorkingJob, true, false);
            if (ret != 0)
                FullScreenStatus = 1;

            return ret;
        }

        /// <summary>
        /// Requests that this joiner start a feature. It works only from idle (5) and returns -1
        /// otherwise; it returns 0 or a nonzero error code.
        /// </summary>
        public int StartFeature(NSSFeature Feature, Dictionary<string, object> Options)
        {
            if (m_FeatureStatue != 5/*fIdle generally*/)
                return -1;  //OperationNotPermitted

            int ret = 0;

            Dictionary<string, object> options = new Dictionary<string, object>();
            options["JobName"] = "NS_CMD_Transfer";
            options["NextName"] = m_JoinerID;
            // Sends the bit value, not the enum ordinal: a Cam feature goes out as 2.
            options["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
            
            if (Options != null)
            {
                foreach (KeyValuePair<string, object> entry in Options)
                {
                    // Caller options are merged with Add, so a caller key that repeats JobName,
                    // NextName or FeatureID throws ArgumentException.
                    options.Add(entry.Key, entry.Value);
                }
            }

            m_OperationError = 0;
            // Moving to 1 raises FeatureStatusChanged; a handler may call CancelOperation here to
            // veto the start.
            FeatureStatus = 1;

            // the Operation Error happened.
            if (m_OperationError != 0)
            {
                ret = m_OperationError;
            }
            else
            {
                // Set before the job is issued, so a running notification arriving during the call
                // matches this feature instead of creating a new one.
                CurrentFeature = Feature;

                //pWorkingJob always starts up null
                if (m_pWorkingJob != null)
                    m_pWorkingJob = null;

                ret =  m_CommandAssistant.IssueJobTo(m_CSPBC, "NS_CMD_Transfer", options, ref m_pWorkingJob, true, false, 20);

                // If the job reports failure but a running notification already moved the status
                // to 2, the feature did start and the error is dropped.
                if (ret != 0 && FeatureStatus == 2)
                {
                    ret = 0;
                }
            }

            //任何開啟功能的命令流程失敗都無法提供服務,且會導致Feature一直無法被清除無法再次提供功能
            if (ret != 0)
            {
                // Example: a handler cancels with code 7. StartFeature returns 7 and the status
                // goes 1 to 5, so a later StartFeature passes the idle check again.
                CurrentFeature = null;
                FeatureStatus = 5;
            }

            return ret;
        }

        /// <summary>
        /// Requests that this joiner stop the given feature. It works only while running (2) and
        /// returns -1 otherwise.
        /// </summary>
        public int StopFeature(NSSFeature Feature)
        {
            //解決掉多執行緒問題
            if (m_FeatureStatue != 2)
                return -1;

            int ret = 0;

            // backup the faetureStatus before this process starting
            int tmpFeatureStatue = m_FeatureStatue;

            Dictionary<string, object> options = new Dictionary<string, object>();
            options["JobName"] = "NSS_CMD_StopFeature";
            options["JoinerID"] = m_JoinerID;
            // Needs the server's current login record, since the requester is that record's owner
            // ID.
            options["Requester"] = m_Server.GetCurrentLoginRecord().m_OwnerID;
            options["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            m_OperationError = 0;
            // Moving to 4 raises FeatureStatusChanged, giving handlers the same veto through
            // CancelOperation as StartFeature.
            FeatureStatus = 4;

            // the Operation Error happened.
            if (m_OperationError != 0)
            {
                ret = m_OperationError;
            }
            else
            {
                //pWorkingJob always starts up null
                if (m_pWorkingJob != null)
                    m_pWorkingJob = null;

                ret = m_CommandAssistant.IssueJobTo(m_CSPBC, "NSS_CMD_StopFeature", options, ref m_pWorkingJob, true, false, 20);

                // if the status is already idle although StopFeature failed,
                // ignore the failure and leave normally.
                if (ret != 0 && FeatureStatus == 5)
                {
                    ret = 0;
                }
            }

            if (ret != 0)
            {
                // Restores the status saved at entry (always 2), so a failed or cancelled stop
                // leaves the feature running.
                FeatureStatus = tmpFeatureStatue;
            }
            else
            {
                // Called directly on the current thread, not dispatched. It sets status 5 and
                // clears CurrentFeature straight away, without waiting for a stop notification.
                execSetScreenMirrorStoppedContextInGUIThread(null, null);
            }

            return ret;
        }
    
        /// <summary>
        /// Entry point for feature status notifications; they may arrive on any thread.
        /// </summary>
        public void OnFeatureStatusChanged(string FeatureName, int State)
        { 
            // handle multi event arising
            if (State == FeatureStatus)
            {
                PMSystem.OutputDebugMessage_F("already in the same state, state:{0}", State);
                return;
            }

            // A running notification is applied for any feature name; the GUI-thread handler
            // decides whether it fits the current feature.
            if (State == 2)
            {
                // Without a WPF application there is no dispatcher, and the notification is
                // dropped.
                if (Application.Current == null)
                    return;

                // Invoke blocks until the GUI thread has applied the status.
                Application.Current.Dispatcher.Invoke(new SetFeatureRunningContextInGUIThread(execSetScreenMirroringContextInGUIThread), new object[] { FeatureName, null });
            }
            else if (m_CurrentFeature != null && m_CurrentFeature.m_FeatureID == NSSFeature.TranslateFeatureName(FeatureName) && State == 5)
            {
                // A stop is applied only if it names the current feature, so a stop for another
                // feature is ignored. Other states, such as 1 and 4, are ignored as well.
                if (Application.Current == null)
                    return;

                Application.Current.Dispatcher.Invoke(new SetFeatureStoppedContextInGUIThread(execSetScreenMirrorStoppedContextInGUIThread), new object[] { FeatureName, null });
            }
        }

        public void OnFullScreenStatusChanged(int State)
        {
            // Only the playing and idle states are handled; any other value is ignored.
            if (State == (int)NSSJoiner_FullScreenState.NSSJoiner_FS_Playing)
            {
                if (Application.Current == null)
                    return;

                Application.Current.Dispatcher.Invoke(new SetFullScreenContextInGUIThread(execSetFullScreenContextInGUIThread), null);
            }
            else if (State == (int)NSSJoiner_FullScreenState.NSSJoiner_FS_Idle)
            {
                if (Application.Current == null)
                    return;

                Application.Current.Dispatcher.Invoke(new SetFullScreenStoppingContextInGUIThread(execFullScreenStoppingContextInGUIThread), null);
            }
        }

        //==============================================================================//
        // For PBC Event Handling 
        //==============================================================================//
        void execSetFullScreenContextInGUIThread()
        {
            // Runs on the GUI thread; the FullScreenStatus setter raises FullScreenStatusChanged
            // there.
            FullScreenStatus = (int)NSSJoiner_FullScreenState.NSSJoiner_FS_Playing;
        }

        void execFullScreenStoppingContextInGUIThread()
        {
            FullScreenStatus = (int)NSSJoiner_FullScreenState.NSSJoiner_FS_Idle;
        }    

        /// <summary>
        /// Has an effect only when called from a FeatureStatusChanged handler during StartFeature
        /// or StopFeature. Outside that window the value is overwritten by the next reset to 0.
        /// </summary>
        public void CancelOperation(int errorCode)
        {
            m_OperationError = errorCode;
        }

        //==============================================================================//
        // For PBC Event Handling 
        //==============================================================================//
        void execSetScreenMirroringContextInGUIThread(string FeatureName, object hFeature)
        {
            //如果目前feature和指定的不同,就跳過去
            if (m_CurrentFeature != null && m_CurrentFeature.m_FeatureID != NSSFeature.TranslateFeatureName(FeatureName))
            {
                // A notification for a different feature leaves both the feature and the status
                // untouched.
                return;
            }

            //產出各自的feature物件
            if (m_CurrentFeature == null)
            {
                // No feature is current, for example when the start came from elsewhere.
                // FeatureIncoming handlers may supply a subclass through the ref argument;
                // otherwise a plain NSSFeature is built from the name.
                NSSFeature TempClass = null;
                if (ej != null)
                {
                    ej(this, NSSFeature.TranslateFeatureName(FeatureName), ref TempClass);
                }

                if (TempClass == null)
                {
                    m_CurrentFeature = new NSSFeature(NSSFeature.TranslateFeatureName(FeatureName));
                }
                else
                {
                    m_CurrentFeature = TempClass;
                }
            }

            // Set after the feature is in place, so FeatureStatusChanged handlers can already read
            // CurrentFeature.
            FeatureStatus = 2;
        }

        void execSetScreenMirrorStoppedContextInGUIThread(string FeatureName, object hFeature)
        {
            // Status changes first, so handlers reacting to idle still see the feature that just
            // stopped.
            FeatureStatus = 5;
            CurrentFeature = null;
        }
    }
}
