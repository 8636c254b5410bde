namespace MobileFPS
{
	/// <summary>
	/// Why health changed, as health-change events report it.
	/// </summary>
	public enum HealthChangeType
	{
		Regeneration,
		DirectDamage,
		DirectRestore,
		FallDamage
	}
}
