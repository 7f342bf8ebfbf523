/*
 * Drives the game from xUnit through the stubbed engine, whose objects, input and clock are static
 * (Engine.Objects, Time.time); that is why the assembly attribute turns off parallel test runs.
 * Each test gets a fresh GameServer and the game scene joined to it in the constructor. The test
 * then runs lines through Play.Run and checks engine objects, components or packages. Join adds a
 * second UnityClient so that server packages can be watched through seen. Dispose disconnects the
 * game's client before stopping the server.
 */
using DarkRift;
using DarkRift.Client.Unity;
using System;
using System.Linq;
using System.Net;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a server stand-in on a free port with the items 1, 2 and 6, and play's scene joined to it.
public class GameTests : IDisposable
{
	GameServer server = new GameServer(0, new[] { 1, 2, 6 });
	UnityClient other;
	/// <summary>
	/// Only the MessageReceived handler in Join sets this, so it stays null in tests that never
	/// call Join.
	/// </summary>
	PackageServer seen;

	public GameTests()
	{
		Play.Scene("127.0.0.1", server.Port);
		Play.Run("5");
	}

	public void Dispose()
	{
		ConnectionManager.Instance.Client.Disconnect();
		server.Stop();
	}

	static GameObject Own => ConnectionManager.Instance.playerGame;
	static Character Me => Own.GetComponent<Character>();
	static GameManager Manager => FindObjectOfType<GameManager>();
	static ClientPlayer[] Players => Engine.Objects.Select(g => g.GetComponent<ClientPlayer>()).Where(p => p != null).ToArray();
	/// <summary>
	/// Single throws unless exactly one player is not the own one, so this works only after Join.
	/// </summary>
	static ClientPlayer Remote => Players.Single(p => p.gameObject != Own);
	/// <summary>
	/// Takes the first child of the socket, so it throws when nothing is mounted there.
	/// </summary>
	static string Item(Transform socket) => socket.GetChild(0).GetComponent<ScItem>().itemStruct.name;
	static void Run(params string[] lines) => Array.ForEach(lines, l => Play.Run(l));

	// A second client at (2, 0, 0), as the server sees one; seen is the last package it got.
	void Join()
	{
		other = new GameObject("Other").AddComponent<UnityClient>();
		// LoadScene in the stub destroys every root object not marked keep; without this,
		// ReturnsToTheLobby would lose the second client.
		DontDestroyOnLoad(other.gameObject);
		other.Connect(IPAddress.Loopback, server.Port, true);
		// Messages with other tags keep the previous value of seen instead of clearing it.
		other.MessageReceived += (s, e) => seen = e.Tag == (ushort)Tags.GamePackageServer ? e.GetMessage().Deserialize<PackageServer>() : seen;
		other.SendMessage(Message.CreateEmpty((ushort)Tags.GameStartDataRequest), SendMode.Reliable);
		Run("5");
	}

	void Send(PlayerData state, InputData input = default)
	{
		other.SendMessage(Message.Create((ushort)Tags.GamePackageClient, new PackageClient { inputData = input, playerData = state, inventoryData = new InventoryData() }), SendMode.Reliable);
		// The frames after sending give the server and the scene time to handle the package before
		// the caller asserts.
		Run("5");
	}

	[Fact]
	public void PackageServerComesBackEqual()
	{
		Run("equip 1 1", "equip 4 4", "equip 7 6", "5 Vertical=1");
		PlayerData first = Me.GetData();
		Run("equip 2 2", "equip 3 3", "MouseX=90");
		var sent = new PackageServer
		{
			ServerPlayerDatas = new[] { new ServerPlayerData { playerData = first, inputData = new InputData { Vertical = 1, MouseXY = new Vector3(90, -10, 0), IsFire = true } }, new ServerPlayerData { id = 7, playerData = Me.GetData(), inputData = new InputData { Id = 7, IsDead = true } } },
			itensMap = new[] { new ItemData(6) { IdServer = 3, Position = new Vector3(4, 0, 3) } },
			DespawPlayer = new ushort[] { 2 },
			DespawItens = new[] { 1 },
			bullets = new[] { new BulletData { id = 9, position = new Vector3(1, 0, 5) } },
			DespawBullets = new[] { 8 },
		};
		// Comparing JSON text with fields included checks every field without relying on Equals
		// overrides; read-only properties are skipped because they hold no state of their own.
		var fields = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
		Func<PackageServer, string> json = p => JsonSerializer.Serialize(p, fields);
		Assert.Equal(json(sent), json(Message.Create((ushort)Tags.GamePackageServer, sent).Deserialize<PackageServer>()));
	}

