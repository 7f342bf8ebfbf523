// Stand-in for the game's server: `GameServer PORT [ITEM_ID ...]` on 127.0.0.1. All it sends it
// computes from what its clients sent and from its command line, with the project's own packages.
using DarkRift;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class GameServer
{
	class Player
	{
		public TcpClient tcp;
		public ushort id;
		public bool inGame;
		public ServerPlayerData data;
		public List<ushort> goneP = new List<ushort>();
		public List<int> goneI = new List<int>(), goneB = new List<int>();
	}

	class Bullet
	{
		public int id;
		public ushort owner;
		public float fired;
		public Vector3 from, direction, position;
	}

	TcpListener listener;
	List<Player> players = new List<Player>();
	List<ItemData> items = new List<ItemData>();
	List<Bullet> bullets = new List<Bullet>();
	ushort nextPlayer;
	int nextBullet;
	Stopwatch clock = Stopwatch.StartNew();
	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
	IEnumerable<Player> InGame => players.Where(p => p.inGame);

	public GameServer(int port, IEnumerable<int> itemIds)
	{
		foreach (int id in itemIds)
			items.Add(new ItemData(id) { IdServer = items.Count + 1, Position = new Vector3(2 * items.Count, 0, 3) });
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					TcpClient tcp = listener.AcceptTcpClient();
					new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
	}

	static void Main(string[] args)
	{
		var server = new GameServer(int.Parse(args[0]), args.Skip(1).Select(int.Parse));
		Console.WriteLine("GameServer on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Stop()
	{
		listener.Stop();
		lock (this)
			players.ForEach(p => p.tcp.Close());
	}

	// A new connection gets the next id; a dropped one leaves the game.
	void Serve(TcpClient tcp)
	{
		Player p;
		lock (this)
		{
			players.Add(p = new Player { tcp = tcp, id = nextPlayer++ });
			tcp.GetStream().Write(BitConverter.GetBytes(p.id));
		}
		try
		{
			while (true)
			{
				Message m = Message.ReadFrom(tcp.GetStream());
				lock (this)
					Handle(p, m);
			}
		}
		catch (Exception) { }
		lock (this)
		{
			Leave(p);
			players.Remove(p);
		}
	}

	void Handle(Player p, Message m)
	{
		switch ((Tags)m.Tag)
		{
			case Tags.GameStartDataRequest:
				ItemData none = new ItemData(-1);
				p.data = new ServerPlayerData { id = p.id, playerData = new PlayerData { Health = 100, Stamina = 100, Hydration = 100, Nutrition = 100, WeaponEquiped = none, WeaponPrimary = none, WeaponSecundary = none, Colete = none, Capacete = none, ItemsUtilitarios = Enumerable.Repeat(none, 5).ToArray(), position = new Vector3(2 * p.id, 0, 0) } };
				p.inGame = true;
				Send(p, Tags.GameStartDataResponse, new PackageServer { ServerPlayerDatas = InGame.Select(x => x.data).ToArray(), itensMap = items.ToArray() });
				break;
			case Tags.GamePackageClient:
				PackageClient package = m.Deserialize<PackageClient>();
				if (p.inGame)
					Update(p, package.inputData, package.playerData);
				break;
			case Tags.GameReturnLobby:
				Leave(p);
				Send(p, Tags.GameDisconnected, new LobbyInfoData());
				break;
		}
	}

	// Keeps the player's inputs and state as sent (health is the server's), then sends every
	// player in the game what it holds and what left since its last package.
	void Update(Player p, InputData input, PlayerData state)
	{
		state.Health = p.data.playerData.Health;
		p.data.playerData = state;
		p.data.inputData = input;
		if (input.IsInteract)
		{
			foreach (ItemData item in items.OrderBy(i => Vector3.Distance(i.Position, state.position)).Take(1).Where(i => Vector3.Distance(i.Position, state.position) <= 4).ToList())
			{
				items.Remove(item);
				Gone(x => x.goneI.Add(item.IdServer));
			}
		}
		if (input.IsFire && state.WeaponEquiped.IdPrefabItem != -1)
		{
			bullets.Add(new Bullet { id = nextBullet++, owner = p.id, fired = Now, from = state.position, direction = state.forward });
		}
		foreach (Bullet b in bullets.ToList())
		{
			float travelled = 20 * (Now - b.fired);
			b.position = b.from + b.direction * travelled;
			Player hit = InGame.FirstOrDefault(x => x.id != b.owner && Vector3.Distance(x.data.playerData.position, b.position) <= 1);
			if (hit != null)
				hit.data.playerData.Health -= 50;
			if (hit != null || travelled >= 50)
			{
				bullets.Remove(b);
				Gone(x => x.goneB.Add(b.id));
			}
		}
		foreach (Player x in InGame)
			x.data.inputData.IsDead = x.data.playerData.Health <= 0;
		ServerPlayerData[] datas = InGame.Select(x => x.data).ToArray();
		BulletData[] bulletDatas = bullets.Select(b => new BulletData { id = b.id, position = b.position }).ToArray();
		foreach (Player x in InGame)
		{
			Send(x, Tags.GamePackageServer, new PackageServer { ServerPlayerDatas = datas, itensMap = items.ToArray(), bullets = bulletDatas, DespawPlayer = x.goneP.ToArray(), DespawItens = x.goneI.ToArray(), DespawBullets = x.goneB.ToArray() });
			x.goneP.Clear();
			x.goneI.Clear();
			x.goneB.Clear();
		}
		// A press goes out in one package only.
		ref InputData sent = ref p.data.inputData;
		sent.IsSwitch = sent.IsFire = sent.IsInteract = sent.IsInventory = sent.IsJump = false;
	}

	float Now => (float)clock.Elapsed.TotalSeconds;

	void Gone(Action<Player> add) => InGame.ToList().ForEach(add);

	void Leave(Player p)
	{
		if (p.inGame)
		{
			p.inGame = false;
			Gone(x => x.goneP.Add(p.id));
		}
	}

	void Send<T>(Player p, Tags tag, T obj) where T : IDarkRiftSerializable
	{
		try
		{
			Message.Create((ushort)tag, obj).WriteTo(p.tcp.GetStream());
		}
		catch (Exception) { } // gone: its reader leaves the game
	}
}
