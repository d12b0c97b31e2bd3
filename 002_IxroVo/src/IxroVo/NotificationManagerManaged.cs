using System;

namespace IxroVo
{
    /// <summary>
    /// Pointer comes from the module getter; Dispose only clears it and never deletes the native
    /// manager.
    /// </summary>
    public  sealed class NotificationManagerManaged : IDisposable
    {
        private unsafe NotificationManagerWin_Export* m_pNotificationManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("NotificationManager wrapper for managed cpp")]
        public unsafe NotificationManagerManaged()
        {
            m_pNotificationManager_Export = Module1.GetNotificationManagerWin_Export();
        }

        private unsafe void Dealloc()
        {
            // Drops the reference only; the native manager is not freed here.
            m_pNotificationManager_Export = null;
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
