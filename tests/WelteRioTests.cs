/*
 * Tests for three helpers: XamlCollection used through the non-generic IList, the XElement
 * extension readers that take a child or attribute value with a default or ref fallback, and
 * BuildXamlNamespace, which maps a CLR namespace to a XAML xmlns prefix. A missing node keeps or
 * returns the fallback, while a node that is present but cannot be parsed throws FormatException
 * instead.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Markup;
using System.Xml.Linq;
using WelteRio.Player.Platform;
using WelteRio.Shared;
using Xunit;

namespace Tests
{
    public class WelteRioTests
    {
        [Fact]
        public void XamlCollectionTakesItemsThroughIList()
        {
            IList list = new XamlCollection<string>();

            // IList.Add returns the index the item landed at.
            Assert.Equal(0, list.Add("a"));
            Assert.Equal(1, list.Add("b"));
            list.Insert(0, "c");
            // After inserting c at 0 the list is c, a, b; removing a leaves c, b, so b sits at
            // index 1.
            list.Remove("a");

            Assert.Equal(new[] { "c", "b" }, (XamlCollection<string>)list);
            Assert.Equal(1, list.IndexOf("b"));
            // A value that is not a string is rejected with InvalidCastException on both Add and
            // the indexer.
            Assert.Throws<InvalidCastException>(() => list.Add(42));
            Assert.Throws<InvalidCastException>(() => list[0] = new object());
        }

        [Fact]
        public void ChildReadersKeepOrDefaultWhenTheChildIsMissing()
        {
            XElement element = XElement.Parse("<item><Name>box</Name><Size>2.5</Size><Bad>x</Bad></item>");
            string name = "kept";
            double size = -1;

            // The ref overloads leave the variable untouched when the child is missing.
            element.SafeReadValue("Missing", ref name);
            element.SafeReadValue("Missing", ref size);
            Assert.Equal("kept", name);
            Assert.Equal(-1, size);

            element.SafeReadValue("Name", ref name);
            Assert.Equal("box", name);
            Assert.Equal("fallback", element.SafeReadValue("Missing", "fallback"));
            Assert.Equal(7.0, element.SafeReadValue("Missing", 7.0));
            // The culture is fixed so "2.5" parses with '.' as the decimal separator whatever the
            // machine's culture.
            WithInvariantCulture(() => Assert.Equal(2.5, element.SafeReadValue("Size", 0.0)));
            // A child that exists but is not a number throws rather than returning the default.
            Assert.Throws<FormatException>(() => element.SafeReadValue("Bad", 0.0));
        }

        [Fact]
        public void AttributeReadersDefaultOnlyWhenTheAttributeIsMissing()
        {
            XElement element = XElement.Parse("<item Count='4' Empty='' Bad='four' />");
            int count = 9;

            element.SafeReadAttributeValue("Missing", ref count);
            Assert.Equal(9, count);
            element.SafeReadAttributeValue("Count", ref count);
            Assert.Equal(4, count);
            Assert.Equal(5, element.SafeIntAttributeValue("Missing", 5));
            // An attribute that is present but empty returns the empty string, not the default.
            Assert.Equal("", element.SafeAttributeValue("Empty", "default"));
            Assert.Equal("default", element.SafeAttributeValue("Missing", "default"));
            Assert.Throws<FormatException>(() => element.SafeIntAttributeValue("Bad", 5));
            // The ref overload throws too when the attribute cannot be parsed.
            Assert.Throws<FormatException>(() => element.SafeReadAttributeValue("Bad", ref count));
        }

        [Fact]
        public void BuildXamlNamespaceMapsOnlyDeclaredNamespaces()
        {
            XmlnsPrefixAttribute mapped = XmlExtensions.BuildXamlNamespace("WelteRio.Player.Model.Configuration", "WelteRio.Player");

            // The mapped namespace takes the clr-namespace form with the given assembly, and gets
            // the prefix "player".
            Assert.Equal("clr-namespace:WelteRio.Player.Model.Configuration;assembly=WelteRio.Player", mapped.XmlNamespace);
            Assert.Equal("player", mapped.Prefix);
            // A namespace without a declared mapping returns null.
            Assert.Null(XmlExtensions.BuildXamlNamespace("WelteRio.Player.View", "WelteRio.Player"));
        }

        /// <summary>
        /// Switches the thread's culture only for the check and restores it in finally, even when
        /// an assertion throws.
        /// </summary>
        private static void WithInvariantCulture(Action check)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                check();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
