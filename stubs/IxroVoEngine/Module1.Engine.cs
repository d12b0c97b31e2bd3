// Stand-in for the native engine's exported functions: exports are native blocks whose first
// slot holds a handle to the in-process engine object (IxroVoEngine.*) doing the work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using IxroVo;
using IxroVoEngine;

internal unsafe partial class Module1
{
    static readonly Dictionary<IntPtr, GCHandle> s_Bound = new Dictionary<IntPtr, GCHandle>();

    // A native block bound to an engine object until delete.
    internal static T* Export<T>(object target) where T : unmanaged
    {
        void* p = @new((uint)(2 * P));
        GCHandle h = GCHandle.Alloc(target);
        *(IntPtr*)p = GCHandle.ToIntPtr(h);
        lock (s_Bound) s_Bound[(IntPtr)p] = h;
        return (T*)p;
    }

    internal static E Of<E>(void* p) where E : class
    {
        if (p == null) return null;
        lock (s_Bound) if (!s_Bound.ContainsKey((IntPtr)p)) return null;
        return GCHandle.FromIntPtr(*(IntPtr*)p).Target as E;
    }

    static void ReleaseEngineObject(void* p)
    {
        GCHandle h;
        lock (s_Bound)
        {
            if (!s_Bound.TryGetValue((IntPtr)p, out h)) return;
            s_Bound.Remove((IntPtr)p);
        }
        object o = h.Target;
        h.Free();
        (o as IDisposable)?.Dispose();
    }

    // A listener or call-back slot: the wrappers keep a managed handle at offset 4.
    static void* Slot() => @new((uint)(4 + P));
    internal static NotificationListener* CreateNotificationListener_Export() => (NotificationListener*)Slot();
    internal static void* CreateCommandListener_Export() => Slot();
    internal static void* CreateReturnCall_Export() => Slot();
    internal static void* CreateGUIDelegate_Export() => Slot();
    internal static void* CreateOperationExecutor_Export() => Slot();
    internal static void* CreateTaskStateListener_Export() => Slot();

    // Values and parameter dictionaries.
    internal static object GetObjValue(Obj* v) { IntPtr h = *(IntPtr*)v; return h == IntPtr.Zero ? null : GCHandle.FromIntPtr(h).Target; }
    internal static void SetObjValue(Obj* v, object value) => *(IntPtr*)v = GCHandle.ToIntPtr(GCHandle.Alloc(value));
    internal static ParamDictHandle* CreateParamDict_Export() => Export<ParamDictHandle>(new ParamDict());
    internal static int GetParamDictCount(ParamDictHandle* d) => Of<ParamDict>(d).Keys.Count;
    internal static sbyte* GetParamDictKey(ParamDictHandle* d, int i) => (sbyte*)Of<ParamDict>(d).KeyBufs[i];
    internal static Obj* GetParamDictValue(ParamDictHandle* d, int i) => (Obj*)Of<ParamDict>(d).Values[i];
    internal static void SetParamDictValue(ParamDictHandle* d, sbyte* key, Obj* value) => Of<ParamDict>(d).Set(WrapperUtil.ConvertString(key), value);

    internal static void PMLog_Output(int level, sbyte* text) => Engine.Log(level, WrapperUtil.ConvertString(text));

    // Managers.
    static IntPtr s_Notifications, s_Operations, s_Properties, s_ExtendedDisplay, s_ConferenceHost, s_DisplayViews, s_HelperBroker;
    static T* Single<T>(ref IntPtr slot, Func<object> make) where T : unmanaged
    {
        lock (s_Bound) if (slot == IntPtr.Zero) slot = (IntPtr)Export<T>(make());
        return (T*)slot;
    }
    internal static NotificationManagerWin_Export* GetNotificationManagerWin_Export() => Single<NotificationManagerWin_Export>(ref s_Notifications, () => Engine.Notifications);
    internal static OperationManagerWin_Export* GetOperationManagerWin_Export() => Single<OperationManagerWin_Export>(ref s_Operations, () => Engine.Operations);
    internal static PropertyManagerWin_Export* GetPropertyManagerWin_Export() => Single<PropertyManagerWin_Export>(ref s_Properties, () => Engine.Properties);
    internal static ExtendedDisplayControllerWin_Export* GetExtendedDisplayController_Export() => Single<ExtendedDisplayControllerWin_Export>(ref s_ExtendedDisplay, () => Engine.ExtendedDisplays);
    internal static PMConferenceHost_Export* GetConferenceHostWin_Export() => Single<PMConferenceHost_Export>(ref s_ConferenceHost, () => new object());
    internal static PMDisplayViewManager_Export* GetDisplayViewManagerWin_Export() => Single<PMDisplayViewManager_Export>(ref s_DisplayViews, () => new object());
    internal static HelperServiceBrokerWin_Export* GetHelperServiceBroker_Export() => Single<HelperServiceBrokerWin_Export>(ref s_HelperBroker, () => new object());
    internal static PMTaskObserverWin_Export* GetTaskObserverWin_Export() => Export<PMTaskObserverWin_Export>(new TaskObserver());
    internal static PMPlayerWin_Export* CreatePMPlayerWin_Export() => Export<PMPlayerWin_Export>(new Player());
    internal static PMJobRunner_Export* CreateJobRunner_Export() => Export<PMJobRunner_Export>(new object());
    internal static NSInformWallManager_Export* CreateInformWallManager_Export() => Export<NSInformWallManager_Export>(new object());
    internal static CTCConfigReaderWin_Export* CreateConfigReader_Export() => Export<CTCConfigReaderWin_Export>(new object());
    internal static void ReleaseJob_Export(PMJobWin_Export* job) => delete(job);

