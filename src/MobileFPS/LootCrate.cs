using UnityEngine;


namespace MobileFPS
{
    /// <summary>
    /// This class provides loot crate functionality.
    /// </summary>
    public class LootCrate : MonoBehaviour, IDamageable
    {
        [SerializeField]
        private SurfaceType _surfaceType = SurfaceType.Wood;

        [SerializeField]
        [Tooltip("A list with all the objects that could be spawned when the crate breaks.")]
        private GameObject[] lootList;

        [SerializeField]
        [Tooltip("The root of all the crate's destroyed parts.")]
        private GameObject destroyedCrate;

        [SerializeField]
        [Tooltip("The offset, calculated from this transform's pivot, at which the loot will be spawned.")]
        private Vector3 spawnOffset = new Vector3(0f, -0.48f, 0f);
        [SerializeField]
        [Tooltip("How much the destroyed parts are pushed away when this crate breaks.")]
        private float breakImpulse = 3;

        private Transform thisTransform;
        private Rigidbody[] destroyedParts;

        private bool dead;
        private float _health = 100f;


        public float health => _health;
        public SurfaceType surfaceType => _surfaceType;


        private void Start()
        {
            thisTransform = transform;
            // Inactive children are included, because the broken crate stays hidden until the
            // crate breaks.
            destroyedParts = destroyedCrate.GetComponentsInChildren<Rigidbody>(true);
        }

        /// <summary>
        /// Damage this entity, if health is at zero, this crate should break and spawn its loot.
        /// </summary>
        /// <param name="damage">The damage amount.</param>
        public void ReceiveDamage(float damage)
        {
            if (dead) return;

            _health = Mathf.Clamp(_health - damage, 0, 100);

            //If crate health is less than or equal to 0
            //    Then
            //         Holder = a random loot crate object.
            //         Instantiate the holder loot crate object at this transform position + the spawn offset.
            //         Activate the broken crate and push its parts away.            
            if (health <= 0)
            {
                // lootList must not be empty.
                var loot = lootList[Random.Range(0, lootList.Length)];
                Instantiate(loot, transform.position + spawnOffset, Quaternion.identity);

                //Detach the crate's destroyed parts from the current parent and activate them.
                destroyedCrate.transform.SetParent(null);
                destroyedCrate.SetActive(true);

                foreach (Rigidbody rb in destroyedParts)
                {
                    //Get current up, and direction.
                    var upDir = thisTransform.up;
                    var direction = rb.position - thisTransform.position;

                    //Generate a perpendicular signed axis direction.
                    Vector3 perpendicularAxis = Vector3.Cross(upDir, direction);
                    // The sign of the cross product along the crate's forward axis says which
                    // side of the up axis the part sits on. Parts are pushed along the crate's
                    // right axis, toward their own side.
                    var orientation = Mathf.Sign(Vector3.Dot(perpendicularAxis, thisTransform.forward));

                    //Generate force direction using the right vector multiplied by the orientation.
                    var forceDirection = -thisTransform.right * orientation;

                    //Apply Impulse Force on that direction.
                    var force = forceDirection * breakImpulse;
                    rb.AddForce(force, ForceMode.Impulse);
                }

                Destroy(gameObject);
                // Destroy takes effect at the end of the frame, so dead must be set to block
                // further hits this frame.
                dead = true;
            }
        }
    }
}
