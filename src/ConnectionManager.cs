/*
 * Holds one shared instance that, on Awake, connects the UnityClient on its own object to ip and
 * port and stores the id the connection gives; it also carries the local player's object, the
 * outgoing package and a Timer it ticks each Update.
 */
using DarkRift;
using DarkRift.Client.Unity;
using System.Net;
using UnityEngine;

public class ConnectionManager : MonoBehaviour
{
	public static ConnectionManager Instance;

	[Header("Settings")]
	[SerializeField] private string ip = "127.0.0.1";
	[SerializeField] private int port = 4296;

	public UnityClient Client;
	public ushort PlayerId;
	public StateServer stateServer;
	public LobbyInfoData LobbyInfoData;
	public GameObject playerGame;
	public Timer Timer = new Timer();
	public PackageClient Submit = new PackageClient();

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		Client = GetComponent<UnityClient>();
		Client.Connect(IPAddress.Parse(ip), port, true);
		PlayerId = Client.ID;
	}

	//Atualiza o estado do server com o da conexão
	public void Connected()
	{
		stateServer = Client.ConnectionState == ConnectionState.Connected ? StateServer.CONNECTED : StateServer.DISCONNECTED;
	}

	private void Update()
	{
		Timer.Update();
	}
}
