using System;
using UnityEngine;


namespace MobileFPS
{
    /// <summary>
    /// Settings used for falling.
    /// </summary>
    [Serializable]
    public class FallSettings  
    {
        public float gravity = 20f;

        public float airControl = 0.5f;
        public float maxFallSpeed = 100f;
    }
}
