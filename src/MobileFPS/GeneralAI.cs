using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace MobileFPS
{
	/// <summary>
	/// What every monster shares: the targets and allies in its trigger, sight of a target, the
	/// detection and lose-target meters, the waypoints it patrols between and the turn towards its
	/// target. Subclasses run their states at 'updateRate' ticks a second.
	/// </summary>
	[RequireComponent(typeof(NavMeshAgent))]
	public abstract class GeneralAI : MonsterEventsReceiver
	{
		[Header("Senses")]
		[SerializeField]
		[Tooltip("How many times in one second the AI thinks.")]
		protected float updateRate = 5f;
		[SerializeField]
		[Tooltip("How long a target must stay in sight before it is chased.")]
		protected float detectionTime = 0.6f;
		[SerializeField]
		[Tooltip("How long a chased target may stay out of sight before it is given up.")]
		protected float loseTargetTime = 5f;
		[SerializeField]
		[Tooltip("Height of the eyes above the monster's feet.")]
		protected float eyeHeight = 1.5f;
		[SerializeField]
		[Tooltip("Layers that block the sight.")]
		protected LayerMask sightMask = -1;

		[Header("Patrol")]
		[SerializeField]
		[Tooltip("A random pause between patrols is chosen from this range (seconds).")]
		protected Vector2 patrolPauseLength = new Vector2(2, 5);
		[SerializeField]
		[Tooltip("How many of the nearest waypoints are patrolled.")]
		protected int closeWaypointCount = 3;
		[SerializeField]
		[Tooltip("How fast the monster turns towards its target (degrees per second).")]
		protected float turnSpeed = 360f;

		private float sightRange;
		protected Transform thisTransform;
		protected NavMeshAgent thisAgent;
		protected AudioSource monsterAudio;
		protected Target thisTarget;
		protected WaitForSeconds yield_timeBetweenUpdates;
		protected EnemyState currentState;
		protected bool rotateTowardsTarget;
		protected bool targetInSight;
		protected float detectionMeter;
		protected float lostTargetMeter;
		protected float nextPatrolTime;
		protected Vector3 nextWaypoint;
		protected Transform[] waypoints = new Transform[0];
		protected readonly List<Target> targetsInTrigger = new List<Target>();
		protected readonly List<GeneralAI> alliesInTrigger = new List<GeneralAI>();

		public Target currentTarget { get; protected set; }
		public Target possibleTarget { get; protected set; }

		protected virtual void Start()
		{
			thisTransform = transform;
			thisAgent = GetComponent<NavMeshAgent>();
			monsterAudio = GetComponent<AudioSource>();
			thisTarget = GetComponent<Target>();
			yield_timeBetweenUpdates = new WaitForSeconds(1f / updateRate);
			// the monster sees as far as its largest trigger reaches
			foreach (SphereCollider trigger in GetComponentsInChildren<SphereCollider>())
				if (trigger.isTrigger)
					sightRange = Mathf.Max(sightRange, trigger.radius);
		}

		// looks at the targets in the trigger: the current one, or else the closest, is the possible target;
		// the detection meter fills while it is in sight and empties while not, and when full the possible
		// target becomes the current one
		protected virtual void DetectTargets()
		{
			targetsInTrigger.RemoveAll(t => !t);
			alliesInTrigger.RemoveAll(a => !a);

			possibleTarget = currentTarget ? currentTarget : targetsInTrigger.OrderBy(t => Vector3.Distance(thisTransform.position, t.attackPoint)).FirstOrDefault();
			targetInSight = possibleTarget && CanSee(possibleTarget);

			if (currentTarget)
			{
				if (targetInSight)
					lostTargetMeter = 0;
				return;
			}

			detectionMeter = Mathf.Clamp01(detectionMeter + (targetInSight ? 1 : -1) / (updateRate * detectionTime));
			if (detectionMeter >= 1 && targetInSight)
			{
				currentTarget = possibleTarget;
				lostTargetMeter = 0;
			}
		}

		// a target is in sight when it is active and a ray from the eyes, no longer than the sight range, reaches
		// one of its detection points without hitting anything else
		private bool CanSee(Target target)
		{
			Vector3 eyes = thisTransform.position + Vector3.up * eyeHeight;
			foreach (Transform point in target.detectionPoints)
			{
				Vector3 direction = point.position - eyes;
				if (!target.isActiveAndEnabled || direction.magnitude > sightRange)
					continue;
				RaycastHit hit;
				if (!Physics.Raycast(eyes, direction, out hit, direction.magnitude, sightMask, QueryTriggerInteraction.Ignore) || hit.transform.root == target.transform.root)
					return true;
			}
			return false;
		}

		// the nearest 'Waypoint'-tagged points are the ones to patrol between
		protected void FindCloseWaypoints()
		{
			waypoints = GameObject.FindGameObjectsWithTag("Waypoint")
				.Select(w => w.transform)
				.OrderBy(w => Vector3.Distance(w.position, thisTransform.position))
				.Take(closeWaypointCount)
				.ToArray();
		}

		// the subclasses declare their own Update, so the turn towards the target is done here
		private void LateUpdate()
		{
			if (!rotateTowardsTarget || !currentTarget)
				return;

			Vector3 direction = currentTarget.attackPoint - thisTransform.position;
			direction.y = 0;
			if (direction.sqrMagnitude > 0.0001f)
				thisTransform.rotation = Quaternion.RotateTowards(thisTransform.rotation, Quaternion.LookRotation(direction), turnSpeed * Time.deltaTime);
		}

		private void OnTriggerEnter(Collider other)
		{
			Target target = other.GetComponent<Target>();
			if (target && target.group != thisTarget.group && !targetsInTrigger.Contains(target))
				targetsInTrigger.Add(target);

			GeneralAI ally = other.GetComponent<GeneralAI>();
			if (ally && ally != this && !alliesInTrigger.Contains(ally))
				alliesInTrigger.Add(ally);
		}

		// the current target is kept when it leaves, so it can be chased until it is lost from sight
		private void OnTriggerExit(Collider other)
		{
			Target target = other.GetComponent<Target>();
			if (target != currentTarget)
				targetsInTrigger.Remove(target);
			alliesInTrigger.Remove(other.GetComponent<GeneralAI>());
		}
	}
}
