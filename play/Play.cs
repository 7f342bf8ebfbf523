// The start: the engine's part around the scripts, and no more. The scene and prefabs as the editor
// would hold them, the frame loop at 50 frames a second, keyboard and mouse as typed lines.
using DarkRift.Client.Unity;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Play
{
	static GameObject[] tiles;
	static Stopwatch frameClock = Stopwatch.StartNew();

	/// <summary>
	/// Builds the scene for the host and port in the first two arguments, then runs each line read
	/// from standard input as one Run command and prints its status; end of input disconnects.
	/// </summary>
	static void Main(string[] args)
	{
		Scene(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 4296);
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Console.WriteLine(Run(line));
		}
		ConnectionManager.Instance.Client.Disconnect();
	}

	// What the editor's inspector sets.
	static FieldInfo Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	/// <summary>
	/// Sets a field by name through reflection and returns the object so calls nest; a name the
	/// runtime type does not declare gives a null FieldInfo and so an exception.
	/// </summary>
	static T Set<T>(T o, string name, object value)
	{
		Field(o, name).SetValue(o, value);
		return o;
	}

	/// <summary>
	/// SetParent keeps local coordinates, so y and z are offsets from the parent: Child("Hand",
	/// player, 1) sits one unit above the player.
	/// </summary>
	static GameObject Child(string name, GameObject parent, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(0, y, z);
		return g;
	}

	static Image[] Images(int count, GameObject parent) => Enumerable.Range(0, count).Select(i => Child("Image", parent).AddComponent<Image>()).ToArray();

	public static void Scene(string host, int port)
	{
		// Invariant culture makes float.Parse in Run and the 0.00 formats in Status use a dot on
		// any locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Objects.ToList().ForEach(UnityEngine.Object.Destroy);
		Engine.Prefabs.Clear();
		Engine.Scene = "Game";
		ScPlayerController.IsActiveUI = false;

		Engine.MakingPrefabs = true;
		string[] names = { "Rifle", "Pistol", "Helmet", "Vest", "Bag", "Medkit" };
		ETypeItem[] types = { ETypeItem.WEAPON, ETypeItem.WEAPON, ETypeItem.EQUIPPABLE, ETypeItem.EQUIPPABLE, ETypeItem.BAG, ETypeItem.CONSUMABLE };
		// Ids run 1 to 6 in array order and only the Medkit is stackable; the collider starts off,
		// as ScItem.ActiveWeapon turns it on.
		for (int i = 0; i < names.Length; i++)
		{
			var item = new GameObject(names[i]).AddComponent<ScWeapons>();
			item.itemStruct = new ScStructItem { ID = i + 1, name = names[i], Type = types[i], isStackable = i == 5, Thumbnail = new Sprite() };
			item.gameObject.AddComponent<BoxCollider>().enabled = false;
			item.gameObject.AddComponent<Animator>();
			Engine.Prefabs.Add(("Prefabs/Weapons/", item.gameObject));
		}

		var player = new GameObject("Player");
		player.AddComponent<CharacterController>();
		player.AddComponent<ScPlayerStatus>();
		player.AddComponent<ScInventoryComponent>();
		player.AddComponent<HideTiles>();
		var character = Set(Set(Set(player.AddComponent<Character>(), "walkSpeed", 2f), "gravityConstant", 0.5f), "jumpStrength", 5f);
		Set(Set(player.AddComponent<ClientPlayer>(), "sensitivityX", 1f), "sensitivityY", 1f);
		var doors = player.AddComponent<OpenDoors>();
		doors.distanceToOpen = 5;
		Set(Set(doors, "interactImage", Child("Interact", player).AddComponent<Image>()), "loadInteractImage", Child("Load", player).AddComponent<Image>());
		var look = player.AddComponent<BoneMouseLook>();
		look.Sensibilidade = 1;
		var model = Child("Model", player);
		model.AddComponent<Animator>();
		model.AddComponent<Renderer>();
		var camera = Child("Camera", Child("SpringArm", player, 1.6f).AddComponent<ScSpringArm>().gameObject);
		// Starts disabled; ScSpringArm.ActiveCam turns it on.
		camera.AddComponent<Camera>().enabled = false;
		camera.AddComponent<ScCamera>();
		look.osso = Child("Spine", player, 1).transform;
		look.boneTarget = Child("SpineTarget", player, 0, 1).transform;
		character.SocketWeapon = Child("Hand", player, 1).transform;
		// Socket order gives the indexes that equip and Status use, 0 for Bag to 9 for Utility5,
		// matching the ten FastBar images.
		character.ArraySocketItensBar = new[] { "Bag", "Primary", "Secondary", "Helmet", "Vest", "Utility1", "Utility2", "Utility3", "Utility4", "Utility5" }.Select(n => Child(n, player, 1).transform).ToArray();
		character.PrefabCameraDead = new GameObject("CameraDead");
		character.PrefabCameraDead.AddComponent<Camera>();
		var bullet = new GameObject("Bullet").AddComponent<ScBullet>();
		Engine.MakingPrefabs = false;

		var connection = new GameObject("ConnectionManager");
		// Kept inactive until ip and port are set, since ConnectionManager's Awake connects with
		// them once the object is active.
		connection.SetActive(false);
		connection.AddComponent<UnityClient>();
		Set(Set(connection.AddComponent<ConnectionManager>(), "ip", host), "port", port);
		connection.SetActive(true);

		var manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.PlayerPrefab = player;
		manager.prefabBullet = bullet;
		manager.playerhud = new GameObject("Hud").AddComponent<ScHudPlayer>();
		var inventory = new GameObject("Inventory").AddComponent<Sc_Ui_Inventory>();
		inventory.panel = Child("Panel", inventory.gameObject);
		inventory.panel.SetActive(false);
		// Eight images, one per ScInventoryComponent slot, since UpdateSlots indexes the inventory
		// by image index.
		inventory.slots = Images(8, inventory.panel);
		var bar = new GameObject("FastBar").AddComponent<ScUiFastBar>();
		bar.bars = Images(10, bar.gameObject);
		var door = new GameObject("Door") { tag = "Door" };
		door.transform.position = new Vector3(0, 1.5f, 5);
		door.AddComponent<BoxCollider>().size = new Vector3(2, 3, 0.2f);
		door.AddComponent<Animator>();
		door.AddComponent<Door>();
		// For a camera at (0, 1.6, 0) the tile at z -6 is about 6.2 away and stays within
		// HideTiles' default 10, while those at -12 and -24 are hidden.
		tiles = new[] { -6, -12, -24 }.Select(z => Child("Tile", new GameObject("Tiles"), 0, z)).ToArray();
		tiles.ToList().ForEach(t => t.tag = "Tile");
	}

	// `[N] TOKEN...`: axes and keys held for N frames and pressed on the first; `equip SOCKET ID`;
	// `lobby`. Answers with the status after the frames.
	public static string Run(string line)
	{
		// Example: "5 W LeftShift MouseX=2" holds W and LeftShift for five frames, pressed on the
		// first, with axis "Mouse X" at 2; a token that is no KeyCode name makes Enum.Parse throw.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
		int frames = 1;
		// A first word that is not a number leaves frames at 0, which the loop lifts to one frame,
		// as it does for 0 or a negative count.
		if (words.Count > 0 && int.TryParse(words[0], out frames))
			words.RemoveAt(0);
		GameManager manager = UnityEngine.Object.FindObjectOfType<GameManager>();
		// First throws when no prefab in ListPrefabWeapons has the given id.
		if (words.FirstOrDefault() == "equip")
			Own.GetComponent<Character>().InstantiateInSocketBar(int.Parse(words[1]), manager.ListPrefabWeapons.First(p => p.itemStruct.ID == int.Parse(words[2])));
		else if (words.FirstOrDefault() == "lobby")
			manager.GetRoomReturnLobby();
		else
			foreach (string[] w in words.Select(w => w.Split('=')))
				if (w.Length == 2)
					Engine.Axes[w[0].Replace("Mouse", "Mouse ")] = float.Parse(w[1]);
				else
					Engine.Held.Add(Enum.Parse<KeyCode>(w[0]));
		// Down is emptied after each frame, so held keys count as pressed on the first frame only.
		Engine.Down.UnionWith(Engine.Held);
		for (int i = 0; i < Math.Max(frames, 1); i++)
		{
			// Sleeps the rest of 20 ms since the last frame: 7 ms elapsed means a 13 ms sleep, 25
			// ms means none.
			Thread.Sleep((int)Math.Max(0, 20 - frameClock.ElapsedMilliseconds));
			frameClock.Restart();
			Engine.Frame();
			Engine.Down.Clear();
		}
		Engine.Axes.Clear();
		Engine.Held.Clear();
		return Status();
	}

	/// <summary>
	/// Null until ConnectionManager.playerGame is set; Status then skips the local fields.
	/// </summary>
	static GameObject Own => ConnectionManager.Instance.playerGame;

	static T[] All<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

	static string Status()
	{
		// items counts only ScItem objects with no parent.
		string status = $"scene={Engine.Scene} id={ConnectionManager.Instance.PlayerId} players={All<ClientPlayer>().Length} items={All<ScItem>().Count(i => i.transform.parent == null)} bullets={All<ScBullet>().Length}";
		if (Own != null)
		{
			var slots = Own.GetComponent<ScInventoryComponent>().slots.Where(s => s.Quantity > 0).Select(s => s.item.name + ":" + s.Quantity);
			var doors = Own.GetComponent<OpenDoors>();
			float bone = Own.GetComponent<BoneMouseLook>().osso.localRotation.eulerAngles.x;
			// fill reads the non-public loadInteractImage by reflection; bone maps the 0 to 360
			// angle to -180 to 180, so 350 shows as -10.
			status += $" inv={string.Join(",", slots)} ui={(ScPlayerController.IsActiveUI ? "open" : "closed")} door={(All<Door>()[0].open ? "open" : "closed")} fill={((Image)Field(doors, "loadInteractImage").GetValue(doors)).fillAmount:0.00} bone={(bone > 180 ? bone - 360 : bone):0.0} tiles={tiles.Count(t => t.activeSelf)}/{tiles.Length}";
		}
		foreach (ClientPlayer p in All<ClientPlayer>())
		{
			Character c = p.character;
			Vector3 pos = p.transform.position;
			var bar = Enumerable.Range(0, 10).Select(i => c.GetStructItem(i)?.name ?? "-");
			status += $"\nplayer {p.id} {(p.gameObject == Own ? "own" : "remote")} pos=({pos.x:0.00},{pos.y:0.00},{pos.z:0.00}) yaw={p.transform.rotation.eulerAngles.y:0} stamina={p.GetComponent<ScPlayerStatus>().GetStamina():0} hp={p.GetComponent<ScPlayerStatus>().GetHealth():0} dead={c.Desativado}"
				+ $" anim=Vertical:{c.Anim.GetFloat("Vertical"):0.##},IsRun:{c.Anim.GetBool("IsRun")},IsAiming:{c.Anim.GetBool("IsAiming")},IsGround:{c.Anim.GetBool("IsGround")},layer1:{c.Anim.GetLayerWeight(1):0.00} hand={(c.WeaponEquiped != null ? c.WeaponEquiped.itemStruct.name : "-")} bar={string.Join(",", bar)}";
		}
		return status;
	}
}
