/*
 * Runs a named worker thread that takes messages from a single slot and passes each one to the
 * handler given at construction. SendMessage overwrites the slot, and the loop takes and clears it
 * in one Interlocked.Exchange, so a message not yet picked up is replaced by a newer one and no
 * message is handled twice. The loop checks _stop before each pass; StopThread sets it and waits
 * up to one second. Timer ticks bypass the slot and go to their handler on a timer thread.
 */
using System;
using System.Threading;
using System.Timers;
using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    public class MessageThread : IThread
    {
        private Thread _thread;
        private BaseMessage _nextMessage;
        private bool _stop; //스레드 종료 시 사용
        private TimerModel _timer;
        public string Name { get; }
        
        public MessageThread(string threadName, Action<BaseMessage> handler)
        {
            // With no message the loop calls Sleep(0), which only yields, so an idle thread keeps
            // polling and using CPU.
            _thread = new Thread(delegate ()
            {                
                while (!_stop)
                {
                    BaseMessage message = Interlocked.Exchange(ref _nextMessage, null);
                    if (message != null)
                    {
                        // With a null handler, messages are taken and dropped.
                        handler?.Invoke(message);
                    }
                    else
                    {
                        Thread.Sleep(0);
                    }
                }
            });
            Name = threadName;
            Console.WriteLine(Name + " thread create");
        }

        public MessageThread(string threadName, Action<BaseMessage> handler, int waitTimeInMilliseconds)
        {
            _thread = new Thread(delegate ()
            {
                while (!_stop)
                {
                    BaseMessage message = Interlocked.Exchange(ref _nextMessage, null);
                    if (message != null)
                    {
                        handler?.Invoke(message);
                    }
                    else
                    {
                        // Here an idle pass sleeps for the given time, so a new message may wait
                        // up to that long before it is handled.
                        Thread.Sleep(waitTimeInMilliseconds);
                    }
                }
            });
            Name = threadName;
            Console.WriteLine(Name + " thread create");
        }

        public void StartThread()
        {
            if (_stop)
            {
                _stop = false;
            }

            // A Thread object can be started only once; a second Start throws
            // ThreadStateException.
            _thread.Start();
            Console.WriteLine(Name + " thread start");
        }

        public void StopThread()
        {
            _stop = true;
            Console.WriteLine("StopThread()");


            // A handler already running is not interrupted; if it takes more than a second, this
            // returns with the thread still alive.
            if (_thread.Join(1000) == false)
            {
                Console.WriteLine("thread not joined");
            }
            else
            {
                Console.WriteLine("thread joined");
            }
        }

        public void SendMessage(BaseMessage msg)
        {
            _nextMessage = msg;
        }

        /// <summary>
        /// enable=false stops the running timer. Each true call creates a new TimerModel, and ticks go
        /// straight to tickHandler on a timer thread, never through _nextMessage.
        /// </summary>
        public void SetTimer(bool enable, int interval, Action<MSG_TickEvent> tickHandler)
        {
            if (enable)
            {
                _timer = new TimerModel();
                _timer.SetTimer(true, interval, (sender, e) =>
                {
                    var tickEvent = new Messages.MSG_TickEvent();
                    tickHandler?.Invoke(tickEvent);
                });
            }
            else _timer?.SetTimer(false, interval, null);
        }
    }
}
