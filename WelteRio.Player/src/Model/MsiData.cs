namespace WelteRio.Player.Model
{
	/// <summary>
	/// Data of the ad's installer; a new ad starts with an empty one.
	/// </summary>
	public sealed class MsiData
	{
	}
}
