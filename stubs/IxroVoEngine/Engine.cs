// Stand-in for the native conference engine and the receivers it talks to: one in-process model
// of the receivers listed in the stand-in setting file (IxroVoReceivers.txt), no network.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using IxroVo;

namespace IxroVoEngine
{
    internal static class Engine
    {
        internal static readonly Notifications Notifications = new Notifications();
        internal static readonly Operations Operations = new Operations();
        // Facts about this machine the engine reports, and the configuration posted to it.
        internal static readonly Dictionary<string, object> Properties = new Dictionary<string, object> { { "PM_Property_Encoder_HasMFX264", false } };
        internal static readonly ExtendedDisplays ExtendedDisplays = new ExtendedDisplays();
        internal static readonly object Lock = new object();
        static readonly Dictionary<string, Receiver> s_Receivers = new Dictionary<string, Receiver>();
        static string s_LogPath;
        static int s_NextID;

        // The engine's own thread: what a receiver sends of its own accord reaches the clients from here, in order.
        static readonly BlockingCollection<Action> s_Sends = Sender();

        internal static uint NextID() => (uint)Interlocked.Increment(ref s_NextID);

        internal static void Post(Action send) => s_Sends.Add(send);

        static BlockingCollection<Action> Sender()
        {
            BlockingCollection<Action> sends = new BlockingCollection<Action>();
            new Thread(() => { foreach (Action send in sends.GetConsumingEnumerable()) send(); }) { IsBackground = true, Name = "IxroVo engine" }.Start();
            return sends;
        }

        internal static void Log(int level, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + (LoggingSeverity)level + "] " + text;
            // Every line goes to the debug output, and to the log file once the client names one.
            System.Diagnostics.Trace.WriteLine(line);
            if (s_LogPath == null) return;
            lock (Lock)
            {
                // The client may name a log in a folder it makes only later: the log makes it.
                string folder = Path.GetDirectoryName(s_LogPath);
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                File.AppendAllText(s_LogPath, line + Environment.NewLine);
            }
        }

        // The engine's own configuration arrives as notifications with a "VALUE".
        internal static void Configure(string name, Dictionary<string, object> data)
        {
            object value;
            if (!data.TryGetValue("VALUE", out value)) return;
            lock (Lock) Properties[name] = value;
            if (name == "PM_Player_Config_LogFile") s_LogPath = value as string;
        }

        /// <summary>
        /// The setting file: IXROVO_RECEIVERS, else IxroVoReceivers.txt beside this assembly or in the
        /// application folder. One receiver a line: name | address | version | features | password |
        /// attributes | settings | joiners | device type.
        /// </summary>
        internal static string SettingPath()
        {
            string path = Environment.GetEnvironmentVariable("IXROVO_RECEIVERS");
            if (!string.IsNullOrEmpty(path)) return path;
            path = Path.Combine(Path.GetDirectoryName(typeof(Engine).Assembly.Location), "IxroVoReceivers.txt");
            return File.Exists(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IxroVoReceivers.txt");
        }

        /// <summary>
        /// Reads the setting again; a receiver keeps its running state while it stays listed.
        /// </summary>
        internal static List<Receiver> ListReceivers()
        {
            List<Receiver> result = new List<Receiver>();
            string path = SettingPath();
            string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            lock (Lock)
            {
                foreach (string raw in lines)
                {
                    string line = raw.Split('#')[0].Trim();
                    if (line.Length == 0) continue;
                    string[] f = line.Split('|').Select(x => x.Trim()).ToArray();
                    if (f.Length < 2) continue;
                    Receiver r;
                    if (!s_Receivers.TryGetValue(f[1], out r)) s_Receivers[f[1]] = r = new Receiver(f[1]);
                    r.Configure(f[0], f.Length > 2 ? f[2] : "1.0", f.Length > 3 ? f[3] : "", f.Length > 4 ? f[4] : "", f.Length > 5 ? f[5] : "",
                        f.Length > 6 ? f[6] : "", f.Length > 7 ? f[7] : "", f.Length > 8 ? f[8] : "");
                    result.Add(r);
                }
            }
            return result;
        }

        internal static Receiver FindReceiver(string address) => ListReceivers().FirstOrDefault(r => r.Address == address);
    }

    /// <summary>
    /// A native parameter dictionary: UTF-8 keys and 24-byte values, all in native memory.
    /// </summary>
    internal sealed unsafe class ParamDict : IDisposable
    {
        internal readonly List<string> Keys = new List<string>();
        internal readonly List<IntPtr> KeyBufs = new List<IntPtr>();
        internal readonly List<IntPtr> Values = new List<IntPtr>();

        internal void Set(string key, Obj* value)
        {
            int i = Keys.IndexOf(key);
            if (i < 0)
            {
                byte[] k = Encoding.UTF8.GetBytes(key + "\0");
                IntPtr buf = (IntPtr)Module1.@new((uint)k.Length);
                Marshal.Copy(k, 0, buf, k.Length);
                Keys.Add(key); KeyBufs.Add(buf); Values.Add((IntPtr)Module1.@new(24));
                i = Keys.Count - 1;
            }
            Module1.CombineObjects((Obj*)Values[i], value);
        }

