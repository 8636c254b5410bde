namespace MobileFPS
{
	/// <summary>
	/// Anything with health that can be hurt: the player, monsters, barrels and crates.
	/// </summary>
	public interface IDamageable
	{
		float health { get; }
		SurfaceType surfaceType { get; }
		void ReceiveDamage(float damage);
	}
}
