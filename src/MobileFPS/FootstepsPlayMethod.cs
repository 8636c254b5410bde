namespace MobileFPS
{
	/// <summary>
	/// How the next footstep clip is chosen.
	/// </summary>
	public enum FootstepsPlayMethod
	{
		Random,
		RandomExcludeLast,
		Sequential
	}
}
