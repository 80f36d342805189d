/*
 * Wraps a DispatcherTimer in a DependencyObject with an IsEnabled switch and an Interval, raising
 * Tick with this service as sender and null event args on every timer tick.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace WelteRio.Player.Platform
{
    public sealed class TimerService : DependencyObject
    {
        private readonly DispatcherTimer _timer;
        private bool _isEnabled;

        public TimerService()
        {
            _timer = new DispatcherTimer();
            _timer.Tick += Timer_Tick;
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            if (Tick != null)
                Tick(this, null);
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set 
            {
                _isEnabled = value;
                // Enabling with a zero Interval only records the flag; a nonzero Interval set
                // afterwards starts the timer.
                if (_isEnabled && _timer.Interval != TimeSpan.Zero)
                {
                    _timer.Start();
                }
                else if (!_isEnabled)
                {
                    _timer.Stop();
                }
            }
        }

        public TimeSpan Interval
        {
            get { return _timer.Interval; }
            set 
            {
                // Stopping before the change makes an enabled timer count down the new interval
                // from the start.
                _timer.Stop();
                _timer.Interval = value;
                if (_isEnabled)
                {
                    _timer.Start();
                }
            }
        }

        public event RoutedEventHandler Tick;
    }
}
