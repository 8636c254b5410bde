using UnityEngine;
using System;


namespace MobileFPS
{
	/// <summary>
	/// Settings used for physics interactions or ragdoll.
	/// </summary>
    [Serializable]
    public class PhysicsSettings  
    {
        public float pushForce = 1000f;
    }
}
