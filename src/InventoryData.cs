using DarkRift;

//ID do item de cada slot (-1 quando vazio) e a quantidade
public class InventoryData : IDarkRiftSerializable
{
	public int[] Ids = { };
	public int[] Quantities = { };

	public void Serialize(SerializeEvent e)
	{
		e.Writer.Write(Ids);
		e.Writer.Write(Quantities);
	}

	public void Deserialize(DeserializeEvent e)
	{
		Ids = e.Reader.ReadInt32s();
		Quantities = e.Reader.ReadInt32s();
	}
}
