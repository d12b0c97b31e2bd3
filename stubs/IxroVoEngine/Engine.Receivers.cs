// Stand-in for the native engine's player, discovery, sessions and the receivers on the network,
// kept in process: a receiver's joiners, admin, presenter and shared documents live here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using IxroVo;

namespace IxroVoEngine
{
    internal sealed class Receiver
    {
        internal readonly string Address;
        internal string Name, Version, Password;
        internal uint Features;
        internal int Attr;
        internal PMDeviceType DeviceType;
        internal readonly HashSet<string> Flags = new HashSet<string>();
        internal readonly List<Session> Sessions = new List<Session>();
        internal Session Admin, Presenter, FullView;
        internal string AdminPassword;
        internal readonly Dictionary<uint, KeyValuePair<Session, List<string>>> Shares = new Dictionary<uint, KeyValuePair<Session, List<string>>>();
        // The joiners each share session was announced to.
        internal readonly Dictionary<uint, List<string>> ShareJoiners = new Dictionary<uint, List<string>>();
        // Player settings under the keys of the get replies; the setting file gives starting values.
        internal Dictionary<string, object> Settings;

        readonly IntPtr m_MAC;

        internal Receiver(string address) { Address = address; m_MAC = Pinned(IPAddressBytes()); }

        // Feature tokens that name a PMFeatureType flag (Desktop, Cam, ...) are supported
        // features; any other token is a capability the receiver reports as "Is<token>".
        // Attribute tokens name a BMServerAttribute (SA_<token>) or are Temporary. Settings are
        // Key=value starting values; joiners are the other clients present, without a player here,
        // each as id or id=file;file... naming the files it shares, beside the setting file. The
        // device type is a PMDeviceType name without kDevice_, LinuxDevice when none is given.
        internal void Configure(string name, string version, string features, string password, string attributes, string settings, string joiners, string device)
        {
            Name = name; Version = version; Password = password;
            PMDeviceType d;
            DeviceType = Enum.TryParse("kDevice_" + device, out d) ? d : PMDeviceType.kDevice_LinuxDevice;
            Features = 0; Flags.Clear();
            foreach (string t in Tokens(features))
            {
                PMFeatureType f;
                if (Enum.TryParse("kFeatureType" + t + "Flag", out f)) Features |= (uint)f; else Flags.Add(t);
            }
            Attr = string.IsNullOrEmpty(Password) ? (int)BMServerAttribute.SA_EmptyPassword : 0;
            foreach (string t in Tokens(attributes))
            {
                BMServerAttribute a;
                if (Enum.TryParse("SA_" + t, out a)) Attr |= (int)a;
                else if (t == "Temporary") Attr |= BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY;
            }
            if (Settings == null)
            {
                Settings = new Dictionary<string, object> { { "Res", 10 }, { "AspectRatio", 4 }, { "Volume", 15 }, { "Mute", 0 },
                    { "RadioBand", 0 }, { "Type", 0 }, { "USBBackChannelEnable", false }, { "RemoteCursorEnable", false } };
                foreach (string[] kv in Tokens(settings).Select(t => t.Split('=')).Where(kv => kv.Length == 2 && Settings.ContainsKey(kv[0])))
                {
                    int n;
                    Settings[kv[0]] = int.TryParse(kv[1], out n) ? (object)n : kv[1] == "true";
                }
            }
            List<string[]> listed = Tokens(joiners).Select(t => t.Split('=')).ToList();
            Sessions.RemoveAll(s => s.Player == null && !listed.Any(j => j[0] == s.JoinerID));
            foreach (uint gone in Shares.Where(s => s.Value.Key.Player == null && !Sessions.Contains(s.Value.Key)).Select(s => s.Key).ToList()) Shares.Remove(gone);
            foreach (string[] j in listed.Where(j => Joiner(j[0]) == null))
            {
                Session joiner = new Session(null, this, j[0]);
                Sessions.Add(joiner);
                if (j.Length > 1) Shares[Engine.NextID()] = new KeyValuePair<Session, List<string>>(joiner, j[1].Split(';').Select(f => Path.Combine(Path.GetDirectoryName(Engine.SettingPath()), f)).ToList());
            }
        }

