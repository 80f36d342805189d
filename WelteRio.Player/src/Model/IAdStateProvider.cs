namespace WelteRio.Player.Model
{
	/// <summary>
	/// Handed in by the hosting program through Ref, so actions can read the current ad state.
	/// </summary>
	public interface IAdStateProvider
	{
		AdState AdState { get; }
	}
}
