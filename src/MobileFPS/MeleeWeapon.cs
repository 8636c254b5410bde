/*
 * Implements a close-range weapon with no ammo. TryAttack only enforces a cooldown of
 * attackDuration, plays a random swing sound, triggers the animation, and starts WaitAndRaycast.
 * After raycastDelay, WaitAndRaycast casts a short ray along this transform's forward axis. On a
 * hit, it applies random damage from damageRange and spawns impact effects and a cut decal chosen
 * by surface type. It also pushes any rigidbody, notifies the hit Target, and plays the impact
 * clip at the hit point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace MobileFPS
{
    public class MeleeWeapon : Weapon
    {
        [SerializeField]
        [Tooltip("x = minimum damage, y = maximum damage.")]
        private Vector2 damageRange;
        [SerializeField]
        [Tooltip("When attacking, a random clip will be selected from here.")]
        private AudioClip[] attackClips;
        [Header("Impact")]
        [SerializeField]
        [Tooltip("AudioClip that will be played when knife hits something.")]
        private AudioClip impactClip;
        [SerializeField]
        [Tooltip("Generic impact particles.")]
        protected GameObject genericImpactFX;
        [SerializeField]
        [Tooltip("Generic cut.")]
        protected GameObject genericCut;
        [SerializeField]
        [Tooltip("Blood impact particles.")]
        protected GameObject humanImpactFX;
        [SerializeField]
        [Tooltip("Cut decal for the knife penetrating human flesh.")]
        protected GameObject humanCut;
        [SerializeField]
        [Tooltip("Spider blood impact particles")]
        protected GameObject spiderImpactFX;
        [SerializeField]
        [Tooltip("Cut decal for the knife penetrating spider flesh.")]
        protected GameObject spiderCut;
        private WaitForSeconds yield_raycastDelay;
        [Header("Melee Specific")]
        [SerializeField]
        [Tooltip("Used for determining when player can attack again.")]
        private float attackDuration = 1f;
        [SerializeField]
        [Tooltip("Max distance at which the knife will hit objects.")]
        private float maxAttackDistance = 0.5f;
        [SerializeField]
        [Tooltip("How much rigidbodies will be pushed at impact.")]
        private float hitImpulse = 10f;
        [SerializeField]
        [Tooltip("Time between pushing the attack button, and the actual raycast.")]
        private float raycastDelay = 0.4f;
        protected override void Start()
        {
            base.Start();
            yield_raycastDelay = new WaitForSeconds(raycastDelay);
            playerEvents.OnRespawn += HandleRespawn;
        }
        public override bool TryAttack(bool shootContinuous)
        {
            if (Time.time < nextTimeCanAttack)
                return false;
            if (weaponAudio)
                weaponAudio.PlayOneShot(attackClips[Random.Range(0, attackClips.Length)]);
            weaponAnimator.SetTrigger("Attack");
            StartCoroutine(WaitAndRaycast());
            // The cooldown starts at the press, not at the delayed raycast, so raycastDelay must
            // stay below attackDuration for one raycast to finish before the next swing.
            nextTimeCanAttack = Time.time + attackDuration;
            return true;
        }
        IEnumerator WaitAndRaycast()
        {
            yield return yield_raycastDelay;
            // The ray starts at the weapon's own position and direction, not at a crosshair or the
            // camera.
            Ray ray = new Ray(transform.position, transform.forward);
            Debug.DrawRay(transform.position, transform.forward * maxAttackDistance, Color.red, 1f);
            RaycastHit hitInfo;
            // Unlike the gun, no trigger-handling argument is passed, so the physics default
            // setting decides whether triggers are hit.
            if (Physics.Raycast(ray, out hitInfo, maxAttackDistance, mask))
            {
                IDamageable hitDamageable = hitInfo.collider.GetComponent<IDamageable>();
                GameObject impactEffect = null;
                GameObject cut = null;
                if (hitDamageable != null)
                {
                    hitDamageable.ReceiveDamage(Random.Range(damageRange.x, damageRange.y));
                    if (hitDamageable.surfaceType == SurfaceType.Generic)
                    {
                        impactEffect = genericImpactFX;
                        cut = genericCut;
                    }
                    else if (hitDamageable.surfaceType == SurfaceType.HumanSkin)
                    {
                        impactEffect = humanImpactFX;
                        cut = humanCut;
                    }
                    else if (hitDamageable.surfaceType == SurfaceType.SpiderSkin)
                    {
                        impactEffect = spiderImpactFX;
                        cut = spiderCut;
                    }
                }
                else//We didn't hit a damageable object, just instantiate generic cut
                {
                    impactEffect = genericImpactFX;
                    cut = genericCut;
                }
                if (impactEffect)
                {
                    Instantiate(impactEffect, hitInfo.point, Quaternion.LookRotation(hitInfo.normal));
                }
                if (cut)
                {
                    // The cut is rolled by a random angle between -60 and 60 degrees around the
                    // normal, so repeated cuts do not all line up.
                    Quaternion cutRotation = Quaternion.LookRotation(hitInfo.normal) * Quaternion.AngleAxis(Random.Range(-60f, 60f), Vector3.forward);
                    // The cut is lifted 0.01 along the normal so it sits just in front of the
                    // surface.
                    var cutObj = Instantiate(cut, hitInfo.point + (hitInfo.normal * 0.01f), cutRotation);
                    cutObj.transform.SetParent(hitInfo.transform);//This is very important! What that does is parent the newly created cut to the object that was hit.
                }
                //This is if we want the hit rigidbody to move
                if (hitInfo.rigidbody)
                    hitInfo.rigidbody.AddForceAtPosition(ray.direction * hitImpulse, hitInfo.point, ForceMode.Impulse);
                var target = hitInfo.collider.GetComponent<Target>();
                if (target)
                    target.TriggerOnWasAttacked(thisTarget);
                AudioSource.PlayClipAtPoint(impactClip, hitInfo.point);
            }
        }
        /// <summary>
        /// Only the animator speeds are restored on respawn, since this weapon has no ammo to
        /// reset.
        /// </summary>
        protected void HandleRespawn()
        {
            weaponAnimator.SetFloat("ShowSpeed", showAnimSpeed);
            weaponAnimator.SetFloat("AttackSpeed", attackAnimSpeed);
        }
    }
}
