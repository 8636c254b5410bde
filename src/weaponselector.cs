using System.Collections.Generic;
using UnityEngine;
using MobileFPS;

// Holds the player's weapons by the number the menu uses, shows the selected one and fires it while
// the on-screen fire control is held.
public class weaponselector : MonoBehaviour
{
	public Weapon[] weapons;
	public int grenade = 0;
	[HideInInspector]
	public bool hideweapons = false;
	[HideInInspector]
	public bool canswitch = true;

	private int selectedWeapon = -1;
	private Weapon equippedWeapon;
	private bool wasShooting = false;
	private List<Weapon> stockedWeapons = new List<Weapon>();

	public void SelectWeaponButton(int number)
	{
		for (int i = 0; i < weapons.Length; i++)
		{
			weapons[i].gameObject.SetActive(i == number);
		}
		selectedWeapon = number;
	}

	void Update()
	{
		if (selectedWeapon < 0)
		{
			return;
		}
		Weapon weapon = weapons[selectedWeapon];
		IAmmoHandler ammo = weapon.GetComponent<IAmmoHandler>();
		// Equipping waits for the weapon's Start, so its clip is filled when listeners read it. With the
		// ammo boost perk a weapon's stock is filled the first time it is equipped.
		if (equippedWeapon != weapon)
		{
			equippedWeapon = weapon;
			if (MainMenuUI.ammoBoostActive && ammo != null && !stockedWeapons.Contains(weapon))
			{
				int added = 0;
				ammo.AddAmmo(ammo.stockSize, ref added);
				stockedWeapons.Add(weapon);
			}
			GetComponent<PlayerEvents>().TriggerOnWeaponEquipped(weapon);
		}

		weapon.gameObject.SetActive(!hideweapons);
		canswitch = !hideweapons;
		if (WeaponsControl.Shooting && !hideweapons)
		{
			weapon.TryAttack(wasShooting);
		}
		wasShooting = WeaponsControl.Shooting;

		GamePlayUI.isEmptyClip = ammo != null && ammo.currentAmmoInClip == 0 && ammo.currentAmmoInStock == 0;
	}

	// Adds one clip to the selected weapon's stock.
	public void PickAmmo()
	{
		IAmmoHandler ammo = weapons[selectedWeapon].GetComponent<IAmmoHandler>();
		if (ammo != null)
		{
			int added = 0;
			ammo.AddAmmo(ammo.clipSize, ref added);
		}
	}
}
