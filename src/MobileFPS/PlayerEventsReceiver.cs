using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// A component that listens to the player's events: those of the player it sits on, or of the
	/// player in the scene when it sits elsewhere (on the HUD).
	/// </summary>
	public abstract class PlayerEventsReceiver : MonoBehaviour
	{
		private PlayerEvents _playerEvents;

		protected PlayerEvents playerEvents
		{
			get
			{
				if (!_playerEvents)
					_playerEvents = GetComponentInParent<PlayerEvents>() ?? FindObjectOfType<PlayerEvents>();
				return _playerEvents;
			}
		}
	}
}
