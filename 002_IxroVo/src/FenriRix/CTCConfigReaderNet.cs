/*
 * Wraps a native config reader pointer in a disposable managed object. CreateInstance asks the
 * native module for a reader and returns null when it gives none, so callers must check the
 * result. Dispose, the finalizer or a direct Dealloc call hands the pointer to Module1.delete and
 * then clears it.
 */
using System;
using FenriRix;

namespace FenriRix
{
    public sealed class CTCConfigReaderNet : IDisposable
    {
        private unsafe CTCConfigReaderWin_Export* m_pConfigReaderExport;

        public unsafe CTCConfigReaderNet(CTCConfigReaderWin_Export* pExport)
        {
            m_pConfigReaderExport = pExport;
        }

        ~CTCConfigReaderNet()
        {
            Dispose(false);
        }

        public unsafe void Dealloc()
        {
            if (m_pConfigReaderExport != null)
            {
                Module1.delete((void*)m_pConfigReaderExport);
                // Clearing the field makes any later Dealloc skip the delete, so calling Dispose
                // and then Dealloc deletes the reader once.
                m_pConfigReaderExport = null;
            }
        }

        public static unsafe CTCConfigReaderNet CreateInstance()
        {
            CTCConfigReaderWin_Export* pExport = Module1.CreateConfigReader_Export();
            return pExport != null ? new CTCConfigReaderNet(pExport) : null;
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
