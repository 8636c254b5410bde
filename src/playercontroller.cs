/*
 * Drives a first-person player each frame: movement directions come from the camera's yaw, and
 * input then moves the CharacterController either up a ladder or across the ground with crouch,
 * jump, sprint and gravity. After the move, Update applies fall damage, health and vest
 * regeneration and the HUD. Incoming hits go through ReceiveDamage, which drains the vest before
 * any hitpoints. When hitpoints reach zero, the game is marked finished, a corpse is spawned and
 * the object is deactivated; OnEnable later restores health and removes that corpse.
 */
using UnityEngine;
using UnityEngine.UI;
using MobileFPS;
using UnityStandardAssets.CrossPlatformInput;

public class playercontroller : MonoBehaviour, IDamageable
{
	public Transform mycamera;
	private Transform reference;
	private Vector3 forward = Vector3.forward;
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 addVector = Vector3.zero;
	private Vector3 targetDirection = Vector3.zero;
	private Vector3 targetVelocity;
	public float jumpHeight = 2f;
	public float jumpinterval = 1.5f;
	/// <summary>
	/// Jumps are refused until game time passes this value, so none can happen in the first 1.2
	/// seconds.
	/// </summary>
	private float nextjump = 1.2f;
	private float maxhitpoints = 1000f;
	private float hitpoints = 1000f;
	public float regen = 100f;
	public float gravity = 20f;
	public float rotatespeed = 4f;
	public float normalspeed = 4f;
	public float runspeed = 8f;
	public float crouchspeed = 1f;
	public float climbspeed = 2f;
	public float crouchHeight = 1f;
	public float normalHeight = 2f;
	public float camerahighposition = 1.75f;
	public float cameralowposition = 0.9f;
	public float falltreshold = 2f;
	public float dampTime = 2f;
	public float smoothSpeed = 2f;
	public bool canclimb = true;
	public bool canrun = true;
	private bool canrun2 = true;
	[HideInInspector]
	public static bool isHealthArea = false;
	[HideInInspector]
	public static bool isVestArea = false;
	/// <summary>
	/// Vest runs from 0 to 100; the HUD divides it by 100.
	/// </summary>
	private float Vest = 0f;
	public Slider healthSlider;
	public Image healthImage;
	public Slider VestSlider;
	public Image VestImage;
	public AudioClip[] hurtsounds;
	public AudioClip diesound;
	public RawImage painflashtexture;
	private float alpha;
	public Transform recoilCamera;

	private float speed;

	[SerializeField]
	[Tooltip("What is the surface type of this entity? Human skin, metal, wood?.")]
	private SurfaceType _surfaceType = SurfaceType.HumanSkin;

	private bool crouching;
	private float cameranewpositionY;
	private Vector3 cameranewposition;
	private float cameranextposition;
	private float moveAmount;
	private Vector3 right;
	private float movespeed;
	public Vector3 localvelocity;
	public bool climbladder;
	public Quaternion ladderRotation;
	public Vector3 ladderposition;
	public Vector3 ladderforward;
	public Vector3 climbdirection;
	public bool running;
	public AudioSource myAudioSource;
	public Transform playermesh;
	public Vector3 playermeshNormalPosition;
	public Vector3 playermeshForwardPosition;
	public Transform playerskinnedmesh;
	public bool hideselectedweapon;
	public float falldamage;
	private float airTime;
	private bool prevGrounded;
	public Transform Deadplayer;
	private Transform deadplayerInstance;
	public LayerMask mask;

	public float health
	{
		get { return hitpoints; }
	}

	public SurfaceType surfaceType
	{
		get { return _surfaceType; }
	}

	/// <summary>
	/// A hit lands wholly on the vest while any remains, and any excess is dropped: with Vest 30
	/// and damage 50, Vest becomes 0 and hitpoints stay unchanged.
	/// </summary>
	public void ReceiveDamage(float damage)
	{
		if (Vest > 0)
		{
			VestDamage(damage);
		}
		else
		{
			Damage(damage);
		}
	}

	void Awake()
	{
		// An empty helper object whose yaw copies the camera's, so forward stays level even when
		// the camera pitches.
		reference = new GameObject().transform;
	}

	// Also when Continue brings the player back: health is what Continue gives (100 = full).
	void OnEnable()
	{
		// Health is a percentage of maxhitpoints: a value of 50 gives 500 hitpoints.
		hitpoints = maxhitpoints * PlayerControl.Health / 100f;
		if (deadplayerInstance)
		{
			Destroy(deadplayerInstance.gameObject);
		}
	}

	void Start()
	{
		if (MainMenuUI.vestActive == true)
		{
			Vest = 100;
		}
		else
		{
			Vest = 0;
		}
		speed = normalspeed;
		// Hides the pain overlay at once, with no fade.
		painflashtexture.CrossFadeAlpha(0f, 0.0f, true);
		cameranextposition = camerahighposition;
	}

