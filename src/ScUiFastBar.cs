/*
 * Shows the local player's sockets: each bar takes the item's thumbnail and is hidden when
 * GetStructItem gives null for its index; playerGame must be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScUiFastBar : MonoBehaviour
{
	public Image[] bars;

	//Mostra os sockets do character local na barra
	public void UpdateBars()
	{
		Character character = ConnectionManager.Instance.playerGame.GetComponent<Character>();
		for (int i = 0; i < bars.Length; i++)
		{
			ScStructItem item = character.GetStructItem(i);
			bars[i].sprite = item != null ? item.Thumbnail : null;
			bars[i].enabled = item != null;
		}
	}
}
