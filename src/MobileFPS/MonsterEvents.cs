namespace MobileFPS
{
	/// <summary>
	/// A monster's events: its AI and health listen to each other here.
	/// </summary>
	public class MonsterEvents : EntityEvents
	{
	}
}
