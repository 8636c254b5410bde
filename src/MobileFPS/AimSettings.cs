using System;
using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// Settings used for aiming.
	/// </summary>
    [Serializable]
    public class AimSettings  
    {
        public float moveSpeedMultiplier = 0.4f;
    }
}
