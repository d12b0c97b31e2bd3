using System;

namespace IxroVo
{
    /// <summary>
    /// Pointer comes from the module getter; Dealloc only clears it.
    /// </summary>
    public sealed class OperationManagerManaged : IDisposable
    {
        private unsafe OperationManagerWin_Export* m_pOperationManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("OperationManager wrapper for managed cpp")]
        public unsafe OperationManagerManaged()
        {
            m_pOperationManager_Export = Module1.GetOperationManagerWin_Export();
        }

        private unsafe void Dealloc()
        {
            // Clears the reference without freeing the native manager.
            m_pOperationManager_Export = null;
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Dealloc();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
