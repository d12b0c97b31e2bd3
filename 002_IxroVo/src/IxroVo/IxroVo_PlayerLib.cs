/*
 * Wraps native player objects and GUI callbacks for managed code. The broker, GUI bridge, playback
 * controller and conference host wrappers each hold an export pointer. That pointer comes either
 * from a Module1 getter or from the caller, and Dispose either clears it or, for PMPBCManaged,
 * calls Dealloc. The delegate and observer wrappers pass each call unchanged to an interface the
 * caller supplies. The return-call wrappers keep a multicast handler plus optional user data,
 * which they add to InData when raised. The NativeValue structs hand copying and releasing of
 * four-byte handles to Module1 functions.
 */
using IxroVo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
namespace IxroVo
{
public sealed class HelperServiceBrokerManaged : IDisposable
{
private unsafe HelperServiceBrokerWin_Export * m_pHelperServiceBrokerWin_Export;
[Category("IxroVo")]
[Description("HelperServiceBroker wrapper for managed cpp")]
public unsafe HelperServiceBrokerManaged()
{
// The pointer comes from Module1 rather than the caller, and it is not checked for null.
this.m_pHelperServiceBrokerWin_Export = Module1.GetHelperServiceBroker_Export();
}

private unsafe void ReleaseExport()
{
// Only sets the stored pointer to null; nothing here calls into Module1.
this.m_pHelperServiceBrokerWin_Export = null;
}

protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.ReleaseExport();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
}
namespace std
{
/// <summary>
/// Native type with a copy operation only: CopyFrom passes target and source to
/// Module1.CopyNativeCopyable, and this struct defines no Release.
/// </summary>
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct NativeCopyable
{
[SpecialName]
public static unsafe void CopyFrom(NativeCopyable* target, NativeCopyable* source)
{
Module1.CopyNativeCopyable(target, source);
}
}
}
namespace IxroVo
{
public sealed class GUIEventManaged : IDisposable
{
/// <summary>
/// Holds the combined invocation list behind ListenerEvent; it is null while no handler is
/// attached.
/// </summary>
protected GUIEventHandler OnListenerEvent;
public GUIEventManaged(GUIEventHandler _d)
{
// The constructor's handler becomes the first entry; passing null leaves the field null, because
// Delegate.Combine returns the other argument when one is null.
this.ListenerEvent += _d;
}

private void Cleanup()
{
}

public event GUIEventHandler ListenerEvent
{
add
{
// Combine appends, so handlers run in the order added, and adding the same handler twice makes it
// run twice.
this.OnListenerEvent = (GUIEventHandler)Delegate.Combine(this.OnListenerEvent, value);
}
remove
{
GUIEventHandler OnListenerEvent = this.OnListenerEvent;
// Delegate.Remove drops only the last matching occurrence; removing a handler that is not in the
// list, or removing from a null list, leaves the field as it was.
GUIEventHandler value2 = (GUIEventHandler)Delegate.Remove(OnListenerEvent, value);
this.OnListenerEvent = value2;
}
}

[SpecialName]
public void raise_ListenerEvent(string EventName, Dictionary<string, object> InData)
{
// Without this check, raising with no handlers would throw NullReferenceException; with it, the
// call does nothing.
if (this.OnListenerEvent != null)
{
this.OnListenerEvent(EventName, InData);
}
}

protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.Cleanup();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
public class PMGUIBridgeManaged : IDisposable
{
/// <summary>
/// Protected so derived classes can read the pointer set by the constructor or by Init.
/// </summary>
protected unsafe PMGUIBridgeWin_Export * m_pGUIBridge_Export;
[Description("PMGUIBridge wrapper for managed cpp")]
[Category("IxroVo")]
public unsafe PMGUIBridgeManaged(PMGUIBridgeWin_Export * pExport)
{
this.m_pGUIBridge_Export = pExport;
}

private unsafe void ReleaseExport()
{
this.m_pGUIBridge_Export = null;
}

/// <summary>
/// Replaces the pointer given to the constructor and returns true for any pExport, including null;
/// derived classes may override it.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
public virtual unsafe bool Init(PMGUIBridgeWin_Export * pExport)
{
	this.m_pGUIBridge_Export = pExport;
	return true;
}

/// <summary>
/// Virtual so a subclass can release its own state; an override that skips the base call leaves
/// m_pGUIBridge_Export set.
/// </summary>
protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.ReleaseExport();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
public sealed class PMPBCGUIDelegateManaged : IDisposable
{
/// <summary>
/// Public, so other code can replace the target interface after construction; every forwarding
/// method reads it at call time, and a null value throws NullReferenceException.
/// </summary>
public IPMPBCGUIDelegate m_GUIDelegate;
public PMPBCGUIDelegateManaged(IPMPBCGUIDelegate Delegate)
{
this.m_GUIDelegate = Delegate;
}

private void Cleanup()
{
}

/// <summary>
/// Returns the interface's answer unchanged, marshaled to native callers as a one-byte bool.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
public bool CanFeatureStart(string FeatureName)
{
return this.m_GUIDelegate.CanFeatureStart(FeatureName);
}

public void BeforeFeatureStart(string FeatureName, object FeatureHandle)
{
this.m_GUIDelegate.BeforeFeatureStart(FeatureName, FeatureHandle);
}

public void OnFeatureStatusChanged(string FeatureName, object FeatuureHandle, int State, Dictionary<string, object> Info)
{
this.m_GUIDelegate.OnFeatureStatusChanged(FeatureName, FeatuureHandle, State, Info);
}

public void OnPBCStatusChanged(object FeatuureHandle, int State, Dictionary<string, object> Info)
{
this.m_GUIDelegate.OnPBCStatusChanged(FeatuureHandle, State, Info);
}

protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.Cleanup();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
public sealed class PBCReturnCallManaged : IDisposable
{
protected PBCReturnHandler OnListenerEvent;
/// <summary>
/// Optional value added to InData under the key UserData each time the event is raised; when it is
/// null, InData passes through untouched.
/// </summary>
protected object m_UserData;
public PBCReturnCallManaged(PBCReturnHandler _d, object userData)
{
	this.ListenerEvent += _d;
	this.m_UserData = userData;
}

/// <summary>
/// Same as the two-argument constructor with userData set to null.
/// </summary>
public PBCReturnCallManaged(PBCReturnHandler _d)
{
this.ListenerEvent += _d;
this.m_UserData = null;
}

private void Cleanup()
{
}

public event PBCReturnHandler ListenerEvent
{
add
{
this.OnListenerEvent = (PBCReturnHandler)Delegate.Combine(this.OnListenerEvent, value);
}
remove
{
PBCReturnHandler OnListenerEvent = this.OnListenerEvent;
PBCReturnHandler value2 = (PBCReturnHandler)Delegate.Remove(OnListenerEvent, value);
this.OnListenerEvent = value2;
}
}

[SpecialName]
public void raise_ListenerEvent(Dictionary<string, object> InData, Dictionary<string, object> OutData)
{
	if (this.OnListenerEvent != null)
	{
		// The key is set only when a handler exists and user data is non-null, and it overwrites
		// any existing UserData entry. For example, with m_UserData 7 and an empty InData, the
		// handlers get InData holding UserData = 7, and the caller's dictionary keeps that entry
		// afterwards. A null InData throws here when user data is set.
		if (this.m_UserData != null)
		{
			InData["UserData"] = this.m_UserData;
		}
		this.OnListenerEvent(InData, OutData);
	}
}

protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.Cleanup();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
public sealed partial class PMPBCManaged : IDisposable
{
/// <summary>
/// Native playback controller; GetPBC returns this pointer to callers as is.
/// </summary>
private unsafe PMPBCWin_Export * m_pPBCWin_Export;
private unsafe PMPBCGUIDelegateWrapper * m_delegateWrapper;
[Category("IxroVo")]
[Description("Playback controller wrapper for managed cpp")]
public unsafe PMPBCManaged(PMPBCWin_Export * pExport)
{
this.m_pPBCWin_Export = pExport;
this.m_delegateWrapper = null;
}

private void Cleanup()
{
	this.FreeNative();
}

[return: MarshalAs(UnmanagedType.U1)]
public bool IssueCommand2Peer(string CommandName, Dictionary<string, object> InData, PBCReturnHandler ReturnHandler, uint ExchangeID)
{
// Calls the five-argument overload with null as the last argument and returns its result;
// ExchangeID passes through unchanged.
return this.IssueCommand2Peer(CommandName, InData, ReturnHandler, ExchangeID, null);
}

public unsafe PMPBCWin_Export * GetPBC()
{
return this.m_pPBCWin_Export;
}

private void FreeNative()
{
this.Dealloc();
}

/// <summary>
/// Both branches reach Dealloc through FreeNative; the disposing branch goes through Cleanup first.
/// </summary>
protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.Cleanup();
	}
	else
	{
		this.FreeNative();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
public sealed class PMConferenceObserverManaged : IDisposable
{
public IPMConferenceObserver m_Observer;
/// <summary>
/// Window handle for the observer; it starts null, and SetObserverWinHandle and
/// GetObserverWinHandle only write and read it, with no type check on the object.
/// </summary>
public object m_ObsWinHandle;
public PMConferenceObserverManaged(IPMConferenceObserver Observer)
{
this.m_Observer = Observer;
}

private void Cleanup()
{
}

public void OnStatusChange(uint Status, Dictionary<string, object> DetailInfo)
{
// Passes status and details on unchanged; a null m_Observer throws NullReferenceException here.
this.m_Observer.OnStatusChange(Status, DetailInfo);
}

public void SetObserverWinHandle(object handle)
{
this.m_ObsWinHandle = handle;
}

public object GetObserverWinHandle()
{
return this.m_ObsWinHandle;
}

protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.Cleanup();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
/// <summary>
/// Same pattern as PBCReturnCallManaged, typed for ConferenceHostReturnHandler: one multicast
/// handler plus optional user data that is added to InData as UserData when raised.
/// </summary>
public sealed class ConferenceHostReturnCallManaged : IDisposable
{
protected ConferenceHostReturnHandler OnListenerEvent;
protected object m_UserData;
public ConferenceHostReturnCallManaged(ConferenceHostReturnHandler _d, object userData)
{
	this.ListenerEvent += _d;
	this.m_UserData = userData;
}

public ConferenceHostReturnCallManaged(ConferenceHostReturnHandler _d)
{
this.ListenerEvent += _d;
this.m_UserData = null;
}

private void Cleanup()
{
}

public event ConferenceHostReturnHandler ListenerEvent
{
add
{
this.OnListenerEvent = (ConferenceHostReturnHandler)Delegate.Combine(this.OnListenerEvent, value);
}
remove
{
ConferenceHostReturnHandler OnListenerEvent = this.OnListenerEvent;
ConferenceHostReturnHandler value2 = (ConferenceHostReturnHandler)Delegate.Remove(OnListenerEvent, value);
this.OnListenerEvent = value2;
}
}

[SpecialName]
public void raise_ListenerEvent(Dictionary<string, object> InData, Dictionary<string, object> OutData)
{
	if (this.OnListenerEvent != null)
	{
		// InData is changed in place, and only when a handler is attached and user data is
		// non-null; a null InData throws when user data is set.
		if (this.m_UserData != null)
		{
			InData["UserData"] = this.m_UserData;
		}
		this.OnListenerEvent(InData, OutData);
	}
}

protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.Cleanup();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}
}

public sealed class PMConferenceHostManaged : IDisposable
{
/// <summary>
/// Command name and its two argument keys for setting host role info; each is a fixed string that
/// any reader must match exactly.
/// </summary>
public const string CMD_SetHostRoleInfo = "PM_PBC_CMD_Set_Host_RoleInfo";
public const string CMD_SetHostRoleInfo_ARG_RoleType = "PM_PBC_CMD_Set_Host_RoleType";
public const string CMD_SetHostRoleInfo_ARG_Password = "PM_PBC_CMD_Set_Host_Password";
/// <summary>
/// Keys for info dictionaries: user name, joiner ID, role type and default feature.
/// </summary>
public const string Info_UserName = "UserName";
public const string Info_JoinerID = "JoinerID";
public const string Info_RoleType = "RoleType";
public const string Info_DefaultFeature = "DefaultFeature";
private unsafe PMConferenceHost_Export * m_pConferenceHost_Export;
/// <summary>
/// Readonly, so the list object created empty in the constructor stays the same for the object's
/// life; only its contents can change.
/// </summary>
private readonly List<PMConferenceObserverManaged> m_ObsList;
[Description("Conference host wrapper for managed cpp")]
[Category("IxroVo")]
public unsafe PMConferenceHostManaged()
{
	// The host pointer comes from Module1 at construction and is not checked for null.
	this.m_pConferenceHost_Export = Module1.GetConferenceHostWin_Export();
	List<PMConferenceObserverManaged> list = new List<PMConferenceObserverManaged>();
	this.m_ObsList = list;
}

private unsafe void ReleaseExport()
{
this.m_pConferenceHost_Export = null;
}

protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
	if (disposing)
	{
		this.ReleaseExport();
	}
}

public void Dispose()
{
this.Dispose(true);
GC.SuppressFinalize(this);
}

}
}

/// <summary>
/// Four-byte native value: CopyFrom writes source into target through Module1.CopyNativeValueA, and
/// Release goes to Module1.ReleaseNativeValueA.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeValueA
{
[SpecialName]
public static unsafe void CopyFrom(NativeValueA* target, NativeValueA* source)
{
Module1.CopyNativeValueA(target, source);
}

[SpecialName]
public static unsafe void Release(NativeValueA* target)
{
Module1.ReleaseNativeValueA(target);
}
}

/// <summary>
/// Return-call handle: CopyFrom assigns source's handle into target and Release frees target's
/// handle, both through Module1.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct NativeValueB
{
[SpecialName]
public static unsafe void CopyFrom(NativeValueB* target, NativeValueB* source)
{
Module1.AssignReturnCallHandle(target, source);
}

[SpecialName]
public static unsafe void Release(NativeValueB* target)
{
Module1.FreeReturnCallHandle(target);
}
}

/// <summary>
/// GUI event handle: CopyFrom calls Module1.AllocGUIEventHandle with target and source, and Release
/// frees the handle in target.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeValueC
{
[SpecialName]
public static unsafe void CopyFrom(NativeValueC* target, NativeValueC* source)
{
Module1.AllocGUIEventHandle(target, source);
}

[SpecialName]
public static unsafe void Release(NativeValueC* target)
{
Module1.FreeGUIEventHandle(target);
}
}

/// <summary>
/// Feature delegate handle whose assignment and freeing are both done by Module1.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeValueD
{
[SpecialName]
public static unsafe void CopyFrom(NativeValueD* target, NativeValueD* source)
{
Module1.AssignFeatureDelegateHandle(target, source);
}

[SpecialName]
public static unsafe void Release(NativeValueD* target)
{
Module1.FreeFeatureDelegateHandle(target);
}
}

/// <summary>
/// Playback-controller return-call handle; Module1 assigns it from source into target and frees it
/// on Release.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct NativeValueE
{
[SpecialName]
public static unsafe void CopyFrom(NativeValueE* target, NativeValueE* source)
{
Module1.AssignPbcReturnCallHandle(target, source);
}

[SpecialName]
public static unsafe void Release(NativeValueE* target)
{
Module1.FreePbcReturnCallHandle(target);
}
}
