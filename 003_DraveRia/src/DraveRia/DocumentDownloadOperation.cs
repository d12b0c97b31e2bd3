/*
 * Downloads a list of shared files from one joiner's session, one after another, into one target
 * folder and reports progress through an event. StartDownload gets the document share feature from
 * the default NSS server, opens the download session and requests the first file with a new task
 * observer. OnDownloadTaskStateChanged receives each task report as a dictionary, reads its values
 * at once and posts the field updates and event raises to the WPF dispatcher. Each "Stopped"
 * report moves on to the next path until the list runs out; then the session is stopped and the
 * share is released. Callers set SourceJoiner, SessionID and FilePathes before StartDownload, and
 * Cancel needs the task handle that a "Started" report records.
 */
using System;
using System.Collections.Generic;

using IxroVo;
using System.Windows;


namespace DraveRia
{
    public class DocumentDownloadOperation
    {
        /// <summary>
        /// Obtained from the default NSS server on the first StartDownload, then released and set
        /// back to null after the last file stops, so a later StartDownload obtains it again.
        /// </summary>
        private PMDocumentShareManaged m_DocumentShareFeature = null;

        public string SourceJoiner = null;
        public uint SessionID = 0; 

        public int FileCount = 0;
        /// <summary>
        /// StartDownload reads index 0 without checking, so this must be non-null with at least one
        /// entry before it is called.
        /// </summary>
        public System.Collections.Generic.List<string> FilePathes = null;

        /// <summary>
        /// Index into FilePathes of the file being fetched; it is reset by StartDownload and
        /// advanced on each "Stopped" report.
        /// </summary>
        public int CurrentFileIndex = 0;
        public string CurrentFileName = null;
        public string CurrentTargetPath = "";

        /// <summary>
        /// Both are reset to 0 per file: WrittenBytes takes the SIZE of the latest status report
        /// and CurrentFileSize the SIZE of the property report.
        /// </summary>
        public long WrittenBytes = 0;
        public long CurrentFileSize = 0;
        
        public DocumentDownloadState DownloadState = DocumentDownloadState.kDDInProgress;

        // PMDocumentShare의 Started Event를 Transform한다.
        public delegate void DownloadStatusChangedHandler(object Sender, DocumentDownloadState Type);
        /// <summary>
        /// Raised on the dispatcher thread from the observer callbacks with kDDInProgress for start
        /// and progress, kDDStopped once every file has finished, kDDFailed or kDDComplete; Cancel
        /// also raises kDDFailed directly.
        /// </summary>
        public event DownloadStatusChangedHandler DownloadStatusChanged;

        PMTaskObserverManaged m_DownloadTaskObs;
        /// <summary>
        /// Stays 0 until a "Started" report arrives; Cancel uses 0 to tell that no task can be
        /// cancelled yet.
        /// </summary>
        UInt32 m_CurrentTaskHandle = 0;

        public DocumentDownloadOperation()
        { 
        }

        public bool StartDownload(string targetPath)
        {
            NSSModel.NSSServer NssServer = NSSModel.NSSServer.GetDefaultNSSServer();

            if (m_DocumentShareFeature == null)
            {
                m_DocumentShareFeature = NssServer.RetainDocumentShare();
            }

            // Restarts from the first path, so calling this again downloads the whole list again.
            CurrentFileIndex = 0;
            CurrentFileName = FilePathes[CurrentFileIndex];
            CurrentTargetPath = targetPath;   

            WrittenBytes = 0;
            CurrentFileSize = 0;

            // A new observer per file routes that file's reports back into
            // OnDownloadTaskStateChanged.
            m_DownloadTaskObs = new PMTaskObserverManaged();
            m_DownloadTaskObs.SetStateObserver(OnDownloadTaskStateChanged);

            // The session is opened before the first DownloadFile; later files reuse it, and it is
            // stopped only after the last file or by Cancel.
            m_DocumentShareFeature.StartDownloadSession(SourceJoiner, SessionID);
            m_DocumentShareFeature.DownloadFile(SourceJoiner, SessionID, CurrentFileName, CurrentTargetPath, m_DownloadTaskObs);
            DownloadState = DocumentDownloadState.kDDInProgress;

            return true;
        }

