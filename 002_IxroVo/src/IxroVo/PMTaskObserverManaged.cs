/*
 * Wraps the native task observer fetched by the constructor. SetStateObserver builds a native
 * listener holding a TaskStateManaged around the handler and installs it on the observer.
 * GetObserver exposes the raw pointer for native calls. Dispose only clears the pointer.
 */
using System;

namespace IxroVo
{
    public sealed class PMTaskObserverManaged : IDisposable
    {
        private unsafe PMTaskObserverWin_Export* m_pTaskObserver_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("PMTaskObserver wrapper for managed cpp")]
        public unsafe PMTaskObserverManaged()
        {
            m_pTaskObserver_Export = Module1.GetTaskObserverWin_Export();
        }

        /// <summary>
        /// The states of the task this observer is given to reach Handler.
        /// </summary>
        public unsafe void SetStateObserver(TaskStateHandler Handler)
        {
            TaskStateListener* listener = (TaskStateListener*)Module1.CreateTaskStateListener_Export();
            // The handle is written at byte offset 4 of the listener. Each call builds a fresh
            // listener and handle and installs it on the observer.
            Module1.AllocTaskStateHandle((NativeValueNinth*)((byte*)listener + 4), new TaskStateManaged(Handler));
            Module1.TaskObserver_SetListener(m_pTaskObserver_Export, listener);
        }

        private unsafe void Dealloc()
        {
            m_pTaskObserver_Export = null;
        }

        public unsafe PMTaskObserverWin_Export* GetObserver()
        {
            return m_pTaskObserver_Export;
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
