/*
 * Marks an object as a member of a TargetGroup. Damager uses the group to skip allies. The object
 * also exposes detection and attack points and caches every collider under it in Awake.
 * TriggerOnWasAttacked passes the attacker to any OnWasAttacked subscriber.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MobileFPS
{
    [RequireComponent(typeof(IDamageable))]
    public class Target : MonoBehaviour
    {
        /// <summary>
        /// Subscribers receive the attacking Target; weapons pass their own thisTarget here.
        /// </summary>
        public System.Action<Target> OnWasAttacked;

        [SerializeField]
        private TargetGroup _group;
        public TargetGroup group => _group;

        [SerializeField]
        private Transform[] _detectionPoints;
        public Transform[] detectionPoints => _detectionPoints;

        [SerializeField]
        private Transform _attackPoint;
        /// <summary>
        /// This reads the attack point's position at call time, so it follows the attack point as
        /// it moves.
        /// </summary>
        public Vector3 attackPoint => _attackPoint.position;

        Target _lastAttacker;
        IDamageable iDamageable;
        HashSet<Collider> allColliders;
        /// <summary>
        /// Alive while its IDamageable's health is above 0.
        /// </summary>
        public bool isAlive => iDamageable.health > 0;

        private void Awake()
        {
            iDamageable = GetComponent<IDamageable>();
            Debug.Log("player iDamageable : " + iDamageable);

            // The set is filled once, so colliders added under this object later are not
            // recognised by ContainsCollider.
            allColliders = new HashSet<Collider>(GetComponentsInChildren<Collider>());
            Debug.Log("player allColliders : " + allColliders);

        }

        public bool ContainsCollider(Collider col)
        {
            Debug.Log("player ContainsCollider : " + allColliders.Contains(col));
            return allColliders.Contains(col);
        }

        public void TriggerOnWasAttacked(Target target)
        {
            // The null check keeps calls safe when nothing has subscribed.
            if (OnWasAttacked != null)
            {
                OnWasAttacked(target);
            }
        }
    }
}
