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
        internal readonly HashSet<string> Flags = new HashSet<string>();
        internal readonly List<Session> Sessions = new List<Session>();
        internal Session Admin, Presenter, FullView;
        internal string AdminPassword;
        internal readonly Dictionary<uint, KeyValuePair<Session, List<string>>> Shares = new Dictionary<uint, KeyValuePair<Session, List<string>>>();

        internal Receiver(string address) { Address = address; }

        // Feature tokens that name a PMFeatureType flag (Desktop, Cam, ...) are supported
        // features; any other token is a capability the receiver reports as "Is<token>".
        internal void Configure(string name, string version, string features, string password)
        {
            Name = name; Version = version; Password = password;
            Features = 0; Flags.Clear();
            foreach (string t in features.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                PMFeatureType f;
                if (Enum.TryParse("kFeatureType" + t + "Flag", out f)) Features |= (uint)f; else Flags.Add(t);
            }
        }

        internal uint Major { get { uint m; uint.TryParse(Version.Split('.')[0], out m); return m; } }

        internal Dictionary<string, object> Record(BelongingsState state, int comm, IntPtr domain)
        {
            byte[] mac = IPAddressBytes();
            return new Dictionary<string, object>
            {
                { "m_SupportedFeatures", Features }, { "m_WantedFeature", 0u }, { "m_Name", Name },
                { "m_DisplayVersionNumber", Version }, { "m_Password", "" }, { "m_Address", Address },
                { "m_Options", "" }, { "m_Port", 6618 }, { "m_DeviceType", (int)PMDeviceType.kDevice_LinuxDevice },
                { "m_DiscoveringState", (int)state }, { "m_CommWay", comm },
                { "m_Attr", string.IsNullOrEmpty(Password) ? (int)BMServerAttribute.SA_EmptyPassword : 0 },
                { "m_UIDLength", 0 }, { "m_UID", IntPtr.Zero }, { "m_MACLength", mac.Length }, { "m_MAC", Pinned(mac) },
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

        static readonly List<GCHandle> s_Pinned = new List<GCHandle>();
        static IntPtr Pinned(byte[] data)
        {
            GCHandle h = GCHandle.Alloc(data, GCHandleType.Pinned);
            lock (s_Pinned) s_Pinned.Add(h);
            return h.AddrOfPinnedObject();
        }

        internal Session Joiner(string id) => Sessions.FirstOrDefault(s => s.JoinerID == id);

        // A command from the receiver to every other client taking part.
        internal void Broadcast(Session except, string command, Dictionary<string, object> data, bool adminsOnly = false)
        {
            List<Session> targets;
            lock (Engine.Lock) targets = Sessions.Where(s => s != except && (!adminsOnly || s == Admin)).ToList();
            foreach (Session s in targets) s.Player.Commands.Deliver(command, new Dictionary<string, object>(data));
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
            return 0;
        }

        public void Dispose()
        {
            foreach (Session s in Sessions.ToList()) s.Disconnect();
            if (Domain != IntPtr.Zero) unsafe { Module1.delete((void*)Domain); }
        }
    }

    internal sealed class Discovery
    {
        readonly Player m_Player;
        readonly Dictionary<string, Receiver> m_Seen = new Dictionary<string, Receiver>();
        volatile bool m_Stop;
        Thread m_Pass;

        internal Discovery(Player player) { m_Player = player; }

        /// <summary>
        /// One pass over the receivers on a worker thread: Status 0 (probe 3), one 1 (4) for each
        /// receiver found or gone since the last pass, then 2 (5).
        /// </summary>
        internal bool Start(bool probe, IntPtr domain)
        {
            if (probe && (domain == IntPtr.Zero || domain != m_Player.Domain)) return false;
            lock (m_Seen)
            {
                if (m_Pass != null && m_Pass.IsAlive) return false;
                m_Stop = false;
                m_Pass = new Thread(() => Pass(probe ? 3 : 0, domain, null)) { IsBackground = true, Name = "IxroVo discovery" };
                m_Pass.Start();
            }
            return true;
        }

        internal void Stop() { m_Stop = true; }

        /// <summary>
        /// Probes one address, reported as a probe pass; false when no receiver is listed there.
        /// </summary>
        internal bool Probe(Dictionary<string, object> record)
        {
            string address = record["m_Address"] as string;
            Pass(3, m_Player.Domain, address);
            return Engine.FindReceiver(address) != null;
        }

        void Pass(int start, IntPtr domain, string only)
        {
            Report(start, null);
            List<Receiver> found = Engine.ListReceivers().Where(r => only == null || r.Address == only).ToList();
            int comm = (int)(start == 0 ? DiscoveryWay.DC_Lan : DiscoveryWay.DC_MANUAL);
            foreach (Receiver r in found)
            {
                if (m_Stop) break;
                lock (m_Seen) m_Seen[r.Address] = r;
                Report(start + 1, r.Record(BelongingsState.BELONGINGS_STATE_DISCOVERED, comm, domain));
            }
            // A receiver seen before and gone from the setting is reported lost, as last seen.
            List<Receiver> lost;
            lock (m_Seen) lost = m_Seen.Values.Where(g => (only == null || g.Address == only) && !found.Contains(g)).ToList();
            foreach (Receiver g in lost)
            {
                if (m_Stop) break;
                lock (m_Seen) m_Seen.Remove(g.Address);
                Report(start + 1, g.Record(BelongingsState.BELONGINGS_STATE_LOST, comm, domain));
            }
            Report(start + 2, null);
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

        internal void Add(string name, IntPtr l) { lock (m_Handlers) m_Handlers.Add(new KeyValuePair<string, IntPtr>(name, l)); }
        internal bool Remove(string name, IntPtr l) { lock (m_Handlers) return m_Handlers.Remove(new KeyValuePair<string, IntPtr>(name, l)); }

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
