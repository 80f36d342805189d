/*
 * Runs its own tooltip timing in place of the standard one. The attached ToolTip property stores
 * the caller's value, and its change callback builds a styled ToolTip kept in a second attached
 * property on the same owner. Owners route mouse enters to OnOwnerMouseEnter, which opens that
 * ToolTip after 500 ms, or at once when another tooltip opened within the last 100 ms; a close
 * timer hides it after 5 s. All state is static and shared by every owner, so only one tooltip is
 * tracked at a time, and Initialize makes key and left-button presses on an element close it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WelteRio.Player.Platform;

namespace WelteRio.Player.Platform
{
    public static class MyToolTipService
    {
        /// <summary>
        /// Grace period: an owner entered within this time of the last open shows its tooltip
        /// without the initial delay.
        /// </summary>
        private static readonly TimeSpan _betweenShowDelay = TimeSpan.FromMilliseconds(100.0);
        private static DispatcherTimer _closeTimer;
        private static ToolTip _currentToolTip;
        /// <summary>
        /// Cleared whenever a tooltip closes and set again by the leave path, so a closed tooltip
        /// does not reopen until the pointer moves to another owner.
        /// </summary>
        private static bool _fShouldOpenAgain = true;
        private static DateTime _lastToolTipOpenedTime = DateTime.MinValue;
        /// <summary>
        /// The owner last entered; while it is set, OnOwnerMouseEnterInternal ignores further
        /// enters until a leave or close clears it.
        /// </summary>
        private static object _lastEnterSource;

        private static readonly TimeSpan _showDuration = TimeSpan.FromMilliseconds(5000.0);
        /// <summary>
        /// Holds the ToolTip built for an owner, while ToolTipProperty holds the raw value the
        /// caller set.
        /// </summary>
        internal static readonly DependencyProperty ToolTipObjectProperty;
        public static readonly DependencyProperty ToolTipProperty;
        private static readonly TimeSpan _initialShowDelay = TimeSpan.FromMilliseconds(500);
        private static DispatcherTimer _openTimer;
        private static DependencyObject _owner;
        /// <summary>
        /// Taken around writes to _owner and _lastEnterSource and around the opening of a tooltip.
        /// </summary>
        private static readonly object _locker = new object();

        private static Style _overrideTooltipStyle;

        static MyToolTipService() 
        {
            ToolTipObjectProperty = DependencyProperty.RegisterAttached("ToolTipObject", typeof(object), typeof(MyToolTipService), null);
            ToolTipProperty = DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(MyToolTipService), new PropertyMetadata(new PropertyChangedCallback(MyToolTipService.OnToolTipPropertyChanged)));
        }

        /// <summary>
        /// Key and left-button presses on the element close the tracked tooltip or cancel a pending
        /// open; the element's standard ToolTipService value ends up null.
        /// </summary>
        public static void Initialize(UIElement element)
        {
            ToolTipService.SetToolTip(element, "workaround");
            ToolTipService.SetToolTip(element, null); // remove workaround
            element.KeyDown += CloseToolTipInternal;
            element.MouseLeftButtonDown += CloseToolTipInternal;
        }

        /// <summary>
        /// Tick handler of the close timer and the shared close path: stops the timer, hides and
        /// forgets the current tooltip, clears the owner and blocks reopening. Every caller here
        /// reaches it only while _currentToolTip is set.
        /// </summary>
        private static void CloseAutomaticToolTip(object sender, EventArgs e)
        {
            _closeTimer.Stop();
            _currentToolTip.IsOpen = false; 
            _currentToolTip = null;
            lock (_locker)
            {
                _owner = null;
                _lastEnterSource = null;
            }
            _fShouldOpenAgain = false;
        }

        internal static void CloseToolTipInternal(object sender, EventArgs e)
        {
            // The open timer is created by the first delayed open, which comes before any tooltip
            // is shown, so null means nothing is pending or open.
            if (_openTimer == null)
                return;

            // No tooltip is showing, so only a pending delayed open is cancelled.
            if (_currentToolTip == null)
            {
                _openTimer.Stop();
                lock (_locker)
                {
                    _owner = null;
                    _lastEnterSource = null;
                }
            }
            else
            {
                var keyargs = e as KeyEventArgs;
                // IsSpecialKey always returns false, so every key press and every left-button
                // press closes an open tooltip.
                if (keyargs == null || !IsSpecialKey(keyargs.Key))
                {
                    CloseAutomaticToolTip(null, EventArgs.Empty);
                }
            }
        }

        private static bool IsTooltipStyleLoaded()
        {
            // Once the lookup succeeds the style is kept; while it returns null the lookup repeats
            // on each call.
            if (_overrideTooltipStyle == null)
                _overrideTooltipStyle = Ref.Resolve<Style>("TransparentToolTipStyle");
            return (_overrideTooltipStyle != null);
        }

        public static object GetToolTip(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return element.GetValue(ToolTipProperty);
        }

        private static bool IsSpecialKey(Key key)
        {
            return false;
        }

        /// <summary>
        /// Entering an owner other than the last one first runs the leave path for the old one;
        /// only owners that already hold a built ToolTip go on to schedule an open.
        /// </summary>
        public static void OnOwnerMouseEnter(object sender, MouseEventArgs e)
        {
            if (_lastEnterSource != null && !object.ReferenceEquals(sender, _lastEnterSource))
            {
                OnOwnerMouseLeave();
            }
            if ((sender != null) && (sender is DependencyObject))
            {
                var element = sender as DependencyObject;
                var tooltip = element.GetValue(ToolTipObjectProperty) as ToolTip;
                if (tooltip != null)
                    OnOwnerMouseEnterInternal(element);
            }
        }

        private static void OnOwnerMouseEnterInternal(DependencyObject sender)
        {
            if (_lastEnterSource != null)
                return;

            if (_currentToolTip != null)
            {
                // The pointer is on the owner whose tooltip is already open, so nothing changes.
                if (sender.GetValue(ToolTipObjectProperty) == _currentToolTip)
                    return;

                // close currently open tooltip immediately
                CloseAutomaticToolTip(null, EventArgs.Empty);
            }

            lock (_locker)
            {
                _owner = sender;
                _lastEnterSource = sender;
            }

            // Within 100 ms of the last open the tooltip is shown at once.
            var delta = (DateTime.Now - _lastToolTipOpenedTime);
            if (TimeSpan.Compare(delta, _betweenShowDelay) <= 0)
            {
                // Example: an owner entered 80 ms after another tooltip opened shows its own at
                // once; one entered 600 ms after waits for the 500 ms timer.
                OpenAutomaticToolTip(null, EventArgs.Empty);
                return;
            }

            // The open timer is created once and reused; each enter restarts it with the 500 ms
            // delay, and its first tick stops it again.
            if (_openTimer == null)
            {
                _openTimer = new DispatcherTimer();
                _openTimer.Tick += OpenAutomaticToolTip;
            }
            _openTimer.Interval = _initialShowDelay;
            _openTimer.Start();
        }

        /// <summary>
        /// Called only from OnOwnerMouseEnter when the pointer moves to another owner; it cancels a
        /// pending open or closes the open tooltip.
        /// </summary>
        private static void OnOwnerMouseLeave()
        {
            if (_currentToolTip == null)
            {
                _openTimer.Stop();
                lock (_locker)
                {
                    _owner = null;
                    _lastEnterSource = null;
                }
            }
            else
            {
                CloseAutomaticToolTip(null, EventArgs.Empty);
            }
            // Set after the close, which cleared it, so the next owner's tooltip may open.
            _fShouldOpenAgain = true;
        }

        /// <summary>
        /// Runs when ToolTipProperty changes. An old ToolTip is hidden, forgotten if it is the
        /// tracked one, and cleared from the owner; a new value is used as the ToolTip itself or
        /// wrapped as its content, styled and stored.
        /// </summary>
        private static void OnToolTipPropertyChanged(DependencyObject owner, DependencyPropertyChangedEventArgs e)
        {
            object newValue = e.NewValue;
            if ((e.OldValue != null) && (owner.GetValue(ToolTipObjectProperty) != null))
            {
                var tooltip = (ToolTip)owner.GetValue(ToolTipObjectProperty);
                if (tooltip.IsOpen)
                {
                    if (tooltip == _currentToolTip)
                    {
                        // The close timer exists here because a tracked tooltip can only have been
                        // opened by OpenAutomaticToolTip, which creates it.
                        _closeTimer.Stop();
                        lock (_locker)
                        {
                            _currentToolTip = null;
                            _owner = null;
                            _lastEnterSource = null;
                        }
                    }
                    tooltip.IsOpen = false;
                }
                owner.ClearValue(ToolTipObjectProperty);
            }
            if (newValue != null)
            {
                ToolTip tooltip = newValue as ToolTip;
                // Any value that is not a ToolTip, such as a string, becomes the Content of a new
                // ToolTip.
                if (!(newValue is ToolTip))
                {
                    tooltip = new ToolTip { Content = newValue };
                }
                if (IsTooltipStyleLoaded())
                {
                    tooltip.Style = _overrideTooltipStyle;
                }
                owner.SetValue(ToolTipObjectProperty, tooltip);
            }
        }

        /// <summary>
        /// Tick handler of the open timer, also called directly for the grace period. While
        /// reopening is blocked it returns at once and leaves the open timer running; with no
        /// recorded owner, nothing opens.
        /// </summary>
        private static void OpenAutomaticToolTip(object sender, EventArgs e)
        {
            if (_fShouldOpenAgain)
            {
                _openTimer.Stop();
                lock (_locker)
                {
                    if (_owner == null)
                        return;
                    // The cast relies on the owner holding a ToolTip, which OnOwnerMouseEnter
                    // checked before the owner was recorded.
                    _currentToolTip = (ToolTip)_owner.GetValue(ToolTipObjectProperty);
                    if (IsTooltipStyleLoaded() && _currentToolTip.Style != _overrideTooltipStyle)
                        _currentToolTip.Style = _overrideTooltipStyle;
                    _currentToolTip.IsOpen = true;
                    // This time starts the 100 ms grace period for the next owner.
                    _lastToolTipOpenedTime = DateTime.Now;
                }

                if (_closeTimer == null)
                {

                    _closeTimer = new DispatcherTimer();
                    _closeTimer.Tick += CloseAutomaticToolTip;
                }
                // Each open restarts the close timer, so a tooltip closes on its own about 5 s
                // after opening unless closed sooner.
                _closeTimer.Interval = _showDuration;
                _closeTimer.Start();
            }
        }

        /// <summary>
        /// Setting the value runs OnToolTipPropertyChanged, which builds and styles the ToolTip
        /// stored for the owner.
        /// </summary>
        public static void SetToolTip(DependencyObject element, object value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(ToolTipProperty, value);
        }
    }
}
