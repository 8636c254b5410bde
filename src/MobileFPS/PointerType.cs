namespace MobileFPS
{
	/// <summary>
	/// What the player looks around with.
	/// </summary>
	public enum PointerType
	{
		Mouse,
		Touch
	}
}
