namespace MobileFPS
{
	/// <summary>
	/// A weapon that holds ammo: a clip and a stock to reload it from.
	/// </summary>
	public interface IAmmoHandler
	{
		Weapon targetWeapon { get; }
		int currentAmmoInClip { get; }
		int currentAmmoInStock { get; }
		int clipSize { get; }
		int stockSize { get; }
		void AddAmmo(int amount, ref int addedAmmo);
	}
}
