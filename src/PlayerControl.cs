// What the on-screen player controls share with the player.
public static class PlayerControl
{
	// The health Continue gives back to the player, 100 = full.
	public static float Health = 100f;
	// The on-screen horizontal control, -1 (left) to 1 (right), added to the player's side input.
	public static float HorizontalValue = 0f;
}
