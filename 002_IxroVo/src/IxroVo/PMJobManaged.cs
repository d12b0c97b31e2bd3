/*
 * Owns a native job export and releases it with ReleaseJob_Export, either on Dispose or from the
 * finalizer. DeattachExport clears the pointer first, so neither path releases a job that the
 * native runner keeps.
 */
using System;

namespace IxroVo
{
    public sealed partial class PMJobManaged : IDisposable
    {
        private unsafe PMJobWin_Export* m_pJobExport;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("PMJob wrapper for managed cpp")]
        public unsafe PMJobManaged(PMJobWin_Export* pExport)
        {
            m_pJobExport = pExport;
        }

        /// <summary>
        /// Dispose(false) still releases the export, because Dispose ignores disposing.
        /// </summary>
        ~PMJobManaged()
        {
            Dispose(false);
        }

        /// <summary>
        /// Lets go of the export without releasing it, for a job the native runner keeps.
        /// </summary>
        public unsafe void DeattachExport()
        {
            m_pJobExport = null;
        }

        private unsafe void Dealloc()
        {
            // Skips exports that are already released or detached, so ReleaseJob_Export runs at
            // most once.
            if (m_pJobExport != null)
            {
                Module1.ReleaseJob_Export(m_pJobExport);
                m_pJobExport = null;
            }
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
