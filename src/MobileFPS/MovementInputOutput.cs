using System;
using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// The movement's input, set by whatever drives the player, and its output, read by listeners.
	/// </summary>
	public abstract class MovementInputOutput : MonoBehaviour
	{
		[Header("Input")]
		[Tooltip("Local move direction: x strafes, z goes forward.")]
		public Vector3 movementInput;
		public bool tryJump;
		public bool tryCrouch;
		public bool trySprint;

		[HideInInspector] public bool isGrounded;
		[HideInInspector] public bool previouslyGrounded;
		[HideInInspector] public bool isJumping;
		[HideInInspector] public bool isCrouched;
		[HideInInspector] public bool isSprinting;
		[HideInInspector] public bool isWalking;
		[HideInInspector] public bool canCrouch;
		[HideInInspector] public bool previouslyTriedCrouching;
		[HideInInspector] public Vector3 currentVelocity;

		public event Action onJump;
		public event Action onLand;

		protected void OnJump()
		{
			if (onJump != null)
				onJump();
		}

		protected void OnLand()
		{
			if (onLand != null)
				onLand();
		}
	}
}
