using System;
using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// An attack clip and the window of its normalized time in which it does damage.
	/// </summary>
	[Serializable]
	public class ClipDamageRange
	{
		public AnimationClip targetClip;
		public TimeWindow damageRange;

		[Serializable]
		public struct TimeWindow
		{
			public float min;
			public float max;
		}
	}
}
