/*
 * Two holders that each keep a multicast delegate and invoke it on demand. One carries execute
 * calls with input and output dictionaries, and the other carries return calls with input only.
 * Each subscribes the delegate given to its constructor. raise_ListenerEvent calls every
 * subscribed handler in order and does nothing once none remain. Disposal has nothing to free.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed class ExecuteEventManaged : IDisposable
    {
        protected OnExecuteHandler OnListenerEvent;

        public ExecuteEventManaged(OnExecuteHandler _d)
        {
            this.ListenerEvent += _d;
        }

        private void Dealloc()
        {
        }

        public event OnExecuteHandler ListenerEvent
        {
            add
            {
                // Delegate.Combine with a null field just returns value, so the first subscription
                // needs no special case.
                this.OnListenerEvent = (OnExecuteHandler)Delegate.Combine(this.OnListenerEvent, value);
            }
            remove
            {
                // Removing the last handler leaves the field null, which raise_ListenerEvent
                // checks before invoking.
                this.OnListenerEvent = (OnExecuteHandler)Delegate.Remove(this.OnListenerEvent, value);
            }
        }

        public void raise_ListenerEvent(string OperatinoName, Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // OutData is shared by reference so handlers can fill it.
            if (OnListenerEvent != null) OnListenerEvent( OperatinoName, InData, OutData);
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

    /// <summary>
    /// Same subscribe-and-raise pattern as ExecuteEventManaged, but its handlers get no output
    /// dictionary to fill.
    /// </summary>
    public sealed class ReturnEventManaged : IDisposable
    {
        protected OnReturnHandler OnListenerEvent;

        public ReturnEventManaged(OnReturnHandler _d)
        {
            this.ListenerEvent += _d;
        }

        private void Dealloc()
        {
        }

        public event OnReturnHandler ListenerEvent
        {
            add
            {
                // Handlers added here run in the order they were combined each time the event is
                // raised.
                this.OnListenerEvent = (OnReturnHandler)Delegate.Combine(this.OnListenerEvent, value);
            }
            remove
            {
                this.OnListenerEvent = (OnReturnHandler)Delegate.Remove(this.OnListenerEvent, value);
            }
        }

        public void raise_ListenerEvent(string OperatinoName, Dictionary<string, object> InData)
        {
            // Silently ignored when no handler is subscribed.
            if (OnListenerEvent != null) OnListenerEvent(OperatinoName, InData);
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
