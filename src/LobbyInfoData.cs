using DarkRift;

//Dados do lobby: nada neste jogo os lê ainda
public class LobbyInfoData : IDarkRiftSerializable
{
	public void Serialize(SerializeEvent e)
	{
	}

	public void Deserialize(DeserializeEvent e)
	{
	}
}
