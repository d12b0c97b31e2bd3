/*
 * Keeps a multicast TaskStateHandler, subscribed from the constructor, and passes a dictionary to
 * every handler when raised. PMTaskObserverManaged.SetStateObserver wraps its handler in one of
 * these for the native listener.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    public sealed class TaskStateManaged : IDisposable
    {
        protected TaskStateHandler OnListenerEvent;

        public TaskStateManaged(TaskStateHandler _d)
        {
            this.ListenerEvent += _d;
        }

        private void Dealloc()
        {
        }

        public event TaskStateHandler ListenerEvent
        {
            add
            {
                this.OnListenerEvent = (TaskStateHandler)Delegate.Combine(this.OnListenerEvent, value);
            }
            remove
            {
                this.OnListenerEvent = (TaskStateHandler)Delegate.Remove(this.OnListenerEvent, value);
            }
        }

        public void raise_ListenerEvent(Dictionary<string, object> p)
        {
            // Handlers run in subscription order on the raising thread. An exception from one
            // stops the rest and propagates to the caller.
            if (OnListenerEvent != null) OnListenerEvent(p);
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
