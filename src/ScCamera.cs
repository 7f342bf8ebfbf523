using UnityEngine;

public class ScCamera : MonoBehaviour
{
	[SerializeField] private float range = 5;

	//Objeto no centro da camera, dentro do alcance
	public GameObject ObjectRaycastHit
	{
		get
		{
			return Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, range) ? hit.transform.gameObject : null;
		}
	}
}
