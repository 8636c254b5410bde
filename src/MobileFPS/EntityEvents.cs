using System;
using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// The events the player and the monsters have in common: health changes and death.
	/// </summary>
	public abstract class EntityEvents : MonoBehaviour
	{
		public event Action OnDeath;
		public event Action<float, float, HealthChangeType> OnHealthChanged;

		public void TriggerOnDeath()
		{
			if (OnDeath != null)
				OnDeath();
		}

		public void TriggerHealthChange(float healthDelta, float currentHealth, HealthChangeType changeType)
		{
			if (OnHealthChanged != null)
				OnHealthChanged(healthDelta, currentHealth, changeType);
		}
	}
}
