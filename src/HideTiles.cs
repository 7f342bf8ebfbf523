using UnityEngine;

public class HideTiles : MonoBehaviour
{
	[SerializeField] private float distance = 10;
	private GameObject[] tiles;

	public void StartHide()
	{
		tiles = GameObject.FindGameObjectsWithTag("Tile");
	}

	//Só os tiles perto da camera do player ficam ativos
	public void DeactivateDistantTiles()
	{
		Vector3 camera = GetComponentInChildren<Camera>().transform.position;
		foreach (GameObject tile in tiles)
		{
			tile.SetActive(Vector3.Distance(tile.transform.position, camera) <= distance);
		}
	}
}