	[Fact]
	public void JoinSpawnsPlayersItemsAndTheOwnHud()
	{
		// Three map weapons, one for each of the items 1, 2 and 6 the server was started with.
		Assert.Equal(3, Manager.WeaponsInMap.Count);
		Join();
		Assert.Equal(2, Players.Length);
		Assert.Same(Own.GetComponent<ClientPlayer>(), FindObjectOfType<ScHudPlayer>().player);
		Assert.True(Own.GetComponentInChildren<Camera>().enabled);
		Assert.False(Remote.GetComponentInChildren<Camera>().enabled);
	}

	[Fact]
	public void FollowsPlayersItemsAndBullets()
	{
		Join();
		PlayerData state = Me.GetData();
		state.position = new Vector3(2, 0, 1);
		state.WeaponEquiped = new ItemData(1);
		state.WeaponPrimary = new ItemData(99);
		Send(state, new InputData { IsInteract = true, IsFire = true });
		Assert.Equal(1, Remote.transform.position.z);
		// The remote player was moved next to the item with server id 2 and sent IsInteract, so
		// that item must have left the map.
		Assert.DoesNotContain(Manager.WeaponsInMap, i => i.itemStruct.IDSERVER == 2);
		ScBullet bullet = FindObjectOfType<ScBullet>();
		float z = bullet.transform.position.z;
		Run("5");
		Assert.True(bullet.transform.position.z > z);
		// After these further frames the bullet seen above must have been removed.
		Run("130");
		Assert.Null(FindObjectOfType<ScBullet>());
		other.Disconnect();
		Run("5");
		Assert.Single(Players);
	}

	[Fact]
	public void WatchdogLeavesForMainOnceTheServerIsGone()
	{
		server.Stop();
		// The frames give the watchdog time to notice the stopped server; afterwards the scene
		// must be Main and PlayerId must hold the value checked below.
		Run("260");
		Assert.Equal("Main", Engine.Scene);
		Assert.Equal(65000, ConnectionManager.Instance.PlayerId);
	}

	[Fact]
	public void ReturnsToTheLobby()
	{
		Join();
		PlayerData state = Me.GetData();
		Manager.GetRoomReturnLobby();
		Run("5");
		Assert.Equal("Lobby", Engine.Scene);
		Assert.NotNull(ConnectionManager.Instance.LobbyInfoData);
		Send(state);
		// After the return to the lobby, the next package the second client gets lists id 0 to
		// despawn and carries only one player's data.
		Assert.Equal(new ushort[] { 0 }, seen.DespawPlayer);
		Assert.Single(seen.ServerPlayerDatas);
	}

	/// <summary>
	/// Returns the z distance covered while the line runs, including five extra frames for movement
	/// to settle.
	/// </summary>
	float Moved(string line)
	{
		float z = Own.transform.position.z;
		Run(line, "5");
		return Own.transform.position.z - z;
	}

