using System;
using UnityEngine;


namespace MobileFPS
{
    /// <summary>
    /// Settings used for sliding.
    /// </summary>
    [Serializable]
    public class SlidingSettings
    {
        public float minSlideAngle = 30f;
        public float slideRate = 10f;
        public float stopRate = 3f;
    }
}
