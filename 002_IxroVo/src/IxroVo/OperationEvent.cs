/*
 * Holds a multicast ExecRequestHandler, subscribed from the constructor, and passes an operation
 * and a wait flag to every handler when raised. OperationManagerManaged.RegisterExecutor wraps
 * each executor handler in one of these.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed class ExecRequestManaged : IDisposable
    {
        protected ExecRequestHandler OnListenerEvent;

        public ExecRequestManaged(ExecRequestHandler _d)
        {
            this.ListenerEvent += _d;
        }

        private void Dealloc()
        {
        }

        public event ExecRequestHandler ListenerEvent
        {
            add
            {
                this.OnListenerEvent = (ExecRequestHandler)Delegate.Combine(this.OnListenerEvent, value);
            }
            remove
            {
                this.OnListenerEvent = (ExecRequestHandler)Delegate.Remove(this.OnListenerEvent, value);
            }
        }

        /// <summary>
        /// bWait is marshaled as a one-byte boolean for interop callers. With no handlers
        /// subscribed the request is dropped and nothing reports it.
        /// </summary>
        public void raise_ListenerEvent(OperationManaged Operation, [MarshalAs(UnmanagedType.U1)] bool bWait)
        {
            if (OnListenerEvent != null) OnListenerEvent( Operation, bWait);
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
