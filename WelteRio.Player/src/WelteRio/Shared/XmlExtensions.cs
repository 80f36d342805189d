/*
 * Tolerant readers for LINQ to XML elements. A missing child element or attribute leaves the
 * result at its default instead of failing, while text that is present is parsed with the current
 * culture and throws when it is not a number. The ref overloads update a caller's variable in
 * place; the others return the given default. BuildXamlNamespace turns a CLR namespace into an
 * XmlnsPrefixAttribute by looking it up in the executing assembly's XmlnsDefinition and
 * XmlnsPrefix attributes.
 */
#region

using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;
using WelteRio.Player.Platform;
using Size = System.Windows.Size;

#endregion

namespace WelteRio.Shared
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Leaves result untouched when the child is absent; an empty child sets it to the empty
        /// string.
        /// </summary>
        public static void SafeReadValue(this XElement element, XName childName, ref string result)
        {
            var elem = element.Element(childName);
            if (elem != null)
            {
                result = elem.Value;
            }
        }

        public static void SafeReadValue(this XElement element, XName childName, ref double result)
        {
            var elem = element.Element(childName);
            if (elem != null)
            {
                // Text that is present but not a number throws FormatException instead of keeping
                // the old value.
                result = double.Parse(elem.Value);
            }
        }

        public static string SafeReadValue(this XElement element, XName childName, string defaultValue)
        {
            var elem = element.Element(childName);
            if (elem != null)
            {
                return elem.Value;
            }

            return defaultValue;
        }

        public static double SafeReadValue(this XElement element, XName childName, double defaultValue)
        {
            var elem = element.Element(childName);
            if (elem != null)
            {
                return double.Parse(elem.Value);
            }

            return defaultValue;
        }

        /// <summary>
        /// A missing attribute makes Attribute return null, and the NullReferenceException from
        /// reading its Value selects the default; a present attribute that is not an integer still
        /// throws FormatException.
        /// </summary>
        public static int SafeIntAttributeValue(this XElement element, XName attributeName, int defaultValue)
        {
            int intvalue;
            try
            {
                intvalue = int.Parse(element.Attribute(attributeName).Value);
            }
            catch (NullReferenceException)
            {
                intvalue = defaultValue;
            }

            return intvalue;
        }

        /// <summary>
        /// Same pattern, except that a missing attribute leaves result unchanged.
        /// </summary>
        public static void SafeReadAttributeValue(this XElement element, XName attributeName, ref int result)
        {
            try
            {
                result = int.Parse(element.Attribute(attributeName).Value);
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Present attribute text is returned even when empty; only a missing attribute yields the
        /// default.
        /// </summary>
        public static string SafeAttributeValue(this XElement element, XName attributeName, string defaultValue)
        {
            string result;
            try
            {
                result = element.Attribute(attributeName).Value;
            }
            catch (NullReferenceException)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Two lookups: the XML namespace that an XmlnsDefinition attribute of the executing
        /// assembly gives for clrNamespace, then the XmlnsPrefix attribute that declares a prefix
        /// for it. Null means either lookup found nothing.
        /// </summary>
        public static XmlnsPrefixAttribute BuildXamlNamespace(string clrNamespace, string assemblyName)
        {
            string xmlNamespace = null;
            foreach (
                XmlnsDefinitionAttribute item in
                    Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (XmlnsDefinitionAttribute), true))
            {
                // The first matching definition wins; a later attribute with the same CLR
                // namespace is ignored.
                if (clrNamespace == item.ClrNamespace)
                {
                    xmlNamespace = item.XmlNamespace;
                    break;
                }
            }

            if (string.IsNullOrEmpty(xmlNamespace))
            {
                return null;
            }

            foreach (
                XmlnsPrefixAttribute item in
                    Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (XmlnsPrefixAttribute), true))
            {
                if (item.XmlNamespace == xmlNamespace)
                {
                    // Example: clrNamespace A.B with assemblyName C gives
                    // clr-namespace:A.B;assembly=C, paired with the prefix found for the XML
                    // namespace.
                    var clrNamespaceAssembly = string.Format("clr-namespace:{0};assembly={1}",
                                                             clrNamespace, assemblyName);
                    return new XmlnsPrefixAttribute(clrNamespaceAssembly, item.Prefix);
                }
            }

            return null;
        }
    }
}
