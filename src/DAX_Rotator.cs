/*
 * Spins this object around the world Z axis every frame at AngularSpeed.
 */
using UnityEngine;

public class DAX_Rotator : MonoBehaviour
{
	public float AngularSpeed = 360.0f;

	void Awake()
	{
	}
    void Update ()
    {
        // Scaling by deltaTime makes AngularSpeed degrees per second, so 360 is one turn per
        // second.
        gameObject.transform.Rotate( 0.0f, 0.0f, AngularSpeed * Time.deltaTime, Space.World);
    }

}
