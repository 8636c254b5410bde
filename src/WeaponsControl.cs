// What the on-screen weapon controls share with the player's weapons.
public static class WeaponsControl
{
	// True while the on-screen fire control is held.
	public static bool Shooting = false;
}