    internal static void NotificationManager_Post(NotificationManagerWin_Export* m, sbyte* name, ParamDictHandle* d)
        => Of<Notifications>(m).Post(WrapperUtil.ConvertString(name), d);
    internal static void NotificationManager_AddListener(NotificationManagerWin_Export* m, sbyte* name, NotificationListener* l)
        => Of<Notifications>(m).Add(WrapperUtil.ConvertString(name), (IntPtr)l);
    internal static void NotificationManager_RemoveListener(NotificationManagerWin_Export* m, sbyte* name, NotificationListener* l)
        => Of<Notifications>(m).Remove(WrapperUtil.ConvertString(name), (IntPtr)l);

    internal static void OperationManager_RegisterExecutor(OperationManagerWin_Export* m, sbyte* name, OPExecutorManaged* executor)
        => Of<Operations>(m).Register(WrapperUtil.ConvertString(name), (IntPtr)executor);
    internal static bool Operation_HasExecutor(PMOperationWin_Export* op) => Of<Operation>(op).Executor != null;
    internal static sbyte* Operation_GetName(PMOperationWin_Export* op) => (sbyte*)Of<Operation>(op).NameBuf;
    internal static void Operation_Exec(PMOperationWin_Export* op) => Of<Operation>(op).Exec();

    internal static void TaskObserver_SetListener(PMTaskObserverWin_Export* o, TaskStateListener* l) => Of<TaskObserver>(o).SetListener((IntPtr)l);

    // Player and discovery.
    internal static bool PMPlayer_Init(PMPlayerWin_Export* p) => Of<Player>(p).Init();
    internal static BelongingsManagerWin_Export* PMPlayer_GetBelongingsManager(PMPlayerWin_Export* p) => Export<BelongingsManagerWin_Export>(Of<Player>(p).Discovery);
    internal static CommandManagerWin_Export* PMPlayer_GetCommandManager(PMPlayerWin_Export* p) => Export<CommandManagerWin_Export>(Of<Player>(p).Commands);
    internal static bool PMPlayer_LoginDomain(PMPlayerWin_Export* p, sbyte* domain, sbyte* user, sbyte* password, sbyte* notification)
        => Of<Player>(p).LoginDomain(WrapperUtil.ConvertString(domain), WrapperUtil.ConvertString(user), WrapperUtil.ConvertString(password), WrapperUtil.ConvertString(notification));
    internal static void PMPlayer_SetHostName(PMPlayerWin_Export* p, sbyte* name) => Of<Player>(p).HostName = WrapperUtil.ConvertString(name);
    internal static int PMPlayer_Connect(PMPlayerWin_Export* p, ParamDictHandle* record, sbyte* service, PMPBCWin_Export** pbc)
    {
        Session s;
        int error = Of<Player>(p).Connect(WrapperUtil.ConvertParamDict(record), WrapperUtil.ConvertString(service), out s);
        if (error == 0) *pbc = (PMPBCWin_Export*)(s.Handle = (IntPtr)Export<PMPBCWin_Export>(s));
        return error;
    }
    internal static void PMPlayer_Disconnect(PMPlayerWin_Export* p, PMPBCWin_Export* pbc) => Of<Session>(pbc)?.Disconnect();

    internal static bool BelongingsManager_StartScan(BelongingsManagerWin_Export* m) => Of<Discovery>(m).StartScan();
    internal static void BelongingsManager_StopScan(BelongingsManagerWin_Export* m) => Of<Discovery>(m).StopScan();
    internal static bool BelongingsManager_StartProbe(BelongingsManagerWin_Export* m, void* domain) => Of<Discovery>(m).StartProbe((IntPtr)domain);
    internal static void BelongingsManager_StopProbe(BelongingsManagerWin_Export* m, void* domain) => Of<Discovery>(m).StopProbe();

