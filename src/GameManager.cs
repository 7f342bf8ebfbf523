using DarkRift;
using DarkRift.Client.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	//Variavel mapa
	public ScItem[] ListPrefabWeapons;
	public ScBullet prefabBullet;

	/// <summary>
	/// Server packages are buffered and consumed in Update on the main thread instead of in the
	/// message handler.
	/// </summary>
	private Buffer<PackageServer> gameUpdateDataBuffer = new Buffer<PackageServer>(1, 2);//Buffer de atualizações

	private Dictionary<ushort, ClientPlayer> players = new Dictionary<ushort, ClientPlayer>();
	public List<ScItem> WeaponsInMap = new List<ScItem>();
	public List<ScBullet> BulletsMap = new List<ScBullet>();

	[Header("Prefabs")]
	public GameObject PlayerPrefab;
	public ScHudPlayer playerhud;

	private void Start()
	{
		//Load pack of PREFAB Weapons
		ListPrefabWeapons = Resources.LoadAll<ScItem>("Prefabs/Weapons/");

		ConnectionManager.Instance.Client.MessageReceived += OnMessage;  //Message Awake(Recebe pacote)

		using (DarkRift.Message m = DarkRift.Message.CreateEmpty((ushort)Tags.GameStartDataRequest))
		{
			ConnectionManager.Instance.Client.SendMessage(m, SendMode.Reliable);
		}
	}

	private void OnDestroy()
	{
		ConnectionManager.Instance.Client.MessageReceived -= OnMessage;
	}

	//Recebe pacotes
	private void OnMessage(object sender, DarkRift.Client.MessageReceivedEventArgs e)
	{
		using (DarkRift.Message m = e.GetMessage())
		{
			switch ((Tags)m.Tag)
			{
				case Tags.GameStartDataResponse:
					OnGameJoinAccept(m.Deserialize<PackageServer>());
					break;
				case Tags.GamePackageServer:
					OnGameUpdate(m.Deserialize<PackageServer>());
					break;
				case Tags.GameDisconnected: //Confirmção para desconecta/retorna para lobby
					SetDataLobby(m.Deserialize<LobbyInfoData>());
					break;
			}
		}
	}

	private void OnGameJoinAccept(PackageServer package)
	{
		//verifica se tem player para ser spawnado
		for (int i = 0; i < package.ServerPlayerDatas.Length; i++)
		{
			SpawnPlayer(package.ServerPlayerDatas[i]);
		}

		//Verifica se tem Itens no server
		for (int i = 0; i < package.itensMap.Length; i++)
		{
			SpawItem(package.itensMap[i]);
		}
	}

	private void SetDataLobby(LobbyInfoData Data)
	{
		ConnectionManager.Instance.LobbyInfoData = Data; //Seta info atual do lobby no script
		// Unsubscribed before the scene load so the destroyed manager gets no more messages.
		ConnectionManager.Instance.Client.MessageReceived -= OnMessage; //limpa cache de mensagem recebidas

		UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby"); //retora para lobby
	}

	public void GetRoomReturnLobby()
	{
		using (DarkRift.Message m = DarkRift.Message.CreateEmpty((ushort)Tags.GameReturnLobby))
		{
			ConnectionManager.Instance.Client.SendMessage(m, SendMode.Reliable);
		}
	}

	private void OnGameUpdate(PackageServer package)
	{
		gameUpdateDataBuffer.Add(package);
	}

	// Update referent network
	private void Update()
	{
		foreach (PackageServer receivedState in gameUpdateDataBuffer.Get())
		{
			UpdateClientGameState(receivedState);
		}
	}

	private void SpawnPlayer(ServerPlayerData playerSpawnData)
	{
		ClientPlayer newClientPlayer = Instantiate(PlayerPrefab, playerSpawnData.playerData.position, Quaternion.identity).GetComponent<ClientPlayer>();

		newClientPlayer.Initialize(playerSpawnData.id, "PLAYER");
		// Dictionary.Add throws on a repeated id, so the join response must not list a player
		// twice.
		players.Add(playerSpawnData.id, newClientPlayer);

		// Only the player whose id matches the connection gets the HUD and becomes the game object
		// of the connection.
		if (playerSpawnData.id == ConnectionManager.Instance.PlayerId)
		{
			playerhud.player = newClientPlayer;
			ConnectionManager.Instance.playerGame = newClientPlayer.gameObject;
		}
	}

	private void SpawItem(ItemData data)
	{
		ScItem weaponPrefab = GetWeaponPrefab(data); //Obtem a referncia do item baseado no id recebido

		if (weaponPrefab != null)
		{
			ScItem weapon = Instantiate(weaponPrefab, data.Position, Quaternion.identity); //instancia as propriedades recebida
			weapon.ActiveWeapon(); //efetua o metodo de active no item
			// IDSERVER is set after spawning and is the key used later to despawn and to skip
			// repeats.
			weapon.itemStruct.IDSERVER = data.IdServer;

			WeaponsInMap.Add(weapon);
		}
	}

	//Retorna a Arma(objeto de forma estatica) baseado no id
	public ScItem GetWeaponPrefab(ItemData weaponData)
	{
		for (int i = 0; i < ListPrefabWeapons.Length; i++)
		{
			if (weaponData.IdPrefabItem == ListPrefabWeapons[i].itemStruct.ID)
			{
				return ListPrefabWeapons[i];
			}
		}
		return null;
	}

	private void UpdateClientGameState(PackageServer gameUpdateData)
	{
		//Atualizando estado dos personagens existentes
		foreach (ServerPlayerData serverPlayerData in gameUpdateData.ServerPlayerDatas)
		{
			if (players.TryGetValue(serverPlayerData.id, out ClientPlayer player))
			{
				player.character.SetInputs(serverPlayerData.inputData); //atualiza os inputs do jogador

				player.OnServerDataUpdate(serverPlayerData.playerData); //Atualiza as informações do jogador
			}
		}

		//Adcionar novos players
		foreach (ServerPlayerData serverPlayerData in gameUpdateData.ServerPlayerDatas)
		{
			if (!players.ContainsKey(serverPlayerData.id))
			{
				SpawnPlayer(serverPlayerData);
			}
		}

		//Deleta players que sairam do jogo
		foreach (ushort id in gameUpdateData.DespawPlayer)
		{
			if (players.TryGetValue(id, out ClientPlayer player))
			{
				players.Remove(id);

				Destroy(player.gameObject);
			}
		}

		// Items/Weapons mapa do game
		foreach (int id in gameUpdateData.DespawItens)
		{
			// Removing while counting up skips the element after a match, so two items with the
			// same IDSERVER may not both go.
			for (int i = 0; i < WeaponsInMap.Count; i++)
			{
				if (WeaponsInMap[i].itemStruct.IDSERVER == id)
				{
					ScItem item = WeaponsInMap[i];
					this.WeaponsInMap.Remove(item);

					Destroy(item.gameObject);
				}
			}
		}

		//Spawn de novos itens
		foreach (var Item in gameUpdateData.itensMap)
		{
			bool existe = false;
			for (int i = 0; i < WeaponsInMap.Count; i++)
			{
				if (Item.IdServer == WeaponsInMap[i].itemStruct.IDSERVER)
				{
					existe = true;
					break;
				}
			}

			if (!existe)
			{
				SpawItem(Item);
			}
		}



		// Bullets na cena de game

		//remove as bullets

		foreach (var id in gameUpdateData.DespawBullets)
		{
			for (int i = 0; i < this.BulletsMap.Count; i++)
			{
				if (BulletsMap[i].id == id)
				{
					ScBullet bullet = BulletsMap[i];
					this.BulletsMap.Remove(bullet);
					Destroy(bullet.gameObject);
				}
			}
		}

		//cria os novos ou atualiza os já existentes
		foreach (var bullet in gameUpdateData.bullets)
		{
			bool existe = false;
			for (int i = 0; i < this.BulletsMap.Count; i++)
			{
				// Moves every bullet with this id, not only the first one.
				if (BulletsMap[i].id == bullet.id)
				{
					BulletsMap[i].transform.position = bullet.position;
					existe = true;
				}
			}

			if (!existe)
			{
				//check caso seja negativo para verificar se cresceu demais
				if (bullet.id == -1)
				{
					continue;
				}

				ScBullet newBullet = Instantiate(prefabBullet, bullet.position, Quaternion.identity);
				newBullet.id = bullet.id;
				this.BulletsMap.Add(newBullet);
			}
		}
	}



}
