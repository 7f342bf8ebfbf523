using System.Collections.Generic;

public class Buffer<T>
{
	private Queue<T> elements = new Queue<T>();
	private int bufferSize;
	private int correctionTolerance;

	public Buffer(int bufferSize, int correctionTolerance)
	{
		this.bufferSize = bufferSize;
		this.correctionTolerance = correctionTolerance;
	}

	public void Add(T element)
	{
		elements.Enqueue(element);
	}

	//Pacotes do frame, o mais antigo primeiro: um enquanto mais que bufferSize esperam, todos menos
	//os bufferSize mais novos quando passam da tolerancia
	public List<T> Get()
	{
		int count = elements.Count > bufferSize + correctionTolerance ? elements.Count - bufferSize : elements.Count > bufferSize ? 1 : 0;
		List<T> due = new List<T>();
		for (int i = 0; i < count; i++)
		{
			due.Add(elements.Dequeue());
		}
		return due;
	}
}
