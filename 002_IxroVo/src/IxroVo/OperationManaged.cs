/*
 * Wraps a native operation pointer supplied by its creator. Dispose(bool) runs Dealloc whether or
 * not disposing is set, so Dispose and the finalizer take the same cleanup path, and Dispose
 * suppresses the later finalizer.
 */
using System;

namespace IxroVo
{
    public sealed partial class OperationManaged : IDisposable
    {
        private unsafe PMOperationWin_Export* m_pOperationExport;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("OperationManaged wrapper for managed cpp")]
        public unsafe OperationManaged(PMOperationWin_Export* pOperationExport)
        {
            m_pOperationExport = pOperationExport;
        }

        ~OperationManaged()
        {
            Dispose(false);
        }

        protected void Dispose(bool disposing)
        {
            this.Dealloc();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
