/*
 * Contracts for named worker threads that take messages and run a timer, and for a manager that
 * creates and tracks them, starts or stops them together, and raises ReceivedMessage for messages
 * sent to it.
 */
using System;
using System.Collections.Generic;

using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    public interface IThread
    {
        void StartThread();
        void StopThread();
        void SendMessage(BaseMessage msg);
        void SetTimer(bool enable, int interval, Action<MSG_TickEvent> tickHandler);
        string Name { get; }
    }

    public interface IThreadManager
    {
        IThread CreateThread(string threadName, Action<BaseMessage> messageHandler);
        IThread CreateThread(string threadName, Action<BaseMessage> messageHandler, int waitTimeInMilliseconds);

        List<IThread> GetThreads();
        void StartAllThreads();
        void StopAllThreads();
        void ClearAllThreads();

        void SendMessage(BaseMessage msg);
        event Action<BaseMessage> ReceivedMessage; //메시지 수신 이벤트 추가
    }
}