	[Fact]
	public void WalksRunsJumpsAndFalls()
	{
		ScPlayerStatus status = Own.GetComponent<ScPlayerStatus>();
		Assert.InRange(Moved("50 Vertical=1"), 1.8, 2.2);
		Assert.InRange(Moved("20 Vertical=1 LeftShift"), 1.6, 2.4);
		Run("2 Space");
		Assert.True(Own.transform.position.y > 0);
		Run("40");
		Assert.Equal(0, Own.transform.position.y);
		// The checks below show that stamina 8 is too little for a jump, since y stays 0.
		status.SetStamina(8);
		Run("2 Space");
		Assert.Equal(0, Own.transform.position.y);
		// With stamina 1.9 the same sprint covers 0.6 to 1 instead of 1.6 to 2.4, so running stops
		// partway.
		status.SetStamina(1.9f);
		Assert.InRange(Moved("20 Vertical=1 LeftShift"), 0.6, 1);
		Run("MouseX=90", "5");
		Assert.Equal(90, Own.transform.rotation.eulerAngles.y, 1);
	}

	[Fact]
	public void SendsItsStateToTheServer()
	{
		Join();
		Run("equip 1 1", "25 Vertical=1", "5");
		PlayerData mine = seen.ServerPlayerDatas.Single(d => d.id == ConnectionManager.Instance.PlayerId).playerData;
		Assert.Equal(Own.transform.position.z, mine.position.z);
		Assert.Equal(1, mine.WeaponPrimary.IdPrefabItem);
	}

	[Fact]
	public void AnimatesFromTheInputs()
	{
		Animator anim = Me.Anim;
		Run("10 Vertical=1 LeftShift");
		Assert.Equal(1, anim.GetFloat("Vertical"));
		Assert.True(anim.GetBool("IsRun") && anim.GetBool("IsGround"));
		// Mouse1 is held one frame at a time, for at most 20 tries, until layer 2 has weight; at
		// that point layer 1 must be partway, between 0.1 and 0.5.
		for (int i = 0; i < 20 && anim.GetLayerWeight(2) == 0; i++)
			Run("Mouse1");
		Assert.InRange(anim.GetLayerWeight(1), 0.1, 0.5);
		Run("5 Mouse1");
		Assert.Equal(1, anim.GetLayerWeight(1));
		Run("10");
		Assert.Equal(0, anim.GetLayerWeight(1) + anim.GetLayerWeight(2));
		// Death is set directly on the character; after that, movement input must leave both the
		// position and the IsDead float unchanged.
		Me.SetInputs(new InputData { IsDead = true });
		Me.AnimationCharacter();
		Vector3 at = Own.transform.position;
		Run("20 Vertical=1");
		Assert.Equal(1, anim.GetFloat("IsDead"));
		Assert.Equal(at, Own.transform.position);
	}

	[Fact]
	public void EquipsToTheBarAndBack()
	{
		ScInventoryComponent inventory = Own.GetComponent<ScInventoryComponent>();
		inventory.AddInventory(new ScStructSlot { item = Manager.ListPrefabWeapons[5].itemStruct, Quantity = 2 });
		// The last line adds frames so that the equips and their UI updates are done before the
		// checks.
		Run("equip 0 5", "equip 1 1", "equip 2 2", "equip 3 3", "equip 4 4", "equip 9 6", "15");
		Assert.Equal(new[] { "Bag", "Rifle", "Pistol", "Helmet", "Vest", "Medkit" }, new[] { Me.Bag, Me.WeaponPrimary, Me.WeaponSecundary, Me.Capacete, Me.Colete, Me.ItemsUtilitarios[4] }.Select(i => i.itemStruct.name));
		Assert.Equal(1, inventory.slots[0].Quantity);
		Assert.Equal("Vest", Me.GetStructItem(4).name);
		Assert.Same(Me.ArraySocketItensBar[1], Me.GetSocket("Primary"));
		Assert.True(FindObjectOfType<ScUiFastBar>().bars[9].enabled);
		// Equipping slot 2 into bar 1 swaps the two items: the pistol goes to the bar and the
		// rifle back to inventory slot 1.
		Run("equip 1 2");
		Assert.Equal("Pistol", Me.GetStructItem(1).name);
		Assert.Equal("Rifle", inventory.slots[1].item.name);
		Assert.True(FindObjectOfType<Sc_Ui_Inventory>().slots[1].enabled);
	}

