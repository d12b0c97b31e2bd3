/*
 * Wraps a repeating System.Timers.Timer. SetTimer returns early when asked for the state it
 * already has. Enabling subscribes the handler, sets the interval and starts the timer, and
 * Elapsed then fires on pool threads.
 */
using System.Timers;

namespace ThreadMessaging
{
    public class TimerModel
    {
        private Timer _timer;
        private bool _enable;

        public TimerModel()
        {
            _timer = new Timer();
        }

        public void SetTimer(bool enable, int interval, ElapsedEventHandler OnTimedEvent)
        {
            if (_enable == enable)
                return;

            _timer.Elapsed += OnTimedEvent;

            _timer.AutoReset = true;

            if (enable)
            {
                _timer.Interval = interval;
                _timer.Enabled = true;
            }
            else
            {
                _timer.Elapsed -= OnTimedEvent;
                _timer.Enabled = false;
            }

            _enable = enable;
        }
    }
}
