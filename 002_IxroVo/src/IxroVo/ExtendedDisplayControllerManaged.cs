using System;

namespace IxroVo
{
    /// <summary>
    /// Holds a pointer obtained from the module, not created by this wrapper; Dealloc only clears
    /// it and frees nothing.
    /// </summary>
    public sealed class ExtendedDisplayControllerManaged : IDisposable
    {
        private unsafe ExtendedDisplayControllerWin_Export* m_pExtendedDisplayControllerWin_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("ExtendedDisplayController wrapper for managed cpp")]
        public unsafe ExtendedDisplayControllerManaged()
        {
            m_pExtendedDisplayControllerWin_Export = Module1.GetExtendedDisplayController_Export();
        }

        private unsafe void Dealloc()
        {
            // Clearing the pointer drops this wrapper's reference without deleting the native
            // object.
            m_pExtendedDisplayControllerWin_Export = null;
        }

        protected void Dispose(bool disposing)
        {
            // No finalizer here, so Dealloc runs only through an explicit Dispose.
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