	[Fact]
	public void SwitchesAndFiresWeapons()
	{
		Run("equip 1 1", "F", "F", "F", "equip 2 2");
		Assert.Equal("Rifle", Item(Me.SocketWeapon));
		Run("F");
		Assert.Equal("Pistol", Item(Me.SocketWeapon));
		Assert.Equal("Rifle", Item(Me.ArraySocketItensBar[1]));
		Run("Mouse0", "5");
		Assert.Equal(1, Me.WeaponEquiped.GetComponent<Animator>().GetFloat("Fire"));
		Assert.NotNull(FindObjectOfType<ScBullet>());
	}

	[Fact]
	public void PicksUpWhatTheCameraAimsAt()
	{
		Run("MouseY=-30", "E", "5");
		Assert.Equal("Rifle", Own.GetComponent<ScInventoryComponent>().slots[0].item.name);
		Assert.Equal(2, Manager.WeaponsInMap.Count);
	}

	[Fact]
	public void InventoryStacksByItsRules()
	{
		ScInventoryComponent inventory = Own.GetComponent<ScInventoryComponent>();
		ScStructItem rifle = Manager.ListPrefabWeapons[0].itemStruct, medkit = Manager.ListPrefabWeapons[5].itemStruct;
		Func<ScStructItem, int, bool> add = (item, quantity) => inventory.AddInventory(new ScStructSlot { item = item, Quantity = quantity });
		// Medkits 3 then 2 come out as 4 and 1 in the first two slots, so a medkit slot holds at
		// most 4.
		Assert.True(add(medkit, 3) && add(medkit, 2));
		Assert.Equal(new[] { 4, 1 }, inventory.slots.Take(2).Select(s => s.Quantity));
		for (int i = 0; i < 6; i++)
			Assert.True(add(rifle, 1));
		// The six rifles each took a slot of their own, and the seventh is refused. Adding four
		// medkits also fails and leaves slot 1 at 1, so a failed add changes nothing. Three
		// medkits then fit, as 1 + 3 = 4.
		Assert.False(add(rifle, 1));
		Assert.False(add(medkit, 4));
		Assert.Equal(1, inventory.slots[1].Quantity);
		Assert.True(add(medkit, 3));
		inventory.RemoveItem(new ScStructSlot { item = rifle });
		Assert.Equal(0, inventory.slots[2].Quantity);
	}

	[Fact]
	public void InventoryScreenOpensAndCloses()
	{
		Run("I");
		Assert.True(ScPlayerController.IsActiveUI && FindObjectOfType<Sc_Ui_Inventory>().panel.activeSelf);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Run("MouseX=90", "5");
		// Mouse movement must not turn the player while the inventory screen is open.
		Assert.Equal(0, Own.transform.rotation.eulerAngles.y, 1);
		Run("I");
		Assert.False(ScPlayerController.IsActiveUI);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
	}

	[Fact]
	public void OpensAndClosesTheDoor()
	{
		Door door = FindObjectOfType<Door>();
		Run("40 Vertical=-1", "E", "30", "40 Vertical=1");
		Assert.False(door.open);
		// Play.Run returns a text report; holding E for these frames must show the fill at 0.10
		// without opening the door yet.
		Assert.Contains("fill=0.10", Play.Run("5 E"));
		Assert.False(door.open);
		Run("30");
		Assert.True(door.open && door.GetComponent<Animator>().GetBool("Open"));
		Run("40", "E", "40");
		Assert.False(door.open || door.GetComponent<Animator>().GetBool("Open"));
	}

	[Fact]
	public void AimBoneStaysWithinItsLimits()
	{
		Transform spine = Own.GetComponent<BoneMouseLook>().osso;
		Run("MouseY=50");
		// The bone is clamped to 48 degrees one way and 52 the other. The stub's eulerAngles
		// reports 0 to 360, so -48 reads as 312.
		Assert.Equal(360 - 48, spine.localRotation.eulerAngles.x, 1);
		Run("MouseY=-100");
		Assert.Equal(52, spine.localRotation.eulerAngles.x, 1);
	}

