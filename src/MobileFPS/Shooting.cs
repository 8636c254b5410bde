/*
 * Defines serializable data edited in the inspector. HitscanWeapon plays ReloadSound entries in
 * sequence, with each delay measured from the previous sound. It reads ShootingSettings for
 * firing: the shoot delay before rays and flash, the cooldown, the ray length, the damage per ray,
 * and speed × weight as the impulse given to hit rigidbodies.
 */
using UnityEngine;
namespace MobileFPS
{
    [System.Serializable]
    public class ReloadSound
    {
        public float delay;
        public AudioClip clip;
    }
    [System.Serializable]
    public class ShootingSettings
    {
        [Tooltip("Shooting type / Gun type - Semi, Burst, Auto, etc.")]
        public ShootingType shootingType;
        [Tooltip("Interval in time between pressing the button and actual shooting (Useful for simulating trigger pulling).")]
        public float shootDelay = 0.1f;
        /// <summary>
        /// Minimum seconds between accepted shots. CanShoot also uses it to space out the
        /// empty-clip click.
        /// </summary>
        [Tooltip("...")]
        public float timeBetweenShots = 0.3f;
        [Tooltip("Max distance the projectile can travel (in meters).")]
        public float maxDistance = 100f;
        [Tooltip("Projectile speed (in meters / second).")]
        public float projectileSpeed = 270f;
        [Tooltip("Projectile weight (in KGs).")]
        public float projectileWeight = 0.008f;
        /// <summary>
        /// Applied in full by every ray, so a shotgun deals this amount per pellet that hits.
        /// </summary>
        [Tooltip("Damage that a projectile impact will do.")]
        public float projectileDamage = 20f;
    }
}