        internal static ParamDictHandle* Create(Dictionary<string, object> data) => WrapperUtil.CreateParamDict(data);

        public void Dispose()
        {
            for (int i = 0; i < Keys.Count; i++)
            {
                Module1.crw((Obj*)Values[i]);
                Module1.delete((void*)Values[i]);
                Module1.delete((void*)KeyBufs[i]);
            }
            Keys.Clear(); KeyBufs.Clear(); Values.Clear();
        }
    }

    internal sealed class Notifications
    {
        readonly List<KeyValuePair<string, IntPtr>> m_Listeners = new List<KeyValuePair<string, IntPtr>>();

        internal void Add(string name, IntPtr l) { lock (m_Listeners) m_Listeners.Add(new KeyValuePair<string, IntPtr>(name, l)); }
        internal void Remove(string name, IntPtr l) { lock (m_Listeners) m_Listeners.Remove(new KeyValuePair<string, IntPtr>(name, l)); }

        internal unsafe void Post(string name, ParamDictHandle* data)
        {
            Engine.Configure(name, WrapperUtil.ConvertParamDict(data));
            List<IntPtr> targets;
            lock (m_Listeners) targets = m_Listeners.Where(x => x.Key == name).Select(x => x.Value).ToList();
            foreach (IntPtr l in targets) Module1.ForwardListenerEvent((NotificationListener*)l, data);
        }

        internal unsafe void Post(string name, Dictionary<string, object> data)
        {
            ParamDictHandle* d = ParamDict.Create(data);
            Post(name, d);
            Module1.delete(d);
        }
    }

    /// <summary>
    /// Work the engine hands to a named executor (the GUI thread when none is named).
    /// </summary>
    internal sealed class Operations
    {
        readonly Dictionary<string, IntPtr> m_Executors = new Dictionary<string, IntPtr>();

        internal void Register(string name, IntPtr executor) { lock (m_Executors) m_Executors[name] = executor; }

        /// <summary>
        /// Runs work through the GUI executor when one is registered, otherwise on this thread.
        /// </summary>
        internal void Run(string name, string executor, bool wait, Action work)
        {
            IntPtr target;
            lock (m_Executors) m_Executors.TryGetValue("GUIThreadExecutor", out target);
            Operation op = new Operation(name, executor, work);
            if (target != IntPtr.Zero) Module1.ForwardOperation(target, op, wait);
            // Work the executor dropped or queued without waiting is run here, once.
            if (wait || target == IntPtr.Zero) op.Exec();
        }
    }

    internal sealed unsafe class Operation : IDisposable
    {
        internal readonly string Executor;
        internal readonly IntPtr NameBuf;
        readonly Action m_Work;
        int m_Done;

        internal Operation(string name, string executor, Action work)
        {
            Executor = executor;
            m_Work = work;
            byte[] n = Encoding.UTF8.GetBytes(name + "\0");
            NameBuf = (IntPtr)Module1.@new((uint)n.Length);
            Marshal.Copy(n, 0, NameBuf, n.Length);
        }

        internal void Exec() { if (Interlocked.Exchange(ref m_Done, 1) == 0) m_Work(); }

        public void Dispose() => Module1.delete((void*)NameBuf);
    }

    internal sealed class TaskObserver
    {
        IntPtr m_Listener;
        internal void SetListener(IntPtr l) => m_Listener = l;
        internal void Report(int state, Dictionary<string, object> data)
        {
            data["State"] = state;
            if (m_Listener != IntPtr.Zero) Module1.ForwardTaskState(m_Listener, data);
        }
    }

    /// <summary>
    /// Virtual displays extending the desktop, one attached at a time; attach and detach are
    /// posted as "PM_Notification_ExtendedDisplay" (State 1 attached, 0 detached).
    /// </summary>
    internal sealed unsafe class ExtendedDisplays
    {
        internal IntPtr NameBuf;
        internal uint TargetID;
        string m_Name;

        internal bool Attach()
        {
            lock (Engine.Lock)
            {
                if (m_Name != null) return true;
                TargetID = Engine.NextID();
                m_Name = @"\\.\DISPLAY" + (TargetID + 1);
                byte[] n = Encoding.UTF8.GetBytes(m_Name + "\0");
                NameBuf = (IntPtr)Module1.@new((uint)n.Length);
                Marshal.Copy(n, 0, NameBuf, n.Length);
            }
            Report(1, m_Name, TargetID);
            return true;
        }

        /// <summary>
        /// Detaches the display named, or the one attached when name is null.
        /// </summary>
        internal bool Detach(string name, uint target)
        {
            lock (Engine.Lock)
            {
                if (m_Name == null || (name != null && (name != m_Name || target != TargetID))) return false;
                name = m_Name; target = TargetID;
                m_Name = null; TargetID = 0;
                Module1.delete((void*)NameBuf);
                NameBuf = IntPtr.Zero;
            }
            Report(0, name, target);
            return true;
        }

        static void Report(int state, string name, uint target)
            => Engine.Notifications.Post("PM_Notification_ExtendedDisplay", new Dictionary<string, object> { { "State", state }, { "DeviceName", name }, { "TargetID", target } });
    }
}
