using System;

namespace IxroVo
{
    /// <summary>
    /// Pointer comes from the module getter; Dealloc clears it but frees nothing.
    /// </summary>
    public  sealed class PropertyManagerManaged : IDisposable
    {
        private unsafe PropertyManagerWin_Export* m_pPropertyManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("NotificationManager wrapper for managed cpp")]
        public unsafe PropertyManagerManaged()
        {
            m_pPropertyManager_Export = Module1.GetPropertyManagerWin_Export();
        }

        private unsafe void Dealloc()
        {
            // Drops the reference only; the native manager stays alive.
            m_pPropertyManager_Export = null;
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
