using UnityEngine;
using UnityEngine.UI;

namespace MobileFPS
{
    /// <summary>
    /// This shows "clip / stock" for the equipped weapon and clears it on death or when nothing is
    /// equipped.
    /// </summary>
    public class AmmoInfo : PlayerEventsReceiver
    {
        [SerializeField]
        [Tooltip("This Text component is used for displaying the ammo.")]
        private Text ammoText;

        //Holds the players currently in use weapon.
        private Weapon equippedWeapon;

        private void Start()
        {
            //Subscribe to the events.
            playerEvents.OnWeaponEquipped += HandleWeaponEquip;
            playerEvents.OnWeaponAmmoChanged += HandleWeaponAmmoChange;
            playerEvents.OnDeath += () =>
            {
                ShowWeaponAmmo(null);
            };
        }

        // On equipping a weapon, get the current IAmmohandler instance attached to that weapond GameObject
        // and update the UI with the current ammo stats waiting for an ammoChangedEvent, saying that the player
        // fired, reloaded or the player his restocked with ammo.
        private void HandleWeaponEquip(Weapon weapon)
        {
            equippedWeapon = weapon;

            // A null weapon clears the text.
            ShowWeaponAmmo(weapon ? weapon.GetComponent<IAmmoHandler>() : null);
        }

        private void HandleWeaponAmmoChange(IAmmoHandler ammoHandler)
        {
            //Check if the weapon attached to the ammo handler is the weapon that is currently equipped.
            //If they are equal to one another
            //   Then
            //       Update the values.
            if (ammoHandler.targetWeapon == equippedWeapon)
            {
                ShowWeaponAmmo(ammoHandler);
            }
        }

        private void ShowWeaponAmmo(IAmmoHandler ammoHandler)
        {
            if (ammoHandler != null)
            {
                //Update text
                ammoText.text = ammoHandler.currentAmmoInClip.ToString() + " / " + ammoHandler.currentAmmoInStock.ToString();
            }
            else
            {
                ammoText.text = string.Empty;
            }
        }
    }
}
