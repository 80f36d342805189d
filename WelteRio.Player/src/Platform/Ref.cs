using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;

namespace WelteRio.Player.Platform
{
    /// <summary>
    /// Registry through which the hosting program hands in what the player classes resolve: by
    /// type (such as the IAdStateProvider or the Panel for tracking images) or by name.
    /// </summary>
    public static class Ref
    {
        private static readonly Dictionary<Type, object> _byType = new Dictionary<Type, object>();
        private static readonly Dictionary<string, object> _byName = new Dictionary<string, object>();

        public static void Register<T>(T instance) where T : class
        {
            lock (_byType)
            {
                _byType[typeof(T)] = instance;
            }
        }

        public static void Register(string name, object instance)
        {
            lock (_byName)
            {
                _byName[name] = instance;
            }
        }

        /// <summary>
        /// Null when nothing is registered for T.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            object instance;
            lock (_byType)
            {
                _byType.TryGetValue(typeof(T), out instance);
            }
            return instance as T;
        }

        /// <summary>
        /// Null when nothing of type T is registered under name.
        /// </summary>
        public static T Resolve<T>(string name) where T : class
        {
            object instance;
            lock (_byName)
            {
                _byName.TryGetValue(name, out instance);
            }
            return instance as T;
        }

        /// <summary>
        /// The name an object is registered under, or null.
        /// </summary>
        internal static string NameOf(object instance)
        {
            lock (_byName)
            {
                foreach (var pair in _byName)
                {
                    if (ReferenceEquals(pair.Value, instance))
                    {
                        return pair.Key;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Turns a name in XAML into the object registered under it.
    /// </summary>
    public class ReferenceConverter<T> : TypeConverter where T : class
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var name = value as string;
            return name != null ? Ref.Resolve<T>(name) : base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Writes a registered object back as the name it is registered under.
    /// </summary>
    public class ReferenceSerializer : ValueSerializer
    {
        public override bool CanConvertToString(object value, IValueSerializerContext context)
        {
            return Ref.NameOf(value) != null;
        }

        public override string ConvertToString(object value, IValueSerializerContext context)
        {
            return Ref.NameOf(value);
        }
    }
}
