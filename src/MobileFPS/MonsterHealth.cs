using System;
using UnityEngine;

namespace MobileFPS
{
	// this script manages the life of our monsters
	public class MonsterHealth : MonsterEventsReceiver, IDamageable
	{
		[SerializeField]
		[Tooltip("How much health does this entity have? (At the start).")]
		private float _health = 100; // how much health this monster will have at the start
		[SerializeField]
		[Tooltip("What is the surface type of this entity? Human skin, metal, wood?.")]
		private SurfaceType _surfaceType = SurfaceType.SpiderSkin; // the impact prefab that will be used when a projectile hits this monster

		[Header("Health Regeneration")]
		[SerializeField]
		[Tooltip("Should the health of this entity regenerate?.")]
		private bool regenerateHealth = true; // if true, the monster will gradually regenerate its health (based on 'healthRegenRate')
		[SerializeField]
		[Tooltip("How much in one second the health will regenerate.")]
		private float healthRegenRate = 1; // how many health points per second will the monster regenerate

		[Header("Death")]
		[SerializeField]
		[Tooltip("When this entity dies, a random audio clip from this list will be played.")]
		private AudioClip[] deathClips; // when the monster dies, a random audio clip from this list will be played

		[SerializeField]
		[Tooltip("When this entity gets hit, a random audio clip from this list will be played.")]
		private AudioClip[] getHitClips; // when the monster gets hit, a random audio clip from this list will be played

		[Header("External References")]
		[SerializeField]
		[Tooltip("The Animator component attached to this entity.")]
		private Animator monsterAnimator; // a reference to the Animator component that will be used to animate this monster

		[SerializeField]
		[Tooltip("The AudioSource component used for all this entity's sounds, like dying and attacking.")]
		private AudioSource monsterAudio; // a reference to the AudioSource component that will be used for this monster's sounds
		private bl_HUDText m_HudText;
		private Transform hudPoint;

		public float health
		{
			get
			{
				return _health;
			}
		}

		public SurfaceType surfaceType
		{
			get
			{
				return _surfaceType;
			}
		}

		void Start()
		{
			// The subscription is added in Start and never removed.
			monsterEvents.OnDeath += HandleDeath;
			// Both objects are found by name, so the scene must contain objects named exactly
			// "HUDText" and "HudTextPoint". If either is missing, Start throws.
			m_HudText = GameObject.Find("HUDText").GetComponent<bl_HUDText>();
			hudPoint = GameObject.Find("HudTextPoint").transform;
		}

		void Update()
		{
			if (regenerateHealth)
			{
				// if the regeneration option is true, calculate the new amount of health and apply it
				AddjustHealth(healthRegenRate * Time.deltaTime, HealthChangeType.Regeneration);
			}
		}

		// this method will lower the health of this monster
		public void ReceiveDamage(float damage)
		{
			// The sign is forced negative, so a negative damage value still lowers health.
			AddjustHealth(-Mathf.Abs(damage), HealthChangeType.DirectDamage);
		}

		// this method will increase the health of this monster
		public void RestoreHealth(float amount)
		{
			// No sign check here: a negative amount lowers health, yet it is still reported as a
			// restore.
			AddjustHealth(amount, HealthChangeType.DirectRestore);
		}

		// this method will accept a float value that determines if the
		// monster should lose or gain health and it will also accept a
		// HealthChangeType value that will be triggered by the 'MonsterEventsReceiver' script
		private void AddjustHealth(float amount, HealthChangeType changeType)
		{
			// A dead monster stays dead: no regeneration, and further hits change nothing.
			if (_health == 0)
			{
				return;
			}

			float previousHealth = _health;
			// Health is clamped to 0..100 whatever '_health' starts at, so a starting value above
			// 100 is cut down on the first regeneration tick. Example: 90 + 25 restore gives 100,
			// not 115.
			_health = Mathf.Clamp(_health + amount, 0, 100);

			// The delta is taken after clamping, so listeners see the change that was actually
			// applied. Example: 10 health hit for 30 reports -10, not -30.
			monsterEvents.TriggerHealthChange(_health - previousHealth, _health, changeType);

			// Health reaching 0 fires 'OnDeath' once; later adjusts return early above.
			if (_health == 0)
			{
				monsterEvents.TriggerOnDeath();
			}
			else
			{
				// make sure the monster doesn't get hit every time it gets damage from a slow projectile
				if (amount < -15)
				{
					monsterAnimator.SetTrigger("GetHit");
					// as with the death clips, a hit clip is played only if there are any
					if (getHitClips.Length > 0)
					{
						monsterAudio.PlayOneShot(getHitClips[UnityEngine.Random.Range(0, getHitClips.Length)]);
					}
				}
			}
		}

		// this method will be called when the 'MonsterEventsReceiver' script triggers the 'OnDeath' event
		private void HandleDeath()
		{
			// if there are any death audio clips, pick a random one and play it on the attached AudioSource
			if (deathClips.Length > 0)
			{
				monsterAudio.PlayOneShot(deathClips[UnityEngine.Random.Range(0, deathClips.Length)]);
			}

			m_HudText.NewText("+1", hudPoint, Color.red, 80, bl_Guidance.Up);
			// Static counters shared by all monsters; each death event changes them by one.
			GamePlayUI.EnemysKill++;
			LevelCreator.zombieCount--;

			monsterAnimator.SetTrigger("Die");
		}
	}
}
