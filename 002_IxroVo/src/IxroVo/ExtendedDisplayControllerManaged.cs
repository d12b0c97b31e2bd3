/*
 * Gives managed code a handle on the native extended display controller. The constructor fetches
 * the controller pointer from the native module, and defaultExtendedDisplayController lazily
 * creates one shared instance. The attach and detach calls and the name and target ID getters all
 * pass that pointer to native functions. The static DeattachExtendedDisplay uses the shared
 * instance's pointer. Dispose only clears the pointer and frees nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed class ExtendedDisplayControllerManaged : IDisposable
    {
        private unsafe ExtendedDisplayControllerWin_Export* m_pExtendedDisplayControllerWin_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("ExtendedDisplayController wrapper for managed cpp")]
        public unsafe ExtendedDisplayControllerManaged()
        {
            m_pExtendedDisplayControllerWin_Export = Module1.GetExtendedDisplayController_Export();
        }

        /// <summary>
        /// Set on the first call to defaultExtendedDisplayController and returned unchanged by
        /// every later call.
        /// </summary>
        private static ExtendedDisplayControllerManaged g_DefaultController;

        public static ExtendedDisplayControllerManaged defaultExtendedDisplayController()
        {
            if (g_DefaultController == null)
            {
                g_DefaultController = new ExtendedDisplayControllerManaged();
            }
            return g_DefaultController;
        }

        /// <summary>
        /// Adds a virtual display that extends the desktop; AttachedDeviceName and
        /// AttachedTargetID then name it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AttachExtendedDisplay()
        {
            return Module1.ExtendedDisplay_Attach(m_pExtendedDisplayControllerWin_Export);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DeattachExtendedDisplay()
        {
            return Module1.ExtendedDisplay_Detach(m_pExtendedDisplayControllerWin_Export);
        }

        /// <summary>
        /// Removes a virtual display attached before, e.g. by an earlier run, known by its name and
        /// target id.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool DeattachExtendedDisplay(string DeviceName, uint TargetID)
        {
            // The byte array from ToNative is pinned so the native call gets a fixed address, and
            // the pin ends when this block exits.
            fixed (byte* name = WrapperUtil.ToNative(DeviceName))
            {
                // Going through defaultExtendedDisplayController creates the shared instance if
                // needed, so this static call works without any instance made beforehand.
                return Module1.ExtendedDisplay_DetachDevice(defaultExtendedDisplayController().m_pExtendedDisplayControllerWin_Export, (sbyte*)name, TargetID);
            }
        }

        public unsafe string AttachedDeviceName
        {
            get
            {
                // Each read asks the native side again and builds a new managed string through
                // WrapperUtil.ConvertString.
                return WrapperUtil.ConvertString(Module1.ExtendedDisplay_GetDeviceName(m_pExtendedDisplayControllerWin_Export));
            }
        }

        public unsafe uint AttachedTargetID
        {
            get
            {
                return Module1.ExtendedDisplay_GetTargetID(m_pExtendedDisplayControllerWin_Export);
            }
        }

        private unsafe void Dealloc()
        {
            // Only the managed reference to the native controller is dropped, and nothing here
            // frees the controller itself.
            m_pExtendedDisplayControllerWin_Export = null;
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
