using UnityEngine;


namespace MobileFPS
{
    /// <summary>
    /// This class provides explosive barrel functionality.
    /// </summary>
    public class ExplosiveBarrel : MonoBehaviour, IDamageable
    {
        [SerializeField]
        [Tooltip("What surface type has this object? metal ? wood?.")]
        private SurfaceType _surfaceType = SurfaceType.Metal;
        [SerializeField]
        [Tooltip("Layers that are affected by the explosion.")]
        private LayerMask mask;

        [SerializeField]
        [Tooltip("Has this object available destroyed parts? if so, you should use them for the object destruction.")]
        private bool hasDestroyedParts = true;
        [SerializeField]
        [Tooltip("The root of all the destroyed parts.")]
        private GameObject destroyedParts;
        [SerializeField]
        [Tooltip("Explosion object that will be spawned when this object is destroyed.")]
        private GameObject explosion;

        [SerializeField]
        private float explosionForce = 200;
        [SerializeField]
        private float explosionRadius = 10;
        [SerializeField]
        [Tooltip("This is the maximum damage that the explosion will do, it will decrease when an object is farther away.")]
        private float maxDamage = 120;

        private bool dead;
        private float _health = 100;

        public float health => _health;
        public SurfaceType surfaceType => _surfaceType;

        /// <summary>
        /// Damage this entity, if health is at zero, this entity should break and explode.
        /// </summary>
        /// <param name="damage">The damage amount.</param>
        public void ReceiveDamage(float damage)
        {
            // The dead flag stops re-entry when barrels in range damage each other during the same
            // explosion.
            if (dead) return;

            _health = Mathf.Clamp(health - damage, 0, 100);

            //If barrel health is 0
            //    Then
            //         Instantiate the destroyed parts (if any) and the explosion at this transform position with its rotation.
            //         Push and damage every affected object in the explosion radius.
            if (_health == 0)
            {
                // dead is set before the overlap loop, so damage from a nearby chain reaching back
                // here is ignored.
                dead = true;

                if (hasDestroyedParts)
                    Instantiate(destroyedParts, transform.position, transform.rotation);
                    
                
                Instantiate(explosion, transform.position, transform.rotation);


                var colliders = Physics.OverlapSphere(transform.position, explosionRadius, mask);

                foreach (var hit in colliders)
                {
                    var rb = hit.attachedRigidbody;
                    var damageable = hit.GetComponent<IDamageable>();

                    //Add an explosion force to that rigidbody.
                    if (rb)
                        rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);

                    //Damage that object if its damageable, and add damage varies on object distance.
                    if (damageable != null)
                    {
                        // Damage falls off linearly with distance. At half the radius it is 60
                        // with the defaults. The distance is measured to the transform, not the
                        // collider, so it can exceed the radius; the damage then stays at 0.
                        var explosionDamage = Mathf.Max(0f, (1f - (Vector3.Distance(hit.transform.position, transform.position) / explosionRadius)) * maxDamage);
                        damageable.ReceiveDamage(explosionDamage);
                    }
                }

                // The barrel itself can be in its own overlap. The dead flag keeps it from
                // exploding twice.
                Destroy(gameObject);
            }
        }
    }
}
