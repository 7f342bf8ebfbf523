using UnityEngine;

public class ScWeapons : ScItem
{
	//As bullets são do server, aqui só a animação do disparo
	public void Fire()
	{
		GetComponent<Animator>().SetTrigger("Fire");
	}
}
