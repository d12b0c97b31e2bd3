/*
 * Message types passed to worker threads. Each derived class stamps its MessageType in its
 * constructor, so a receiver can switch on Type and cast. The constructors with arguments chain to
 * this() first, so Type is set before LoopCount and Interval.
 */
using System;

namespace ThreadMessaging.Messages
{
    public enum MessageType
    {
        StopThread = 0,
        MSG_SetTimer,
        MSG_TickEvent,
        MSG_PlayStopTest,
        MSG_AttendedListPlayStopTest,
        MSG_AttendedListPreviewTest,
    }
    #region  Messages
    #region Bast Messge
    public partial class BaseMessage
    {
        /// <summary>
        /// If left unset, Type defaults to 0, which is StopThread, so a BaseMessage built directly
        /// reads as a stop request.
        /// </summary>
        public MessageType Type { get; set; }
    }
    #endregion
    #region Timer
    public class MSG_SetTimer : BaseMessage
    {
        public MSG_SetTimer()
        {
            Type = MessageType.MSG_SetTimer;
        }
        public bool Enable { get; set; }
        public int Interval { get; set; }
    }

    /// <summary>
    /// Carries no data; its type alone marks a timer tick.
    /// </summary>
    public class MSG_TickEvent : BaseMessage
    {
        public MSG_TickEvent()
        {
            Type = MessageType.MSG_TickEvent;
        }
    }
    #endregion
    #region SelfTest
    public class MSG_PlayStopTest : BaseMessage
    {
        public MSG_PlayStopTest()
        {
            Type = MessageType.MSG_PlayStopTest;
        }
        /// <summary>
        /// Self-test request with a loop count and an interval, both stored exactly as given.
        /// </summary>
        public MSG_PlayStopTest(int loopCount, int interval) : this()
        {
            LoopCount = loopCount;
            Interval = interval;
        }
        public int LoopCount { get; set; }
        public int Interval { get; set; }
    }
    public class MSG_AttendedListPlayStopTest : BaseMessage
    {
        public MSG_AttendedListPlayStopTest()
        {
            Type = MessageType.MSG_AttendedListPlayStopTest;
        }
        public MSG_AttendedListPlayStopTest(int loopCount, int interval) : this()
        {
            LoopCount = loopCount;
            Interval = interval;
        }
        public int LoopCount { get; set; }
        public int Interval { get; set; }
    }
    public class MSG_AttendedListPreviewTest : BaseMessage
    {
        public MSG_AttendedListPreviewTest()
        {
            Type = MessageType.MSG_AttendedListPreviewTest;
        }
        public MSG_AttendedListPreviewTest(int loopCount, int interval) : this()
        {
            LoopCount = loopCount;
            Interval = interval;
        }
        public int LoopCount { get; set; }
        public int Interval { get; set; }
    }
    #endregion
    #endregion
}
