/*
 * Creates worker threads, keeps them in one list, and starts or stops them together in creation
 * order. A single shared instance is made on the first call to GetThreadManager. StopThread waits
 * up to one second for each thread in turn, so stopping the nine threads that ThreadController
 * makes can take up to nine seconds. SendMessage reaches no thread: it raises ReceivedMessage
 * synchronously on the caller's thread.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Timers;
using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    public class ThreadManager : IThreadManager
    {
        private List<IThread> _threads = new List<IThread>();
        private static ThreadManager g_ThreadManager = null;

        /// <summary>
        /// The manager that the windows share, made on first use.
        /// </summary>
        public static ThreadManager GetThreadManager()
        {
            if (g_ThreadManager == null) g_ThreadManager = new ThreadManager();
            return g_ThreadManager;
        }
        public event Action<BaseMessage> ReceivedMessage;
        //Thread 생성
        /*
         * threadName: Thread명
         * messageHandler: 받은 메시지 처리 함수
         */
        public IThread CreateThread(string threadName, Action<BaseMessage> messageHandler)
        {
            var thread = new MessageThread(threadName, messageHandler);
            _threads.Add(thread);
            return thread;
        }
        public IThread CreateThread(string threadName, Action<BaseMessage> messageHandler, int waitTimeInMilliseconds)
        {
            var thread = new MessageThread(threadName, messageHandler, waitTimeInMilliseconds);
            _threads.Add(thread);
            return thread;
        }
        public List<IThread> GetThreads()
        {
            // Returns the live list, so a caller's changes to it change the manager's set of
            // threads.
            return _threads;
        }

        public void StartAllThreads()
        {
            foreach (var thread in _threads)
            {
                thread.StartThread();
            }
        }

        public void StopAllThreads()
        {
            Console.WriteLine("Stop all threads");
            Console.WriteLine("Thread count:" + _threads.Count);

            foreach (var thread in _threads)
            {
                Console.WriteLine("StopAllThreads");
                thread.StopThread();
            }
        }

        public void ClearAllThreads()
        {
            // Only drops the references; threads still running keep running.
            _threads.Clear();
        }

        public void SendMessage(BaseMessage msg)
        {
            // Copying the event to a local keeps it from turning null between the check and the
            // call if the last handler unsubscribes.
            var handler = ReceivedMessage;
            if (handler != null)
                handler(msg);
        }
    }
}
