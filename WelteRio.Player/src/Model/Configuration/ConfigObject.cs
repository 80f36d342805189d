/*
 * Common DependencyObject base whose attributes send XAML conversion and value serialization
 * through ReferenceConverter and ReferenceSerializer.
 */
#region

using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using WelteRio.Player.Platform;

#endregion

namespace WelteRio.Player.Model.Configuration
{
    [TypeConverter(typeof(ReferenceConverter<ConfigObject>))]
    [ValueSerializer(typeof(ReferenceSerializer))]
    public abstract class ConfigObject : DependencyObject
    {
    }
}
