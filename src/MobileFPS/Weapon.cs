using System;
using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// What every weapon has: its name and number, animator and audio, attack timing, the layers it
	/// hits, the crosshair it aims with and the target it attacks for.
	/// </summary>
	public abstract class Weapon : PlayerEventsReceiver
	{
		[Header("Weapon")]
		[Tooltip("Number of this weapon, passed to the camera's attack animation.")]
		public int weaponID;
		[Tooltip("Name of this weapon, used in log messages.")]
		public string weaponName = "Weapon";
		[SerializeField]
		[Tooltip("How fast the show animation will be played.")]
		protected float showAnimSpeed = 1f;
		[SerializeField]
		[Tooltip("How fast the attack animation will be played.")]
		protected float attackAnimSpeed = 1f;
		[SerializeField]
		[Tooltip("Log what this weapon does, like reloads.")]
		protected bool logInfo;
		[SerializeField]
		[Tooltip("Layers that this weapon can hit.")]
		protected LayerMask mask = -1;
		[SerializeField]
		[Tooltip("The crosshair that shots are aimed with.")]
		protected Crosshair targetCrosshair;

		protected Animator weaponAnimator;
		protected AudioSource weaponAudio;
		protected Target thisTarget;
		protected float nextTimeCanAttack;

		/// <summary>
		/// Raised when an attack actually goes off.
		/// </summary>
		public event Action OnAttack;

		protected virtual void Start()
		{
			weaponAnimator = GetComponent<Animator>();
			weaponAudio = GetComponent<AudioSource>();
			thisTarget = GetComponentInParent<Target>();
			weaponAnimator.SetFloat("ShowSpeed", showAnimSpeed);
			weaponAnimator.SetFloat("AttackSpeed", attackAnimSpeed);
		}

		/// <summary>
		/// Attacks if the weapon can; shootContinuous is true while the button is held from an earlier frame.
		/// </summary>
		public abstract bool TryAttack(bool shootContinuous);

		/// <summary>
		/// Weapons without ammo have nothing to reload.
		/// </summary>
		public virtual void TryReload()
		{
		}

		protected void TriggerOnAttack()
		{
			if (OnAttack != null)
				OnAttack();
		}
	}
}
