/*
 * Draws editor gizmos: a half-unit ray along the object's forward axis, then a cube matching its
 * pose, scaled by GSize.
 */
using UnityEngine;
	
public class GizmoObject : MonoBehaviour 
{
	public Color GColor = Color.white;
	public float GSize = 1.0f;
	
	void OnDrawGizmos()
	{
		Gizmos.color = GColor;
		Gizmos.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) / 2);
		Matrix4x4 rotationMatrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one * GSize);
		Gizmos.matrix = rotationMatrix;
		Gizmos.DrawCube(Vector3.zero, Vector3.one);
	}
}
