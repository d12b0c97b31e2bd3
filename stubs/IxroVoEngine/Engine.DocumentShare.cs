// Stand-in for the native engine's document share feature: files shared by one client are copied
// in process to another client's download folder, reporting task states as the engine does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IxroVo;

namespace IxroVoEngine
{
    internal sealed class DocumentShare
    {
        readonly Session m_Session;
        readonly Dictionary<uint, CancellationTokenSource> m_Tasks = new Dictionary<uint, CancellationTokenSource>();
        readonly HashSet<uint> m_Downloads = new HashSet<uint>();

        internal DocumentShare(Session session) { m_Session = session; }

        /// <summary>
        /// Returns the new session id, 0 when no file can be shared.
        /// </summary>
        internal uint StartShare(List<string> files)
        {
            if (files == null || files.Count == 0 || !files.All(File.Exists)) return 0;
            uint id = Engine.NextID();
            lock (Engine.Lock) m_Session.Receiver.Shares[id] = new KeyValuePair<Session, List<string>>(m_Session, new List<string>(files));
            return id;
        }

        internal void StopShare(uint id) { lock (Engine.Lock) { m_Session.Receiver.Shares.Remove(id); m_Session.Receiver.ShareJoiners.Remove(id); } }

        internal bool StartDownload(string joiner, uint id) { lock (Engine.Lock) return Share(joiner, id) != null && m_Downloads.Add(id); }
        internal void StopDownload(string joiner, uint id) { lock (Engine.Lock) m_Downloads.Remove(id); }

        // The files of a session joiner shared and announced to this client.
        List<string> Share(string joiner, uint id)
        {
            KeyValuePair<Session, List<string>> s;
            List<string> to;
            return m_Session.Receiver.Shares.TryGetValue(id, out s) && s.Key.JoinerID == joiner
                && m_Session.Receiver.ShareJoiners.TryGetValue(id, out to) && to.Contains(m_Session.JoinerID) ? s.Value : null;
        }

        /// <summary>
        /// Copies one shared file into folder on a worker thread. States: 2 started (TaskHandle),
        /// 7 total SIZE, 4 SIZE written so far, 3 stopped, 6 error.
        /// </summary>
        internal uint Download(string joiner, uint id, string file, string folder, TaskObserver observer)
        {
            List<string> files;
            lock (Engine.Lock) files = m_Downloads.Contains(id) ? Share(joiner, id) : null;
            if (files == null || !files.Contains(file)) { observer.Report((int)PMTaskState.kStateError, new Dictionary<string, object>()); return 0; }
            uint task = Engine.NextID();
            CancellationTokenSource cancel = new CancellationTokenSource();
            lock (m_Tasks) m_Tasks[task] = cancel;
            new Thread(() => Copy(task, file, folder, observer, cancel.Token)) { IsBackground = true, Name = "IxroVo download" }.Start();
            return task;
        }

        void Copy(uint task, string file, string folder, TaskObserver observer, CancellationToken cancel)
        {
            observer.Report((int)PMTaskState.kStateStarted, new Dictionary<string, object> { { "TaskHandle", task } });
            try
            {
                using (FileStream from = File.OpenRead(file))
                using (FileStream to = File.Create(Path.Combine(folder, Path.GetFileName(file))))
                {
                    observer.Report((int)PMTaskState.kStateSummaryInfo, new Dictionary<string, object> { { "TaskHandle", task }, { "SIZE", (ulong)from.Length } });
                    byte[] buf = new byte[65536];
                    int n;
                    while ((n = from.Read(buf, 0, buf.Length)) > 0)
                    {
                        cancel.ThrowIfCancellationRequested();
                        to.Write(buf, 0, n);
                        observer.Report((int)PMTaskState.kStateNewInfo, new Dictionary<string, object> { { "TaskHandle", task }, { "SIZE", (ulong)to.Length } });
                    }
                }
                observer.Report((int)PMTaskState.kStateStopped, new Dictionary<string, object> { { "TaskHandle", task } });
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is OperationCanceledException)
            {
                observer.Report((int)PMTaskState.kStateError, new Dictionary<string, object> { { "TaskHandle", task }, { "Error", e.Message } });
            }
            finally { lock (m_Tasks) m_Tasks.Remove(task); }
        }

        internal void Cancel(uint task)
        {
            CancellationTokenSource c;
            lock (m_Tasks) if (m_Tasks.TryGetValue(task, out c)) c.Cancel();
        }
    }
}
