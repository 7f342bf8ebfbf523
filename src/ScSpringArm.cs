/*
 * Camera boom that turns on its child Camera and pitches itself.
 */
using UnityEngine;

public class ScSpringArm : MonoBehaviour
{
	[SerializeField] private float minPitch = -60;
	[SerializeField] private float maxPitch = 60;

	public void ActiveCam()
	{
		GetComponentInChildren<Camera>().enabled = true;
	}

	//Limita o y e inclina o braço da camera
	public void Rotation(ref Vector3 rotation)
	{
		// Clamp writes back through ref: y 75 becomes 60 for the caller, and the arm pitches -60
		// about x.
		rotation.y = Mathf.Clamp(rotation.y, minPitch, maxPitch);
		transform.localRotation = Quaternion.Euler(-rotation.y, 0, 0);
	}

	public ScCamera GetCamera()
	{
		return GetComponentInChildren<ScCamera>();
	}
}
