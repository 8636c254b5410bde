using System;
using UnityEngine;


namespace MobileFPS
{
    /// <summary>
    /// Settings used for crouching.
    /// </summary>
    [Serializable]
    public class CrouchSettings
    {
        public float moveSpeedMultiplier = 0.6f;
        public float crouchedHeight = 1f;

        public float crouchSpeed = 6f;
    }
}