        static string[] Tokens(string list) => list.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

        internal uint Major { get { uint m; uint.TryParse(Version.Split('.')[0], out m); return m; } }

        internal Dictionary<string, object> Record(BelongingsState state, int comm, IntPtr domain)
        {
            return new Dictionary<string, object>
            {
                { "m_SupportedFeatures", Features }, { "m_WantedFeature", 0u }, { "m_Name", Name },
                { "m_DisplayVersionNumber", Version }, { "m_Password", "" }, { "m_Address", Address },
                { "m_Options", "" }, { "m_Port", 6618 }, { "m_DeviceType", (int)DeviceType },
                { "m_DiscoveringState", (int)state }, { "m_CommWay", comm },
                { "m_Attr", Attr },
                { "m_UIDLength", 0 }, { "m_UID", IntPtr.Zero }, { "m_MACLength", 6 }, { "m_MAC", m_MAC },
                { "jid", "" }, { "serverType", "" }, { "xmppSupport", false }, { "xfOptions", 0 }, { "wanIP", 0u },
                { "wanAuthPort", 0 }, { "wanAudioPort", 0 }, { "wanVideoPort", 0 }, { "DomainHandle", domain }, { "m_Version", Major },
            };
        }

        // A receiver on this machine has no adapter of its own: its address stands in for the MAC.
        byte[] IPAddressBytes()
        {
            System.Net.IPAddress ip;
            byte[] a = System.Net.IPAddress.TryParse(Address, out ip) ? ip.GetAddressBytes() : new byte[4];
            return new byte[] { 2, 0, a[0], a[1], a[2], a[3] };
        }

        // Pinned for as long as the receiver is known, like the native record's MAC.
        static IntPtr Pinned(byte[] data) => GCHandle.Alloc(data, GCHandleType.Pinned).AddrOfPinnedObject();

        internal Session Joiner(string id) => Sessions.FirstOrDefault(s => s.JoinerID == id);

        // A command from the receiver to every other client taking part.
        internal void Broadcast(Session except, string command, Dictionary<string, object> data, bool adminsOnly = false)
        {
            List<Session> targets;
            lock (Engine.Lock) targets = Sessions.Where(s => s != except && (!adminsOnly || s == Admin)).ToList();
            foreach (Session s in targets) s.Player?.Commands.Deliver(command, new Dictionary<string, object>(data));
        }
    }

    internal sealed class Player : IDisposable
    {
        internal readonly Discovery Discovery;
        internal readonly Commands Commands = new Commands();
        internal readonly List<Session> Sessions = new List<Session>();
        internal string HostName = Environment.MachineName;
        internal IntPtr Domain;
        bool m_Init;

        internal Player() { Discovery = new Discovery(this); }

        internal bool Init() { bool was = m_Init; m_Init = true; return !was; }

        /// <summary>
        /// The LAN domain needs no account; the authorized state and the domain handle are posted
        /// under the notification name given.
        /// </summary>
        internal unsafe bool LoginDomain(string domain, string user, string password, string notification)
        {
            if (domain != "LiveDomain_Lan") return false;
            if (Domain == IntPtr.Zero) Domain = (IntPtr)Module1.Export<PMLiveDomainWin_Export>(this);
            Engine.Notifications.Post(notification, new Dictionary<string, object>
                { { "STATE", (int)PMDomainStatus.PMDomainAuthorized }, { "DOMAINNAME", domain }, { "DOMAINHANDLE", Domain } });
            return true;
        }

