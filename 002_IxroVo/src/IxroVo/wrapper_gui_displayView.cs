/*
 * Connects display-view control to managed code. PMGUIDisplayViewControllerManaged passes mode
 * changes, appearance changes and view acquire and release on to an IPMGUIDisplayViewController,
 * returning its results as is. PMDisplayViewManagerManaged takes its native manager pointer from
 * Module1 and sets it to null on Dispose. NativeValueF has Module1 copy and free a four-byte
 * display controller handle.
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
public sealed class PMGUIDisplayViewControllerManaged : IDisposable
{
/// <summary>
/// Public and read at each call, so replacing it redirects later calls; a null value throws
/// NullReferenceException.
/// </summary>
public IPMGUIDisplayViewController m_ViewController;
public PMGUIDisplayViewControllerManaged(IPMGUIDisplayViewController Controller)
{
this.m_ViewController = Controller;
}

private void Cleanup()
{
}

[return: MarshalAs(UnmanagedType.U1)]
public bool ChangeDisplayMode(int NewModeID)
{
return this.m_ViewController.ChangeDisplayMode(NewModeID);
}

[return: MarshalAs(UnmanagedType.U1)]
public bool ChangeAppearance(int ViewID, Dictionary<string, object> Info)
{
return this.m_ViewController.ChangeAppearance(ViewID, Info);
}

[return: MarshalAs(UnmanagedType.U1)]
public bool AcquireDisplayView(int ViewID, ref object ViewHandle)
{
// ViewHandle is passed by reference, so whatever the controller assigns to it is visible to the
// caller after the call.
return this.m_ViewController.AcquireDisplayView(ViewID, ref ViewHandle);
}

public void ReleaseDisplayView(int ViewID)
{
this.m_ViewController.ReleaseDisplayView(ViewID);
}

public int GetDisplayMode()
{
return this.m_ViewController.GetDisplayMode();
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
public sealed class PMDisplayViewManagerManaged : IDisposable
{
private unsafe PMDisplayViewManager_Export * m_pDisplayViewManager_Export;
[Category("IxroVo")]
[Description("PMDisplayView Manager wrapper for managed cpp")]
public unsafe PMDisplayViewManagerManaged()
{
// The manager pointer comes from Module1 at construction and is not checked for null.
this.m_pDisplayViewManager_Export = Module1.GetDisplayViewManagerWin_Export();
}

private unsafe void ReleaseExport()
{
// Only sets the pointer to null; nothing here calls into Module1.
this.m_pDisplayViewManager_Export = null;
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

[StructLayout(LayoutKind.Sequential, Size = 4)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct NativeValueF
{
[SpecialName]
public static unsafe void CopyFrom(NativeValueF* target, NativeValueF* source)
{
Module1.AssignDisplayControllerHandle(target, source);
}

[SpecialName]
public static unsafe void Release(NativeValueF* target)
{
Module1.FreeDisplayControllerHandle(target);
}
}
