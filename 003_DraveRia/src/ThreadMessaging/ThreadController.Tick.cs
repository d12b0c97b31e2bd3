using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    public partial class ThreadController
    {
        /// <summary>
        /// Every thread's one-second tick; it reaches the listeners of ReceivedMessage on the
        /// timer's pool thread.
        /// </summary>
        private void ForwardTick(MSG_TickEvent tickEvent)
        {
            SendMessage(tickEvent);
        }
    }
}
