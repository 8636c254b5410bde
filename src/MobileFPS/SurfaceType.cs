namespace MobileFPS
{
	/// <summary>
	/// What a damageable thing is made of; weapons pick their impact effects by it.
	/// </summary>
	public enum SurfaceType
	{
		Generic,
		Metal,
		Wood,
		HumanSkin,
		SpiderSkin
	}
}
