/*
 * Implements a ray-based gun with a clip and a reserve stock of ammo, timed reloads, and firing
 * effects. TryAttack passes through CanShoot and then starts separate coroutines for the rays, the
 * shot sound, the muzzle flash and the shell ejection. It lowers the clip count immediately.
 * SendBullet waits the shoot delay, raises the attack and ammo events, then casts one ray per
 * bullet. Each ray applies damage, picks impact effects by surface type, pushes rigidbodies and
 * notifies the hit Target. The flags _isReloading, nextTimeCanAttack and nextTimeCanReload are
 * shared by TryAttack, CanShoot, TryReload and Reload and decide which actions are allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace MobileFPS
{
    public class HitscanWeapon : Weapon, IAmmoHandler
    {
        /// <summary>
        /// Lets consumers of the IAmmoHandler interface reach this weapon.
        /// </summary>
        public Weapon targetWeapon => this;
        [Header("Impact")]
        [SerializeField]
        [Tooltip("Generic impact particles.")]
        protected GameObject genericImpactFX;
        [SerializeField]
        [Tooltip("Generic bullet hole")]
        protected GameObject genericBulletHole;
        [SerializeField]
        [Tooltip("Blood impact particles.")]
        protected GameObject humanImpactFX;
        [SerializeField]
        [Tooltip("Hole decal for a bullet that penetrates human flesh.")]
        protected GameObject humanBulletHole;
        [SerializeField]
        [Tooltip("Spider blood impact particles")]
        protected GameObject spiderImpactFX;
        [SerializeField]
        [Tooltip("Hole decal for a bullet that penetrates spider flesh.")]
        protected GameObject spiderBulletHole;
        [Header("Muzzle Flash")]
        [SerializeField]
        [Tooltip("Muzzle flash object, should be attached on the weapon, it will be activated and deactivated when shooting.")]
        protected MeshRenderer muzzleFlash;
        [SerializeField]
        [Tooltip("How many frames should the muzzle flash stay enabled when we shoot.")]
        protected int flashFrameCount = 2;
        [SerializeField]
        [Tooltip("The same as muzzle flash, this Light object will be enabled and disabled when shooting.")]
        protected Light muzzleFlashLight;
        [Header("Bullet Trace")]
        [SerializeField]
        [Tooltip("Has this weapon a tracer effect?.")]
        protected bool hasTracer;
        [SerializeField]
        [Tooltip("The tracer object that will be created when shooting.")]
        protected Transform tracerPrefab;
        [SerializeField]
        [Tooltip("The position at which the tracer will be spawned.")]
        protected Transform tracerSpawnPoint;
        [SerializeField]
        [Tooltip("If this is 1, the chance to spawn a tracer will be 100%.")]
        protected int tracerSpawnOdds = 1;
        [Header("Shell")]
        [SerializeField]
        [Tooltip("The shell object that will be ejected by the gun.")]
        protected Rigidbody shellPrefab;
        [SerializeField]
        [Tooltip("Where the shell object should be created, and in what orientation.")]
        protected Transform shellSpawnPoint;
        [SerializeField]
        [Tooltip("The speed at which the shell is ejected.")]
        protected float shellSpeed = 2f;
        [SerializeField]
        [Tooltip("The time between shooting and ejecting the shell.")]
        protected float shellSpawnDelay = 0.1f;
        [Header("Shooting")]
        [SerializeField]
        [Tooltip("In here are informations about the projectile speed, gun type (auto, semi, burst, etc), and so on.")]
        protected ShootingSettings shooting;
        [SerializeField]
        [Tooltip("The AudioClip played when shooting.")]
        protected AudioClip shootClip;
        [SerializeField]
        [Tooltip("This clip will be played when player tries to shoot this gun while it has no ammo.")]
        protected AudioClip emptyClip;
        [SerializeField]
        [Tooltip("How many rounds('bullets') are in a clip.")]
        protected int _clipSize = 12;
        /// <summary>
        /// These waits are built once in Start from the current settings, so later changes to
        /// shootDelay or shellSpawnDelay do not change the cached delays.
        /// </summary>
        private WaitForSeconds yield_shootDelay;
        private WaitForSeconds yield_projectileHitDelay;
        private WaitForSeconds yield_shellSpawnDelay;
        [SerializeField]
        [Tooltip("How many rounds can be held for this gun, excepting the current clip ammo.")]
        protected int _stockSize = 60;
        [Header("Reload")]
        [SerializeField]
        [Tooltip("This is used to determine the next time we can shoot, or do other actions.")]
        protected float reloadDuration = 3f;
        [SerializeField]
        [Tooltip("The reload clips and when to play them.")]
        protected ReloadSound[] reloadSounds;
        [SerializeField]
        [Tooltip("How fast the reload animation will be played.")]
        protected float reloadAnimSpeed = 1f;
        [SerializeField]
        [Tooltip("If this is enabled, the gun will be reloaded automatically if player tries to shoot while it has no ammo.")]
        protected bool reloadAutomatically = true;
        /// <summary>
        /// The earliest time a new reload may start. TryReload sets it to the current time plus
        /// reloadDuration.
        /// </summary>
        protected float nextTimeCanReload;
        protected IAmmoHandler ammoHandler;
        /// <summary>
        /// Rounds ready to fire. Start fills it to _clipSize, and HandleRespawn and firing lower
        /// it.
        /// </summary>
        protected int _currentAmmoInClip;
        /// <summary>
        /// Reserve rounds. They start at 0 and are raised only by AddAmmo, then moved into the clip
        /// by Reload.
        /// </summary>
        protected int _currentAmmoInStock;
        /// <summary>
        /// Set true for the whole reload coroutine. CanShoot and TryReload both check it.
        /// </summary>
        protected bool _isReloading;
        public int currentAmmoInClip => _currentAmmoInClip;
        public int currentAmmoInStock => _currentAmmoInStock;
        public int clipSize => _clipSize;
        public int stockSize => _stockSize;
        protected override void Start()
        {
            base.Start();
            weaponAnimator.SetFloat("ReloadSpeed", reloadAnimSpeed);
            // The ammo handler is resolved from this GameObject and passed with every ammo-changed
            // event.
            ammoHandler = GetComponent<IAmmoHandler>();
            // Only the clip is filled here. The stock stays 0 until AddAmmo is called.
            _currentAmmoInClip = _clipSize;
            playerEvents.OnRespawn += HandleRespawn;
            yield_shootDelay = new WaitForSeconds(shooting.shootDelay);
            yield_projectileHitDelay = new WaitForSeconds(0.1f);
            yield_shellSpawnDelay = new WaitForSeconds(shellSpawnDelay);
        }
        /// <summary>
        /// Add ammo to this weapon.
        /// </summary>
        /// <param name="amount">How much ammo to add.</param>
        /// <param name="addedAmmo">This parameter will be equal to the actual added ammo.</param>
        public void AddAmmo(int amount, ref int addedAmmo)
        {
            var prevAmmo = _currentAmmoInStock;
            // The stock is clamped to the range 0 to _stockSize. For example, a stock of 50 with a
            // size of 60 and an amount of 20 ends at 60, so addedAmmo is 10. A negative amount
            // lowers the stock but not below 0.
            _currentAmmoInStock = Mathf.Clamp(_currentAmmoInStock + amount, 0, _stockSize);
            // The event is raised even when nothing changed, for example when the stock is already
            // full.
            playerEvents.TriggerOnWeaponAmmoChanged(ammoHandler);
            addedAmmo = _currentAmmoInStock - prevAmmo;
        }
        public override bool TryAttack(bool shootContinuous)
        {
            //Can the gun shoot?
            if (!CanShoot(shootContinuous))
                return false;
            //Trigger animator "Attack" parameter
            weaponAnimator.SetTrigger("Attack");
            //and any other important stuff
            StartCoroutine(SendBullet(1));
            StartCoroutine(PlayClipWithDelay(shootClip, 0.1f));//Start playing shoot clip with the specified delay.
            StartCoroutine(DoMuzzleFlash());
            StartCoroutine(EjectShell());
            // The round is taken out of the clip now, but the ammo-changed event fires only after
            // the shoot delay inside SendBullet.
            _currentAmmoInClip--;
            nextTimeCanAttack = Time.time + shooting.timeBetweenShots;
            return true;
        }
        public override void TryReload()
        {
            if (_isReloading)
                return;
            // A reload needs reserve ammo, a clip that is not full, and an expired reload
            // cooldown.
            if (_currentAmmoInStock > 0 && _currentAmmoInClip != _clipSize && Time.time > nextTimeCanReload)
            {
                weaponAnimator.SetTrigger("Reload");
                nextTimeCanReload = Time.time + reloadDuration;
                // StartCoroutine runs Reload up to its first yield at once, so _isReloading is
                // already true when this returns.
                StartCoroutine(Reload());
            }
        }
        protected virtual IEnumerator Reload()
        {
            _isReloading = true;
            StartCoroutine(PlayReloadSounds());
            yield return new WaitForSeconds(reloadDuration);
            // Ammo moves only after the full duration. For example, a clip size of 12 with 3
            // rounds needs 9: a stock of 20 becomes 11 with a full clip, while a stock of 5 leaves
            // the clip at 8 and the stock at 0.
            int neededAmmo = _clipSize - _currentAmmoInClip;
            if (_currentAmmoInStock >= neededAmmo)
            {
                _currentAmmoInStock -= neededAmmo;
                _currentAmmoInClip = _clipSize;
            }
            else
            {
                _currentAmmoInClip += _currentAmmoInStock;
                _currentAmmoInStock = 0;
            }
            playerEvents.TriggerOnWeaponAmmoChanged(ammoHandler);
            _isReloading = false;
            if (logInfo)
                Debug.Log(weaponName.ToUpper() + " reloaded!");
        }
        protected IEnumerator PlayReloadSounds()
        {
            foreach (var reloadSound in reloadSounds)
            {
                // Each delay counts from the previous sound, not from the start of the reload. For
                // example, delays of 0.5 and 1.0 play the second clip 1.5 s in.
                yield return new WaitForSeconds(reloadSound.delay);
                weaponAudio.PlayOneShot(reloadSound.clip);
            }
        }
        protected bool CanShoot(bool shootContinuous)
        {
            if (Time.time < nextTimeCanAttack)//Can the player shoot?
                return false;//no, just return false
            // A semi-automatic gun fires only on a fresh press; a held button is refused.
            if (shooting.shootingType == ShootingType.Semi && shootContinuous)//Is the gun semi-automatic and is the button held down.
                return false;
            // The empty clip is checked before the reloading flag, so the empty click can still
            // play during a reload.
            if (_currentAmmoInClip == 0)
            {
                if (reloadAutomatically)
                    TryReload();
                // The click is throttled by timeBetweenShots, so holding the trigger on an empty
                // gun clicks at most once per interval.
                if (Time.time > nextTimeCanAttack)
                {
                    weaponAudio.PlayOneShot(emptyClip);
                    nextTimeCanAttack = Time.time + shooting.timeBetweenShots;
                }
                return false;
            }
            //Return false if we are reloading.
            if (_isReloading)
                return false;
            return true;
        }
        protected void TrySpawnTracer(Vector3 position, Vector3 direction)
        {
            if (!tracerPrefab)//If we don't have a tracer prefab attached return
            {
                Debug.LogError("Tracer prefab was not assigned on this weapon! Bullet tracing effect is disabled!, WEAPON NAME: " + weaponName);
                return;
            }
            if (!tracerSpawnPoint)//If we don't have a tracer spawn point attached return
            {
                Debug.LogError("Tracer spawn point was not assigned on this weapon! Bullet tracing effect is disabled!, WEAPON NAME: " + weaponName);
                return;
            }
            // Random.Range with ints excludes the upper bound. With odds 1 it always returns 0, so
            // a tracer always spawns; with odds 4 a tracer spawns on about one shot in four.
            if (Random.Range(0, tracerSpawnOdds) == 0)
                Instantiate(tracerPrefab, position, Quaternion.LookRotation(direction));
        }
        protected IEnumerator PlayClipWithDelay(AudioClip clip, float delay)
        {
            yield return new WaitForSeconds(delay);
            weaponAudio.PlayOneShot(clip);
        }
        //Send one ray for each bullet
        protected IEnumerator SendBullet(int bulletCount)
        {
            yield return yield_shootDelay;
            TriggerOnAttack();
            playerEvents.TriggerOnWeaponAttack(this);
            // Listeners see the clip count that TryAttack already lowered.
            playerEvents.TriggerOnWeaponAmmoChanged(ammoHandler);
            for (int i = 0; i < bulletCount; i++)
            {
                Ray ray;
                if (targetCrosshair)//Do we have a crosshair object attached? If yes use that to get a ray
                {
                    ray = targetCrosshair.GetRandomRay();
                }
                else//We don't have any real crosshair attached, create a random one
                {
                    Debug.LogWarning("Please assign a crosshair to the " + weaponName + " weapon!");
                    // Random.Range with ints gives -10 to 9, so the fallback ray lands within
                    // about 10 pixels of the screen centre.
                    Vector2 crosshairPos = new Vector2(Screen.width * 0.5f + Random.Range(-10, 10), Screen.height * 0.5f + Random.Range(-10, 10));
                    ray = Camera.main.ScreenPointToRay(crosshairPos);
                }
                if (hasTracer)//Do we need to spawn a tracer?
                    TrySpawnTracer(tracerSpawnPoint ? tracerSpawnPoint.position : Vector3.zero, ray.direction);
                RaycastHit hitInfo;
                // Trigger colliders are ignored, so only solid geometry within maxDistance and on
                // the mask is hit.
                if (Physics.Raycast(ray, out hitInfo, shooting.maxDistance, mask, QueryTriggerInteraction.Ignore))
                {
                    IDamageable hitDamageable = hitInfo.collider.GetComponent<IDamageable>();
                    GameObject impactEffect = null;
                    GameObject hitHole = null;
                    // A damageable surface type other than the three listed leaves both effects
                    // null, so nothing is spawned.
                    if (hitDamageable != null)
                    {
                        hitDamageable.ReceiveDamage(shooting.projectileDamage);
                        if (hitDamageable.surfaceType == SurfaceType.Generic)
                        {
                            impactEffect = genericImpactFX;
                            hitHole = genericBulletHole;
                        }
                        else if (hitDamageable.surfaceType == SurfaceType.HumanSkin)
                        {
                            impactEffect = humanImpactFX;
                            hitHole = humanBulletHole;
                        }
                        else if (hitDamageable.surfaceType == SurfaceType.SpiderSkin)
                        {
                            impactEffect = spiderImpactFX;
                            hitHole = spiderBulletHole;
                        }
                    }
                    else//We didn't hit a damageable object, just instantiate generic bullet hole
                    {
                        impactEffect = genericImpactFX;
                        hitHole = genericBulletHole;
                    }
                    if (impactEffect)
                    {
                        Instantiate(impactEffect, hitInfo.point, Quaternion.LookRotation(hitInfo.normal));
                    }
                    if (hitHole)
                    {
                        // The hole is lifted 0.001 along the surface normal so that it sits just
                        // in front of the surface it marks.
                        var bulletHoleObj = Instantiate(hitHole, hitInfo.point + (hitInfo.normal * 0.001f), Quaternion.LookRotation(hitInfo.normal));
                        bulletHoleObj.transform.SetParent(hitInfo.transform);//This is very important! What that does is parent the newly created bullet hole object to the object that was hit.
                    }
                    //This is if we want the hit rigidbody to move
                    if (hitInfo.rigidbody)
                        hitInfo.rigidbody.AddForceAtPosition(ray.direction * (shooting.projectileSpeed * shooting.projectileWeight), hitInfo.point, ForceMode.Impulse);
                    var target = hitInfo.collider.GetComponent<Target>();
                    //Make the attacked target able to attack us
                    if (target)
                        target.TriggerOnWasAttacked(thisTarget);
                }
            }
        }
        protected IEnumerator DoMuzzleFlash()
        {
            // The flash uses the same cached delay as SendBullet, so it appears together with the
            // rays.
            yield return yield_shootDelay;
            if (!muzzleFlash)//If we don't have a muzzle flash object attached return
            {
                Debug.LogError("Please assign a muzzle flash object to the " + weaponName + " weapon!");
                yield break;
            }
            muzzleFlash.enabled = true;
            muzzleFlashLight.enabled = true;
            // The flash stays on for flashFrameCount rendered frames (2 by default) rather than a
            // fixed time.
            for (int i = 0; i < flashFrameCount; i++)
                yield return null;
            muzzleFlash.enabled = false;
            muzzleFlashLight.enabled = false;
        }
        protected IEnumerator EjectShell()
        {
            yield return yield_shellSpawnDelay;
            // The random rotation makes each ejected shell tumble differently. Its velocity
            // follows the spawn point's forward axis.
            var shell = Instantiate(shellPrefab, shellSpawnPoint.position, Random.rotation); // Instantiates a sheel at the given location.
            shell.velocity = shellSpawnPoint.forward * shellSpeed;
        }
        protected void HandleRespawn()
        {
            weaponAnimator.SetFloat("ShowSpeed", showAnimSpeed);
            weaponAnimator.SetFloat("AttackSpeed", attackAnimSpeed);
            weaponAnimator.SetFloat("ReloadSpeed", reloadAnimSpeed);
            // Respawn empties both clip and stock, so the gun cannot fire until AddAmmo and a
            // reload refill it.
            _currentAmmoInClip = 0;
            _currentAmmoInStock = 0;
        }
    }
}
