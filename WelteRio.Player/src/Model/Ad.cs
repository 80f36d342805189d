using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System;
using WelteRio.Player.Platform;
using WelteRio.Player.Model.Configuration;

namespace WelteRio.Player.Model
{
    /// <summary>
    /// Root of a loaded ad; XAML content goes into Configuration.
    /// </summary>
    [ContentProperty("Configuration")]
    public sealed class Ad
    {
        public MsiData MsiData { get; set; }
        public AdItems AdItems { get; private set; }
        public ConfigObjects Configuration { get; private set; }

        public static string VersionHeader
        {
            get { return string.Format("XAML Format v{0}", XAML_FORMAT_VERSION); }
        }
        private static readonly Version XAML_FORMAT_VERSION = new Version(1, 0, 0, 1);

        public Ad()
        {
            MsiData = new MsiData();
            AdItems = new AdItems();
            Configuration = new ConfigObjects();
        }


        /// <summary>
        /// Parses the XAML into an ad, initializes its actions, registers the init params by key and
        /// runs the configured actions whenever one of its items is clicked.
        /// </summary>
        public static Ad FromXaml(string xaml, IDictionary<string, string> initParams)
        {
            var ad = (Ad)XamlReader.Parse(xaml);
            ConfigObjects.RunDeferredInit();
            if (initParams != null)
            {
                foreach (var pair in initParams)
                {
                    Ref.Register(pair.Key, pair.Value);
                }
            }
            foreach (var item in ad.AdItems)
            {
                item.Clicked += ad.OnItemClicked;
            }
            return ad;
        }

        /// <summary>
        /// The actions share one context, so the last one to set Result decides whether the item
        /// navigates.
        /// </summary>
        private void OnItemClicked(object sender, RoutedEventArgs e)
        {
            var context = new ActionContext(e as ActionEventArgs);
            foreach (var action in Configuration.OfType<Configuration.Action>())
            {
                action.Execute(context);
            }
            if (context.Result == ActionEventResult.ActiveAction && !context.Simulate)
            {
                ((AdItem)sender).FireBeforeNavigateEvent(e);
            }
        }
    }
}
