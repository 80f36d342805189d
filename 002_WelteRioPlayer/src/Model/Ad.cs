using System.Collections.Generic;
using System.Windows.Markup;
using System;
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
        /// Currently always returns null.
        /// </summary>
        public static Ad FromXaml(string xaml, IDictionary<string, string> initParams)
        {
	        return null;
        }
    }
}
