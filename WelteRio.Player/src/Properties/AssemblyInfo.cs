using System.Windows.Markup;

// One XML namespace for the player's model, configuration and platform classes, read by
// XmlExtensions.BuildXamlNamespace.
[assembly: XmlnsDefinition("urn:WelteRio.Player", "WelteRio.Player.Model")]
[assembly: XmlnsDefinition("urn:WelteRio.Player", "WelteRio.Player.Model.Configuration")]
[assembly: XmlnsDefinition("urn:WelteRio.Player", "WelteRio.Player.Platform")]
[assembly: XmlnsPrefix("urn:WelteRio.Player", "player")]
