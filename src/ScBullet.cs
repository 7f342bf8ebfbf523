/*
 * Tags a bullet object with the id the server gives it in BulletData.
 */
using UnityEngine;

public class ScBullet : MonoBehaviour
{
	public int id;
}
