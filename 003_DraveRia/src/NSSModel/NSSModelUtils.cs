using System;
using System.Threading;
using System.Windows.Threading;

namespace NSSModel
{
    public static class NSSModelUtils
    {
        public static readonly TimeSpan InfiniteTimeout = Timeout.InfiniteTimeSpan;

        /// <summary>
        /// Waits until theEvent is set or the timeout passes; false on a timeout. On a thread that
        /// runs a dispatcher (the UI thread) the dispatcher keeps running meanwhile, because the
        /// replies being waited for are marshalled to that thread.
        /// </summary>
        public static bool Wait(WaitHandle theEvent, TimeSpan timeout)
        {
            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            if (dispatcher == null || dispatcher.HasShutdownStarted)
            {
                return theEvent.WaitOne(timeout);
            }

            bool bSignalled = false;
            DispatcherFrame frame = new DispatcherFrame();
            RegisteredWaitHandle waitHandle = ThreadPool.RegisterWaitForSingleObject(theEvent,
                (state, bTimedOut) => { bSignalled = !bTimedOut; frame.Continue = false; },
                null, timeout, true);
            Dispatcher.PushFrame(frame);
            waitHandle.Unregister(null);
            return bSignalled;
        }
    }
}
