/*
 * Owns a native player created by the constructor, which GetPlayerExport hands out as a raw
 * pointer. Dispose(bool) runs Dealloc on both the Dispose and finalizer paths.
 */
using System;

namespace IxroVo
{
    public sealed partial class PMPlayerManaged : IDisposable
    {
        private unsafe PMPlayerWin_Export* m_pPMPlayer;
        /// <summary>
        /// The constructor leaves the belongings and command manager fields null.
        /// </summary>
        private BelongingsManagerManaged m_pBelongingsManager;
        private CommandManagerManaged m_pCommandManager;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("PMPlayer wrapper for managed cpp")]
        public unsafe PMPlayerManaged()
        {
            m_pPMPlayer = Module1.CreatePMPlayerWin_Export();
        }

        ~PMPlayerManaged()
        {
            Dispose(false);
        }

        public unsafe PMPlayerWin_Export* GetPlayerExport()
        {
            return m_pPMPlayer;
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
