/*
 * Keeps a multicast NotificationHandler, subscribed from the constructor, and calls it with a
 * parameter dictionary when raise_ListenerEvent is invoked.
 * NotificationManagerManaged.AddNotification wraps each handler it registers in one of these.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    public sealed class NotificationManaged : IDisposable
    {
        protected NotificationHandler OnListenerEvent;

        public NotificationManaged(NotificationHandler _d)
        {
            this.ListenerEvent += _d;
        }

        private void Dealloc()
        {
        }

        public event NotificationHandler ListenerEvent
        {
            add
            {
                this.OnListenerEvent = (NotificationHandler)Delegate.Combine(this.OnListenerEvent, value);
            }
            remove
            {
                this.OnListenerEvent = (NotificationHandler)Delegate.Remove(this.OnListenerEvent, value);
            }
        }

        public void raise_ListenerEvent(Dictionary<string, object> p)
        {
            // Once every handler has been removed the field is null and the call is skipped, so a
            // notification then reaches nobody.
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