    // The receiver found at the record's address is written into the record.
    internal static bool BelongingsManager_Probe(BelongingsManagerWin_Export* m, ParamDictHandle* record)
    {
        Dictionary<string, object> found = Of<Discovery>(m).Probe(WrapperUtil.ConvertParamDict(record));
        if (found == null) return false;
        ParamDictHandle* d = ParamDict.Create(found);
        ParamDict from = Of<ParamDict>(d), to = Of<ParamDict>(record);
        for (int i = 0; i < from.Keys.Count; i++) to.Set(from.Keys[i], (Obj*)from.Values[i]);
        delete(d);
        return true;
    }

    internal static void CommandManager_AddHandler(CommandManagerWin_Export* m, sbyte* name, void* l) => Of<Commands>(m).Add(WrapperUtil.ConvertString(name), (IntPtr)l);
    internal static bool CommandManager_RemoveHandler(CommandManagerWin_Export* m, sbyte* name, void* l) => Of<Commands>(m).Remove(WrapperUtil.ConvertString(name), (IntPtr)l);

    // Playback controller (a session with one receiver).
    internal static void PBC_SetGUIDelegate(PMPBCWin_Export* pbc, PMPBCGUIDelegateWrapper* d) { Session s = Of<Session>(pbc); if (s != null) s.GuiDelegate = (IntPtr)d; }
    internal static bool PBC_Command(PMPBCWin_Export* pbc, sbyte* name, ParamDictHandle* d, void* call)
        => Of<Session>(pbc).Command(WrapperUtil.ConvertString(name), WrapperUtil.ConvertParamDict(d), (IntPtr)call);
    internal static bool PBC_IssueCommand2Peer(PMPBCWin_Export* pbc, sbyte* name, ParamDictHandle* d, void* call, uint exchangeID)
        => Of<Session>(pbc).Issue(WrapperUtil.ConvertString(name), WrapperUtil.ConvertParamDict(d), (IntPtr)call, exchangeID);
    internal static PMJobWin_Export* PBC_IssueJob2Peer(PMPBCWin_Export* pbc, sbyte* name, ParamDictHandle* d, void* call)
    {
        Job job = Of<Session>(pbc).IssueJob(WrapperUtil.ConvertString(name), WrapperUtil.ConvertParamDict(d), (IntPtr)call);
        return job == null ? null : Export<PMJobWin_Export>(job);
    }
    internal static bool PBC_GetProperty(PMPBCWin_Export* pbc, sbyte* name, Obj* value)
    {
        object v = Of<Session>(pbc).GetProperty(WrapperUtil.ConvertString(name));
        if (v == null) return false;
        SetObjValue(value, v);
        return true;
    }
    internal static void* PBC_GetServiceProvider(PMPBCWin_Export* pbc, sbyte* name)
    {
        DataService ds = Of<Session>(pbc).GetService(WrapperUtil.ConvertString(name));
        return ds == null ? null : Export<DataServiceWin_Export>(ds);
    }
    internal static PMGUIBridgeWin_Export* PBC_BindFeature(PMPBCWin_Export* pbc, sbyte* name)
    {
        object feature = Of<Session>(pbc).BindFeature(WrapperUtil.ConvertString(name));
        return feature == null ? null : (PMGUIBridgeWin_Export*)Export<PMDocumentShareWin_Export>(feature);
    }

    internal static uint DataService_RegisterReceiver(DataServiceWin_Export* ds, uint type, NotificationListener* l) => Of<DataService>(ds).Register(type, (IntPtr)l);
    internal static void DataService_UnregisterReceiver(DataServiceWin_Export* ds, uint ticket) => Of<DataService>(ds).Unregister(ticket);

    // Call-backs into the wrappers' slots.
    internal static void ForwardNotification(IntPtr listener, Dictionary<string, object> data)
    {
        ParamDictHandle* d = ParamDict.Create(data);
        ForwardListenerEvent((NotificationListener*)listener, d);
        delete(d);
    }

    internal static Dictionary<string, object> ForwardCommand(IntPtr listener, string name, Dictionary<string, object> inData)
    {
        Dictionary<string, object> outData = new Dictionary<string, object>();
        GetExecuteEvent((NativeValueFifth*)((byte*)listener + 4)).raise_ListenerEvent(name, inData, outData);
        return outData;
    }

    // The reply reaches the handler; the last one frees the slot.
    internal static void ForwardReturnCall(IntPtr call, Dictionary<string, object> inData, bool last)
    {
        if (call == IntPtr.Zero) return;
        NativeValueE* h = (NativeValueE*)((byte*)call + 4);
        GetPbcReturnCallTarget(h).raise_ListenerEvent(inData, new Dictionary<string, object>());
        if (!last) return;
        FreePbcReturnCallHandle(h);
        delete((void*)call);
    }

