using UnityEngine;
using UnityEngine.UI;

namespace MobileFPS
{
	/// <summary>
	/// Shows messages to the player on its Text.
	/// </summary>
	public class MessageStack : MonoBehaviour
	{
		public static MessageStack instance;

		[SerializeField]
		[Tooltip("The Text that shows the messages.")]
		private Text messageText;

		private void Awake()
		{
			instance = this;
		}

		public void DisplayMessage(string message)
		{
			messageText.text = message;
		}
	}
}
