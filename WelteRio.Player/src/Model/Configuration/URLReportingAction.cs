/*
 * Base for actions that carry a URL; Init always succeeds and Execute is left to subclasses.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelteRio.Player.Model.Configuration
{
    public abstract class URLReportingAction : Action
    {
        public string URL { get; set; }

        internal override bool Init()
        {
            return true;
        }
    }
}
