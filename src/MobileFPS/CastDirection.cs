namespace MobileFPS
{
	/// <summary>
	/// Which way the player's sphere cast goes.
	/// </summary>
	public enum CastDirection
	{
		Above,
		Below
	}
}
