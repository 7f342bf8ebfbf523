/*
 * Drives the Animator's Open bool; the open and close flags are plain fields.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
	public bool open;
	public bool close = true;

	public void OpenAnimated()
	{
		GetComponent<Animator>().SetBool("Open", true);
	}

	public void CloseAnimated()
	{
		GetComponent<Animator>().SetBool("Open", false);
	}
}
