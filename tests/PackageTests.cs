using DarkRift;
using UnityEngine;
using Xunit;

public class PackageTests
{
	static PlayerData Player(int gear)
	{
		var items = new ItemData[5];
		for (int i = 0; i < 5; i++)
		{
			items[i] = new ItemData(gear + i) { IdServer = i, Position = new Vector3(i, 1, 2) };
		}
		return new PlayerData { Health = 50, Stamina = 1, Hydration = 2, Nutrition = 3, WeaponEquiped = new ItemData(gear), WeaponPrimary = new ItemData(gear), WeaponSecundary = new ItemData(2), Colete = new ItemData(4), Capacete = new ItemData(3), ItemsUtilitarios = items, position = new Vector3(1, 2, 3), rotation = new Vector3(0, 90, 0), forward = new Vector3(1, 0, 0), right = new Vector3(0, 0, -1) };
	}

	[Fact]
	public void PackageServerComesBackEqual()
	{
		var sent = new PackageServer
		{
			ServerPlayerDatas = new[]
			{
				new ServerPlayerData { id = 0, playerData = Player(1), inputData = new InputData { Id = 0, Vertical = 1, MouseXY = new Vector3(90, -10, 0), IsFire = true, IsRun = true } },
				new ServerPlayerData { id = 7, playerData = Player(6), inputData = new InputData { Id = 7, Horizontal = -1, AnguloAim = 5, IsDead = true, IsGround = true } },
			},
			itensMap = new[] { new ItemData(6) { IdServer = 3, Position = new Vector3(4, 0, 3) } },
			DespawPlayer = new ushort[] { 2 },
			DespawItens = new[] { 1, 2 },
			bullets = new[] { new BulletData { id = 9, position = new Vector3(1, 0, 5) } },
			DespawBullets = new[] { 8 },
		};
		PackageServer got = Message.Create((ushort)Tags.GamePackageServer, sent).Deserialize<PackageServer>();
		Assert.Equal(Json(sent), Json(got));
	}

	static string Json(object o) => System.Text.Json.JsonSerializer.Serialize(o, new System.Text.Json.JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true });
}
