namespace Skyless.Assets.Code.Skyless.Game.Enums
{
	/// <summary>
	/// How fast is the player actor moving on the scene - fast / slow / still
	/// </summary>
	public enum PlayerMomentum
	{
		/// <summary>
		/// None is the default value and means standing still.
		/// </summary>
		None,
		Slow,
		Medium,
		Fast,
	}
}
