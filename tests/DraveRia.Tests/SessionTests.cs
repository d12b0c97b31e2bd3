/*
 * Drives PMSystem, NSSServer and the player classes against receivers listed in a text file. The
 * tests cover scanning and probing, login and conference control, command result codes, player
 * settings, admin previews, document sharing and download cancelling. Receivers rewrites the list
 * and hands back the shared PMSystem, and Scan runs one start/stop pass into a fresh Observer.
 * Client opens a session from a player of its own, and Login probes an address and then logs an
 * NSSServer in. The engine reads the list when a scan or probe runs, so a test can change
 * receivers mid-test by calling Receivers again on the same PMSystem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IxroVo;
using NSSModel;
using Xunit;

namespace DraveRia.Tests
{
  // One PMSystem per process, on the stand-in engine (stubs/IxroVoEngine) whose receivers are
  // listed in the file IXROVO_RECEIVERS names.
  [Collection("engine")]
  public class SessionTests
  {
    /// <summary>
    /// Engine threads call these methods, so every list is touched under lock(this); Stopped lets
    /// Scan wait for the end of a pass.
    /// </summary>
    class Observer : BelongingsScanObserver
    {
      public readonly List<BelongingsRecordManaged> Added = new List<BelongingsRecordManaged>(), Lost = new List<BelongingsRecordManaged>();
      public readonly List<int> Events = new List<int>();
      public readonly ManualResetEvent Stopped = new ManualResetEvent(false);
      public void addDiscoverBelongingRecord(BelongingsRecordManaged record) { lock (this) Added.Add(record); }
      public void delDiscoverBelongingRecord(BelongingsRecordManaged record) { lock (this) Lost.Add(record); }
      public void OnScanEvent(int status)
      {
        lock (this) Events.Add(status);
        // Only the scan-stopped status releases waiters; every status, including that one, is also
        // kept in Events.
        if (status == NSSServer.EVENT_DOMAIN_SCAN_STOPPED) Stopped.Set();
      }
      /// <summary>
      /// Reads Added without the lock and throws if no record has the name, so call it only once
      /// the pass has stopped.
      /// </summary>
      public BelongingsRecordManaged Found(string name) { return Added.First(r => r.m_Name == name); }
      /// <summary>
      /// Polls the condition under the observer's lock for up to 5 s and returns false on timeout.
      /// </summary>
      public bool Wait(Func<bool> done) { return SpinWait.SpinUntil(() => { lock (this) return done(); }, 5000); }
    }

    /// <summary>
    /// Each line is one receiver as "|"-separated fields: name, address, version, features, then
    /// optional fields. The fifth is the password that Login checks (Room S opens with 1234 and not
    /// 0000), the seventh holds settings such as RadioBand=5, and the eighth lists joiners.
    /// </summary>
    static PMSystem Receivers(params string[] lines)
    {
      string file = Path.Combine(Path.GetTempPath(), "rx-" + Guid.NewGuid().ToString("N") + ".txt");
      File.WriteAllLines(file, lines);
      Environment.SetEnvironmentVariable("IXROVO_RECEIVERS", file);
      return NSSServer.GetDefaultNSSServer().GetPMSystem();
    }

    // One pass: the scan runs until stopped.
    static Observer Scan(PMSystem pms)
    {
      var observer = new Observer();
      // The observer is set before the start, so the start event is the first one it records.
      pms.m_BelongingsScanObserver = observer;
      Assert.True(pms.StartScanBelongings());
      // Stopping straight after the start still yields the full pass, with the receivers found
      // reported before the stopped event.
      pms.StopScanBelongings();
      Assert.True(observer.Stopped.WaitOne(5000));
      Thread.Sleep(100); // the engine's scan thread ends after its last report
      return observer;
    }

    // InitWindow names the log in its settings folder before it makes that folder; its PMSystem
    // then serves the other tests.
    [Fact]
    public void FirstStartLogsBeforeTheSettingsFolderIsMade()
    {
      // The folder in this path doesn't exist yet; the log line must appear anyway, prefixed with
      // the calling test's name.
      string log = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"), "PMPlayer.log");
      new PMSystem(log);
      PMSystem.OutputDebugMessage_F("In");
      Assert.Contains("FirstStartLogsBeforeTheSettingsFolderIsMade, In", File.ReadAllText(log));
    }

    [Fact]
    public void ScanReportsReceiversFoundAndLost()
    {
      // Alpha has an empty fifth field, while Beta carries 99 there.
      PMSystem pms = Receivers("Alpha | 127.0.0.11 | 2.0 | Desktop |", "Beta | 127.0.0.12 | 1.2 | Desktop | 99");
      Observer first = Scan(pms);
      Assert.Equal(NSSServer.EVENT_DOMAIN_SCAN_START, first.Events.First());
      Assert.Equal("127.0.0.12", first.Found("Beta").m_Address);
      Assert.Equal(BelongingsState.BELONGINGS_STATE_DISCOVERED, first.Found("Alpha").m_DiscoveringState);

      // Beta is dropped from the list on the same PMSystem. The next pass must report it lost,
      // keep Alpha out of Lost, and report Alpha as found again to the fresh observer.
      Receivers("Alpha | 127.0.0.11 | 2.0 | Desktop |");
      Observer second = Scan(pms);
      Assert.Contains(second.Lost, r => r.m_Name == "Beta");
      Assert.DoesNotContain(second.Lost, r => r.m_Name == "Alpha");
      Assert.Equal("Alpha", second.Found("Alpha").m_Name);

      // Probing one address answers its caller alone: the record is filled, the scan observer hears nothing.
      var probe = new Observer();
      pms.m_BelongingsScanObserver = probe;
      // Only the address is given; a successful probe fills in the name and the version from the
      // listed receiver.
      var typed = new BelongingsRecordManaged { m_Address = "127.0.0.11" };
      Assert.True(pms.ProbeBelonging(typed));
      Assert.Empty(probe.Events);
      Assert.Empty(probe.Added);
      Assert.Equal("Alpha", typed.m_Name);
      // A 2.0 receiver is not less than 2.0, so the comparison is strict.
      Assert.False(typed.IsVersionLessThan(2, 0));
      Assert.False(pms.ProbeBelonging(new BelongingsRecordManaged { m_Address = "127.0.0.12" }));
    }

    [Fact]
    public void ShippedReceiversPassTheListsRules()
    {
      PMSystem pms = NSSServer.GetDefaultNSSServer().GetPMSystem();
      // The variable is set after GetPMSystem, which works because the list is read when the scan
      // starts.
      Environment.SetEnvironmentVariable("IXROVO_RECEIVERS", Path.Combine(TestPaths.Root, "stubs", "IxroVoEngine", "IxroVoReceivers.txt"));
      List<BelongingsRecordManaged> found = Scan(pms).Added;
      // DiscoveryForm, PairingWindow and DongleConnectionController keep mask 7; MultiCastPanel 2.1 on.
      var kept = found.Where(r => r.m_SupportedFeatures == 7).ToList();
      // Exactly two of the shipped receivers have mask 7, and at least one of those has a password
      // (no SA_EmptyPassword bit).
      Assert.Equal(2, kept.Count);
      Assert.Contains(kept, r => (r.m_Attr & (int)BMServerAttribute.SA_EmptyPassword) == 0);
      // At least one receiver must be 2.1 or later, with feature bit 2048 and the temporary
      // attribute set.
      Assert.Contains(found, r => r.IsVersionGreaterThan_EqualTo(2, 1) && (r.m_SupportedFeatures & 2048) != 0
        && (r.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0);
      Assert.Contains(found, r => r.m_SupportedFeatures != 7 && r.IsVersionLessThan(2, 1));
      // The pairing opens NewAdminControlPanel for Meeting Room (2.0 on, type 4); the panels open AirView for Huddle Room.
      Assert.Equal((int)PMDeviceType.kDevice_WinPC, found.Single(r => r.m_Name == "Meeting Room").m_DeviceType);
      // Both asserts compare the same field, so eFWVersion.ireadyS8 and eDeviceModel.PEND4 must
      // stay equal numbers for this to pass.
      Assert.Equal((int)DraveRia.Utility.eFWVersion.ireadyS8, found.Single(r => r.m_Name == "Huddle Room").m_DeviceType);
      Assert.Equal((int)DraveRia.Utility.eDeviceModel.PEND4, found.Single(r => r.m_Name == "Huddle Room").m_DeviceType);
      Assert.Equal((int)PMDeviceType.kDevice_LinuxDevice, found.Single(r => r.m_Name == "Lobby").m_DeviceType);
    }

    [Fact]
    public void ScanKeepsReportingBesideAProbeUntilStopped()
    {
      PMSystem pms = Receivers("Gamma | 127.0.0.13 | 2.1 | Desktop |", "Delta | 127.0.0.14 | 2.1 | Desktop |");
      // With no observer at the start, the scan's early reports go nowhere.
      pms.m_BelongingsScanObserver = null;
      Assert.True(pms.StartScanBelongings());
      // An observer set after the start still hears the receivers, and of one removed.
      var later = new Observer();
      pms.m_BelongingsScanObserver = later;
      Assert.True(pms.StartProbeLanDomain());
      // The wait needs status 5 and Delta reported at least twice, which shows the scan keeps
      // repeating its reports while the LAN probe runs beside it.
      Assert.True(later.Wait(() => later.Events.Contains(5) && later.Added.Count(r => r.m_Name == "Delta") > 1));
      Assert.All(later.Added, r => Assert.Equal(DiscoveryWay.DC_Lan, r.m_CommWay));
      // Delta is removed while the scan is still running, and the same observer must hear it lost.
      Receivers("Gamma | 127.0.0.13 | 2.1 | Desktop |");
      Assert.True(later.Wait(() => later.Lost.Any(r => r.m_Name == "Delta")));
      pms.StopScanBelongings();
      Assert.True(later.Stopped.WaitOne(5000));
    }

    [Fact]
    public void LoginConferenceControlAndFeatureRollback()
    {
      // Room S supports the RX control back channel and needs password 1234; Locked has conference
      // control disabled and no password.
      PMSystem pms = Receivers("Room S | 127.0.0.21 | 2.0.1 | Desktop,RxControlBackChannel | 1234", "Locked | 127.0.0.22 | 1.2 | Desktop,ConferenceControlDisable |");
      Observer found = Scan(pms);
      BelongingsRecordManaged room = found.Found("Room S");
      room.m_OwnerID = "tester-s";
      room.m_Password = "0000";
      var server = new NSSServer(null);
      var states = new List<int>();
      // Only the new status of each change is kept, in the order the events arrive.
      server.ConnectStatusChanged += (s, o, n) => states.Add(n);
      Assert.Equal(PMPlayerError.kPMSError_AuthenticationFailed, server.Login(room));
      room.m_Password = "1234";
      Assert.Equal(PMPlayerError.kPM_ERR_OK, server.Login(room));
      // Each login attempt passes through status 2 first: the wrong password ends in disconnected,
      // the right one in connected.
      Assert.Equal(new[] { 2, NSSServer.CONNECT_STATUS_DISCONNECTED, 2, NSSServer.CONNECT_STATUS_CONNECTED }, states);
      Assert.True(server.isRxControlBackChannel);
      Assert.Equal((int)NSSServer.ControlMode.Basic, server.CurrentControlMode);
      // Logging in again on a connected server is refused with kPM_ERR_Already_logined, and the
      // session is left as it was.
      Assert.Equal(PMPlayerError.kPM_ERR_Already_logined, server.Login(room));

      // Conference control: the first authentication sets the password and answers 1.
      Assert.Equal(1, server.EnableConferenceControl("admin", "pw"));
      Assert.Equal((int)NSSServer.ControlMode.Conference, server.CurrentControlMode);
      Assert.True(server.isAdm);
      Assert.True(server.Joiners.ContainsKey("tester-s"));
      // The same credentials a second time answer 0, not 1, because the password is already set.
      Assert.Equal(0, server.EnableConferenceControl("admin", "pw"));
      // Disabling returns the mode to Basic and clears admin state and joiners; a second disable
      // with nothing enabled answers -1.
      Assert.Equal(0, server.DisableConferenceControl());
      Assert.Equal((int)NSSServer.ControlMode.Basic, server.CurrentControlMode);
      Assert.False(server.isAdm);
      Assert.Empty(server.Joiners);
      Assert.Equal(-1, server.DisableConferenceControl());
      // The password set by the first enable outlives the disable, so a different one is refused
      // with ArgError and the mode stays Basic.
      Assert.Equal((int)NSSError.kNSSErrorCode_ArgError, server.EnableConferenceControl("admin", "wrong"));
      Assert.Equal((int)NSSServer.ControlMode.Basic, server.CurrentControlMode);

      // A feature the receiver doesn't support is refused, and the start is rolled back.
      var featureStates = new List<int>();
      server.FeatureStatusChanged += (s, o, n) => featureStates.Add(n);
      // Room S lists no camera feature, so the start is refused after STARTING has already been
      // reported.
      Assert.Equal((int)NSSError.kNSSErrorCode_FeatureNotSupport, server.StartFeature(new NSSFeature(NSSFeature.FeatureID.kNSSServer_Feature_Cam)));
      Assert.Equal(new[] { NSSServer.FEATURE_STATUS_STARTING, NSSServer.FEATURE_STATUS_STOPPED }, featureStates);
      Assert.Null(server.CurrentFeature);
      // Stopping a feature that never started still answers 0.
      Assert.Equal(0, server.StopFeature(new NSSFeature(NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)));

      // A receiver with conference control disabled refuses it.
      BelongingsRecordManaged locked = found.Found("Locked");
      locked.m_OwnerID = "tester-l";
      var other = new NSSServer(null);
      // Locked's password field is empty, so a login with no password succeeds.
      Assert.Equal(PMPlayerError.kPM_ERR_OK, other.Login(locked));
      Assert.True(other.isConferenceControlDisable);
      Assert.Equal(-1, other.EnableConferenceControl("admin", "pw"));
    }

    [Fact]
    public void CommandAssistantResultCodes()
    {
      PMSystem pms = Receivers("Cmd Rx | 127.0.0.31 | 2.0 | Desktop |");
      BelongingsRecordManaged rx = Scan(pms).Found("Cmd Rx");
      rx.m_OwnerID = "pbc-1";
      PMPBCManaged pbc = null;
      // The player connects straight to the found record through PBC_ConferenceService.
      Assert.Equal(PMPlayerError.kPM_ERR_OK, pms.m_PMPlayer.Connect(rx, "PBC_ConferenceService", ref pbc));
      // The receiver hands a command naming a joiner to that joiner's handlers; this one answers Code.
      pms.m_CommandManager.AddCommandHandler("Echo", (i, o) => { o["ErrorCode"] = i["Code"]; o["Echo"] = i["Code"]; });
      Func<int, Dictionary<string, object>> cmd = code => new Dictionary<string, object> { { "JoinerID", "pbc-1" }, { "Code", code } };
      var assistant = new PBCCommandAssistant();

      // With the final flag true, the call waits and returns the handler's ErrorCode: 3 comes back
      // as 3.
      Assert.Equal(3, assistant.IssueTo(pbc, "Echo", cmd(3), 0, true));
      // A handler answer of 10 comes back as -10, the same value the calls give once the session
      // is closed below.
      Assert.Equal(-10, assistant.IssueTo(pbc, "Echo", cmd(10), 0, true));
      // Without the wait flag, the call returns 0 whatever the handler answers.
      Assert.Equal(0, assistant.IssueTo(pbc, "Echo", cmd(3)));
      Dictionary<string, object> reply = null;
      Assert.Equal(7, assistant.IssueTo(pbc, "Echo", cmd(7), (i, o) => reply = i, 0, true));
      Assert.Equal(7, reply["Echo"]);
      // The reply holds the handler's keys, and UserData is absent when none was passed.
      Assert.False(reply.ContainsKey("UserData"));
      reply = null;
      Assert.Equal(0, assistant.IssueTo(pbc, "Echo", cmd(7), (i, o) => reply = i));
      // Even without the wait flag, the callback has run by the time the call returns; otherwise
      // reply would still be null here.
      Assert.Equal(7, reply["Echo"]);

      // After the session ends nothing can be sent.
      pms.m_PMPlayer.Disconnect(pbc);
      PMJobManaged job = null;
      Assert.Equal(-10, assistant.IssueTo(pbc, "Echo", cmd(0), 0, true));
      Assert.Equal(-10, assistant.IssueJobTo(pbc, "NSS_CMD_StopFeature", cmd(0), ref job, true, false, 1));
      // The refused job call leaves the ref argument null.
      Assert.Null(job);
      Assert.Equal(-10, assistant.IssueTo(null, "Echo", cmd(0)));
    }

    // Another client at a receiver: a player of its own, as on another machine.
    static readonly List<PMPlayerManaged> s_Players = new List<PMPlayerManaged>();
    static PMPBCManaged Client(string address, string owner, out CommandManagerManaged commands, string password = "")
    {
      var player = new PMPlayerManaged();
      s_Players.Add(player);
      commands = player.GetCommandManager();
      PMPBCManaged pbc = null;
      // The record is built by hand from address, owner and password, with no scan.
      Assert.Equal(PMPlayerError.kPM_ERR_OK, player.Connect(new BelongingsRecordManaged { m_Address = address, m_OwnerID = owner, m_Password = password }, "PBC_ConferenceService", ref pbc));
      return pbc;
    }

    static NSSServer Login(PMSystem pms, string address, string owner)
    {
      // The probe fills in the rest of the record from the listed receiver before the login uses
      // it.
      var record = new BelongingsRecordManaged { m_Address = address, m_OwnerID = owner };
      Assert.True(pms.ProbeBelonging(record));
      var server = new NSSServer(null);
      Assert.Equal(PMPlayerError.kPM_ERR_OK, server.Login(record));
      return server;
    }

    [Fact]
    public void PlayerSettingsAreKeptAndReadBack()
    {
      // The seventh field gives this receiver a RadioBand of 5, which GetRadioBand reads back
      // below.
      NSSServer server = Login(Receivers("Set Rx | 127.0.0.41 | 2.0 | Desktop | | | RadioBand=5"), "127.0.0.41", "set-1");
      var assistant = new PBCCommandAssistant();
      // set sends the value as Index and waits for the result; get waits too and returns the reply
      // dictionary, failing unless ErrorCode is 0.
      Func<string, int, int> set = (cmd, v) => assistant.IssueTo(server.PlaybackController, cmd, new Dictionary<string, object> { { "Index", v } }, 0, true);
      Func<string, Dictionary<string, object>> get = cmd =>
      {
        Dictionary<string, object> reply = null;
        Assert.Equal(0, assistant.IssueTo(server.PlaybackController, cmd, new Dictionary<string, object>(), (i, o) => reply = i, 0, true));
        return reply;
      };
      Assert.Equal(0, set("SetAudioVolume", 23));
      Assert.Equal(0, set("SetResolution", 12));
      Assert.Equal(23, get("GetAudioVolume")["Volume"]);
      Assert.Equal(12, get("GetResolution")["Res"]);
      Assert.Equal(5, get("GetRadioBand")["RadioBand"]);
      // A value the receiver doesn't take is refused, and the kept one stays.
      Assert.Equal((int)NSSError.kNSSErrorCode_ArgError, set("SetResolution", 16));
      // GetPlayerAttributes reports the kept resolution too, so the refused 16 left 12 in place.
      Assert.Equal(12, get("GetPlayerAttributes")["Res"]);
    }

    [Fact]
    public void AdminPlaysPreviewsAndSeesTheListedJoiners()
    {
      // The eighth field lists the listed joiners this receiver reports.
      PMSystem pms = Receivers("Conf Rx | 127.0.0.42 | 2.1 | Desktop,DesktopCopy | | | | Ann,Ben");
      CommandManagerManaged commands;
      PMPBCManaged admin = Client("127.0.0.42", "adm-1", out commands);
      var updates = new List<string>();
      foreach (string name in new[] { "UpdateAdmUIPlay", "UpdateAdmUIStop" })
        commands.AddCommandHandler(name, (i, o) => updates.Add(name + " " + i["Presenter"] + " " + NSSFeature.TranslateFeatureName((string)i["FeatureName"])));
      Func<int, int> role = type =>
      {
        // error starts at 1, so a reply that never arrives fails the assert instead of passing as
        // 0.
        int error = 1;
        admin.Command("PM_PBC_CMD_Set_Attributes", new Dictionary<string, object> { { "RoleType", type }, { "Password", "pw" } }, (i, o) => error = (int)i["ErrorCode"]);
        return error;
      };
      Assert.Equal(0, role((int)NSSRoleType.kNSSRoleType_Adm));

      // A multicast of Ann, switched to Ben, then stopped: the admin hears each as the desktop feature.
      var assistant = new PBCCommandAssistant();
      PMJobManaged job = null;
      // Moving the transfer from the first joiner to the second reports a stop for the first
      // before the play for the second, as the expected list below shows.
      foreach (string joiner in new[] { "Ann", "Ben" })
        Assert.Equal(0, assistant.IssueJobTo(admin, "NS_CMD_Transfer", new Dictionary<string, object> { { "NextName", joiner }, { "FeatureID", 2048u } }, ref job, true, false));
      Assert.Equal(0, assistant.IssueJobTo(admin, "NSS_CMD_StopFeature", new Dictionary<string, object> { { "JoinerID", "Ben" } }, ref job, true, false));
      // FeatureName is translated through NSSFeature, so feature 2048 is reported under the
      // ScreenMirror name.
      string desktop = " " + NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror;
      Assert.Equal(new[] { "UpdateAdmUIPlay Ann", "UpdateAdmUIStop Ann", "UpdateAdmUIPlay Ben", "UpdateAdmUIStop Ben" }.Select(u => u + desktop), updates);

      // Ann's preview comes after the request has returned, as JoinerPreviewer (running only from then on)
      // reads it: an 8-byte length, then 32,768 bytes an event.
      Dictionary<string, object> exchange = null;
      // The reply supplies the DataExchangeID and MsgExchangeID that the preview request below
      // needs.
      admin.Command("PM_PBC_CMD_OpenMsgDataExchange", new Dictionary<string, object> { { "ExchangeType", 0 }, { "JoinerCount", 1 }, { "JoinerID_0", "Ann" } }, (i, o) => exchange = i);
      object service = null;
      Assert.True(admin.GetServiceProvider("PMCom_DataService", ref service));
      var pieces = new List<byte[]>();
      bool running = false;
      // Each piece is copied out of the native buffer in the callback, and is kept only once
      // running is true.
      uint ticket = ((DataServiceManaged)service).RegisterDataReceiver(0, d =>
      {
        var piece = new byte[(uint)d["DataLen"]];
        System.Runtime.InteropServices.Marshal.Copy((IntPtr)d["Data"], piece, 0, piece.Length);
        lock (pieces) if (running) pieces.Add(piece);
      });
      var preview = new Dictionary<string, object> { { "Width", 200.0 }, { "Height", 100.0 }, { "Quality", 5 }, { "RxTicket", ticket }, { "ExchangeID", exchange["DataExchangeID"] } };
      int error = 1;
      // Holding the lock over the request and the switch means a piece delivered while the request
      // is in flight waits, then sees running true and is kept.
      lock (pieces)
      {
        Assert.True(admin.IssueCommand2Peer("PM_DTS_CMD_GetPreview2", preview, (i, o) => error = (int)i["ErrorCode"], (uint)exchange["MsgExchangeID"]));
        running = true;
      }
      Assert.Equal(0, error);
      Assert.True(SpinWait.SpinUntil(() => { lock (pieces) return pieces.Count == 3; }, 5000));
      // The first piece is a big-endian 64-bit length, so it must be converted to host order
      // before use.
      long length = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt64(pieces[0], 0));
      Assert.Equal(8, pieces[0].Length);
      // For example, a 50,000-byte preview arrives as pieces of 8, 32,768 and 17,232 bytes.
      Assert.Equal(new[] { 32768L, length - 32768 }, pieces.Skip(1).Select(p => (long)p.Length));

      // An admin through NSSServer sees both listed joiners.
      Assert.Equal(0, role((int)NSSRoleType.kNSSRoleType_Basic));
      NSSServer server = Login(pms, "127.0.0.42", "adm-2");
      Assert.Equal(0, server.EnableConferenceControl("admin", "pw"));
      Assert.True(server.Joiners.ContainsKey("Ann") && server.Joiners.ContainsKey("Ben"));
      Assert.Equal(0, server.DisableConferenceControl());
    }

    [Fact]
    public void ShareNoticesAndDownloadsReachTheChosenJoinerOnly()
    {
      NSSServer sharer = Login(Receivers("Share Rx | 127.0.0.43 | 2.0 | Desktop,DocumentShare |"), "127.0.0.43", "ds-from");
      string file = Path.GetTempFileName();
      PMDocumentShareManaged share = sharer.RetainDocumentShare();
      // The temp file is the only file shared, and the returned id names the session in the notice
      // and the downloads.
      uint session = share.StartShareSession(new List<string> { file });
      var heard = new List<string>();
      var shares = new Dictionary<string, PMDocumentShareManaged>();
      foreach (string joiner in new[] { "ds-b", "ds-c" })
      {
        CommandManagerManaged commands;
        PMPBCManaged pbc = Client("127.0.0.43", joiner, out commands);
        commands.AddCommandHandler("NotifyDS_ShareSessionStarted", (i, o) => heard.Add(joiner));
        // Each joiner has its own player and binds a document share of its own, kept by name for
        // the download checks.
        Assert.True(pbc.BindFeature(PMConstants.FEATURE_DocumentShare, shares[joiner] = new PMDocumentShareManaged()));
      }
      // As DocumentSharePanel announces it, to the joiners chosen.
      var notice = new Dictionary<string, object> { { "Joiner0", "ds-b" }, { "JoinerCount", 1 }, { "SessionID", session }, { "FromJoinerID", "ds-from" },
        { "File0", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(file)) }, { "FileCount", 1 } };
      Assert.Equal(0, new PBCCommandAssistant().IssueTo(sharer.PlaybackController, "NotifyDS_ShareSessionStarted", notice, 0, true));
      Assert.Equal(new[] { "ds-b" }, heard);
      Assert.True(shares["ds-b"].StartDownloadSession("ds-from", session));
      // The joiner left out of the notice can't start a download of the session.
      Assert.False(shares["ds-c"].StartDownloadSession("ds-from", session));
    }

    [Fact]
    public void ClientAtMeetingRoomHearsAliceShareAndDownloadsHerFile()
    {
      string shipped = Path.Combine(TestPaths.Root, "stubs", "IxroVoEngine");
      Environment.SetEnvironmentVariable("IXROVO_RECEIVERS", Path.Combine(shipped, "IxroVoReceivers.txt"));
      CommandManagerManaged commands;
      // The client connects with password 1234 to the shipped receiver at 127.0.0.2.
      PMPBCManaged pbc = Client("127.0.0.2", "ds-client", out commands, "1234");
      // The notice comes once the client has its handler, as NSSServer adds it after the connect.
      Dictionary<string, object> notice = null;
      var heard = new ManualResetEvent(false);
      commands.AddCommandHandler("NotifyDS_ShareSessionStarted", (i, o) => { notice = i; heard.Set(); });
      Assert.True(heard.WaitOne(5000));
      Assert.Equal("ds-client", notice["Joiner0"]);
      Assert.Equal(1, notice["FileCount"]);
      Assert.Equal("Alice-PC", notice["FromJoinerID"]);

      // As NSSServer reads the notice and DocumentDownloadOperation downloads the file it names.
      string from = (string)notice["FromJoinerID"], file = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)notice["File0"]));
      uint session = Convert.ToUInt32(notice["SessionID"]);
      string folder = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var share = new PMDocumentShareManaged();
      Assert.True(pbc.BindFeature(PMConstants.FEATURE_DocumentShare, share));
      var stopped = new ManualResetEvent(false);
      var observer = new PMTaskObserverManaged();
      // A task state of 3 is taken as the end of the download.
      observer.SetStateObserver(d => { if (Convert.ToInt32(d["State"]) == 3) stopped.Set(); });
      // A download naming someone other than the sharer is refused.
      Assert.False(share.StartDownloadSession("Bob-PC", session));
      Assert.True(share.StartDownloadSession(from, session));
      share.DownloadFile(from, session, file, folder, observer);
      Assert.True(stopped.WaitOne(5000));
      // The downloaded file must match the shipped Agenda.txt byte for byte.
      Assert.Equal(File.ReadAllBytes(Path.Combine(shipped, "Agenda.txt")), File.ReadAllBytes(Path.Combine(folder, "Agenda.txt")));
    }

    [Fact]
    public void CancelBeforeTheDownloadStartedReportsFailed()
    {
      var download = new DocumentDownloadOperation();
      var states = new List<DocumentDownloadState>();
      download.DownloadStatusChanged += (s, t) => states.Add(t);
      Assert.True(download.Cancel());
      // Cancelling before any download has started still returns true, and reports kDDFailed
      // exactly once.
      Assert.Equal(DocumentDownloadState.kDDFailed, Assert.Single(states));
      download.DownloadState = DocumentDownloadState.kDDStopped;
      // Once the state is kDDStopped, Cancel still returns true but raises no further status
      // event.
      Assert.True(download.Cancel());
      Assert.Single(states);
    }
  }
}
