using System;
using UnityEngine;


namespace MobileFPS
{
	/// <summary>
	/// Various settings that dont fit in other classes.
	/// </summary>
    [Serializable]
    public class OtherSettings
    {
        public LayerMask groundLayers;
        public float stickToGroundRate = 1f;
    }
}
