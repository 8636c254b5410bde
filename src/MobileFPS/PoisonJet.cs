using System.Collections;
using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// Aims its particle jet at a target and turns particle collisions into damage.
	/// </summary>
	public class PoisonJet : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("This is the looping AudioSource that will be used for the jet sound.")]
		private AudioSource jetAudio; // the AudioSource component (looping clip) that will be used for the jet sound
		[SerializeField]
		[Tooltip("'ParticleSystem' component of the jet.")]
		private ParticleSystem jetParticles; // the 'ParticleSystem' component of the jet
		[SerializeField]
		[Tooltip("The 'Target' script attached to the Spider.")]
		private Target thisTarget; // the 'Target' component attached to the spider
		private Transform thisTransform,
			currentTarget; // the target towards which the jet is directed
		private bool active;
		[SerializeField]
		[Tooltip("Time between attack triggering and jet start.")]
		private float startDelay = 0.5f; // the amount of time between triggering the attack and the actual start of the jet
		[SerializeField]
		[Tooltip("Vertical offset when aiming the jet.")]
		private float aimHeight = 1; // how much the ray is raised vertically when aiming the jet
		[SerializeField]
		[Tooltip("When a jet particle collides, it will do this damage.")]
		private float damagePerParticle = 5; // how much damage every particle of this jet will do when it connects

		void Start()
		{
			// cache this transform (optimization purposes)
			thisTransform = transform;
		}

		void Update()
		{
			if (!currentTarget)
			{
				return;
			}

			// Aims above the target's pivot so the jet goes toward the body and not the feet.
			thisTransform.LookAt(currentTarget.position + Vector3.up * aimHeight);
		}

		// this method is triggered by the 'ParticleSystem' component of this GameObject; every time a projectile collides with anything and does the following:
		// 1) deals damage to whatever 'IDamageable' it finds attached to that collider (unless it's another target from the same spider group)
		private void OnParticleCollision(GameObject other)
		{
			IDamageable damageable = other.GetComponent<IDamageable>();
			// if there's a script attached to the object that the jet hit - that inherits the 'IDamageable' interface, damage it
			if (damageable != null)
			{
				Target target = other.GetComponent<Target>();
				// only trigger the damage if the target is an enemy
				// which means that the other collider has 'Target' attached and doesn't belong to the same group
				// OR if the other collider doesn't have a target script attached at all
				if (target && target.group != thisTarget.group || !target)
				{
					// Damage is dealt per collision message, so total damage grows with how many
					// particles hit.
					damageable.ReceiveDamage(damagePerParticle);
				}
			}
		}

		// this method will trigger the jet and direct it towards the provided target
		public void StartJet(Transform target)
		{
			// The target is stored at once, so aiming starts during the delay before any particles
			// appear.
			StartCoroutine(StartJetWithDelay());
			currentTarget = target;
		}

		// this method will stop the jet from spawning new particles
		public void StopJet()
		{
			// A start still waiting out its delay is cancelled too. Only new emission stops;
			// particles already in flight can still hit. 'currentTarget' is kept, so the jet keeps
			// turning toward it.
			StopAllCoroutines();
			jetParticles.Stop();

			if (jetAudio)
			{
				jetAudio.Stop();
			}
		}

		// this method will add a delay between the triggering of the attack and the actual start of the jet
		private IEnumerator StartJetWithDelay()
		{
			// StopJet during this delay cancels the start.
			yield return new WaitForSeconds(startDelay);

			jetParticles.Play();

			if (jetAudio)
			{
				jetAudio.Play();
			}
		}
	}
}
