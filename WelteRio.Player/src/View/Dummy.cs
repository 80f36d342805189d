using System.Windows.Media.Animation;
using System.Reflection;
using Assembly = System.Reflection.Assembly;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel.Design;

namespace WelteRio.Player.View
{
    /// <summary>
    /// Empty placeholder type with no state or behaviour; nothing in it relies on the namespace
    /// imports.
    /// </summary>
    public class Dummy
    {
        public Dummy()
        {

        }
    }
}
