using System.Collections.Generic;
using WelteRio.Player.Platform;

namespace WelteRio.Player.Model.Configuration
{
    /// <summary>
    /// The configuration objects of an ad, as loaded from XAML. Actions queue themselves while the
    /// XAML is read and are initialized once the whole load is done.
    /// </summary>
    public sealed class ConfigObjects : XamlCollection<ConfigObject>
    {
        private static readonly List<Action> _deferredInit = new List<Action>();

        internal static void RegisterForDeferredInit(Action action)
        {
            lock (_deferredInit)
            {
                _deferredInit.Add(action);
            }
        }

        /// <summary>
        /// Initializes every queued action once and empties the queue.
        /// </summary>
        internal static void RunDeferredInit()
        {
            Action[] pending;
            lock (_deferredInit)
            {
                pending = _deferredInit.ToArray();
                _deferredInit.Clear();
            }
            foreach (var action in pending)
            {
                action.Init();
            }
        }
    }
}
