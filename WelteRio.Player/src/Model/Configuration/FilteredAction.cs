/*
 * Decorator that passes execution to its child at most once per Interval; an Interval without a
 * TimeSpan, such as Automatic or Forever, lets every execution through.
 */
using System.ComponentModel;
using System.Windows;

namespace WelteRio.Player.Model.Configuration
{
    public sealed class FilteredAction : ActionDecorator
    {
        #region

        [TypeConverter(typeof (DurationConverter))]
        public Duration Interval { get; set; }

        #endregion

        private System.DateTime _lastExecuted = System.DateTime.MinValue;

        internal override void Execute(ActionContext context)
        {
        	var duration = Interval;
            // Example: with a 2 s interval, clicks at 0 s and 1.5 s run the child once; starting
            // from DateTime.MinValue lets the first click through.
            if (!duration.HasTimeSpan || System.DateTime.Now - _lastExecuted >= Interval.TimeSpan)
					{
					_lastExecuted = System.DateTime.Now;
                base.Execute(context);
            }
        }
    }
}
