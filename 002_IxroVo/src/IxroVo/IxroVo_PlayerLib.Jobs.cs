/*
 * Wraps job objects for managed callers. PMJobDelegateManaged passes new-job notifications to an
 * IPMJobDelegate and returns its answer unchanged. PMJobRunnerManaged holds a native job-runner
 * pointer that Module1 creates. NativeValueG has Module1 copy and free a four-byte job delegate
 * handle.
 */
using IxroVo;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
namespace IxroVo
{
public sealed class PMJobDelegateManaged : IDisposable
{
public IPMJobDelegate m_GUIDelegate;
public PMJobDelegateManaged(IPMJobDelegate Delegate)
{
this.m_GUIDelegate = Delegate;
}

private void Cleanup()
{
}

[return: MarshalAs(UnmanagedType.U1)]
public bool OnNewJob(string JobName, PMJobManaged Job)
{
// The constructor stores the delegate without a null check, so a null delegate makes this line
// throw NullReferenceException; the bool goes back to native callers as one byte.
return this.m_GUIDelegate.OnNewJob(JobName, Job);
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
public sealed partial class PMJobRunnerManaged : IDisposable
{
private unsafe PMJobRunner_Export * m_pExport;
private unsafe PMJobDelegateWrapper * m_jobDelegateWrapper;
[Description("PMJobRunner wrapper for managed cpp")]
[Category("IxroVo")]
public unsafe PMJobRunnerManaged(PMJobRunner_Export * pExport)
{
this.m_pExport = pExport;
this.m_jobDelegateWrapper = null;
}

private void Cleanup()
{
	this.FreeNative();
}

[return: MarshalAs(UnmanagedType.U1)]
public static unsafe bool CreateJobRunnerManaged(ref PMJobRunnerManaged outJobRunner)
{
	// If Module1 returns null, the method returns false and outJobRunner keeps whatever the caller
	// passed in.
	PMJobRunner_Export *ptr = Module1.CreateJobRunner_Export();
	if (ptr != null)
	{
		outJobRunner = new PMJobRunnerManaged(ptr);
		return true;
	}
	return false;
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
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct NativeValueG
{
[SpecialName]
public static unsafe void CopyFrom(NativeValueG* target, NativeValueG* source)
{
Module1.AssignJobDelegateHandle(target, source);
}

[SpecialName]
public static unsafe void Release(NativeValueG* target)
{
Module1.FreeJobDelegateHandle(target);
}
}
