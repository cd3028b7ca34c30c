namespace Skyless.Assets.Code.Skyless.Game.Enums
{
	/// <summary>
	/// Explicit values; keep them stable when adding items.
	/// </summary>
	public enum DlcItems
	{
		// ReSharper disable InconsistentNaming
		OwlScout = 0,
		RabbitMascot = 1,
		Logo = 2
		// ReSharper restore InconsistentNaming
	}
}
