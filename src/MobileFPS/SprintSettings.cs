/*
 * Serializable stamina values that PlayerMovement uses to drain, pause and refill sprint time.
 */
using System;
using UnityEngine;

namespace MobileFPS
{
    /// <summary>
    /// Settings used for sprinting.
    /// </summary>
    [Serializable]
    public class SprintSettings
    {
        public float duration = 12f;
        public float moveSpeedMultiplier = 1.7f;

        public float recoverDelay = 2f;
        /// <summary>
        /// A full refill from empty takes this many seconds: 4 standing still, 2 while moving.
        /// </summary>
        public float standRecoverSpeed = 4f;
        public float walkRecoverSpeed = 2f;
    }
}
