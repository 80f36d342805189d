/*
 * An empty public class with only a parameterless constructor and no members or behavior of its
 * own.
 */
using System.Windows.Media.Animation;
using System.Reflection;
using Assembly = System.Reflection.Assembly;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel.Design;

namespace WelteRio.Player.Platform.Menu
{
    public class Dummy
    {
        public Dummy()
        {

        }
    }
}
