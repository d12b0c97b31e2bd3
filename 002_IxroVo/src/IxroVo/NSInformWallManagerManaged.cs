/*
 * Wraps a native wall-manager export pointer in a disposable managed object. CreateInstance asks
 * native code for an export and hands a new wrapper back through its ref parameter only when that
 * pointer is non-null. GetInformWall returns null while the wrapper pointer is null; otherwise it
 * reads the wall through a reference found 4 bytes into the wrapper. Both dispose routes end in
 * Dealloc.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed partial class NSInformWallManagerManaged : IDisposable
    {
        /// <summary>
        /// Export pointer received from the constructor argument; CreateInstance supplies one it
        /// has already checked for null.
        /// </summary>
        unsafe NSInformWallManager_Export* m_InformWallManager_Export;
        unsafe IInformWallWrapper* m_InformWallWrapper;

        [Description("NSInform wall Manager wrapper for managed cpp")]
        [Category("IxroVo")]
        public unsafe NSInformWallManagerManaged(NSInformWallManager_Export* pExport)
        {
            m_InformWallManager_Export = pExport;
            // Starts null, so GetInformWall returns null for as long as this field stays null.
            m_InformWallWrapper = null;

        }

        #region Destructors

        void DisposeManaged()
        {
            DisposeNative();
        }

        void DisposeNative()
        {
            Dealloc();
        }

        /// <summary>
        /// Either value of the flag reaches Dealloc: true goes through DisposeManaged, which only
        /// forwards to DisposeNative.
        /// </summary>
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                DisposeNative();
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // GC.SuppressFinalize takes the object off the finalization queue, so a finalizer
            // would not dispose it a second time.
            System.GC.SuppressFinalize(this);
        }

        #endregion

        #region Managed APIs

        public unsafe IInformWall GetInformWall()
        {
            if (m_InformWallWrapper == null)
            {
                return null;
            }
            // The wall reference is taken at byte offset 4 from the wrapper pointer, not at the
            // pointer itself.
            return Module1.GetInformWall((InformWallRef*)((byte*)m_InformWallWrapper + 4)).m_InformWall;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool CreateInstance(ref NSInformWallManagerManaged outWallManager)
        {
            unsafe
            {
                NSInformWallManager_Export* Wrapper = Module1.CreateInformWallManager_Export();
                if (Wrapper == null)
                {
                    return false;
                }
                NSInformWallManagerManaged wallManaged = new NSInformWallManagerManaged(Wrapper);
                outWallManager = wallManaged;
                return true;
            }
        }

        /// <summary>
        /// Only drops the static reference; Dispose is not called on the instance it held.
        /// </summary>
        public static void ReleaseDefaultInformWallManager()
        {
            g_Manager = null;
        }

        #endregion


        static NSInformWallManagerManaged g_Manager = null;
    }
}