        internal int Connect(Dictionary<string, object> record, string service, out Session session)
        {
            session = null;
            Receiver r = Engine.FindReceiver(record["m_Address"] as string);
            if (r == null) return (int)PMPlayerError.kPMSError_PeerUnreachable;
            if (!string.IsNullOrEmpty(r.Password) && r.Password != record["m_Password"] as string) return (int)PMPlayerError.kPMSError_AuthenticationFailed;
            if (r.Flags.Contains("Busy")) return (int)PMPlayerError.kPMSError_SystemBusy;
            string id = record["m_OwnerID"] as string;
            if (string.IsNullOrEmpty(id)) id = HostName;
            lock (Engine.Lock)
            {
                if (r.Joiner(id) != null) return (int)PMPlayerError.kPMSError_PeerNotAccept_JoinerExist;
                session = new Session(this, r, id);
                r.Sessions.Add(session);
                Sessions.Add(session);
            }
            r.Broadcast(session, "AddJoiner", new Dictionary<string, object> { { "JoinerID", id } }, true);
            // Each listed joiner sharing files announces its share session to the client, as DocumentSharePanel does.
            lock (Engine.Lock)
                foreach (KeyValuePair<uint, KeyValuePair<Session, List<string>>> s in r.Shares.Where(x => x.Value.Key.Player == null))
                {
                    List<string> files = s.Value.Value, to;
                    if (!r.ShareJoiners.TryGetValue(s.Key, out to)) r.ShareJoiners[s.Key] = to = new List<string>();
                    to.Add(id);
                    Dictionary<string, object> notice = new Dictionary<string, object>
                        { { "Joiner0", id }, { "JoinerCount", 1 }, { "FileCount", files.Count }, { "SessionID", s.Key }, { "FromJoinerID", s.Value.Key.JoinerID } };
                    for (int i = 0; i < files.Count; i++) notice["File" + i] = Convert.ToBase64String(Encoding.UTF8.GetBytes(files[i]));
                    Commands.Send("NotifyDS_ShareSessionStarted", notice);
                }
            return 0;
        }

        public void Dispose()
        {
            Discovery.StopScan();
            foreach (Session s in Sessions.ToList()) s.Disconnect();
            if (Domain != IntPtr.Zero) unsafe { Module1.delete((void*)Domain); }
        }
    }

    internal sealed class Discovery
    {
        const int Interval = 1000;
        readonly Player m_Player;
        readonly Dictionary<string, Receiver> m_Seen = new Dictionary<string, Receiver>();
        // Set when the scan, or the domain probe, is stopped or has ended.
        ManualResetEvent m_Scan = new ManualResetEvent(true), m_Probe = new ManualResetEvent(true);

        internal Discovery(Player player) { m_Player = player; }

        /// <summary>
        /// The scan runs on a worker thread until stopped: Status 0, then a pass every second
        /// reporting each listed receiver (1) and each one gone since (1, lost), and 2 once stopped.
        /// A start while it runs leaves it running.
        /// </summary>
        internal bool StartScan()
        {
            lock (m_Seen)
            {
                if (!m_Scan.WaitOne(0)) return true;
                ManualResetEvent stop = m_Scan = new ManualResetEvent(false);
                Run(() => { Report(0, null); do Pass(1, (int)DiscoveryWay.DC_Lan, IntPtr.Zero); while (!stop.WaitOne(Interval)); Report(2, null); });
            }
            return true;
        }

        /// <summary>
        /// One pass over the LAN domain, beside a running scan: Status 3, 4 for each receiver, 5.
        /// </summary>
        internal bool StartProbe(IntPtr domain)
        {
            if (domain == IntPtr.Zero || domain != m_Player.Domain) return false;
            lock (m_Seen)
            {
                if (!m_Probe.WaitOne(0)) return false;
                ManualResetEvent done = m_Probe = new ManualResetEvent(false);
                Run(() => { Report(3, null); Pass(4, (int)DiscoveryWay.DC_Lan, domain); Report(5, null); done.Set(); });
            }
            return true;
        }

        static void Run(ThreadStart work) => new Thread(work) { IsBackground = true, Name = "IxroVo discovery" }.Start();

