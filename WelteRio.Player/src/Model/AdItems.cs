/*
 * A list of ad items that can also be filled through the untyped IList members of XamlCollection.
 */
using System.Windows;
using WelteRio.Player.Platform;

namespace WelteRio.Player.Model
{
	public sealed class AdItems : XamlCollection<AdItem> { }
}
