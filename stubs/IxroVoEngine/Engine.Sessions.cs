// Stand-in for the native engine's playback controller: one client's session with a receiver,
// answering commands and jobs from the receiver's in-process state.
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
    /// <summary>
    /// Handing the controller back to the engine ends the session.
    /// </summary>
    internal sealed class Session : IDisposable
    {
        const int Started = 1002, Stopped = 1004, Suspended = 1005;
        internal readonly Player Player;
        internal readonly Receiver Receiver;
        internal readonly string JoinerID;
        internal IntPtr Handle, GuiDelegate;
        internal string Feature;
        internal IntPtr FeatureHandle;
        internal bool Connected = true;
        DataService m_Data;
        readonly Dictionary<uint, string> m_Exchanges = new Dictionary<uint, string>();

        internal Session(Player player, Receiver receiver, string id) { Player = player; Receiver = receiver; JoinerID = id; }

        static Dictionary<string, object> Reply(int error) => new Dictionary<string, object> { { "ErrorCode", error } };

        void Gui(string name, Action<IntPtr> call)
        {
            IntPtr d = GuiDelegate;
            if (d != IntPtr.Zero) Engine.Operations.Run(name, null, true, () => call(d));
        }

        internal void Disconnect()
        {
            lock (Engine.Lock)
            {
                if (!Connected) return;
                Connected = false;
            }
            StopFeature();
            lock (Engine.Lock)
            {
                Receiver.Sessions.Remove(this);
                Player.Sessions.Remove(this);
                if (Receiver.Admin == this) Receiver.Admin = null;
                if (Receiver.FullView == this) Receiver.FullView = null;
            }
            Receiver.Broadcast(this, "RemoveJoiner", new Dictionary<string, object> { { "JoinerID", JoinerID } }, true);
            Gui("OnPBCStatusChanged", d => Module1.GuiPBCStatus(d, Handle, Stopped, new Dictionary<string, object>()));
        }

        public void Dispose() => Disconnect();

        internal object GetProperty(string name)
        {
            if (name == "IsAdminExist") return Receiver.Admin != null;
            if (name.StartsWith("Is")) return Receiver.Flags.Contains(name.Substring(2));
            object value;
            lock (Engine.Lock) return Engine.Properties.TryGetValue(name, out value) ? value : null;
        }

        internal DataService GetService(string name)
            => name == "PMCom_DataService" ? (m_Data ?? (m_Data = new DataService())) : null;

        internal object BindFeature(string name)
            => name == PMConstants.FEATURE_DocumentShare && Receiver.Flags.Contains("DocumentShare") ? new DocumentShare(this) : null;

        // Commands to the controller itself.
        internal bool Command(string name, Dictionary<string, object> data, IntPtr call)
        {
            if (!Connected) return false;
            Dictionary<string, object> reply;
            switch (name)
            {
                case "PM_PBC_CMD_Set_Attributes": reply = SetAttributes(data); break;
                case "PM_PBC_CMD_Set_StreamMode":
                    reply = Reply(Feature != null ? 0 : (int)PMError.kError_FeatureNotRunning); break;
                case "PM_PBC_CMD_StopFeature": StopFeature(); reply = Reply(0); break;
                case "PM_PBC_CMD_StartDocumentShare":
                case "PM_PBC_CMD_StopDocumentShare":
                    reply = Reply(Receiver.Flags.Contains("DocumentShare") ? 0 : (int)PMError.kError_NotSupport); break;
                case "PM_PBC_CMD_OpenMsgDataExchange": reply = OpenExchange(data); break;
                default: reply = Reply((int)NSSError.kNSSErrorCode_ArgError); break;
            }
            Module1.ForwardReturnCall(call, reply, true);
            return true;
        }

        Dictionary<string, object> SetAttributes(Dictionary<string, object> data)
        {
            int role = data.ContainsKey("RoleType") ? Convert.ToInt32(data["RoleType"]) : 1;
            bool first = false;
            lock (Engine.Lock)
            {
                if (role == (int)NSSRoleType.kNSSRoleType_Adm)
                {
                    if (Receiver.Flags.Contains("ConferenceControlDisable")) return Reply((int)NSSError.kNSSErrorCode_FeatureNotSupport);
                    if (Receiver.Admin != null && Receiver.Admin != this) return Reply((int)NSSError.kNSSErrorCode_GenericError);
                    string pwd = data.ContainsKey("Password") ? data["Password"] as string : "";
                    if (Receiver.AdminPassword == null) { Receiver.AdminPassword = pwd; first = true; }
                    else if (Receiver.AdminPassword != pwd) return Reply((int)NSSError.kNSSErrorCode_ArgError);
                    Receiver.Admin = this;
                }
                else if (Receiver.Admin == this) Receiver.Admin = null;
                else return Reply(0);
            }
            Receiver.Broadcast(this, role == (int)NSSRoleType.kNSSRoleType_Adm ? "ChangeToConfCtrl" : "ChangeToNormal", new Dictionary<string, object>());
            Dictionary<string, object> reply = Reply(0);
            if (first) reply["FirstAuth"] = true;
            return reply;
        }

        Dictionary<string, object> OpenExchange(Dictionary<string, object> data)
        {
            int count = Convert.ToInt32(data["JoinerCount"]);
            for (int i = 0; i < count; i++)
                if (Receiver.Joiner(data["JoinerID_" + i] as string) == null) return Reply((int)NSSError.kNSSErrorCode_JoinerNotExist);
            Dictionary<string, object> reply = Reply(0);
            uint msg = Engine.NextID();
            lock (m_Exchanges) m_Exchanges[msg] = data["JoinerID_0"] as string;
            reply["MsgExchangeID"] = msg;
            reply["DataExchangeID"] = Engine.NextID();
            return reply;
        }

        // Commands to the receiver.
        internal bool Issue(string name, Dictionary<string, object> data, IntPtr call, uint exchangeID)
        {
            if (!Connected) return false;
            Dictionary<string, object> reply;
            Action send = null;
            // The value a set command gives the receiver's setting.
            int index = data.ContainsKey("Index") && data["Index"] is int ? (int)data["Index"] : -1;
            switch (name)
            {
                case "GetJoinerList":
                    // The reply lists joiner ids only: every value is read as one.
                    lock (Engine.Lock)
                    {
                        reply = new Dictionary<string, object>();
                        for (int i = 0; i < Receiver.Sessions.Count; i++) reply["Joiner" + i] = Receiver.Sessions[i].JoinerID;
                    }
                    break;
                case "CheckAdminExist": reply = Reply(0); reply["AdminExist"] = Receiver.Admin != null; break;
                case "SetAdminPassword":
                case "ResetAdminPassword":
                    lock (Engine.Lock)
                    {
                        if (Receiver.Admin != this) { reply = Reply((int)NSSError.kNSSErrorCode_GenericError); break; }
                        Receiver.AdminPassword = name == "SetAdminPassword" ? data["Password"] as string : null;
                        reply = Reply(0);
                    }
                    break;
                case "PM_DTS_CMD_GetPreview2": reply = Preview(data, exchangeID, out send); break;
                case "SetResolution": reply = Keep("Res", index, index >= 1 && index <= 15); break;
                case "SetAspectRatio": reply = Keep("AspectRatio", index, index >= 1 && index <= 4); break;
                case "SetAudioVolume": reply = Keep("Volume", index, index >= 0 && index <= 100); break;
                case "SetAudioMute": reply = Keep("Mute", index, index == 0 || index == 1); break;
                case "USBBackChannelEnable":
                case "RemoteCursorEnable":
                    object enable;
                    data.TryGetValue("Enable", out enable);
                    reply = Keep(name, enable, enable is bool);
                    break;
                case "GetResolution": reply = Kept("Res"); break;
                case "GetAudioVolume": reply = Kept("Volume"); break;
                case "GetAudioMute": reply = Kept("Mute"); break;
                case "GetRadioBand": reply = Kept("RadioBand"); break;
                case "GetOutputType": reply = Kept("Type"); break;
                case "GetPlayerAttributes": reply = Kept("Type", "Mute", "Volume", "RadioBand", "Res"); reply["ServerIP"] = Receiver.Address; break;
                default:
                    // Anything else goes to the handlers of that name: the joiners named (JoinerCount,
                    // Joiner0..), the joiner named, or else every other client.
                    if (data.ContainsKey("JoinerCount")) { reply = Notify(name, data); break; }
                    if (!data.ContainsKey("JoinerID")) { Receiver.Broadcast(this, name, data); reply = Reply(0); break; }
                    Session target = Target(data, "JoinerID");
                    reply = target?.Player?.Commands.Deliver(name, data) ?? Reply((int)NSSError.kNSSErrorCode_JoinerNotExist);
                    if (!reply.ContainsKey("ErrorCode")) reply["ErrorCode"] = 0;
                    break;
            }
            Module1.ForwardReturnCall(call, reply, true);
            // What the receiver sends after its reply comes over the network, from the engine's thread.
            if (send != null) Engine.Post(send);
            return true;
        }

        // The receiver keeps a setting it accepts; one it doesn't is refused as an argument error.
        Dictionary<string, object> Keep(string key, object value, bool accepted)
        {
            if (!accepted) return Reply((int)NSSError.kNSSErrorCode_ArgError);
            lock (Engine.Lock) Receiver.Settings[key] = value;
            return Reply(0);
        }

        Dictionary<string, object> Kept(params string[] keys)
        {
            Dictionary<string, object> reply = Reply(0);
            lock (Engine.Lock) foreach (string k in keys) reply[k] = Receiver.Settings[k];
            return reply;
        }

        // A notice to the joiners named; a share session announced is open to them alone.
        Dictionary<string, object> Notify(string name, Dictionary<string, object> data)
        {
            List<string> chosen = Enumerable.Range(0, Convert.ToInt32(data["JoinerCount"])).Select(i => Convert.ToString(data["Joiner" + i])).ToList();
            if (name == "NotifyDS_ShareSessionStarted") lock (Engine.Lock) Receiver.ShareJoiners[Convert.ToUInt32(data["SessionID"])] = chosen;
            foreach (string id in chosen) Receiver.Joiner(id)?.Player?.Commands.Deliver(name, new Dictionary<string, object>(data));
            return Reply(0);
        }

        // A preview of the joiner the message exchange was opened with: send, after the reply, sends it to the data ticket.
        Dictionary<string, object> Preview(Dictionary<string, object> data, uint exchangeID, out Action send)
        {
            string joiner;
            send = null;
            lock (m_Exchanges) m_Exchanges.TryGetValue(exchangeID, out joiner);
            if (joiner == null || Receiver.Joiner(joiner) == null || m_Data == null) return Reply((int)NSSError.kNSSErrorCode_JoinerNotExist);
            int w = Math.Max(1, Math.Min(1920, Convert.ToInt32(data["Width"]))), h = Math.Max(1, Math.Min(1080, Convert.ToInt32(data["Height"])));
            uint ticket = Convert.ToUInt32(data["RxTicket"]);
            send = () =>
            {
                // The receiver takes a moment to grab the frame and send it over the network.
                Thread.Sleep(50);
                // No screen pixels reach the receiver here: the frame it sends is blank.
                byte[] bmp = Bitmap(w, h);
                byte[] header = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((long)bmp.Length));
                m_Data.Send(ticket, header);
                // Sent in the pieces the client's previewer reads: 32,768 bytes, then the rest.
                for (int off = 0; off < bmp.Length; off += 32768) m_Data.Send(ticket, bmp.Skip(off).Take(32768).ToArray());
            };
            return Reply(0);
        }

        static byte[] Bitmap(int w, int h)
        {
            int stride = (w * 3 + 3) & ~3, size = 54 + stride * h;
            byte[] b = new byte[size];
            b[0] = (byte)'B'; b[1] = (byte)'M';
            BitConverter.GetBytes(size).CopyTo(b, 2); BitConverter.GetBytes(54).CopyTo(b, 10); BitConverter.GetBytes(40).CopyTo(b, 14);
            BitConverter.GetBytes(w).CopyTo(b, 18); BitConverter.GetBytes(h).CopyTo(b, 22);
            BitConverter.GetBytes((short)1).CopyTo(b, 26); BitConverter.GetBytes((short)24).CopyTo(b, 28);
            return b;
        }

        // Jobs on the receiver: each answers through the job's event handler with an ErrorCode.
        internal Job IssueJob(string name, Dictionary<string, object> data, IntPtr call)
        {
            if (!Connected) return null;
            Job job = new Job(name);
            int error;
            switch (name)
            {
                case "NS_CMD_Transfer": error = StartFeature(data); break;
                case "NSS_CMD_StopFeature": error = Target(data, "JoinerID")?.StopFeature() ?? (int)NSSError.kNSSErrorCode_JoinerNotExist; break;
                case "NSS_CMD_SuspendFeature": error = Target(data, "JoinerID")?.Suspend(true) ?? (int)NSSError.kNSSErrorCode_JoinerNotExist; break;
                case "NSS_CMD_ResumeFeature": error = Target(data, "JoinerID")?.Suspend(false) ?? (int)NSSError.kNSSErrorCode_JoinerNotExist; break;
                case "EnterFullViewMode":
                case "LeaveFullViewMode": error = FullView(name == "EnterFullViewMode", Target(data, name)); break;
                default: error = (int)NSSError.kNSSErrorCode_ArgError; break;
            }
            Module1.ForwardReturnCall(call, Reply(error), true);
            return job;
        }

        Session Target(Dictionary<string, object> data, string key) => data.ContainsKey(key) ? Receiver.Joiner(Convert.ToString(data[key])) : null;

        // A multicast (DesktopCopy) sends the desktop: the client knows it as the desktop feature.
        static string FeatureName(uint id)
        {
            if (id == (uint)PMFeatureType.kFeatureTypeDesktopCopyFlag) return "PM_Feature_Desktop";
            foreach (PMFeatureType f in Enum.GetValues(typeof(PMFeatureType)))
                if ((uint)f == id && id != 0) return "PM_Feature_" + f.ToString().Replace("kFeatureType", "").Replace("Flag", "");
            return null;
        }

        // The named joiner presents; whoever presented before is stopped.
        int StartFeature(Dictionary<string, object> data)
        {
            Session target = Target(data, "NextName");
            string feature = FeatureName(Convert.ToUInt32(data["FeatureID"]));
            if (target == null) return (int)NSSError.kNSSErrorCode_JoinerNotExist;
            if (feature == null || (Receiver.Features & Convert.ToUInt32(data["FeatureID"])) == 0) return (int)NSSError.kNSSErrorCode_FeatureNotSupport;
            if (this != target && Receiver.Admin != this) return (int)NSSError.kNSSErrorCode_GenericError;
            bool allowed = true;
            target.Gui("CanFeatureStart", d => allowed = Module1.GuiCanFeatureStart(d, feature));
            if (!allowed) return (int)NSSError.kNSSErrorCode_GenericError;
            Session previous = Receiver.Presenter;
            if (previous != null && previous != target) previous.StopFeature();
            target.Feature = feature;
            target.FeatureHandle = (IntPtr)Engine.NextID();
            lock (Engine.Lock) Receiver.Presenter = target;
            target.Gui("BeforeFeatureStart", d => Module1.GuiBeforeFeatureStart(d, feature, target.FeatureHandle));
            target.Gui("OnFeatureStatusChanged", d => Module1.GuiFeatureStatus(d, feature, target.FeatureHandle, Started, new Dictionary<string, object>()));
            Receiver.Broadcast(target, "UpdateAdmUIPlay", new Dictionary<string, object> { { "Presenter", target.JoinerID }, { "FeatureName", feature } }, true);
            return 0;
        }

        internal int StopFeature()
        {
            string feature = Feature;
            if (feature == null) return (int)NSSError.kNSSErrorCode_PresenterNotExist;
            Feature = null;
            lock (Engine.Lock)
            {
                if (Receiver.Presenter == this) Receiver.Presenter = null;
                if (Receiver.FullView == this) Receiver.FullView = null;
            }
            Gui("OnFeatureStatusChanged", d => Module1.GuiFeatureStatus(d, feature, FeatureHandle, Stopped, new Dictionary<string, object>()));
            Receiver.Broadcast(this, "UpdateAdmUIStop", new Dictionary<string, object> { { "Presenter", JoinerID }, { "FeatureName", feature } }, true);
            return 0;
        }

        int Suspend(bool suspend)
        {
            if (Feature == null) return (int)NSSError.kNSSErrorCode_PresenterNotExist;
            string feature = Feature;
            Gui("OnFeatureStatusChanged", d => Module1.GuiFeatureStatus(d, feature, FeatureHandle, suspend ? Suspended : Started, new Dictionary<string, object>()));
            return 0;
        }

        int FullView(bool enter, Session target)
        {
            if (target == null || target.Feature == null) return (int)NSSError.kNSSErrorCode_PresenterNotExist;
            lock (Engine.Lock) Receiver.FullView = enter ? target : null;
            Receiver.Broadcast(null, "UpdateAdmUIFullScreen", new Dictionary<string, object> { { "Presenter", target.JoinerID }, { "Status", enter ? 1 : 0 } });
            return 0;
        }
    }

    internal sealed class Job
    {
        internal readonly string Name;
        internal Job(string name) { Name = name; }
    }

    /// <summary>
    /// Data sent by the receiver to a ticket, delivered in native memory.
    /// </summary>
    internal sealed class DataService
    {
        readonly Dictionary<uint, IntPtr> m_Receivers = new Dictionary<uint, IntPtr>();

        internal uint Register(uint type, IntPtr l) { uint t = Engine.NextID(); lock (m_Receivers) m_Receivers[t] = l; return t; }
        internal void Unregister(uint ticket) { lock (m_Receivers) m_Receivers.Remove(ticket); }

        internal unsafe void Send(uint ticket, byte[] data)
        {
            IntPtr l;
            lock (m_Receivers) if (!m_Receivers.TryGetValue(ticket, out l)) return;
            IntPtr buf = (IntPtr)Module1.@new((uint)data.Length);
            Marshal.Copy(data, 0, buf, data.Length);
            Module1.ForwardNotification(l, new Dictionary<string, object>
                { { "Ticket", ticket }, { "Event", (uint)ePM_DataEvent.PM_DTS_EVT_RECVDATA }, { "DataLen", (uint)data.Length }, { "Data", buf } });
            Module1.delete((void*)buf);
        }
    }
}
