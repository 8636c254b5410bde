using UnityEngine;

//===================================================================================
/// <summary>
/// <beginInfo>
///
/// <b>Description</b>
/// This Class is responsible for the animation and other dynamic 
/// effects that the camera should go through. Like when the user
/// attacks, crouches or even dies.
/// 
/// <b>Parent Class</b>
/// PlayerEventsReceiver
///
/// <b>Start() function calls</b>
/// No calls to virtual or overridden methods.
/// 
/// <b>Usage example:</b>
/// This class shouldn't be derived, there is no need in doing so. 
///
/// <endInfo>
/// </summary>
//===================================================================================
namespace MobileFPS
{
	public class CameraDynamics : PlayerEventsReceiver 
	{
		[Header ("External References")]
		[SerializeField] [Tooltip ("CharacterController component attached to the player.")]
		private CharacterController controller;
        [SerializeField] [Tooltip ("PlayerHealth component attached to the player.")]
		private PlayerHealth playerHealth;
        [SerializeField] [Tooltip ("Animator component attached to the main camera.")]
		private Animator cameraAnimator;
		
		/// <summary>
		/// Lerp rate per second. At the default 0.02 s fixed step, 8 closes 16% of the remaining
		/// gap each step.
		/// </summary>
		[SerializeField] [Tooltip ("How fast camera goes into crouch mode.")]
		private float crouchSpeed = 8f;


		private Transform thisTransform;
		/// <summary>
		/// Target local position the camera eases toward. It starts at the camera's position in
		/// Start, then moves by every change in controller height.
		/// </summary>
		private Vector3 finalCameraPosition;

		/// <summary>
		/// Seeded in Start, so the first FixedUpdate sees no change and the camera target does not
		/// jump.
		/// </summary>
		private float lastControllerHeight;

		private int speedHash;

	//===================================================================================
	/// <summary>
    /// Initializes Start values
	/// </summary>
	//===================================================================================
	private void Start () 
	{
		thisTransform = transform;
			
		// Default > Store the current height of the controller.
		lastControllerHeight = controller.height;
			
		// Default > Store the current local position of the camera.
		finalCameraPosition = thisTransform.localPosition;

		// The hash is cached because Speed is set every fixed step. Other parameters are set only
		// on events, so they use string names.
		speedHash = Animator.StringToHash ("Speed");
		
		// Note > Subscribing to events. In C# when we want to subscribe to
		// an event we need to use += symbol otherwise it would override the event
		// which defeats its purpose.

		playerEvents.OnWeaponAttack += HandleWeaponAttack;
		// Health changes drive only the hard-landing shake. See HandleHealthChange.
		playerEvents.OnHealthChanged += HandleHealthChange;

		// These handlers are anonymous and no reference is kept, so they cannot be removed later
		// with -=.
		playerEvents.OnRespawn += delegate {
			cameraAnimator.SetTrigger ("StandUp");
		};

		playerEvents.OnDeath += delegate {
			cameraAnimator.SetTrigger ("Die");
		};
	}

	//===================================================================================
	/// <summary>
	/// This function is automatically called every fixed frame-rate interval.
	/// </summary>
	//===================================================================================
	private void FixedUpdate () 
	{
		// Check if the player is grounded. If so get the current speed. if not reset the speed to 0.
		float currentSpeed = controller.isGrounded ? Vector3.ProjectOnPlane (controller.velocity, Vector3.up).magnitude : 0f;
		
		// Update the animator's speed parameter. 
		cameraAnimator.SetFloat (speedHash, currentSpeed);
		
		// Get the current height of the controller.
		float newControllerHeight = controller.height;

		// Note > Using the height change we can compensate for the transform position. When we crouch,
		// the actual height of the controller changes but we don't want the camera to move.
		finalCameraPosition += Vector3.up * (newControllerHeight - lastControllerHeight);
		
		// Store the current controller height.
		lastControllerHeight = newControllerHeight;

		// Apply the new position to the camera's transform.
		thisTransform.localPosition = Vector3.Lerp (thisTransform.localPosition, finalCameraPosition, Time.deltaTime * crouchSpeed);
	}
	//===================================================================================
	/// <summary>
	/// Called when the player attacks with a weapon.
	/// </summary>
	//===================================================================================
	private void HandleWeaponAttack (Weapon weapon) 
	{
		// Set AttackID before firing the trigger, so the transition that reads it sees this
		// weapon's id.
		cameraAnimator.SetFloat ("AttackID", weapon.weaponID);
		cameraAnimator.SetTrigger ("Attack");
	}
	//===================================================================================
	/// <summary>
	/// Called when health changes.
	/// </summary>
	//===================================================================================
	private void HandleHealthChange (float healthDelta, float currentHealth, HealthChangeType dmgType) 
	{
        
		// Any loss of health greater than 10 (fall damage) would trigger the "fall hard" animation.
		if (healthDelta < -10f) 
        {
            // Fires for any single loss above 10, whatever the damage type. A delta of exactly -10
            // does not trigger it.
            cameraAnimator.SetTrigger ("LandHard");
		}

	}
}
}
