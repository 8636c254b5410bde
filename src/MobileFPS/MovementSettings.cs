/*
 * Serializable tuning values that PlayerMovement reads to choose a target ground speed and to ease
 * speed and direction toward it.
 */
using System;
using UnityEngine;

namespace MobileFPS
{
    /// <summary>
    /// Settings used for player movement.
    /// </summary>
    [Serializable]
    public class MovementSettings
    {
        public float forwardSpeed = 3.5f;
        public float strafeSpeed = 3f;
        public float backSpeed = 3f;

        public float acceleration = 8f;
        public float deceleration = 8f;

        /// <summary>
        /// Direction eases toward its target at 1/inertiaFactor per second, about 6.7 with 0.15.
        /// </summary>
        public float inertiaFactor = 0.15f;
    }
}
