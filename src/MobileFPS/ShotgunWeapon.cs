/*
 * Specialises the ray-based gun into a shotgun. Each shot fires projectileCount rays, and an
 * optional pump sound plays after pumpDelay. Reloading is blocked until the pump is done. Reload
 * inserts one shell at a time until the clip is full or the stock is empty, raising an ammo event
 * after each shell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace MobileFPS
{
    public class ShotgunWeapon : HitscanWeapon
    {
        [Header("Pump")]
        [SerializeField]
        [Tooltip("This shotgun is a pump-action one?.")]
        private bool hasPump;
        [SerializeField]
        [Tooltip("AudioClip that will be played when handgrip is pumped back.")]
        private AudioClip pumpClip;
        [SerializeField]
        [Tooltip("AudioClip that will be played when a shell is inserted.")]
        private AudioClip shellInsertClip;
        [SerializeField]
        [Tooltip("Time between shooting and pump.")]
        private float pumpDelay = 0.8f;
        [Header("Shotgun Specific")]
        [SerializeField]
        [Tooltip("How many pellets this shotgun fires.")]
        private int projectileCount = 6;
        [SerializeField]
        [Tooltip("This is used to determine when to play the shellInsertClip")]
        private float timeBetweenShellInserts = 0.8f;
        public override bool TryAttack(bool shootContinuous)
        {
            //Can the gun shoot?
            if (!CanShoot(shootContinuous))
                return false;
            //Trigger animator "Attack" parameter
            weaponAnimator.SetTrigger("Attack");
            //and any other important stuff
            StartCoroutine(SendBullet(projectileCount));
            StartCoroutine(PlayClipWithDelay(shootClip, 0.1f));//Start playing shoot clip with the specified delay.
            StartCoroutine(DoMuzzleFlash());
            StartCoroutine(EjectShell());
            if (hasPump)//Only if we have the pump
                StartCoroutine(PlayPumpClip());
            _currentAmmoInClip--;
            nextTimeCanAttack = Time.time + shooting.timeBetweenShots;
            // Blocks reloading until the pump should be finished. With the defaults, 0.8 + 0.1 +
            // 0.75 puts the earliest reload 1.65 s after the shot.
            nextTimeCanReload = Time.time + pumpDelay + shooting.shootDelay + 0.75f;
            return true;
        }
        public override void TryReload()
        {
            //Are we reloading? Return
            if (_isReloading || Time.time < nextTimeCanReload)
                return;
            if (_currentAmmoInStock > 0 && _currentAmmoInClip != _clipSize)
            {
                // _isReloading is set here as well as in Reload, because this Reload override does
                // not set it.
                _isReloading = true;
                // This only delays the next reload attempt. The actual length depends on how many
                // shells are inserted.
                nextTimeCanReload = Time.time + reloadDuration;
                StartCoroutine(Reload());
            }
        }
        protected override IEnumerator Reload()
        {
            do
            {
                // The check runs before each shell. For example, a clip of 8 holding 5 with a
                // stock of 2 inserts 2 shells and stops when the stock reaches zero.
                if (_currentAmmoInClip == _clipSize || _currentAmmoInStock == 0)
                    break;
                // The reload animation is triggered once per shell rather than once per reload.
                weaponAnimator.SetTrigger("Reload");
                weaponAudio.PlayOneShot(shellInsertClip);
                _currentAmmoInStock--;
                _currentAmmoInClip++;
                playerEvents.TriggerOnWeaponAmmoChanged(ammoHandler);
                yield return new WaitForSeconds(timeBetweenShellInserts);
            }
            while (true);
            // The extra half second keeps _isReloading true, so CanShoot still refuses to fire
            // just after the last shell.
            yield return new WaitForSeconds(0.5f);
            _isReloading = false;
            if (logInfo)
                Debug.Log(weaponName.ToUpper() + " reloaded!");
        }
        private IEnumerator PlayPumpClip()
        {
            yield return new WaitForSeconds(pumpDelay);
            weaponAudio.PlayOneShot(pumpClip);
        }
    }
}
