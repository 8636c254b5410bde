namespace MobileFPS
{
	/// <summary>
	/// How a gun fires while its button is held: Semi needs a press for every shot.
	/// </summary>
	public enum ShootingType
	{
		Semi,
		Burst,
		Auto
	}
}
