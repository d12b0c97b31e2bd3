/*
 * Holds a native live-domain pointer passed in by the caller; Dispose suppresses finalization and
 * leaves the stored pointer as it was.
 */
using IxroVo;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace IxroVo
{
public sealed class PMLiveDomainManaged : IDisposable
{
private unsafe PMLiveDomainWin_Export * m_pPMLiveDomainWin_Export;
[Description("PMLiveDomain wrapper for managed cpp")]
[Category("IxroVo")]
public unsafe PMLiveDomainManaged(PMLiveDomainWin_Export * pExport)
{
this.m_pPMLiveDomainWin_Export = pExport;
}

private void Cleanup()
{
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
}