        internal void StopScan() { lock (m_Seen) m_Scan.Set(); }
        internal void StopProbe() { lock (m_Seen) m_Probe.Set(); }

        /// <summary>
        /// Probes one address for its caller alone, reporting nothing to the scan observer; returns
        /// the receiver's record with the record's own way, or null when no receiver is listed there.
        /// </summary>
        internal Dictionary<string, object> Probe(Dictionary<string, object> record)
            => Engine.FindReceiver(record["m_Address"] as string)?.Record(BelongingsState.BELONGINGS_STATE_DISCOVERED, Convert.ToInt32(record["m_CommWay"]), (IntPtr)record["DomainHandle"]);

        void Pass(int status, int comm, IntPtr domain)
        {
            List<Receiver> found = Engine.ListReceivers();
            foreach (Receiver r in found)
            {
                lock (m_Seen) m_Seen[r.Address] = r;
                Report(status, r.Record(BelongingsState.BELONGINGS_STATE_DISCOVERED, comm, domain));
            }
            // A receiver seen before and gone from the setting is reported lost once, as last seen.
            List<Receiver> lost;
            lock (m_Seen)
            {
                lost = m_Seen.Values.Where(g => !found.Contains(g)).ToList();
                foreach (Receiver g in lost) m_Seen.Remove(g.Address);
            }
            foreach (Receiver g in lost) Report(status, g.Record(BelongingsState.BELONGINGS_STATE_LOST, comm, domain));
        }

        static void Report(int status, Dictionary<string, object> record)
        {
            Dictionary<string, object> data = record ?? new Dictionary<string, object>();
            data["Status"] = status;
            Engine.Notifications.Post("PM_Notification_Belongings_Scan_Status", data);
        }
    }

    /// <summary>
    /// Commands arriving from receivers, handed to the handlers added under their name.
    /// </summary>
    internal sealed class Commands
    {
        readonly List<KeyValuePair<string, IntPtr>> m_Handlers = new List<KeyValuePair<string, IntPtr>>();

        // Commands a receiver sent of its own accord that no handler has taken yet.
        readonly List<KeyValuePair<string, Dictionary<string, object>>> m_Held = new List<KeyValuePair<string, Dictionary<string, object>>>();

        internal void Add(string name, IntPtr l) { lock (m_Handlers) m_Handlers.Add(new KeyValuePair<string, IntPtr>(name, l)); Release(); }
        internal bool Remove(string name, IntPtr l) { lock (m_Handlers) return m_Handlers.Remove(new KeyValuePair<string, IntPtr>(name, l)); }

        /// <summary>
        /// A command the receiver sends of its own accord comes over the network: from the engine's
        /// thread, once a handler of its name is added (the client has logged in).
        /// </summary>
        internal void Send(string name, Dictionary<string, object> data)
        {
            lock (m_Handlers) m_Held.Add(new KeyValuePair<string, Dictionary<string, object>>(name, data));
            Release();
        }

        void Release()
        {
            List<KeyValuePair<string, Dictionary<string, object>>> ready;
            lock (m_Handlers)
            {
                ready = m_Held.Where(c => m_Handlers.Any(h => h.Key == c.Key)).ToList();
                m_Held.RemoveAll(ready.Contains);
            }
            foreach (KeyValuePair<string, Dictionary<string, object>> c in ready) Engine.Post(() => Deliver(c.Key, c.Value));
        }

        /// <summary>
        /// Returns the reply the handlers filled in, or null when no handler took the command.
        /// </summary>
        internal Dictionary<string, object> Deliver(string name, Dictionary<string, object> data)
        {
            List<IntPtr> targets;
            lock (m_Handlers) targets = m_Handlers.Where(x => x.Key == name).Select(x => x.Value).ToList();
            Dictionary<string, object> reply = null;
            foreach (IntPtr l in targets) reply = Module1.ForwardCommand(l, name, new Dictionary<string, object>(data));
            return reply;
        }
    }
}