	[Fact]
	public void OnlyNearTilesStayActive()
	{
		// The report counts active tiles out of three; walking back and then forward changes which
		// tiles stay active.
		Assert.Contains("tiles=1/3", Play.Run("1"));
		Assert.Contains("tiles=2/3", Play.Run("40 Vertical=-1 LeftShift"));
		Assert.Contains("tiles=1/3", Play.Run("40 Vertical=1 LeftShift"));
	}

	[Fact]
	public void RemoteGearArrivesOnceInItsSockets()
	{
		Join();
		Run("equip 1 1", "equip 2 2", "equip 3 3", "equip 4 4", "equip 5 6");
		PlayerData state = Me.GetData();
		state.position = new Vector3(2, 0, 0);
		Send(state);
		Character them = Remote.character;
		var sockets = them.ArraySocketItensBar.Skip(1).Take(5).ToArray();
		Assert.Equal(new[] { "Rifle", "Pistol", "Helmet", "Vest", "Medkit" }, sockets.Select(Item));
		// Keeps the mounted transforms so a repeated Send can be checked to reuse them instead of
		// building new ones.
		var built = sockets.Select(s => s.GetChild(0)).ToArray();
		Send(state);
		Assert.Equal(built, sockets.Select(s => s.GetChild(0)));
		Send(state, new InputData { IsSwitch = true });
		// The switch input equips the same rifle object that was already mounted in bar socket 1.
		Assert.Same(built[0], them.WeaponEquiped.transform);
	}

	[Fact]
	public void TwoHitsKillThePlayerInFront()
	{
		Join();
		Run("equip 1 1", "F", "MouseX=90", "5", "Mouse0", "10", "Mouse0", "10");
		Character them = Remote.character;
		Assert.Equal(0, them.GetComponent<ScPlayerStatus>().GetHealth());
		Assert.True(them.Desativado);
		Assert.Equal(1, them.Anim.GetFloat("IsDead"));
		// The kill must also reach the server, whose next package marks that player dead.
		Assert.True(seen.ServerPlayerDatas.Single(d => d.id == them.GetComponent<ClientPlayer>().id).inputData.IsDead);
	}

	[Fact]
	public void PublicCalls()
	{
		Join();
		Me.SetColor(new Color32 { r = 255, a = 255 });
		// Color32 converts to Color by dividing by 255, so r = 255 becomes 1; only the own
		// player's renderer changes.
		Assert.Equal(1, Me.GetComponentInChildren<Renderer>().material.color.r);
		Assert.Equal(0, Remote.GetComponentInChildren<Renderer>().material.color.r);
		Me.InstantiateCameraIsDead();
		// The dead camera is checked as the last child of the own player.
		Assert.NotNull(Own.transform.GetChild(Own.transform.childCount - 1).GetComponent<Camera>());
		var slot = new ScStructSlot { Quantity = 1 };
		Assert.True(slot.Compare(new ScStructSlot { Quantity = 2 }));
		Assert.False(slot.Compare(new ScStructSlot { item = new ScStructItem { name = "Rifle" } }));
		var skill = new ScStructSkillSlot { Countdown = 3, ManaRequired = 5 };
		Assert.True(skill.Compare(new ScStructSkillSlot()));
		Assert.False(skill.Compare(new ScStructSkillSlot { IsUltimate = true }));
		skill.SetTimeCountDown();
		// SetTimeCountDown is expected to add Countdown (3) to the current Time.time.
		Assert.Equal(Time.time + 3, skill.TimeCountdown);
	}

	[Fact]
	public void BufferHandsOutTheDuePackages()
	{
		var buffer = new Buffer<int>(1, 2);
		buffer.Add(1);
		Assert.Empty(buffer.Get());
		buffer.Add(2);
		buffer.Add(3);
		Assert.Equal(new[] { 1 }, buffer.Get());
		buffer.Add(4);
		buffer.Add(5);
		Assert.Equal(new[] { 2, 3, 4 }, buffer.Get());
	}
}
