using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace MobileFPS
{
	// a type of monster that can chase and deal a lot of damage - CLOSE RANGE ATTACK ONLY
	[RequireComponent(typeof(Animator))]
	public class Zombie : GeneralAI
	{
		/// <summary>
		/// These public values overwrite 'damageRange' in Start, so the serialized 'damageRange' is
		/// never used.
		/// </summary>
		public float minDamage = 15;
		public float maxDamage = 35;
		[Header("Movement Speed")]
		[SerializeField]
		[Tooltip("Movement speed when walking/patrolling.")]
		private float walkSpeed = 0.4f; // movement speed when walking/patrolling

		[SerializeField]
		[Tooltip("Movement speed when running/chasing.")]
		private float runSpeed = 2.6f; // movement speed when running/chasing

		[Header("Close Range Combat")]
		[SerializeField]
		[Tooltip("How long the Zombie will stay in the Attack state.")]
		private float attackDuration = 1.2f; // the amount of time the zombie will stay in the attack state

		[SerializeField]
		[Tooltip("The minimum distance at which the Zombie attacks.")]
		private float attackDistance = 2.3f; // the minimum distance at which the zombie attacks

		[SerializeField]
		[Tooltip("When attacking, a random damage will be selected from this range.")]
		private Vector2 damageRange = new Vector2(15, 35); // minimum and maximum amount of damage inflicted on an attack

		[SerializeField]
		[Tooltip("When moaning, a random time for the next moan will be selected base on this range.")]
		private Vector2 timeBetweenMoans = new Vector2(3, 25); // minimum and maximum time between two moans while patrolling

		[Header("Animator Parameters")]
		[SerializeField]
		[Tooltip("The attack parameter that will be triggered when attacking.")]
		private string attackParam = "Attack"; // the name of the attack parameter that will be triggered when attacking

		[SerializeField]
		[Tooltip("The move speed parameter that will be set when moving, to determine what animation to play(walking/running, etc).")]
		private string moveSpeedParam = "MoveSpeed"; // the name of the move speed parameter that will be set when moving
		[SerializeField]
		[Tooltip("The parameter that will determine how fast the movement animations will be played.")]
		private string moveAnimSpeedParam = "MoveAnimSpeed"; // the name of the move animation speed parameter that will be set when moving

		[SerializeField]
		[Tooltip("The parameter that will determine how fast the attack animation will be played.")]
		private string attackAnimSpeedParam = "AttackAnimSpeed"; // the name of the attack animation speed parameter that will be set when attacking

		[Header("Animator Clips")]
		[SerializeField]
		[Tooltip("Walking and Running animation speed will be multiplied by this value.")]
		private float attackAnimSpeed = 1.0f; // speed of the attack animation

		[SerializeField]
		[Tooltip("Attack animation speed will be multiplied by this value.")]
		private float moveAnimSpeed = 1.2f; // speed of the walking/running animation

		[SerializeField]
		[Tooltip("These are the components attached to the hands, that will do damage.")]
		private Damager[] handsDamagers; // these are the scripts attached to the hands that will do the damage

		[Header("Scream")]
		[SerializeField]
		[Tooltip("Should this zombie scream when founds a target?.")]
		private bool screamWhenFoundTarget = true; // should the target scream when she first found a target (unless that target is merely an ally alerting her)
		[SerializeField]
		[Tooltip("How much the zombie will stay in the scream state.")]
		private float screamDuration = 2f; // how much time will the zombie stay in the scream state

		[SerializeField]
		[Range(1, 10)]
		[Tooltip("If this is 1, the zombie will always scream when finds a target.")]
		private int screamOdds = 2; // screaming is completely random - the lower this number, the higher the probability of a scream - value of 1 means she will always scream

		[Header("Audio")]
		[SerializeField]
		[Tooltip("When attacking, a random AudioClip will be played from this list.")]
		private AudioClip[] attackClips; // when attacking, a "random" audio clip from this list will be played
		[SerializeField]
		[Tooltip("When detecting a target for the first time, the zombie might scream, this is the AudioClip used.")]
		private AudioClip screamClip; // when the zombie finds a target for the first time, she might scream- this is the audio clip that is used

		[SerializeField]
		[Tooltip("Zombie will moan randomly while patrolling.")]
		private AudioClip[] moanClips; // while patrolling - the zombie will moan randomly
		private Animator thisAnimator;
		private Action movementLayer; // movement states (idle, scream, patrol - these states have an inactive target)
		private BoolDelegate combatLayer; // combat states (chasing, attacking - these states are triggered when an active target is available)

		private float nextAttackFinishTime;
		private float screamEndTime;
		private float nextMoanTime; // represents the time at which the zombie will moan again while patrolling

		private float lookWeight,
			bodyLookWeight,
			headLookWeight; // store the current IK weight for each aspect of the zombie's look-at

		private void PlayMoan()
		{
			// a moan would cut off the scream clip, so none is played while screaming
			if (currentState == EnemyState.Scream)
			{
				return;
			}

			monsterAudio.clip = moanClips[UnityEngine.Random.Range(0, moanClips.Length)];
			monsterAudio.Play();
		}

		// we're overriding 'Start' function inherited from 'GeneralAI' because we need to initialize some variables first
		// and we will need to call some functions from the parent 'Start' function after we do that
		protected override void Start()
		{
			base.Start();

			// Integer Range excludes the upper bound, so moans repeat every 3 to 7 seconds. This
			// is separate from the patrol moans below.
			int moanInterval = UnityEngine.Random.Range(3, 8);

			InvokeRepeating("PlayMoan", moanInterval, moanInterval);

			damageRange = new Vector2(minDamage, maxDamage);

			// The slow-zombies perk halves the chasing speed.
			if (MainMenuUI.slowZombieActive)
			{
				runSpeed /= 2f;
			}

			// initialize variables
			movementLayer = UpdateIdle;
			combatLayer = WaitForTargets;

			thisAnimator = GetComponent<Animator>();

			// Gives each zombie a movement animation speed from 1.00 to 1.99, which replaces the
			// inspector value.
			moveAnimSpeed = UnityEngine.Random.Range(100, 200) / 100f;
			thisAnimator.SetFloat(moveAnimSpeedParam, moveAnimSpeed);
			thisAnimator.SetFloat(attackAnimSpeedParam, attackAnimSpeed);

			monsterEvents.OnDeath += HandleDeath;
			monsterEvents.OnHealthChanged += HandleHealthChange;
			thisTarget.OnWasAttacked += HandleAttackFromTarget;

			// Every child collider is paired with every hand, so SetDamageRange is called once per
			// collider per hand. The result is the same each time.
			Collider[] col = GetComponentsInChildren<Collider>();

			foreach (Collider c in col)
			{
				foreach (Damager d in handsDamagers)
				{
					// disable the collision between the zombie's colliders and the damage triggers from the hands - otherwise the zombie would always attack with every hand it has
					Physics.IgnoreCollision(c, d.GetDamageTrigger());

					// set the damage range of the hand script
					d.SetDamageRange(damageRange);
				}
			}

			StartCoroutine(UpdateAI());
		}

		// this method will update the list of available targets, if they die or are out of sight
		// it will also call update functions from the currently active states
		private IEnumerator UpdateAI()
		{
			while (true)
			{
				yield return yield_timeBetweenUpdates;

				if (currentTarget != null && !currentTarget.isAlive)
				{
					combatLayer = WaitForTargets;
					targetsInTrigger.Remove(currentTarget);
					currentTarget = null;
					detectionMeter = 0;
				}

				DetectTargets();

				// Unlike the spider, there is no null check here; Start must assign 'combatLayer'
				// before this loop runs.
				if (combatLayer() == true)
				{
					continue;
				}

				// only update patrol/idle state if there is no target nearby
				if (movementLayer != null)
				{
					movementLayer();
				}
			}
		}

		// this method runs every frame and sets the speed parameter of the animator based on how fast the zombie is moving
		private void Update()
		{
			float speed = thisAgent.velocity.magnitude;
			thisAnimator.SetFloat(moveSpeedParam, speed);
		}

		// this method manages the zombie's look-at. when it's calling the 'SetLookAtPosition' function
		// it's making the zombie's eyes and head follow the target's attack point
		// while the target is in sight the look-at weights rise, otherwise they fade out
		private void OnAnimatorIK()
		{
			if (!currentTarget)
			{
				thisAnimator.SetLookAtWeight(0, 0, 0);
				return;
			}

			float lookTempValue = 0;
			float bodyLookTempValue = 0;
			float headLookTempValue = 0;

			if (targetInSight)
			{
				lookTempValue = 1;
				if (currentState == EnemyState.Attack)
				{
					bodyLookTempValue = 1;
					headLookTempValue = 1;
				}
				else
				{
					bodyLookTempValue = 0;
					headLookTempValue = 1;
				}
			}

			// Frame-rate scaled easing. At 60 fps each frame closes about 12% of the gap, so the
			// weights settle in well under a second.
			lookWeight = Mathf.Lerp(lookWeight, lookTempValue, Time.deltaTime * 7);
			bodyLookWeight = Mathf.Lerp(bodyLookWeight, bodyLookTempValue, Time.deltaTime * 7);
			headLookWeight = Mathf.Lerp(headLookWeight, headLookTempValue, Time.deltaTime * 7);

			thisAnimator.SetLookAtWeight(lookWeight, bodyLookWeight, headLookWeight);

			thisAnimator.SetLookAtPosition(currentTarget.attackPoint);
		}

		// this method will be called repeatedly when no targets are nearby and
		// will cause the zombie to idle at the same position for a while before switching to patrol
		private void UpdateIdle()
		{
			// if this is the first frame we're idle, change the state
			// and set some parameters for the idle state
			// (e.g. randomize the next idle expiry time and call the animator trigger for idle state)
			if (currentState != EnemyState.Idle)
			{
				nextPatrolTime = Time.time + UnityEngine.Random.Range(patrolPauseLength.x, patrolPauseLength.y);
				currentState = EnemyState.Idle;

				// The idle variant is chosen at random from 1.00 to 1.99.
				thisAnimator.SetFloat("Idle", UnityEngine.Random.Range(100, 200) / 100f);
				thisAnimator.SetTrigger("Idle");
			}

			// if the idle time has expired, switch to patrol
			if (Time.time > nextPatrolTime)
			{
				movementLayer = UpdatePatrol;
			}
		}

		// this method will cause the zombie to patrol between waypoints for a while before switching it to idle
		private void UpdatePatrol()
		{
			// if this is the first frame after we decided to patrol
			// change the state and set some parameters for the patrol state
			// (e.g. assign the first waypoint and start the move towards it)
			if (currentState != EnemyState.Patrol)
			{
				// After an attack from an unseen target (state None) the attacker's position is the
				// waypoint; otherwise one of the close waypoints is.
				if (currentState != EnemyState.None)
				{
					FindCloseWaypoints();
					nextWaypoint = waypoints[UnityEngine.Random.Range(0, waypoints.Length)].position;
				}
				currentState = EnemyState.Patrol;

				// undoes the Stop() of a scream or an attack that ended with the target's death
				thisAgent.Resume();
				thisAgent.speed = walkSpeed;
				thisAgent.stoppingDistance = 0;
				thisAgent.SetDestination(nextWaypoint);

				nextMoanTime = Time.time + UnityEngine.Random.Range(timeBetweenMoans.x, timeBetweenMoans.y);
			}
			// if the agent reached the current waypoint, switch to idle state
			else if (thisAgent.remainingDistance < 0.1f)
			{
				movementLayer = UpdateIdle;
			}
			// if the time has come to moan
			else if (Time.time > nextMoanTime)
			{
				monsterAudio.clip = moanClips[UnityEngine.Random.Range(0, moanClips.Length)];
				monsterAudio.Play();

				nextMoanTime = Time.time + UnityEngine.Random.Range(timeBetweenMoans.x, timeBetweenMoans.y);
			}
		}

		// this method will cause the zombie to be in the scream state for a while before switching to the chasing state
		private bool UpdateScream()
		{
			// if this is the first frame we're screaming, change the state
			// and set some parameters for the scream state
			// (e.g. stop the monster, call the animator trigger for screaming state and set the expiry time)
			if (currentState != EnemyState.Scream)
			{
				monsterAudio.clip = screamClip;
				monsterAudio.Play();

				currentState = EnemyState.Scream;
				// The velocity is zeroed as well as stopping the agent, so the zombie does not
				// slide during the scream.
				thisAgent.Stop();
				thisAgent.velocity = Vector3.zero;
				thisAnimator.SetTrigger("Scream");
				screamEndTime = Time.time + screamDuration;
				rotateTowardsTarget = true;
			}

			// if the scream is over, go back to 'UpdateChasing' state and return false to indicate that there is no active screaming routine
			if (Time.time > screamEndTime)
			{
				combatLayer = UpdateChasing;
				rotateTowardsTarget = false;
				// Returning false lets the movement layer run on this tick. The scream state is
				// left, and chasing starts on the next tick.
				return false;
			}

			// if we're still screaming, return true to indicate that
			return true;
		}

		// this method will cause the zombie to chase towards the current target until it's close enough to attack or the target is lost
		private bool UpdateChasing()
		{
			// if there's no target to chase currently, switch to the 'waiting' state in hopes that there will be targets soon
			if (!currentTarget)
			{
				combatLayer = WaitForTargets;
				return false;
			}

			// if this is the first time after we decided to chase,
			// change the state and set some parameters for the chase state
			// (e.g. start the navmesh agent and set destination)
			if (currentState != EnemyState.Chasing)
			{
				currentState = EnemyState.Chasing;
				thisAgent.Resume();
				thisAgent.stoppingDistance = 1;
				thisAgent.speed = runSpeed;
				thisAgent.SetDestination(currentTarget.attackPoint);
			}

			if (targetsInTrigger.Count == 0)
			{
				// switch to waiting for targets state if there are no targets nearby
				combatLayer = WaitForTargets;
				return false;
			}
			// if the target is close enough, switch to the attack state
			else if (Vector3.Distance(thisTransform.position, currentTarget.attackPoint) < attackDistance)
			{
				combatLayer = UpdateAttack;
				return true;
			}
			else if (currentTarget)
			{
				thisAgent.SetDestination(currentTarget.attackPoint);

				// if the monster is chasing and the target is not in sight, the 'loseTargetMeter' will slowly rise
				if (!targetInSight)
				{
					lostTargetMeter = Mathf.Clamp(lostTargetMeter + 1 / updateRate, 0, loseTargetTime);
				}

				// if the meter's value is intolerable, switch to idle state
				if (Math.Abs(lostTargetMeter - loseTargetTime) < 0.1f)
				{
					currentTarget = null;
					return false;
				}

				return true;
			}
			else
			{
				// switch to waiting for targets state if for some reason the target disappears
				combatLayer = WaitForTargets;
				return false;
			}
		}

		// this method will cause the zombie to attack nearby for a while before trying to see if a target is close enough
		private bool UpdateAttack()
		{
			// if this is the first frame of the attack state, change the state
			// and set some parameters for the attack state
			// (e.g. stop the navmesh agent, call the attack trigger and save the time when the state should expire)
			if (currentState != EnemyState.Attack)
			{
				thisAgent.Stop();
				currentState = EnemyState.Attack;
				thisAnimator.SetTrigger(attackParam);
				nextAttackFinishTime = Time.time + attackDuration;
				rotateTowardsTarget = true;
				PlayAttackAudio();
			}

			// if the attack has expired
			if (Time.time > nextAttackFinishTime)
			{
				// check if the target is far enough for chasing. if not attack again after setting a new expiry time
				if (Vector3.Distance(thisTransform.position, currentTarget.attackPoint) > attackDistance)
				{
					combatLayer = UpdateChasing;
					rotateTowardsTarget = false;
				}
				else
				{
					thisAnimator.SetTrigger(attackParam);
					nextAttackFinishTime = Time.time + attackDuration;
					PlayAttackAudio();
				}
			}

			return true;
		}

		// this method will allow the monster to enter the chasing state if a target is available (which is done automatically by the parent script)
		private bool WaitForTargets()
		{
			if (currentTarget)
			{
				// the probability of screaming is based on the 'screamOdds' value. it's completely random
				// if the screaming is possible and the zombie is detecting the target from scratch
				bool scream = (screamWhenFoundTarget && UnityEngine.Random.Range(0, screamOdds) == screamOdds / 2);
				// choose between screaming first or chasing directly
				if (scream)
				{
					combatLayer = UpdateScream;
				}
				else
				{
					combatLayer = UpdateChasing;
				}

				return true;
			}

			return false;
		}

		// we extend the base class detection
		// since we also want to check allies that may be within our own trigger collider
		// if they are already engaged with a target, they are alerting us about it and we want to instantly act upon that
		// (we can only do that if we're not engaged yet)
		protected override void DetectTargets()
		{
			base.DetectTargets();

			// if we're not engaged in combat
			if (!currentTarget)
			{
				// go through all the nearby allies and start chasing as soon as one of them has a target
				for (int i = 0; i < alliesInTrigger.Count; i++)
				{
					if (alliesInTrigger[i].currentTarget)
					{
						// Skips the scream and goes straight to chasing. 'currentTarget' is still
						// unset here, so UpdateChasing sends it back to waiting unless base
						// detection then picks a target.
						combatLayer = UpdateChasing;
						detectionMeter = 1;
						break;
					}
				}
			}
		}

		// this method will play the attack clip (located in 'attackClips')
		public void PlayAttackAudio()
		{
			AudioClip clip = null;
			int index = 0;
			// we can only play a clip if there are any available
			if (attackClips.Length > 1)
			{
				// we never play the clip located at index 0 if it's not the only one available. however
				// we will randomly choose it on the second attack switching it with the last played clip
				// in effect that, the clips will always be played one after another differently
				index = UnityEngine.Random.Range(1, attackClips.Length);
				clip = attackClips[index];
			}
			else if (attackClips.Length == 1)
			{
				clip = attackClips[0];
			}

			// if we found a clip we can play
			if (clip)
			{
				AudioSource.PlayClipAtPoint(clip, transform.position);

				// switch the current clip with the first clip from the attack array to allow different random picking between the npc attacks
				AudioClip tmp = attackClips[0];
				attackClips[0] = clip;
				attackClips[index] = tmp;
			}
		}

		// this method marks the target as out of sight
		private void HandleTargetOutOfSight()
		{
			targetInSight = false;
		}

		// this method will be called every time there is a health change
		private void HandleHealthChange(float healthDelta, float currentHealth, HealthChangeType changeType)
		{
			if (changeType == HealthChangeType.DirectDamage && healthDelta < 15)
			{}
		}

		// this method will be called when the 'MonsterEventsReceiver' script triggers the 'OnDeath' event
		private void HandleDeath()
		{
			StopAllCoroutines();
			// the repeating moan started in Start ends with the zombie
			CancelInvoke("PlayMoan");
		}

		// this method will be called when the target is attacked, because we subscribe to the 'Target' component on this zombie's GameObject
		// if the zombie has no current target, it will walk towards the attack point of the possible target
		private void HandleAttackFromTarget(Target target)
		{
			// only change the path if there is currently no target, the attack point isn't already our next waypoint
			// and the sender is the possible target
			if (!currentTarget && nextWaypoint != target.attackPoint && target == possibleTarget)
			{
				currentState = EnemyState.None;
				movementLayer = UpdatePatrol;
				nextWaypoint = target.attackPoint;
			}
		}

		private delegate bool BoolDelegate();
	}
}
