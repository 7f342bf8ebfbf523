using System;
using System.Collections.Generic;
using UnityEngine;

//Executa acoes uma vez, depois de um tempo de jogo
public class Timer
{
	private List<(Action action, float time)> actions = new List<(Action, float)>();

	public void Add(Action action, float seconds)
	{
		actions.Add((action, Time.time + seconds));
	}

	public void Update()
	{
		foreach (var due in actions.FindAll(a => a.time <= Time.time))
		{
			actions.Remove(due);
			due.action();
		}
	}
}
