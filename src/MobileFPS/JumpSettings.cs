using System;
using UnityEngine;


namespace MobileFPS
{
    /// <summary>
    /// Settings used for jummping.
    /// </summary>
    [Serializable]
    public class JumpSettings  
    {
        public float jumpHeight = 1f;
        public float extraHeight = 0.25f;
    }
}
