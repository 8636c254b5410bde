namespace MobileFPS
{
	/// <summary>
	/// The foot a footstep is played from.
	/// </summary>
	public enum Foot
	{
		Left,
		Right
	}
}
