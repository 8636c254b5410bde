namespace MobileFPS
{
	/// <summary>
	/// The state a monster's AI is in.
	/// </summary>
	public enum EnemyState
	{
		None,
		Idle,
		Patrol,
		Scream,
		Chasing,
		Attack
	}
}
