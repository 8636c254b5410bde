using UnityEngine;
using UnityEngine.UI;


namespace MobileFPS
{
    /// <summary>
    /// This class provides a health system for the player GameObject.
    /// </summary>
    public class PlayerHealth : PlayerEventsReceiver, IDamageable
    {
        /// <summary>
        /// Health is clamped to 0..100 whatever value is set here.
        /// </summary>
        [SerializeField]
        [Tooltip("How much health does this entity have? (At the start).")]
        private float _health = 100f;
        [SerializeField]
        [Tooltip("What is the surface type of this entity? Human skin, metal, wood?.")]
        private SurfaceType _surfaceType = SurfaceType.HumanSkin;

        [SerializeField]
        [Tooltip("If this is enabled, the message below will be displayed on the screen.")]
        private bool displayMessages = true;
        [SerializeField]
        [Tooltip("This message is displayed on the screen when killed by someone.")]
        private string regularDeathMessage = "Rest in peace!";
        [SerializeField]
        [Tooltip("This message is displayed on the screen when killed by fall damage.")]
        private string fallToDeathMessage = "I believe I can fly... I ... ouch..";
        [Header("Death")]
        [SerializeField]
        [Tooltip("This is the AudioClip played when this entity dies.")]
        private AudioClip deathClip;

        [Header("External References")]
        [SerializeField]
        [Tooltip("You should probably drag 'PlayerMovement' script in here.")]
        private MovementInputOutput movementIO;

        [Header("Fall Damage")]
        [SerializeField]
        [Tooltip("If the speed when landing is less than this value, there will be no damage.")]
        private float minDamageSpeed = 10f;
        [SerializeField]
        [Tooltip("If the speed when landing is greater than this value, there will be no greater damage than 'maxFallDamage'.")]
        private float maxDamageSpeed = 60f;
        [SerializeField]
        [Tooltip("Maximum damage from a fall.")]
        private float maxFallDamage = 100f;
        [SerializeField]
        [Tooltip("When landing does damage, this is the AudioClip that will be played.")]
        private AudioClip hardLandClip;
        [SerializeField]
        [Tooltip("When this entity gets hit, a random AudioClip from this list will be played.")]
        private AudioClip[] painClips;

        [Header("Health Regeneration")]
        [SerializeField]
        [Tooltip("Should the health of this entity regenerate?.")]
        private bool regenerateHealth = true;
        [SerializeField]
        [Tooltip("How much in one second the health will regenerate.")]
        private float healthRegenRate = 1f;

        public float health => _health;
        public SurfaceType surfaceType => _surfaceType;

        private void Start()
        {
            movementIO.onLand += HandleOnLand;

            // The death sound plays at the position, so it still plays if this object is disabled.
            playerEvents.OnDeath += () =>
            {
                AudioSource.PlayClipAtPoint(deathClip, transform.position);
            };

            playerEvents.OnRespawn += () =>
            {
                // Respawn always restores to the full cap of 100.
                AddjustHealth(100, HealthChangeType.DirectRestore);
            };
        }

        /// <summary>
        /// Regeneration raises a health-change event every frame, even at full health when the
        /// delta is 0. It stops at death, so a dead player stays at zero.
        /// </summary>
        private void Update()
        {
            if (regenerateHealth && _health > 0)
                AddjustHealth(healthRegenRate * Time.deltaTime, HealthChangeType.Regeneration);
        }

        /// <summary>
        /// Damage this entity, if health is at zero, the local player should die.
        /// </summary>
        /// <param name="damage">The damage amount.</param>
        public void ReceiveDamage(float damage)
        {
            // Abs makes sure a negative argument still damages rather than heals.
            AddjustHealth(-Mathf.Abs(damage), HealthChangeType.DirectDamage);
        }

        /// <summary>
        /// Restore this entity's health.
        /// </summary>
        /// <param name="amount">Health amount to be restored.</param>
        public void RestoreHealth(float amount)
        {
            AddjustHealth(amount, HealthChangeType.DirectRestore);
        }

        /// <summary>
        /// This is the only path that changes health. Every change raises a health-change event
        /// with the clamped delta.
        /// </summary>
        private void AddjustHealth(float amount, HealthChangeType changeType)
        {
            // Holder = currentHealth
            float holder = _health;

            // Adjust the currentHealth and make sure it stays between 0 and 100
            _health = Mathf.Clamp(_health + amount, 0, 100);

            // Notify subscribers about health change.
            playerEvents.TriggerHealthChange(_health - holder, _health, changeType);

            // If currentHealth == 0
            // Then 
            // Player should die
            if (_health == 0 && holder > 0)
            {
                // Death fires once, on the adjustment that brings health to 0; more damage while
                // already at 0 does not kill again.
                playerEvents.TriggerOnDeath();

                //If display messages is true and holder is greater than zero
                //     Then
                //         If type iz FallDamage
                //              Then
                //                    Display the fall to death message.
                //         Otherwise if type is DirectDamage
                //               Then 
                //                    Display the regular death message.
                if (displayMessages && holder != 0)
                {
                    if (changeType == HealthChangeType.FallDamage)
                        MessageStack.instance.DisplayMessage(fallToDeathMessage);
                    else if (changeType == HealthChangeType.DirectDamage)
                        MessageStack.instance.DisplayMessage(regularDeathMessage);
                }
            }

            // Only changes bigger than 10 points play a sound, so regeneration and small hits stay
            // silent. painClips must not be empty.
            if (amount < -10)
            {
                if (changeType == HealthChangeType.FallDamage)
                    AudioSource.PlayClipAtPoint(hardLandClip, transform.position);
                else
                    AudioSource.PlayClipAtPoint(painClips[Random.Range(0, painClips.Length)], transform.position);
            }
        }

        /// <summary>
        /// Damage scales linearly with the absolute vertical speed. With the defaults, 30 divided
        /// by 60 times 100 gives 50 damage. Above maxDamageSpeed it stays at maxFallDamage.
        /// </summary>
        private void HandleOnLand()
        {
            //Cache the current vertical velocity
            float velocity = Mathf.Abs(movementIO.currentVelocity.y);

            //Check if velocity is greater than the minimum damage speed:
            if (velocity > minDamageSpeed)
            {
                //Calculate the ratio between the current velocity and the max damage speed
                float ratio = Mathf.Min(velocity / maxDamageSpeed, 1f);

                //Multiply that ratio with the maximum damage the player can take during a fall.
                float damage = ratio * maxFallDamage;

                //"Hurt" the player by that amount.
                AddjustHealth(-damage, HealthChangeType.FallDamage);
            }
        }
    }
}
