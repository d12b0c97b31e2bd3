/*
 * Keeps a multicast PropertyEventHandler, subscribed from the constructor, and calls every handler
 * with a property's old and new values when raised.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed class PropertyEventManaged : IDisposable
    {
        protected PropertyEventHandler OnListenerEvent;

        public PropertyEventManaged(PropertyEventHandler _d)
        {
            this.ListenerEvent += _d;
        }

        private void Dealloc()
        {
        }

        public event PropertyEventHandler ListenerEvent
        {
            add
            {
                this.OnListenerEvent = (PropertyEventHandler)Delegate.Combine(this.OnListenerEvent, value);
            }
            remove
            {
                // Delegate.Remove drops only the last matching registration, so a handler added
                // twice must be removed twice before it stops being called.
                this.OnListenerEvent = (PropertyEventHandler)Delegate.Remove(this.OnListenerEvent, value);
            }
        }

        public void raise_ListenerEvent(object oldValue, object newValue)
        {
            // Values are passed as object, so value types arrive boxed.
            if (OnListenerEvent != null) OnListenerEvent(oldValue, newValue);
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