	void Update()
	{
		Animator animator = playermesh.GetComponent<Animator>();
		reference.eulerAngles = new Vector3(0, mycamera.eulerAngles.y, 0);
		forward = reference.forward;
		// Forward turned 90 degrees clockwise seen from above: forward (0,0,1) gives right
		// (1,0,0).
		right = new Vector3(forward.z, 0, -forward.x);
		float sidemove = CrossPlatformInputManager.GetAxis("Horizontal") + PlayerControl.HorizontalValue;
		float upmove = CrossPlatformInputManager.GetAxis("Vertical");
		CharacterController controller = GetComponent<CharacterController>();
		playerrotate playerRotate = GetComponent<playerrotate>();
		weaponselector weaponSelector = GetComponent<weaponselector>();
		localvelocity = transform.InverseTransformDirection(controller.velocity);
		// Counts as running only when local forward speed exceeds 0.5; sprinting below requires
		// this.
		bool running = localvelocity.z > 0.5f;

		// Crouching sets canclimb false, so a crouched player never climbs.
		if (climbladder == true && controller.isGrounded == false && canclimb)
		{
			playermesh.transform.localPosition = Vector3.MoveTowards(playermesh.transform.localPosition, playermeshForwardPosition, Time.deltaTime * 2f);
			weaponSelector.hideweapons = true;
			airTime = 0f;
			crouching = false;
			Vector3 difference = ladderposition - transform.position;
			// Pulls the player toward the ladder point until within 0.05 units.
			if (difference.magnitude > 0.05f)
			{
				addVector = difference.normalized;
			}
			else
			{
				addVector = Vector3.zero;
			}
			animator.SetBool("climbladder", true);
			animator.SetFloat("ver", Input.GetAxis("Vertical"));
			// Turning is switched off so the rotation can ease toward ladderforward instead.
			playerRotate.enabled = false;
			targetDirection = upmove * climbdirection;
			targetDirection = targetDirection.normalized;
			// The pull is added after normalising, so speed can exceed climbspeed: upward input
			// plus a sideways pull gives about 1.41 times climbspeed. moveDirection is fully
			// replaced, so any fall speed is discarded.
			targetDirection += addVector;
			moveDirection = targetDirection * climbspeed;
			Quaternion angle = Quaternion.LookRotation(ladderforward, Vector3.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, angle, Time.deltaTime * 8f);
		}
		else
		{
			//activate reticle and weapons
			weaponSelector.hideweapons = false;
			playermesh.transform.localPosition = Vector3.MoveTowards(playermesh.transform.localPosition, playermeshNormalPosition, Time.deltaTime * 2f);
			animator.SetBool("climbladder", false);
			playerRotate.enabled = true;
			targetDirection = (sidemove * right) + (upmove * forward);
			// Normalising makes diagonal and partial input move at the same full speed as straight
			// input.
			targetDirection = targetDirection.normalized;
			targetVelocity = targetDirection;

			if (controller.isGrounded)
			{
				airTime = 0f;
				if (Input.GetButtonDown("Crouch"))
				{ //crouch
					Ray crouchray = new Ray(transform.position, Vector3.up);
					RaycastHit hit;
					// While crouching, a press stands up only if nothing on mask is within 1.8
					// units overhead; the flag changes only in the branch that ran.
					if (!Physics.Raycast(crouchray, out hit, 1.8f, mask) && crouching == true)
					{//stand up
						animator.SetBool("crouch", false);
						canrun = true;
						// Putting the capsule centre at half its height keeps its bottom at the
						// transform's origin: normalHeight 2 gives centre 0 1 0.
						controller.center = new Vector3(0, normalHeight / 2f, 0);
						controller.height = normalHeight;
						canrun2 = true;
						cameranextposition = camerahighposition;
						canclimb = true;
						speed = normalspeed;
						crouching = false;
					}
					else if (crouching == false)
					{// it seats
						animator.SetBool("crouch", true);
						canrun = false;
						controller.center = new Vector3(0, crouchHeight / 2f, 0);
						controller.height = crouchHeight;
						canrun2 = false;
						cameranextposition = cameralowposition;
						canclimb = false;
						speed = crouchspeed;
						crouching = true;
					}
				}

				// JUMP
				if (Input.GetButton("Jump") && Time.time > nextjump)
				{
					nextjump = Time.time + jumpinterval;
					// jumpHeight is used as an upward speed, not as a height in units.
					moveDirection.y = jumpHeight;
					animator.SetBool("jump", true);
				}
				else
				{
					animator.SetBool("jump", false);
				}
			}
			else
			{
				airTime += Time.deltaTime;
				moveDirection.y -= gravity * Time.deltaTime;
				// Pushed on every airborne frame, so the next jump is allowed only jumpinterval
				// after landing.
				nextjump = Time.time + jumpinterval;
			}

			if (Input.GetButton("Fire2") && canrun == true && canrun2 == true && running)
			{
				// The direction has unit length, so this sets the speed to runspeed directly, 8
				// against a walking 4.
				targetVelocity *= runspeed;
			}
			else
			{
				targetVelocity *= speed;
			}
			// Only x and z are overwritten; y keeps the jump or fall speed.
			moveDirection.z = targetVelocity.z;
			moveDirection.x = targetVelocity.x;
		}

		// The player is kept, inactive, so Continue can bring it back; the rest of Update still
		// runs once. The death sound plays at its place, as its own source goes quiet with it.
		if (hitpoints <= 0f)
		{
			GamePlayUI.gameStatus = GameStatus.Finished;
			myAudioSource.clip = diesound;
			AudioSource.PlayClipAtPoint(diesound, transform.position);
			deadplayerInstance = Instantiate(Deadplayer, transform.position, transform.rotation);
			gameObject.SetActive(false);
		}

		// cam position
		cameranewpositionY = Mathf.Lerp(Camera.main.transform.localPosition.y, cameranextposition, Time.deltaTime * 4f);

		animator.SetBool("grounded", controller.isGrounded);
		// Dividing by speed makes walking at speed read as 1 and running at 8 read as 2. The last
		// two arguments are the damping time and a fixed step, not Time.deltaTime.
		animator.SetFloat("hor", localvelocity.x / speed + (Input.GetAxis("Mouse X") / 3), dampTime, 0.2f);
		animator.SetFloat("ver", localvelocity.z / speed, dampTime, 0.8f);
		cameranewposition = new Vector3(Camera.main.transform.localPosition.x, cameranewpositionY, Camera.main.transform.localPosition.z);
		Camera.main.transform.localPosition = cameranewposition;

		//move
		controller.Move(moveDirection * Time.deltaTime);

		//detect fall
		if (!prevGrounded && controller.isGrounded && airTime > falltreshold)
		{
			Damage(falldamage * airTime * 2);
		}
		prevGrounded = controller.isGrounded;

		// regen health
		if (isHealthArea == true && hitpoints < maxhitpoints)
		{
			// Adds 200 per second at regen 100. The check comes before the add, so health can end
			// a little above maxhitpoints.
			hitpoints += (regen * Time.deltaTime) * 2f;
		}

		// regen vest
		if (isVestArea == true && Vest <= 100)
		{
			// Adds regen/5, so 20 per second.
			Vest += (regen / 5) * Time.deltaTime;
		}

		healthSlider.value = hitpoints / maxhitpoints;

		if (hitpoints < 500)
		{
			// Fires every frame while health is below half.
			healthImage.GetComponent<Animator>().SetTrigger("healthtrigger");
		}

		VestSlider.value = Vest / 100;
		// An exact comparison works because VestDamage clamps a depleted vest to 0.
		if (Vest == 0)
		{
			VestImage.gameObject.SetActive(false);
		}
		else
		{
			VestImage.gameObject.SetActive(true);
		}
		alpha = hitpoints / maxhitpoints;
		// The overlay's opacity is the share of health lost, eased over 0.5 seconds: 250 of 1000
		// gives 0.75.
		painflashtexture.CrossFadeAlpha(1 - alpha, 0.5f, false);
	}

	public void Damage(float damage)
	{
		// The camera kick is a third of the damage.
		recoilCamera.GetComponent<camerarotate>().SendMessage("dorecoil", damage / 3f, SendMessageOptions.DontRequireReceiver);
		if (myAudioSource.isPlaying == false && hitpoints >= 0)
		{
			// Picks from slots 1 to the end and then swaps the pick into slot 0, so the clip just
			// played cannot follow itself. With a single clip, slot 0 is used.
			int clipIndex = hurtsounds.Length > 1 ? Random.Range(1, hurtsounds.Length) : 0;
			myAudioSource.clip = hurtsounds[clipIndex];
			myAudioSource.pitch = 0.9f + 0.1f * Random.value;
			myAudioSource.Play();
			hurtsounds[clipIndex] = hurtsounds[0];
			hurtsounds[0] = myAudioSource.clip;
		}
		hitpoints = hitpoints - damage;
	}

	public void VestDamage(float damage)
	{
		if (Vest >= 0)
		{
			// Clamped so the vest never goes below zero.
			Vest = Mathf.Max(0f, Vest - damage);
		}
		else
		{
			Vest = 0;
		}
	}

	public float GetVest()
	{
		return Vest;
	}
}
