using System;

namespace MobileFPS
{
	/// <summary>
	/// The player's events: everything on the player and its HUD listens here.
	/// </summary>
	public class PlayerEvents : EntityEvents
	{
		public event Action OnRespawn;
		public event Action<Weapon> OnWeaponEquipped;
		public event Action<Weapon> OnWeaponAttack;
		public event Action<IAmmoHandler> OnWeaponAmmoChanged;

		public void TriggerOnRespawn()
		{
			if (OnRespawn != null)
				OnRespawn();
		}

		public void TriggerOnWeaponEquipped(Weapon weapon)
		{
			if (OnWeaponEquipped != null)
				OnWeaponEquipped(weapon);
		}

		public void TriggerOnWeaponAttack(Weapon weapon)
		{
			if (OnWeaponAttack != null)
				OnWeaponAttack(weapon);
		}

		public void TriggerOnWeaponAmmoChanged(IAmmoHandler ammoHandler)
		{
			if (OnWeaponAmmoChanged != null)
				OnWeaponAmmoChanged(ammoHandler);
		}
	}
}
