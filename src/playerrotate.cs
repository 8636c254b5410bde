using UnityEngine;

// Turns the player about the vertical axis with "Mouse X" (yaw).
public class playerrotate : MonoBehaviour
{
	public float sensitivity = 3f;

	void Update()
	{
		transform.Rotate(0f, Input.GetAxis("Mouse X") * sensitivity, 0f);
	}
}
