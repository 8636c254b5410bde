using UnityEngine;

namespace MobileFPS
{
	public class LookAround : MonoBehaviour 
	{
		/// <summary>
		/// The Inspector value is overwritten in Start according to the platform.
		/// </summary>
		[SerializeField] [Tooltip ("We should use the mouse or the touch screen for looking around?.")]
		private PointerType lookWith;

		[Header ("Mouse Settings")]
		[SerializeField] [Tooltip ("Specify if the cursor should be locked and how.")] 
		private CursorLockMode cursorLockMode;
		[SerializeField] [Tooltip ("Should the up & down movement be inversed?.")] 
		private bool invert;
		
		[Header ("External References")]
		[SerializeField] [Tooltip ("The player transform that will be rotated left-right.")]
		private Transform playerRoot;
		[SerializeField] [Tooltip ("The camera's root that will be rotated up-down.")]
		private Transform cameraRoot;
		[SerializeField] [Tooltip ("CharacterController component attached to the player.")]
		private CharacterController controller;
		
		
		/// <summary>
		/// Applied pitch and yaw in degrees. These ease toward the targets when smoothing is on.
		/// </summary>
		private float currentX;
		private float currentY;
		
		/// <summary>
		/// Accumulated look input in degrees. Pitch is clamped to ±angleLimit, and yaw is wrapped
		/// and clamped to ±360.
		/// </summary>
		private float targetX;
		private float targetY;
		
		[Header ("General Settings")]
		[SerializeField] [Tooltip ("Apply smoothness to the movement?.")] 
        private bool smooth = true;
        /// <summary>
        /// Lerp rate per second. At a 0.02 s fixed step, 14 closes 28% of the gap each step.
        /// </summary>
        [SerializeField] [Tooltip ("The lower this is, the smoother the movement.")]
		private float smoothLerpFactor = 14f;
		[SerializeField] [Tooltip ("How fast the camera will move while on ground.")]
		private float onGroundSensitivity = 2f;
		[SerializeField] [Tooltip ("How fast the camera will move while in air.")]
		private float inAirSensitivity = 2f;
		[SerializeField] [Tooltip ("The up & down angle limit.")]
		private float angleLimit = 75f;
		[SerializeField] [Tooltip ("Should the cursor be hidden?.")] 
		private bool hideCursor = true;

		//===================================================================================
		/// <summary>
		/// The player's current look input.
		/// </summary>
		//===================================================================================
		public Vector2 input { get; private set; }

		//===================================================================================
		/// <summary>
		/// This function is automatically called before the first
		/// frame update.
		/// </summary>
		//===================================================================================
		private void Start () 
		{
			// Note > If we're on the mobile platform, use the touch.
			lookWith = Application.isMobilePlatform ? PointerType.Touch : PointerType.Mouse;
			
			// Note > We need to massively reduce any sensitivity down by quarter for mobile.
			// Mobile devices are natively much more sensitive to input.
			if (Application.isMobilePlatform) 
			{
				// Applied once in Start, so 2 becomes 0.5. Scaling again would compound.
				inAirSensitivity *= 0.25f;
				onGroundSensitivity *= 0.25f;
			}
		}
		private void FixedUpdate () 
		{
			switch (lookWith) 
			{
			case PointerType.Mouse:				GetInputFromMouse ();			break;
			case PointerType.Touch:				GetInputFromTouch ();			break;
			}
			
			Look ();
		}

		//===================================================================================
		/// <summary>
		/// Reads the input from mouse.
		/// </summary>
		//===================================================================================
		private void GetInputFromMouse () 
		{
			// Cursor lock and visibility are reapplied every fixed step, which overrides changes
			// made elsewhere.
			Cursor.lockState = cursorLockMode;
			Cursor.visible = !hideCursor;
			
			input = new Vector2 (Input.GetAxis ("Mouse X"), Input.GetAxis ("Mouse Y"));
		}
		//===================================================================================
		/// <summary>
		/// Reads the input from the touch screen.
		/// </summary>
		//===================================================================================
		private void GetInputFromTouch () 
		{			
			Touch fingerInfo = new Touch ();
			// When no touch is on the right half, input is zero and the view stops turning.
			bool hasNewInfo = false;
			
			// Note > Loop through all the touches until we find a touch on the right half of the screen.
			for (int i = 0; i < Input.touches.Length; i++) 
			{
				// Check for the viable touch.
				if (Input.touches [i].position.x > Screen.width / 2f) 
				{
					// The first touch in array order wins. A touch exactly on the midline is
					// ignored.
					fingerInfo = Input.touches [i];
					hasNewInfo = true;
					break;
				}
			}
			
			// If no touch info was found, stop turning and return.
			if (!hasNewInfo || fingerInfo.position.x < Screen.width * 0.5f)
			{
				input = Vector2.zero;
				return;
			}
			
			// Otherwise retrieve the delta position.
			input = fingerInfo.deltaPosition;
		}
		//===================================================================================
		/// <summary>
		/// Applies the rotation to the parent and camera.
		/// </summary>
		//===================================================================================
		private void Look () 
		{
			// Store the current sensitivity. If we're on the ground, use the ground sens value.
			// if not use the other sens value.
			float lookSensitivity = controller.isGrounded ? onGroundSensitivity : inAirSensitivity;
			
			// In first-person games we usually want the up and down rotation to be inversed.
			targetX -= input.y * lookSensitivity * (invert ? -1f : 1f);
			// The left and right rotations are applied to the whole character.
			targetY += input.x * lookSensitivity;
			
			// Clamp the angles (Look up and look down rotations)
			targetX = ClampAngle (targetX, -angleLimit, angleLimit);
			// Wrapping keeps yaw bounded. Because LerpAngle takes the shortest path, a target
			// going from 359 to 361 (wrapped to 1) turns by +2, not -358.
			targetY = ClampAngle (targetY, -360f, 360f);
			
			// Update the current values. If the smooth bool is on, interpolate the final value.
			currentX = smooth ? Mathf.LerpAngle (currentX, targetX, Time.fixedDeltaTime * smoothLerpFactor) : targetX;
			currentY = smooth ? Mathf.LerpAngle (currentY, targetY, Time.fixedDeltaTime * smoothLerpFactor) : targetY;
			
			// Finally apply the rotations.
			cameraRoot.localRotation = Quaternion.Euler (currentX, 0f, 0f);
			// Yaw goes on the player root so movement follows the view. Pitch stays on the camera
			// root only.
			playerRoot.localRotation = Quaternion.Euler (0f, currentY, 0f);
		}
		//===================================================================================
		/// <summary>
		/// Limits the angle.
		/// </summary>
		//===================================================================================
		private float ClampAngle (float angle, float min, float max) 
		{
			// Make sure the angle doesn't go higher or lower than 360/-360
			if (angle > 360f)
				angle -= 360f;
			
			// Wraps by one turn only: 370 becomes 10 and -365 becomes -5.
			if (angle < -360f)
				angle += 360f;
			
			// Return the resulting value.
			return Mathf.Clamp (angle, min, max);
		}
	}
}
