namespace MobileFPS
{
	/// <summary>
	/// The side a target fights for: monsters only go after targets of the other group.
	/// </summary>
	public enum TargetGroup
	{
		Players,
		Monsters
	}
}
