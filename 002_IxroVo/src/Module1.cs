/*
 * Connects native wrapper objects to managed implementations. Each native slot keeps a GCHandle in
 * its first pointer-sized field, and each family of Alloc, Assign, Set, Get and Free helpers
 * creates, duplicates, retargets, reads and releases that handle. Callback entry points such as
 * ChangeDisplayMode2, OnNewJob2 and CanFeatureStart2 find the handle 4 bytes into the native
 * wrapper, convert native strings and parameter dictionaries through WrapperUtil, and forward the
 * call to the managed target. The remaining helpers copy, transfer or release ATL, MFC, COM, GDI+
 * and STL values by fixed byte offsets, so a change to any of those native layouts must be
 * repeated here. A slot must be allocated before it is set or read, and freed exactly once when it
 * is done; Free nulls the slot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ATL;
using IxroVo;
using std;

internal partial class Module1
{

    /// <summary>
    /// Copy-assignment for a return-call slot. It reads the GCHandle in r and allocates a second,
    /// independent handle to the same target, which it stores in h. Each slot therefore owns its
    /// own handle and must be freed separately. Any handle already in h is overwritten, so h should
    /// be empty or already freed when this is called.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static NativeValueB* AssignReturnCallHandle(NativeValueB* h, NativeValueB* r)
    {
        // The slot's first field holds the IntPtr form of a GCHandle. Converting a null slot back
        // to a GCHandle throws, so the slot must hold a live handle.
        IntPtr ptr = new IntPtr(*(void**)r);
        GCHandle handle = (GCHandle)ptr;
        IntPtr ptr2 = (IntPtr)GCHandle.Alloc(handle.Target);
        *(void**)h = ptr2.ToPointer();
        return h;
    }

    /// <summary>
    /// Frees the handle so the managed target can be collected, then nulls the slot. A second call
    /// on the same slot would convert a null pointer and fail.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeReturnCallHandle(NativeValueB* h)
    {
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(void**)h = null;
    }

    /// <summary>
    /// Retargets the existing handle in place. No handle is allocated or freed, and the value
    /// stored in the slot does not change.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static NativeValueB* SetReturnCallTarget(NativeValueB* h, IxroVo.ConferenceHostReturnCallManaged t)
    {
        NativeValueB* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    /// <summary>
    /// Points h at the same managed object as r without duplicating r's handle. The target is read
    /// from r and written into h's existing handle, so h must already hold an allocated handle.
    /// </summary>
    internal unsafe static NativeValueB* SetReturnCallTarget(NativeValueB* h, NativeValueB* r)
    {
        IxroVo.ConferenceHostReturnCallManaged t = default(IxroVo.ConferenceHostReturnCallManaged);
        t = GetReturnCallTargetFromHandle(r);
        NativeValueB* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    /// <summary>
    /// Returns the handle's target cast to the managed type. A null target gives null, and a target
    /// of another type throws InvalidCastException.
    /// </summary>
    internal unsafe static IxroVo.ConferenceHostReturnCallManaged GetReturnCallTarget(NativeValueB* h)
    {
        IxroVo.ConferenceHostReturnCallManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.ConferenceHostReturnCallManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Allocates a normal GCHandle for t, which keeps t reachable until the matching Free, and
    /// stores that handle in the slot.
    /// </summary>
    internal unsafe static ConferenceHostHandle* AllocConferenceHostHandle(ConferenceHostHandle* h, IxroVo.PMConferenceHostManaged t)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
        *(void**)h = ptr.ToPointer();

        return h;
    }

    /// <summary>
    /// Uses the same duplicate-handle copy as AssignReturnCallHandle, applied to conference host
    /// slots.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static ConferenceHostHandle* AssignConferenceHostHandle(ConferenceHostHandle* h, ConferenceHostHandle* r)
    {
        IntPtr ptr = new IntPtr(*(void**)r);
        GCHandle handle = (GCHandle)ptr;
        IntPtr ptr2 = (IntPtr)GCHandle.Alloc(handle.Target);
        *(void**)h = ptr2.ToPointer();
        return h;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeConferenceHostHandle(ConferenceHostHandle* h)
    {
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(void**)h = null;
    }

    /// <summary>
    /// Swaps the conference host object behind an existing handle. The slot must already have been
    /// allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ConferenceHostHandle* SetConferenceHostTarget(ConferenceHostHandle* h, IxroVo.PMConferenceHostManaged t)
    {
        ConferenceHostHandle* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    internal unsafe static IxroVo.PMConferenceHostManaged GetConferenceHostTarget(ConferenceHostHandle* h)
    {
        IxroVo.PMConferenceHostManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMConferenceHostManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Reads the target the same way GetReturnCallTarget does. SetReturnCallTarget(h, r) uses it to
    /// fetch r's object.
    /// </summary>
    internal unsafe static IxroVo.ConferenceHostReturnCallManaged GetReturnCallTargetFromHandle(NativeValueB* h)
    {
        IxroVo.ConferenceHostReturnCallManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.ConferenceHostReturnCallManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Callback entry point. The managed controller's handle sits 4 bytes into the native wrapper,
    /// so h is offset by 4 and read as a display-controller slot. The bool result is marshaled back
    /// as a single byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ChangeDisplayMode2(IxroVo.PMGUIDisplayViewControllerWrapper* h, int NewModeID)
    {
        bool result = GetDisplayControllerTarget((NativeValueF*)((IntPtr)h + 4)).ChangeDisplayMode(NewModeID);

        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ChangeAppearance2(IxroVo.PMGUIDisplayViewControllerWrapper* h, int ViewID, IxroVo.ParamDictHandle* InfoData)
    {
        Dictionary<string, object> theDictionary = null;
        // Converts the native parameter dictionary into a managed Dictionary before forwarding it
        // to ChangeAppearance.
        theDictionary = IxroVo.WrapperUtil.ConvertParamDict(InfoData);
        bool result = GetDisplayControllerTarget((NativeValueF*)((IntPtr)h + 4)).ChangeAppearance(ViewID, theDictionary);

        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AcquireDisplayView2(IxroVo.PMGUIDisplayViewControllerWrapper* h, int ViewID, void** pViewHandle)
    {
        object ViewHandle = null;
        ViewHandle = null;
        bool result = GetDisplayControllerTarget((NativeValueF*)((IntPtr)h + 4)).AcquireDisplayView(ViewID, ref ViewHandle);
        bool result2;
        // The out pointer is written only when all three hold: the call succeeded, a destination
        // was given, and the boxed view handle is an IntPtr. Otherwise *pViewHandle keeps whatever
        // the caller stored. Example: a true result with a boxed IntPtr of 0x1234 stores that
        // address, while a boxed int is skipped.
        if (result && pViewHandle != null && ViewHandle.GetType() == typeof(IntPtr))
        {
            IntPtr ptr = (IntPtr)ViewHandle;
            *pViewHandle = ptr.ToPointer();
        }

        result2 = result;
        return result2;
    }

    internal unsafe static void ReleaseDisplayView2(IxroVo.PMGUIDisplayViewControllerWrapper* h, int ViewID)
    {
        GetDisplayControllerTarget((NativeValueF*)((IntPtr)h + 4)).ReleaseDisplayView(ViewID);
    }

    internal unsafe static int GetDisplayMode2(IxroVo.PMGUIDisplayViewControllerWrapper* h)
    {
        int result = GetDisplayControllerTarget((NativeValueF*)((IntPtr)h + 4)).GetDisplayMode();

        return result;
    }

    /// <summary>
    /// Allocates a handle with no target, so the slot is valid before any controller exists. Get
    /// returns null until a Set or Assign call fills the target.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static NativeValueF* AllocDisplayControllerHandle(NativeValueF* h)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
        *(void**)h = ptr.ToPointer();
        return h;
    }

    internal unsafe static NativeValueF* AllocDisplayControllerHandle(NativeValueF* h, IxroVo.PMGUIDisplayViewControllerManaged t)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
        *(void**)h = ptr.ToPointer();

        return h;
    }

    /// <summary>
    /// Gives h its own new handle to r's target, so each slot can be freed on its own.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static NativeValueF* AssignDisplayControllerHandle(NativeValueF* h, NativeValueF* r)
    {
        IntPtr ptr = new IntPtr(*(void**)r);
        GCHandle handle = (GCHandle)ptr;
        IntPtr ptr2 = (IntPtr)GCHandle.Alloc(handle.Target);
        *(void**)h = ptr2.ToPointer();
        return h;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeDisplayControllerHandle(NativeValueF* h)
    {
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(void**)h = null;
    }

    /// <summary>
    /// Copies r's target into h's existing handle. Both slots then reach the same controller but
    /// still own separate handles.
    /// </summary>
    internal unsafe static NativeValueF* AssignDisplayControllerTarget(NativeValueF* h, NativeValueF* r)
    {
        IxroVo.PMGUIDisplayViewControllerManaged t = default(IxroVo.PMGUIDisplayViewControllerManaged);
        t = GetDisplayControllerTargetFromHandle(r);
        NativeValueF* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    internal unsafe static IxroVo.PMGUIDisplayViewControllerManaged GetDisplayControllerTarget(NativeValueF* h)
    {
        IxroVo.PMGUIDisplayViewControllerManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMGUIDisplayViewControllerManaged)handle.Target;
        return result;
    }

    internal unsafe static DisplayViewManagerHandle* AllocDisplayViewManagerHandle(DisplayViewManagerHandle* h, IxroVo.PMDisplayViewManagerManaged t)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
        *(void**)h = ptr.ToPointer();

        return h;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static DisplayViewManagerHandle* AssignDisplayViewManagerHandle(DisplayViewManagerHandle* h, DisplayViewManagerHandle* r)
    {
        IntPtr ptr = new IntPtr(*(void**)r);
        GCHandle handle = (GCHandle)ptr;
        IntPtr ptr2 = (IntPtr)GCHandle.Alloc(handle.Target);
        *(void**)h = ptr2.ToPointer();
        return h;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeDisplayViewManagerHandle(DisplayViewManagerHandle* h)
    {
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(void**)h = null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static DisplayViewManagerHandle* SetDisplayViewManagerTarget(DisplayViewManagerHandle* h, IxroVo.PMDisplayViewManagerManaged t)
    {
        DisplayViewManagerHandle* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    internal unsafe static IxroVo.PMDisplayViewManagerManaged GetDisplayViewManagerTarget(DisplayViewManagerHandle* h)
    {
        IxroVo.PMDisplayViewManagerManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMDisplayViewManagerManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Reads the controller behind a slot. AssignDisplayControllerTarget uses it to fetch the
    /// source slot's target.
    /// </summary>
    internal unsafe static IxroVo.PMGUIDisplayViewControllerManaged GetDisplayControllerTargetFromHandle(NativeValueF* h)
    {
        IxroVo.PMGUIDisplayViewControllerManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMGUIDisplayViewControllerManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Wraps the native job export in a new managed job and offers it, together with the converted
    /// job name, to the job delegate.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool OnNewJob2(IxroVo.PMJobDelegateWrapper* h, sbyte* JobName, IxroVo.PMJobWin_Export* pJobExport)
    {
        IxroVo.PMJobManaged theJob = default(IxroVo.PMJobManaged);
        bool result;
        string theJobName = null;
        theJob = null;
        theJobName = IxroVo.WrapperUtil.ConvertString(JobName);
        theJob = new IxroVo.PMJobManaged(pJobExport);
        result = GetJobDelegateTarget((NativeValueG*)((IntPtr)h + 4)).OnNewJob(theJobName, theJob);
        bool result2;
        // When the delegate declines the job, the wrapper is first detached from pJobExport and
        // only then disposed, so disposal runs with no export attached. When the delegate accepts,
        // the wrapper is left for the delegate to keep.
        if (!result)
        {
            theJob.DeattachExport();
            if (theJob != null)
            {
                ((IDisposable)theJob).Dispose();
            }
        }

        result2 = result;
        return result2;
    }

    /// <summary>
    /// Allocates an empty job-delegate handle, to be filled later by AssignJobDelegateTarget.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static NativeValueG* AllocJobDelegateHandle(NativeValueG* h)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
        *(void**)h = ptr.ToPointer();
        return h;
    }

    internal unsafe static NativeValueG* AllocJobDelegateHandle(NativeValueG* h, IxroVo.PMJobDelegateManaged t)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
        *(void**)h = ptr.ToPointer();

        return h;
    }

    /// <summary>
    /// Duplicates r's handle into h. Freeing one slot leaves the other slot's handle valid.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static NativeValueG* AssignJobDelegateHandle(NativeValueG* h, NativeValueG* r)
    {
        IntPtr ptr = new IntPtr(*(void**)r);
        GCHandle handle = (GCHandle)ptr;
        IntPtr ptr2 = (IntPtr)GCHandle.Alloc(handle.Target);
        *(void**)h = ptr2.ToPointer();
        return h;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeJobDelegateHandle(NativeValueG* h)
    {
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(void**)h = null;
    }

    /// <summary>
    /// Shares r's job delegate through h's existing handle. h must already have been allocated.
    /// </summary>
    internal unsafe static NativeValueG* AssignJobDelegateTarget(NativeValueG* h, NativeValueG* r)
    {
        IxroVo.PMJobDelegateManaged t = null;
        t = GetJobDelegateTargetFromHandle(r);
        NativeValueG* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    internal unsafe static IxroVo.PMJobDelegateManaged GetJobDelegateTarget(NativeValueG* h)
    {
        IxroVo.PMJobDelegateManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMJobDelegateManaged)handle.Target;
        return result;
    }

    internal unsafe static IxroVo.PMJobDelegateManaged GetJobDelegateTargetFromHandle(NativeValueG* h)
    {
        IxroVo.PMJobDelegateManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMJobDelegateManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Feature-delegate callbacks find their handle at the same 4-byte offset into the wrapper. The
    /// native feature name is converted to a managed string before the call.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CanFeatureStart2(IxroVo.PMPBCGUIDelegateWrapper* h, sbyte* FeatureName)
    {
        string theFeatureName = null;
        theFeatureName = IxroVo.WrapperUtil.ConvertString(FeatureName);
        bool result = GetFeatureDelegateTarget((NativeValueD*)((IntPtr)h + 4)).CanFeatureStart(theFeatureName);

        return result;
    }

    internal unsafe static void BeforeFeatureStart2(IxroVo.PMPBCGUIDelegateWrapper* h, sbyte* FeatureName, void* theHandle)
    {
        string theFeatureName = null;
        theFeatureName = IxroVo.WrapperUtil.ConvertString(FeatureName);
        // The native handle is passed through as an IntPtr and is not dereferenced here.
        GetFeatureDelegateTarget((NativeValueD*)((IntPtr)h + 4)).BeforeFeatureStart(theFeatureName, new IntPtr((void*)theHandle));
    }

    internal unsafe static void OnFeatureStatusChanged2(IxroVo.PMPBCGUIDelegateWrapper* h, sbyte* FeatureName, void* theHandle, int State, IxroVo.ParamDictHandle* InfoData)
    {
        Dictionary<string, object> theDictionary = default(Dictionary<string, object>);
        string theFeatureName = null;
        theDictionary = null;
        theFeatureName = IxroVo.WrapperUtil.ConvertString(FeatureName);
        theDictionary = IxroVo.WrapperUtil.ConvertParamDict(InfoData);
        // Forwards the feature name, the native handle, the state and the converted dictionary
        // together, so the managed side gets every field of the status change in one call.
        GetFeatureDelegateTarget((NativeValueD*)((IntPtr)h + 4)).OnFeatureStatusChanged(theFeatureName, new IntPtr((void*)theHandle), State, theDictionary);
    }

    /// <summary>
    /// Reports a status change with no feature name, using the same wrapper offset and dictionary
    /// conversion.
    /// </summary>
    internal unsafe static void OnPbcStatusChanged(IxroVo.PMPBCGUIDelegateWrapper* h, void* theHandle, int State, IxroVo.ParamDictHandle* InfoData)
    {
        Dictionary<string, object> theDictionary = null;
        theDictionary = IxroVo.WrapperUtil.ConvertParamDict(InfoData);
        GetFeatureDelegateTarget((NativeValueD*)((IntPtr)h + 4)).OnPBCStatusChanged(new IntPtr((void*)theHandle), State, theDictionary);
    }

    /// <summary>
    /// Allocates a feature-delegate slot with no target. Callbacks forwarded through it will get a
    /// null delegate until a target is set.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static NativeValueD* AllocFeatureDelegateHandle(NativeValueD* h)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
        *(void**)h = ptr.ToPointer();
        return h;
    }

    internal unsafe static NativeValueD* AllocFeatureDelegateHandle(NativeValueD* h, IxroVo.PMPBCGUIDelegateManaged t)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
        *(void**)h = ptr.ToPointer();

        return h;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static NativeValueD* AssignFeatureDelegateHandle(NativeValueD* h, NativeValueD* r)
    {
        IntPtr ptr = new IntPtr(*(void**)r);
        GCHandle handle = (GCHandle)ptr;
        IntPtr ptr2 = (IntPtr)GCHandle.Alloc(handle.Target);
        *(void**)h = ptr2.ToPointer();
        return h;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeFeatureDelegateHandle(NativeValueD* h)
    {
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(void**)h = null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static NativeValueD* SetFeatureDelegateTarget(NativeValueD* h, IxroVo.PMPBCGUIDelegateManaged t)
    {
        NativeValueD* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    /// <summary>
    /// Shares r's feature delegate with h by writing it into h's existing handle. No new handle is
    /// created.
    /// </summary>
    internal unsafe static NativeValueD* AssignFeatureDelegateTarget(NativeValueD* h, NativeValueD* r)
    {
        IxroVo.PMPBCGUIDelegateManaged t = null;
        t = GetFeatureDelegateTargetFromHandle(r);
        NativeValueD* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    internal unsafe static IxroVo.PMPBCGUIDelegateManaged GetFeatureDelegateTarget(NativeValueD* h)
    {
        IxroVo.PMPBCGUIDelegateManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMPBCGUIDelegateManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Allocates an empty return-call slot, to be filled by SetPbcReturnCallTarget or
    /// AssignPbcReturnCallTarget.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static NativeValueE* AllocPbcReturnCallHandle(NativeValueE* h)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
        *(void**)h = ptr.ToPointer();
        return h;
    }

    internal unsafe static NativeValueE* AllocPbcReturnCallHandle(NativeValueE* h, IxroVo.PBCReturnCallManaged t)
    {
        IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
        *(void**)h = ptr.ToPointer();

        return h;
    }

    /// <summary>
    /// Allocates a fresh handle in h to r's target, so h and r are freed independently.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static NativeValueE* AssignPbcReturnCallHandle(NativeValueE* h, NativeValueE* r)
    {
        IntPtr ptr = new IntPtr(*(void**)r);
        GCHandle handle = (GCHandle)ptr;
        IntPtr ptr2 = (IntPtr)GCHandle.Alloc(handle.Target);
        *(void**)h = ptr2.ToPointer();
        return h;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreePbcReturnCallHandle(NativeValueE* h)
    {
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(void**)h = null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static NativeValueE* SetPbcReturnCallTarget(NativeValueE* h, IxroVo.PBCReturnCallManaged t)
    {
        NativeValueE* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    /// <summary>
    /// Copies the target from r into h's handle. Both handles must be live.
    /// </summary>
    internal unsafe static NativeValueE* AssignPbcReturnCallTarget(NativeValueE* h, NativeValueE* r)
    {
        IxroVo.PBCReturnCallManaged t = default(IxroVo.PBCReturnCallManaged);
        t = GetPbcReturnCallTargetFromHandle(r);
        NativeValueE* result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        result = h;
        return result;
    }

    internal unsafe static IxroVo.PBCReturnCallManaged GetPbcReturnCallTarget(NativeValueE* h)
    {
        IxroVo.PBCReturnCallManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PBCReturnCallManaged)handle.Target;
        return result;
    }

    internal unsafe static IxroVo.PMPBCGUIDelegateManaged GetFeatureDelegateTargetFromHandle(NativeValueD* h)
    {
        IxroVo.PMPBCGUIDelegateManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PMPBCGUIDelegateManaged)handle.Target;
        return result;
    }

    internal unsafe static IxroVo.PBCReturnCallManaged GetPbcReturnCallTargetFromHandle(NativeValueE* h)
    {
        IxroVo.PBCReturnCallManaged result;
        IntPtr ptr = new IntPtr(*(void**)h);
        GCHandle handle = (GCHandle)ptr;
        result = (IxroVo.PBCReturnCallManaged)handle.Target;
        return result;
    }

    /// <summary>
    /// Turns a failing HRESULT into an MFC exception. The one value tested here raises a memory
    /// exception, and every other value raises an OLE exception that carries hr. CopyBstr passes
    /// this same value when a copy comes back empty.
    /// </summary>
    internal static void ThrowHResultException(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        else
        {
            AfxThrowOleException(hr);
        }
    }

    /// <summary>
    /// Deletes the critical section embedded at the start of h and always returns 0.
    /// </summary>
    internal unsafe static int DeleteCriticalSectionHandle(CComCriticalSection* h)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
        int cRef = default(int);
        cRef = 0;

        return cRef;
    }

    /// <summary>
    /// Copy construction. It initializes h's base from the interface pointer stored in lp's first
    /// field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static TypedComPtr* CopyTypedComPtr(TypedComPtr* h, TypedComPtr* lp)
    {
        InitializeTypedComPtrBase((TypedComPtrBase*)h, *(IUnknown**)lp);
        return h;
    }

    /// <summary>
    /// Copy construction for a query pointer. It initializes h from the interface pointer held by
    /// lp.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static UnknownQueryPtr* CopyUnknownQueryPtr(UnknownQueryPtr* h, UnknownQueryPtr* lp)
    {
        InitializeUnknownPtr((UnknownPtr*)h, *(IUnknown**)lp);
        return h;
    }

    internal unsafe static void ReleaseUnknownPtr(UnknownPtr* h)
    {
        ReleaseUnknownPtrBase((UnknownPtrBase*)h);
    }

    /// <summary>
    /// Copy construction for a BSTR wrapper. h gets a fresh copy of src's string, and a null copy
    /// of a non-null source is treated as an allocation failure. Example: an empty src gives a null
    /// h with no throw, while a non-null src that yields null throws through ThrowHResultException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static CComBSTR* CopyBstr(CComBSTR* h, CComBSTR* src)
    {
        *(char**)h = CopyBstrHandle(src);
        if (!IsBstrEmpty(src) && IsBstrEmpty(h))
        {
            ThrowHResultException(-2147024882);
        }

        CComBSTR* result = h;
        return result;
    }

    /// <summary>
    /// Returns a newly allocated copy, or null when the source holds no string. The caller owns the
    /// result.
    /// </summary>
    internal unsafe static char* CopyBstrHandle(CComBSTR* h)
    {
        char* result;
        if (IsBstrEmpty(h))
        {
            result = null;
        }
        else if (*(char**)h != null)
        {
            // Copies by byte length rather than stopping at a terminator. This keeps the source's
            // exact byte count, including any embedded null characters.
            result = SysAllocStringByteLen(*(int*)h, SysStringByteLen(*(int*)h));
        }
        else
        {
            result = SysAllocStringByteLen(0, 0u);
        }

        return result;
    }

    /// <summary>
    /// Reads the first 4 bytes as the string pointer, and zero means there is no string. The int,
    /// byte and bool steps give true for 1 and false for 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsBstrEmpty(CComBSTR* h)
    {
        int num;
        if (*(int*)h == 0)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        bool result = (byte)num != 0;
        return result;
    }

    /// <summary>
    /// The type field is cleared before copying because VariantCopy clears its destination first.
    /// With an empty type, that clear does not act on uninitialized memory.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static CComVariant* CopyComVariant(CComVariant* h, CComVariant* varSrc)
    {
        *(short*)h = 0;
        CopyVariantOrThrow(h, (tagVARIANT*)varSrc);
        return h;
    }

    /// <summary>
    /// Returns VariantCopy's HRESULT unchanged. Callers decide whether a negative value throws.
    /// </summary>
    internal unsafe static int CopyVariant(CComVariant* h, tagVARIANT* pSrc)
    {
        int result = VariantCopy((tagVARIANT*)h, pSrc);
        return result;
    }

    internal unsafe static void CopyVariantOrThrow(CComVariant* h, tagVARIANT* pSrc)
    {
        int hRes = CopyVariant(h, pSrc);
        // On failure the destination becomes an error variant before the throw: type code 10, with
        // the HRESULT at byte offset 8. The destination then holds a defined value rather than a
        // partial copy.
        if (hRes < 0)
        {
            *(short*)h = 10;
            *(int*)((IntPtr)h + 8) = hRes;
            ThrowHResultException(hRes);
        }
    }

    /// <summary>
    /// Copies the span as a single 64-bit value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static CFileTimeSpan* CopyFileTimeSpan(CFileTimeSpan* h, CFileTimeSpan* span)
    {
        *(long*)h = *(long*)span;
        return h;
    }

    internal unsafe static CRect* ReturnRectHandle(CRect* h)
    {
        return h;
    }

    /// <summary>
    /// Does no work and always returns 0.
    /// </summary>
    internal static int _AfxInitManaged()
    {
        int result = default(int);
        result = 0;

        return result;
    }

    /// <summary>
    /// Returns h unchanged. The destroy, serialize, assert and dump hooks for CObject below have
    /// empty bodies.
    /// </summary>
    internal unsafe static CObject* InitializeObject(CObject* h)
    {
        return h;
    }

    internal unsafe static void DestroyObject(CObject* h)
    {
    }

    internal unsafe static void SerializeObject(CObject* h, CArchive* ar)
    {
    }

    /// <summary>
    /// Frees p with the native delete, so p must come from the matching native allocation.
    /// </summary>
    internal unsafe static void DeleteRawMemory(void* p)
    {
        delete(p);
    }

    internal unsafe static void AssertObjectValid(CObject* h)
    {
    }

    internal unsafe static void DumpObject(CObject* h, CDumpContext* dc)
    {
    }

    /// <summary>
    /// Returns 1 when bit 0 of the mode word at offset 24 is clear, and 0 when it is set. Example:
    /// mode 0 gives 1, mode 1 gives 0, and mode 3 gives 0.
    /// </summary>
    internal unsafe static int IsArchiveStoring(CArchive* h)
    {
        int num;
        if (((*(uint*)((IntPtr)h + 24) & 1u) == 0u))
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        int result = num;
        return result;
    }

    /// <summary>
    /// Only initializes the collection at offset 20 of h. No field of arSrc is read.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static CArchive* CopyArchive(CArchive* h, CArchive* arSrc)
    {
        CreateCollection((NativeCollection*)((IntPtr)h + 20));
        return h;
    }

    /// <summary>
    /// Treats any short read as failure. Asking for 16 bytes and receiving 10 raises an archive
    /// exception with cause code 3.
    /// </summary>
    internal unsafe static void ReadExactBytes(CArchive* h, void* lpBuf, uint nCount)
    {
        uint len = ReadArchive(h, lpBuf, nCount);
        if (len != nCount)
        {
            AfxThrowArchiveException(3, 0);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static CDumpContext* CopyDumpContext(CDumpContext* h, CDumpContext* dcSrc)
    {
        return h;
    }

    /// <summary>
    /// The block's data starts 4 bytes after its beginning, past the header field.
    /// </summary>
    internal unsafe static void* GetPlexData(CPlex* h)
    {
        void* result = (void*)((IntPtr)h + 4);
        return result;
    }

    /// <summary>
    /// Delegates to AssignPointHandle, so h shares cp's data and takes an added reference.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static ListHolder* CopyListHolder(ListHolder* h, ListHolder* cp)
    {
        AssignPointHandle((ListBase*)h, (ListBase*)cp);
        return h;
    }

    /// <summary>
    /// Copies Width and then Height, each a 4-byte float, at offsets 0 and 4.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Gdiplus.SizeF* CopySizeF(Gdiplus.SizeF* h, Gdiplus.SizeF* size)
    {
        *(float*)h = *(float*)size;
        *(float*)((IntPtr)h + 4) = *(float*)((IntPtr)size + 4);
        return h;
    }

    /// <summary>
    /// Copies Width and Height as two 4-byte integers.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Gdiplus.Size* CopySize(Gdiplus.Size* h, Gdiplus.Size* size)
    {
        *(int*)h = *(int*)size;
        *(int*)((IntPtr)h + 4) = *(int*)((IntPtr)size + 4);
        return h;
    }

    /// <summary>
    /// Copies X and Y, each a 4-byte float, at offsets 0 and 4.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Gdiplus.PointF* CopyPointF(Gdiplus.PointF* h, Gdiplus.PointF* point)
    {
        *(float*)h = *(float*)point;
        *(float*)((IntPtr)h + 4) = *(float*)((IntPtr)point + 4);
        return h;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Gdiplus.Point* CopyPoint(Gdiplus.Point* h, Gdiplus.Point* point)
    {
        *(int*)h = *(int*)point;
        *(int*)((IntPtr)h + 4) = *(int*)((IntPtr)point + 4);
        return h;
    }

    /// <summary>
    /// Clears h's native pointer, then clones source's native format into h's first field. The
    /// status the clone returns is kept at offset 4. Because the pointer is cleared first, it reads
    /// null unless the clone stores one.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Gdiplus.StringFormat* CopyStringFormat(Gdiplus.StringFormat* h, Gdiplus.StringFormat* source)
    {
        *(int*)h = 0;
        *(int*)((IntPtr)h + 4) = (int)GdipCloneStringFormat(*(int*)source, (Gdiplus.GpStringFormat**)h);
        return h;
    }

    /// <summary>
    /// Stores the native path pointer in h's first field. No status is recorded.
    /// </summary>
    internal unsafe static void SetNativePath(Gdiplus.GraphicsPath* h, Gdiplus.GpPath* nativePath)
    {
        *(Gdiplus.GpPath**)h = nativePath;
    }

    /// <summary>
    /// Records only failures. Ok is returned but never stored, so an earlier error at offset 4
    /// survives later successful calls. Example: with InvalidParameter stored, passing Ok returns
    /// Ok and the field still holds InvalidParameter.
    /// </summary>
    internal unsafe static Gdiplus.Status SetPathStatus(Gdiplus.GraphicsPath* h, Gdiplus.Status status)
    {
        Gdiplus.Status result;
        if (status != Gdiplus.Status.Ok)
        {
            *(int*)((IntPtr)h + 4) = (int)status;
            result = status;
        }
        else
        {
            result = status;
        }

        return result;
    }

    /// <summary>
    /// Moves ownership: m takes h's raw handle, and h is left null, so the handle sits in one
    /// wrapper at a time. m's old value is cleared, not closed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static CHandle* AssignHandleOwnership(CHandle* m, CHandle* h)
    {
        *(void**)m = null;
        SetHandleValue(m, DetachHandleValue(h));
        return m;
    }

    internal unsafe static void SetHandleValue(CHandle* m, void* h)
    {
        *(void**)m = h;
    }

    /// <summary>
    /// Returns the stored handle and nulls the field, so the caller becomes its only holder.
    /// </summary>
    internal unsafe static void* DetachHandleValue(CHandle* h)
    {
        void* result;
        void* h2 = *(void**)h;
        *(void**)h = null;
        result = h2;
        return result;
    }

    internal unsafe static CAtlReleaseManagedClassFactories* InitializeReleaseFactories(CAtlReleaseManagedClassFactories* h)
    {
        return h;
    }

    /// <summary>
    /// Transfers the key from key to h. DetachRegKey hands over the HKEY and zeroes key's pointer
    /// and its second field. AttachRegKey then stores the key in h and sets h's second field to 0,
    /// which overwrites the value copied on the line before.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static CRegKey* CopyRegKey(CRegKey* h, CRegKey* key)
    {
        *(void**)h = null;
        *(int*)((IntPtr)h + 4) = *(int*)((IntPtr)key + 4);
        AttachRegKey(h, DetachRegKey(key));
        return h;
    }

    internal unsafe static HKEY__* DetachRegKey(CRegKey* h)
    {
        HKEY__* h2;
        HKEY__* h3 = *(HKEY__**)h;
        *(void**)h = null;
        *(int*)((IntPtr)h + 4) = 0;
        h2 = h3;
        return h2;
    }

    internal unsafe static void AttachRegKey(CRegKey* h, HKEY__* hKey)
    {
        *(HKEY__**)h = hKey;
        *(int*)((IntPtr)h + 4) = 0;
    }

    /// <summary>
    /// Negative HRESULTs are failures, and _com_issue_error throws for them. Zero and positive
    /// success codes pass through.
    /// </summary>
    internal static void ThrowIfComFailed(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    /// <summary>
    /// Shares s's reference-counted data block instead of copying the string. The count goes up by
    /// one for the new holder, and a null block is left as it is.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static _bstr_t* AssignBstrWrapper(_bstr_t* h, _bstr_t* s)
    {
        *(int*)h = *(int*)s;
        AddRefBstrWrapper(h);
        return h;
    }

    internal unsafe static void AddRefBstrWrapper(_bstr_t* h)
    {
        if (*(_bstr_t.Data_t**)h != null)
        {
            IncrementBstrRefCount(*(_bstr_t.Data_t**)h);
        }
    }

    /// <summary>
    /// Atomically increments the count at offset 8, then re-reads it. The returned value may
    /// already include changes made by other threads.
    /// </summary>
    internal unsafe static uint IncrementBstrRefCount(_bstr_t.Data_t* h)
    {
        InterlockedIncrement((int*)((IntPtr)h + 8));
        uint result = (uint)(*(int*)((IntPtr)h + 8));
        return result;
    }

    /// <summary>
    /// VariantInit marks h empty so that VariantCopy's clearing of its destination acts on nothing.
    /// A failing copy throws through ThrowIfComFailed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static _variant_t* AssignVariantWrapper(_variant_t* h, _variant_t* varSrc)
    {
        VariantInit((tagVARIANT*)h);
        ThrowIfComFailed(VariantCopy((tagVARIANT*)h, (tagVARIANT*)varSrc));
        return h;
    }

    /// <summary>
    /// Constructs the export vector that sits at the start of the holder. ReleaseObjectHandle
    /// destroys it.
    /// </summary>
    internal unsafe static ExportListHolder* InitializeObjectHandle(ExportListHolder* h)
    {
        InitializeExportVector((ExportVector*)h);
        return h;
    }

    internal unsafe static void ReleaseObjectHandle(ExportListHolder* h)
    {
        DestroyExportVector((ExportVector*)h);
    }

    internal unsafe static UnknownPtr* InitializeUnknownPtr(UnknownPtr* h, IUnknown* lp)
    {
        InitializeUnknownPtrBase((UnknownPtrBase*)h, lp);
        return h;
    }

    /// <summary>
    /// Copies the pointer-sized first field from cp and adds a reference, so both objects share the
    /// same underlying data.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static ListBase* AssignPointHandle(ListBase* h, ListBase* cp)
    {
        *(int*)h = *(int*)cp;
        AddRefListBase(h);
        return h;
    }

    /// <summary>
    /// Builds an iterator in m from the pointer at offset 12 of the vector, ties it to h as its
    /// container, and returns m.
    /// </summary>
    internal unsafe static ExportIterator* GetContainerFirstIterator(ExportVector* h, ExportIterator* m)
    {
        ExportIterator* result;
        MakeIterator(m, *(int*)((IntPtr)h + 0xc), (_Container_base_aux*)h);
        ExportIterator* result2 = m;
        result = result2;
        return result;
    }

    /// <summary>
    /// Uses the same iterator construction as GetContainerFirstIterator, but takes the pointer at
    /// offset 16.
    /// </summary>
    internal unsafe static ExportIterator* GetContainerLastIterator(ExportVector* h, ExportIterator* m)
    {
        ExportIterator* result;
        MakeIterator(m, *(int*)((IntPtr)h + 0x10), (_Container_base_aux*)h);
        ExportIterator* result2 = m;
        result = result2;
        return result;
    }
}
