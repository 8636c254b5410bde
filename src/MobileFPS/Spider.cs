using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace MobileFPS
{
	// a type of monster that can chase and deal a lot of damage nearby and can also spit projectiles towards enemies at longer distance
	[RequireComponent(typeof(Animator))]
	[RequireComponent(typeof(NavMeshAgent))]
	public class Spider : GeneralAI
	{
		[Header("Movement Speed")]
		[SerializeField]
		[Tooltip("Maximum movement speed of the spider.")]
		private float movementSpeed = 1.5f; // the maximum walking speed of the spider

		[Header("Animator Clips")]
		[SerializeField]
		[Tooltip("Speed factor of the walking animation.")]
		private float walkAnimSpeed = 1.2f; // speed of the walking animation

		[SerializeField]
		[Tooltip("Speed factor of the attack animation.")]
		private float attackAnimSpeed = 1.0f; // speed of the attack animation

		[Header("Ranged Combat")]
		[SerializeField]
		[Tooltip("How long the spider will stay in the attack state.")]
		private float attackDuration = 2; // the amount of time the spider will stay in the attack state

		[SerializeField]
		[Tooltip("The minimum distance at which the spider attacks.")]
		private float attackDistance = 4; // the minimum distance at which the spider attacks
		[SerializeField]
		[Tooltip("PoisonJet script that handles the poison jet and damage (usually is attached around the head).")]
		private PoisonJet poisonJet; // a reference to the 'PoisonJet' script that handles the jet and its damage (which is usually attached around the head)

		[SerializeField]
		[Tooltip("When the spider attacks, a random AudioClip from this list is played.")]
		private AudioClip[] attackClips; // when the spider attacks, a random audio clip from this list is played
		private Animator thisAnimator;
		private Action movementLayer; // movement states are: idle, patrol - these states have an inactive target
		// these states are exclusive - e.g. if we are patrolling, we can't idle at the same time
		private BoolDelegate combatLayer; // combat states are: chasing, attacking - these states are triggered when a target is available
		// these states are exclusive - e.g. if we are attacking, we can't chase

		private float nextAttackFinishTime; // represents the time at which the current attack will finish

		// we're overriding 'Start' function inherited from 'GeneralAI' because we need to initialize some variables first
		// and we will need to call some functions from the parent 'Start' function after we do that
		protected override void Start()
		{
			// base.Start runs first, so fields the base sets up are ready before the state machine
			// starts.
			base.Start();

			thisAnimator = GetComponent<Animator>();

			movementLayer = UpdateIdle;
			combatLayer = WaitForTargets;

			monsterEvents.OnDeath += HandleDeath;

			// The AI updates at the 'yield_timeBetweenUpdates' interval, not every frame.
			StartCoroutine(UpdateAI());
		}

		// this method will update the list of available targets, if they die or are out of sight
		// it will also call update functions from the currently active states
		private IEnumerator UpdateAI()
		{
			while (true)
			{
				yield return yield_timeBetweenUpdates;

				// A dead target is dropped, detection is reset and the jet is stopped, so the
				// spider does not keep spraying a corpse.
				if (currentTarget != null && !currentTarget.isAlive)
				{
					combatLayer = WaitForTargets;
					targetsInTrigger.Remove(currentTarget);
					currentTarget = null;
					detectionMeter = 0;

					poisonJet.StopJet();
				}
				DetectTargets();

				// Movement states run only when the combat state returns false, meaning it is not
				// engaged this tick.
				if (combatLayer != null && combatLayer())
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

		// this method will be called repeatedly when no targets are nearby and
		// will cause the spider to idle at the same position for a while before switching to patrol
		private void UpdateIdle()
		{
			// if this is the first frame we're idle, change the state
			// and set some parameters for the idle state
			// (e.g. randomize the next idle expiry time and call the animator trigger for idle state)
			if (currentState != EnemyState.Idle)
			{
				// The idle length is chosen once on entering the state. Example: a range of (2, 5)
				// gives a pause of 2 to 5 seconds.
				nextPatrolTime = Time.time + UnityEngine.Random.Range(patrolPauseLength.x, patrolPauseLength.y);
				currentState = EnemyState.Idle;
				thisAnimator.SetTrigger("Idle");
			}

			// if the idle time has expired, switch to patrol
			if (Time.time > nextPatrolTime)
			{
				movementLayer = UpdatePatrol;
			}
		}

		// this method will cause the spider to patrol between waypoints for a while before switching it to idle
		private void UpdatePatrol()
		{
			// if this is the first frame after we decided to patrol
			// change the state and set some parameters for the patrol state
			// (e.g. call the animator trigger for patrol state, assign the first waypoint and start the move towards it)
			if (currentState != EnemyState.Patrol)
			{
				thisAnimator.SetTrigger("Walk");
				currentState = EnemyState.Patrol;
				FindCloseWaypoints();
				// Assumes FindCloseWaypoints leaves 'waypoints' non-empty; an empty array throws
				// here.
				nextWaypoint = waypoints[UnityEngine.Random.Range(0, waypoints.Length)].position;

				// Undoes the Stop() of an attack that ended with the target's death.
				thisAgent.Resume();
				thisAgent.speed = movementSpeed;
				thisAgent.stoppingDistance = 0;
				thisAgent.SetDestination(nextWaypoint);
			}
			// if the agent reached the current waypoint, switch to idle state
			else if (thisAgent.remainingDistance < 0.1f)
			{
				movementLayer = UpdateIdle;
			}
		}

		// this method will cause the spider to chase the current target until it's close enough to attack or the target is lost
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
			// (e.g. call the animator trigger for chasing state, start the navmesh agent and set destination)
			if (currentState != EnemyState.Chasing)
			{
				currentState = EnemyState.Chasing;
				// Undoes the Stop() from the attack state. These agent calls are the older
				// Stop/Resume API.
				thisAgent.Resume();
				thisAgent.stoppingDistance = 1;
				thisAgent.SetDestination(currentTarget.attackPoint);

				thisAnimator.SetTrigger("Walk");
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
					// The meter rises by 1/updateRate per tick, so with one tick every
					// 1/updateRate seconds it tracks seconds out of sight. Nothing shown resets it
					// while the target is visible.
					lostTargetMeter = Mathf.Clamp(lostTargetMeter + 1 / updateRate, 0, loseTargetTime);
				}

				// if the meter's value is intolerable, switch to idle state
				if (Math.Abs(lostTargetMeter - loseTargetTime) < 0.1f)
				{
					// The combat layer is left as chasing, and the next tick's !currentTarget
					// check moves it to waiting.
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

		// this method will cause the spider to attack nearby for a while before trying to see if a target is close enough
		private bool UpdateAttack()
		{
			// if there is no target left to attack (all the attackable targets left the trigger volume), stop the jet and
			// the turn, and switch to the waiting state
			if (!currentTarget)
			{
				combatLayer = WaitForTargets;
				rotateTowardsTarget = false;
				poisonJet.StopJet();
				return false;
			}

			// if this is the first frame of the attack state, change the state
			// and set some parameters for the attack state
			// (e.g. stop the navmesh agent, call the attack trigger and save the time when the state should expire)
			if (currentState != EnemyState.Attack)
			{
				thisAgent.Stop();
				currentState = EnemyState.Attack;
				thisAnimator.SetTrigger("Attack");
				nextAttackFinishTime = Time.time + attackDuration;
				rotateTowardsTarget = true;

				// The jet starts only on entering the attack state; repeat attacks in range keep
				// the same jet running.
				poisonJet.StartJet(currentTarget.transform);

				PlayAttackClip();
			}

			// if the attack has expired
			if (Time.time > nextAttackFinishTime)
			{
				// check if the target is far enough for chasing. if not attack again after setting a new expiry time
				if (Vector3.Distance(thisTransform.position, currentTarget.attackPoint) > attackDistance)
				{
					combatLayer = UpdateChasing;
					rotateTowardsTarget = false;

					poisonJet.StopJet();
				}
				else
				{
					thisAnimator.SetTrigger("Attack");
					nextAttackFinishTime = Time.time + attackDuration;
				}
			}

			return true;
		}

		// this method will allow the monster to enter the chasing state if a target is available (which is done automatically by the parent script)
		private bool WaitForTargets()
		{
			if (currentTarget)
			{
				combatLayer = UpdateChasing;
				return true;
			}
			return false;
		}

		// this method will play the attack clip (located in 'attackClips')
		private void PlayAttackClip()
		{
			AudioClip clip = null;
			int index = 0;
			// we can only play a clip if there are any available
			if (attackClips.Length > 1)
			{
				// we never play the clip located at index 0
				// if it's not the only one available. however
				// we will randomly choose it on the second attack
				// switching it with the last played clip
				// in effect that, the clips will always be played one
				// after another differently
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

				// switch the current clip with the first clip from the attack array
				// to allow different random picking between the npc attacks
				AudioClip tmp = attackClips[0];
				attackClips[0] = clip;
				attackClips[index] = tmp;
			}
		}

		// this method will be called when the 'MonsterEventsReceiver' script triggers the 'OnDeath' event
		private void HandleDeath()
		{
			// This stops UpdateAI, and the jet is stopped so a dead spider does not keep spraying.
			StopAllCoroutines();
			poisonJet.StopJet();
		}

		private delegate bool BoolDelegate();
	}
}
