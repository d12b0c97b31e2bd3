using System.ComponentModel;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public class PMDocumentShareManaged : PMGUIBridgeManaged
    {
        [Category("IxroVo"),
        Description("PMDocumentShareManaged wrapper for managed cpp")]
        public unsafe PMDocumentShareManaged() : base(null)
        {
            try
            {
                m_pDSExport = null;
            }
            catch
            {
                // Releases what the base constructor set up before the exception is passed on.
                Dispose(true);
                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Init(PMGUIBridgeWin_Export* pExport)
        {
            // Base initialisation runs first and its result is returned unchanged, even though the
            // pointer is stored afterwards.
            bool isReturn = base.Init(pExport);
            // Reinterprets the bridge export as the document-share export, so pExport must really
            // point to a PMDocumentShareWin_Export.
            m_pDSExport = (PMDocumentShareWin_Export*)pExport;
            return isReturn;
        }

        private void DisposeManaged()
        {
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) {
                // The finally makes sure base disposal still runs if the managed cleanup throws.
                try {
                    DisposeManaged();
                } finally {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private unsafe PMDocumentShareWin_Export* m_pDSExport;
    }
}
