/*
 * Holds the ClientPlayer a HUD shows; it has no behaviour of its own.
 */
using UnityEngine;

public class ScHudPlayer : MonoBehaviour
{
	public ClientPlayer player;
}