    internal static void ForwardTaskState(IntPtr listener, Dictionary<string, object> data)
    {
        ParamDictHandle* d = ParamDict.Create(data);
        RaiseTaskStateChanged((TaskStateListener*)listener, d);
        delete(d);
    }

    internal static void ForwardOperation(IntPtr executor, Operation op, bool wait)
        => ForwardOperationExecEvent((OPExecutorManaged*)executor, Export<PMOperationWin_Export>(op), wait);

    internal static bool GuiCanFeatureStart(IntPtr d, string feature)
    {
        fixed (byte* n = WrapperUtil.ToNative(feature)) return CanFeatureStart2((PMPBCGUIDelegateWrapper*)d, (sbyte*)n);
    }
    internal static void GuiBeforeFeatureStart(IntPtr d, string feature, IntPtr handle)
    {
        fixed (byte* n = WrapperUtil.ToNative(feature)) BeforeFeatureStart2((PMPBCGUIDelegateWrapper*)d, (sbyte*)n, (void*)handle);
    }
    internal static void GuiFeatureStatus(IntPtr d, string feature, IntPtr handle, int state, Dictionary<string, object> info)
    {
        ParamDictHandle* i = ParamDict.Create(info);
        fixed (byte* n = WrapperUtil.ToNative(feature)) OnFeatureStatusChanged2((PMPBCGUIDelegateWrapper*)d, (sbyte*)n, (void*)handle, state, i);
        delete(i);
    }
    internal static void GuiPBCStatus(IntPtr d, IntPtr handle, int state, Dictionary<string, object> info)
    {
        ParamDictHandle* i = ParamDict.Create(info);
        OnPbcStatusChanged((PMPBCGUIDelegateWrapper*)d, (void*)handle, state, i);
        delete(i);
    }
}

internal unsafe partial class Module1
{
    internal static uint DocumentShare_StartShare(PMDocumentShareWin_Export* ds, ParamDictHandle* files)
    {
        Dictionary<string, object> d = WrapperUtil.ConvertParamDict(files);
        return Of<DocumentShare>(ds).StartShare(Enumerable.Range(0, (int)d["FileCount"]).Select(i => (string)d["File" + i]).ToList());
    }
    internal static void DocumentShare_StopShare(PMDocumentShareWin_Export* ds, uint id) => Of<DocumentShare>(ds).StopShare(id);
    internal static bool DocumentShare_StartDownload(PMDocumentShareWin_Export* ds, sbyte* joiner, uint id) => Of<DocumentShare>(ds).StartDownload(WrapperUtil.ConvertString(joiner), id);
    internal static void DocumentShare_StopDownload(PMDocumentShareWin_Export* ds, sbyte* joiner, uint id) => Of<DocumentShare>(ds).StopDownload(WrapperUtil.ConvertString(joiner), id);
    internal static uint DocumentShare_Download(PMDocumentShareWin_Export* ds, sbyte* joiner, uint id, sbyte* file, sbyte* folder, PMTaskObserverWin_Export* obs)
        => Of<DocumentShare>(ds).Download(WrapperUtil.ConvertString(joiner), id, WrapperUtil.ConvertString(file), WrapperUtil.ConvertString(folder), Of<TaskObserver>(obs));
    internal static void DocumentShare_Cancel(PMDocumentShareWin_Export* ds, uint task) => Of<DocumentShare>(ds).Cancel(task);
}

internal unsafe partial class Module1
{
    internal static bool PropertyManager_Get(PropertyManagerWin_Export* m, sbyte* name, Obj* value)
    {
        object v;
        lock (Engine.Lock) if (!Of<Dictionary<string, object>>(m).TryGetValue(WrapperUtil.ConvertString(name), out v)) return false;
        SetObjValue(value, v);
        return true;
    }

    internal static bool ExtendedDisplay_Attach(ExtendedDisplayControllerWin_Export* c) => Of<ExtendedDisplays>(c).Attach();
    internal static bool ExtendedDisplay_Detach(ExtendedDisplayControllerWin_Export* c) => Of<ExtendedDisplays>(c).Detach(null, 0);
    internal static bool ExtendedDisplay_DetachDevice(ExtendedDisplayControllerWin_Export* c, sbyte* name, uint target) => Of<ExtendedDisplays>(c).Detach(WrapperUtil.ConvertString(name), target);
    internal static sbyte* ExtendedDisplay_GetDeviceName(ExtendedDisplayControllerWin_Export* c) => (sbyte*)Of<ExtendedDisplays>(c).NameBuf;
    internal static uint ExtendedDisplay_GetTargetID(ExtendedDisplayControllerWin_Export* c) => Of<ExtendedDisplays>(c).TargetID;
}
