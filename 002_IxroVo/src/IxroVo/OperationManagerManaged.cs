/*
 * Gives managed code the native operation manager, with one lazily created shared instance.
 * RegisterExecutor builds a native executor and stores in it a handle to an ExecRequestManaged
 * that wraps the handler. It then registers the executor under the given name. Dispose only clears
 * the manager pointer.
 */
using System;

namespace IxroVo
{
    public sealed class OperationManagerManaged : IDisposable
    {
        private unsafe OperationManagerWin_Export* m_pOperationManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("OperationManager wrapper for managed cpp")]
        public unsafe OperationManagerManaged()
        {
            m_pOperationManager_Export = Module1.GetOperationManagerWin_Export();
        }

        private static OperationManagerManaged g_DefaultManager;

        public static OperationManagerManaged defaultOperationManager()
        {
            if (g_DefaultManager == null)
            {
                g_DefaultManager = new OperationManagerManaged();
            }
            return g_DefaultManager;
        }

        /// <summary>
        /// Operations the engine wants run by the executor named Name reach Handler.
        /// </summary>
        public unsafe void RegisterExecutor(string Name, ExecRequestHandler Handler)
        {
            OPExecutorManaged* executor = (OPExecutorManaged*)Module1.CreateOperationExecutor_Export();
            // The request handle is written at byte offset 4 of the native executor object, and
            // each call builds a new executor and handle.
            Module1.CreateExecRequestHandle((NativeValueSeventh*)((byte*)executor + 4), new ExecRequestManaged(Handler));
            fixed (byte* name = WrapperUtil.ToNative(Name))
            {
                // Name is pinned only for the length of this call. What happens when a name is
                // registered twice is decided by the native manager.
                Module1.OperationManager_RegisterExecutor(m_pOperationManager_Export, (sbyte*)name, executor);
            }
        }

        private unsafe void Dealloc()
        {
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
