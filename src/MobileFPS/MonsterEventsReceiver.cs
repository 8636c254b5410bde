using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// A component that listens to the events of the monster it sits on.
	/// </summary>
	public abstract class MonsterEventsReceiver : MonoBehaviour
	{
		private MonsterEvents _monsterEvents;

		protected MonsterEvents monsterEvents
		{
			get
			{
				if (!_monsterEvents)
					_monsterEvents = GetComponentInParent<MonsterEvents>();
				return _monsterEvents;
			}
		}
	}
}
