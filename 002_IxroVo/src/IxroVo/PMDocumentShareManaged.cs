/*
 * Adapts a native document-share export to managed callers. Init must run before the share and
 * download calls, because it stores the export pointer that each of them passes to native code.
 * Strings are converted with WrapperUtil.ToNative and pinned with fixed for the length of each
 * native call. A file list becomes a temporary parameter dictionary. Dispose runs this class's
 * managed cleanup and then always chains to the base class.
 */
using System.Collections.Generic;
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
            // If this body throws, Dispose(true) releases what the base constructor set up, and
            // the exception is then rethrown to the caller.
            try
            {
                m_pDSExport = null;
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Init(PMGUIBridgeWin_Export* pExport)
        {
            bool isReturn = base.Init(pExport);
            // Stored whatever base.Init returned. The same pointer is reinterpreted as the
            // document-share export that every later call in this class uses.
            m_pDSExport = (PMDocumentShareWin_Export*)pExport;
            return isReturn;
        }

        /// <summary>
        /// Shares the files with the other clients of the receiver; returns the session id, 0 on
        /// failure.
        /// </summary>
        public unsafe uint StartShareSession(List<string> FilePathes)
        {
            Dictionary<string, object> files = new Dictionary<string, object>();
            // Example: two paths give the keys FileCount=2, File0 and File1. A null list throws
            // here, before anything native is created.
            files["FileCount"] = FilePathes.Count;
            for (int i = 0; i < FilePathes.Count; i++)
            {
                files["File" + i] = FilePathes[i];
            }
            ParamDictHandle* dict = WrapperUtil.CreateParamDict(files);
            uint session = Module1.DocumentShare_StartShare(m_pDSExport, dict);
            // Released as soon as the native call returns, so the handle is never used after this
            // line.
            WrapperUtil.ReleaseParamDict(dict);
            return session;
        }

        public unsafe void StopShareSession(uint SessionID)
        {
            Module1.DocumentShare_StopShare(m_pDSExport, SessionID);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StartDownloadSession(string FromJoiner, uint SessionID)
        {
            // The converted bytes stay pinned only inside this block, so the native pointer is
            // valid only for the duration of the call.
            fixed (byte* joiner = WrapperUtil.ToNative(FromJoiner))
            {
                return Module1.DocumentShare_StartDownload(m_pDSExport, (sbyte*)joiner, SessionID);
            }
        }

        public unsafe void StopDownloadSession(string FromJoiner, uint SessionID)
        {
            fixed (byte* joiner = WrapperUtil.ToNative(FromJoiner))
            {
                Module1.DocumentShare_StopDownload(m_pDSExport, (sbyte*)joiner, SessionID);
            }
        }

        /// <summary>
        /// Copies one shared file into TargetPath; its task states reach the observer, the
        /// started state carrying the TaskHandle that CancelDownloadFile takes.
        /// </summary>
        public unsafe uint DownloadFile(string FromJoiner, uint SessionID, string FileName, string TargetPath, PMTaskObserverManaged Observer)
        {
            // All three converted strings are pinned together. A null Observer throws at
            // GetObserver, inside the block.
            fixed (byte* joiner = WrapperUtil.ToNative(FromJoiner), file = WrapperUtil.ToNative(FileName), target = WrapperUtil.ToNative(TargetPath))
            {
                return Module1.DocumentShare_Download(m_pDSExport, (sbyte*)joiner, SessionID, (sbyte*)file, (sbyte*)target, Observer.GetObserver());
            }
        }

        public unsafe void CancelDownloadFile(uint TaskHandle)
        {
            Module1.DocumentShare_Cancel(m_pDSExport, TaskHandle);
        }

        private void DisposeManaged()
        {
        }

        /// <summary>
        /// On the disposing path, finally ensures base.Dispose(true) runs even if DisposeManaged
        /// throws.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) {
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

        /// <summary>
        /// Null until Init is called. Calls made before then pass a null export to native code.
        /// </summary>
        private unsafe PMDocumentShareWin_Export* m_pDSExport;
    }
}
