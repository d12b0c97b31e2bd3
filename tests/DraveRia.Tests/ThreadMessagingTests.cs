/*
 * Exercises the shared ThreadMessaging manager: one test sends a message to a worker whose handler
 * re-sends to itself, the other runs a repeating timer and then cancels it. Threads are created
 * before StartAllThreads, and finally always stops and clears them so the next test finds the
 * manager empty.
 */
using System.Threading;
using ThreadMessaging;
using ThreadMessaging.Messages;
using Xunit;

namespace DraveRia.Tests
{
  // Both tests use the shared manager, as SelfTest_Dialog does; a class's tests run one at a time.
  public class ThreadMessagingTests
  {
    // A message sent while the handler runs is handled next.
    [Fact]
    public void MessageReachesItsHandlerOnTheWorkerThread()
    {
      IThreadManager manager = ThreadManager.GetThreadManager();
      MSG_PlayStopTest received = null;
      int handlerThread = 0;
      var handled = new ManualResetEvent(false);
      // Declared before the lambda so the handler can send to its own thread.
      IThread thread = null;
      thread = manager.CreateThread("Message Thread", msg =>
      {
        if (msg.MsgType != MessageType.MSG_PlayStopTest) return;
        received = (MSG_PlayStopTest)msg;
        handlerThread = Thread.CurrentThread.ManagedThreadId;
        // The first message (LoopCount 3) queues a second with 4, and only that one sets the
        // event, so received ends at 4.
        if (received.LoopCount == 3) thread.SendMessage(new MSG_PlayStopTest(4, 0));
        else handled.Set();
      });
      manager.StartAllThreads();
      try
      {
        thread.SendMessage(new MSG_PlayStopTest(3, 2));
        Assert.True(handled.WaitOne(5000));
        Assert.Equal(4, received.LoopCount);
        // Shows the handler ran off the test thread.
        Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, handlerThread);
      }
      finally { manager.StopAllThreads(); manager.ClearAllThreads(); }
    }

    [Fact]
    public void TimerTicksUntilItIsCancelled()
    {
      IThreadManager manager = ThreadManager.GetThreadManager();
      IThread thread = manager.CreateThread("Timer Thread", null);
      manager.StartAllThreads();
      try
      {
        int ticks = 0;
        // The callback runs on another thread, hence Interlocked here and Volatile reads below.
        thread.SetTimer(true, 20, tick => { if (tick.MsgType == MessageType.MSG_TickEvent) Interlocked.Increment(ref ticks); });
        Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref ticks) >= 3, 5000));
        thread.SetTimer(false, -1, null);
        // Lets any tick already in progress finish before the count is snapshotted.
        Thread.Sleep(100);
        int cancelled = Volatile.Read(ref ticks);
        Thread.Sleep(200);
        Assert.Equal(cancelled, Volatile.Read(ref ticks));
      }
      finally { manager.StopAllThreads(); manager.ClearAllThreads(); }
    }
  }
}
