using UnityEngine;

namespace MobileFPS
{
	/// <summary>
	/// The crosshair at the screen centre; shots go through a random point within its spread.
	/// </summary>
	public class Crosshair : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("How far from the screen centre, in pixels, a shot may go.")]
		private float spread = 10f;

		public Ray GetRandomRay()
		{
			Vector2 offset = Random.insideUnitCircle * spread;
			return Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f + offset.x, Screen.height * 0.5f + offset.y, 0f));
		}
	}
}
