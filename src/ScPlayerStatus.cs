/*
 * Keeps a player's health, stamina, hydration and nutrition, each starting at 100, behind getters
 * and setters that store any value as given, with no clamping.
 */
using UnityEngine;

public class ScPlayerStatus : MonoBehaviour
{
	private float Health = 100;
	private float Stamina = 100;
	private float Hydration = 100;
	private float Nutrition = 100;

	public float GetHealth() { return Health; }
	public float GetStamina() { return Stamina; }
	public float GetHydration() { return Hydration; }
	public float GetNutrition() { return Nutrition; }

	public void SetHealth(float value) { Health = value; }
	public void SetStamina(float value) { Stamina = value; }
	public void SetHydration(float value) { Hydration = value; }
	public void SetNutrition(float value) { Nutrition = value; }
}
