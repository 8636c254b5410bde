using UnityEngine;

// Tilts the camera up and down with "Mouse Y" (pitch). dorecoil kicks it up, and it eases back.
public class camerarotate : MonoBehaviour
{
	public float sensitivity = 3f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	public float recoilReturnSpeed = 5f;

	private float rotationY = 0f;
	private float recoil = 0f;

	void Update()
	{
		rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivity, minimumY, maximumY);
		recoil = Mathf.Lerp(recoil, 0f, Time.deltaTime * recoilReturnSpeed);
		transform.localEulerAngles = new Vector3(-(rotationY + recoil), 0f, 0f);
	}

	public void dorecoil(float amount)
	{
		recoil += amount;
	}
}