        /// <summary>
        /// Returns true on every path. When no task handle exists yet, it only reports kDDFailed to
        /// listeners and leaves the session alone; otherwise it cancels the task and stops the
        /// session, and the state changes arrive later through the observer.
        /// </summary>
        public bool Cancel()
        {
            if (DownloadState == DocumentDownloadState.kDDStopped)
                return true;

            if (m_CurrentTaskHandle == 0)
            {
                DownloadStatusChanged.Invoke(this, DocumentDownloadState.kDDFailed);
                return true;
            }

            m_DocumentShareFeature.CancelDownloadFile(m_CurrentTaskHandle);
            m_DocumentShareFeature.StopDownloadSession(SourceJoiner, SessionID);
            return true;
        }

        /// <summary>
        /// The switch value comes from the "State" entry; values with no case are ignored. Values
        /// are read from the dictionary before posting, and the fields are written only inside the
        /// dispatcher callbacks.
        /// </summary>
        private void OnDownloadTaskStateChanged(Dictionary<string, object> theData)
        {
            int State = System.Convert.ToInt32(theData["State"]);
            switch (State)
            {
                // SIZE is converted as an unsigned 64-bit number, then cast to long.
                case 7:
                    {
                        // GetProperty
                        long Size = (long)System.Convert.ToUInt64(theData["SIZE"]);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(delegate()
                            {
                                CurrentFileSize = Size;
                            }));
                        break;
                    }
                case 2:
                    {
                        // Started
                        UInt32 handle = System.Convert.ToUInt32(theData["TaskHandle"]);
                        // The handle is stored on the dispatcher thread, so Cancel only sees it
                        // after this callback has run.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(delegate()
                            {
                                DownloadState= DocumentDownloadState.kDDInProgress;
                                m_CurrentTaskHandle = handle;
                                DownloadStatusChanged.Invoke(this, DocumentDownloadState.kDDInProgress);
                            }));
                    }
                        break;
                case 3:
                    {
                        // Stopped
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(delegate()
                            {
                                // Example with three paths: after the third stop the index becomes
                                // 3, which is at least Count, so the session is stopped, the share
                                // is released and kDDStopped is raised; before that, the next path
                                // is requested in the same session.
                                DownloadState = DocumentDownloadState.kDDStopped;
                                CurrentFileIndex++;
                                if (CurrentFileIndex >= FilePathes.Count)
                                {
                                    // The null check means the stop and release happen at most
                                    // once, even if another stop report reaches this branch.
                                    if (m_DocumentShareFeature != null)
                                    {
                                        m_DocumentShareFeature.StopDownloadSession(SourceJoiner, SessionID);

                                        NSSModel.NSSServer NssServer = NSSModel.NSSServer.GetDefaultNSSServer();
                                        NssServer.ReleaseDocumentShare();

                                        m_DocumentShareFeature = null;
                                    }
                                    DownloadStatusChanged.Invoke(this, DocumentDownloadState.kDDStopped);
                                    return;
                                }

                                CurrentFileName = FilePathes[CurrentFileIndex];
                                WrittenBytes = 0;
                                CurrentFileSize = 0;

                                m_DownloadTaskObs = new PMTaskObserverManaged();
                                m_DownloadTaskObs.SetStateObserver(OnDownloadTaskStateChanged);
                                // Every file goes to the same CurrentTargetPath given to
                                // StartDownload.
                                m_DocumentShareFeature.DownloadFile(SourceJoiner, SessionID, CurrentFileName, CurrentTargetPath, m_DownloadTaskObs);
                                DownloadState = DocumentDownloadState.kDDInProgress;

                            }));
                    }
                    break;
                case 4:
                    {
                        // OnStatus
                        long Size = (long)System.Convert.ToUInt64(theData["SIZE"]);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(delegate()
                            {
                                // The reported SIZE replaces WrittenBytes rather than being added
                                // to it.
                                WrittenBytes = Size;
                                DownloadStatusChanged.Invoke(this, DocumentDownloadState.kDDInProgress);
                            }));
                    }
                    break;
                case 6:
                    {
                        // Errored
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(delegate()
                            {
                                // A failure does not move on to the next file; the index and
                                // session stay as they are.
                                DownloadState = DocumentDownloadState.kDDFailed;
                                DownloadStatusChanged.Invoke(this, DocumentDownloadState.kDDFailed);
                            }));
                    }
                    break;
                case 5:
                    {
                        // Completed
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(delegate()
                            {
                                // Only the state is set here; moving to the next file waits for
                                // the "Stopped" report.
                                DownloadState = DocumentDownloadState.kDDComplete;
                                DownloadStatusChanged.Invoke(this, DocumentDownloadState.kDDComplete);
                            }));
                    }
                    break;
            }
        }

    }
}
